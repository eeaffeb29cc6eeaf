namespace BelleRo.Acquisition
{
	using System;

	/// <summary>
	/// Provides access to autoexpose related methods.
	/// </summary>
	public interface IAutoExposeRunner
	{
		/// <summary>
		/// Runs autoexpose and applys the correct exposure to the camera.
		/// </summary>
		/// <param name="autoExposeSetting">The autoexpose settings.</param>
		/// <param name="saveSnappedImage">if set to <c>true</c> [save snapped image].</param>
		/// <returns>The calculated exposure value</returns>
		double AcquisitionRunAutoExpose(AutoExposeSetting autoExposeSetting, bool saveSnappedImage);

		/// <summary>
		/// Occurs when the auto expose status changed.
		/// </summary>
		event EventHandler<EventArgs> AutoExposeStatusChanged;
	}
}
