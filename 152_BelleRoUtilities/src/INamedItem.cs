namespace BelleRo.Utilities
{
	/// <summary>
	/// Something with a name that is shown to the user, such as an experiment or a dataset.
	/// </summary>
	public interface INamedItem
	{
		string Name { get; }
	}
}
