using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// Datasets arguments for events.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
	public class DatasetEventArgs : System.EventArgs
	{
		/// <summary>
		/// The plane.
		/// </summary>
		public Plane Plane { get; set; }

		/// <summary>
		/// Datasets event arguments constructor.
		/// </summary>
		/// <param name="plane">A Plane that will be added to the modified objects.</param>
		public DatasetEventArgs(Plane plane)
		{
			// The plane is stored as given, with no null check.
			Plane = plane;
		}
	}
}
