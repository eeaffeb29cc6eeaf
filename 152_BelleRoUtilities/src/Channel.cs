namespace BelleRo.Utilities
{
	/// <summary>
	/// One channel of a plane source: its step (index), name and wavelength in nanometres.
	/// </summary>
	public class Channel
	{
		public Channel(int step, string name, double wavelength)
		{
			Step = step;
			Name = name;
			Wavelength = wavelength;
		}

		public int Step { get; private set; }

		public string Name { get; set; }

		public double Wavelength { get; set; }

		/// <summary>
		/// Whether the channel holds a binary mask rather than intensities.
		/// </summary>
		public bool IsMask { get; set; }
	}
}
