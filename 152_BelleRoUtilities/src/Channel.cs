namespace BelleRo.Utilities
{
	/// <summary>
	/// One channel of a plane source: its step (index), name and wavelength in nanometres.
	/// </summary>
	public class Channel
	{
		/// <summary>
		/// A channel with no wavelength (0), such as a computed result or mask.
		/// </summary>
		public Channel(int step, string name)
			: this(step, name, 0)
		{
		}

		public Channel(int step, string name, double wavelength)
		{
			Step = step;
			Name = name;
			Wavelength = wavelength;
		}

		public int Step { get; set; }

		public string Name { get; set; }

		public double Wavelength { get; set; }

		/// <summary>
		/// Whether the channel holds a binary mask rather than intensities.
		/// </summary>
		public bool IsMask { get; set; }

		/// <summary>
		/// Whether the channel holds a result computed by an analysis rather than acquired data.
		/// </summary>
		public bool IsResult { get; set; }
	}
}
