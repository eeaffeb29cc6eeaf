using System;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// Method that is called when a Frap Calibrate request is completed.
	/// </summary>
	/// <param name="error">An exception that may have occurred while calibrating.</param>
	/// <param name="success">A flag specifying whether the calibration was performed correctly.</param>
	/// <param name="frapLaserCalibration">The calibration updated, or null if failure.</param>
	public delegate void CalibrationCompleteCallback(Exception error, bool success, FrapLaserCalibration frapLaserCalibration);
}
