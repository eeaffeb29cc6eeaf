namespace BelleRo.Acquisition
{
	/// <summary>
	/// Callback to determine what background file to use when calibrating a particular
	/// illumination setting.
	/// </summary>
	/// <param name="illuminationSettingName">Name of illumination setting being calibrated.</param>
	/// <returns>Path to background image file to use, or empty string if none.</returns>
	public delegate string BackgroundFilePathSupplier(string illuminationSettingName);
}
