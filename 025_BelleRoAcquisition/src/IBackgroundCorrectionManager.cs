namespace BelleRo.Acquisition
{
	using System.Collections.Generic;
	using BelleRo.FileEngine;
	using BelleRo.Utilities;
	using BelleRo.Utilities.Image;
	using BelleRo.Utilities.Parameters;

	/// <summary>
	/// Method that is called as part of the acquisition of a single background image.
	/// </summary>
	/// <param name="setting">The illumination setting.</param>
	/// <param name="state">The current state of the acquisition command.</param>
	public delegate void CollectBackgroundsCallback(IlluminationSetting setting, BackgroundCorrectionAcquisitionState state);

	/// <summary>
	/// Interface for background correction manager.
	/// </summary>
	public interface IBackgroundCorrectionManager
	{
		/// <summary>
		/// Gets a StateAccessParameter object telling whether we can collect backgrounds.
		/// </summary>
		StateAccessParameter CanCollectBackgrounds { get; }

		/// <summary>
		/// Collects backgrounds.
		/// </summary>
		/// <param name="backgroundIlluminationSetting">The background illumination setting.</param>
		/// <param name="illuminationSettings">The illumination settings.</param>
		/// <param name="callback">The callback that can receive notification after each background is completed.</param>
		void CollectBackgrounds(IlluminationSetting backgroundIlluminationSetting, IEnumerable<IlluminationSetting> illuminationSettings, CollectBackgroundsCallback callback);

		/// <summary>
		/// Gets a value indicating whether a background file can be saved.
		/// </summary>
		bool CanSaveBackgroundFile { get; }

		/// <summary>
		/// Saves the current set of backgrounds to a file.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		void SaveBackgroundFile(string filePath);
	}
}
