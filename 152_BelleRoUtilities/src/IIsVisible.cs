namespace BelleRo.Utilities
{
	/// <summary>
	/// A view model that the view tells whether it is currently shown.
	/// </summary>
	public interface IIsVisible
	{
		bool IsVisible { get; set; }
	}
}
