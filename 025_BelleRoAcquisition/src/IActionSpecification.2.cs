namespace BelleRo.Acquisition
{
	/// <summary>
	/// Represents a specification.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(@"Microsoft.Naming", @"CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId = "T")]
	internal interface IActionSpecification<in TEntity1, in TEntity2>
	{
		/// <summary>
		/// Determines whether the action is triggered at the entities.
		/// </summary>
		/// <returns><c>true</c> if action is triggered at entity; otherwise, <c>false</c>.</returns>
		bool IsTriggeredAt(TEntity1 entity1, TEntity2 entity2);
	}
}
