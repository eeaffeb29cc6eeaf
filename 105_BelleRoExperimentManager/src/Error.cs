namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// Message ids the dataset posts under its notification facility.
	/// </summary>
	internal static class Error
	{
		/// <summary>
		/// A dataset folder could not be removed when adding planes was rolled back.
		/// </summary>
		internal const int CouldNotRollbackFolder = 1001;

		/// <summary>
		/// Image files could not be removed when adding planes was rolled back; the field lists them.
		/// </summary>
		internal const int CouldNotRollbackFiles = 1002;
	}
}
