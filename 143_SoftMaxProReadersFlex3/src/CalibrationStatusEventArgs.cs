namespace SoftMaxPro.ReadersFlex3
{
    using System;

    /// <summary>
    /// Notification Event for calibration status fired by CalibrationMonitor object when the reader raises the CalibrationFinish event.
    /// </summary>
    public class CalibrationStatusEventArgs : EventArgs
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="CalibrationStatusEventArgs"/> class.
      /// </summary>
      /// <param name="status">The status of the calibration.</param>
      /// <param name="type">The calibration device type, Plate or Cuvette.</param>
      /// <param name="calibratingWavelength">The wavelength to calibrate.</param>
      public CalibrationStatusEventArgs(CalibrationStatus status, CalibrationType type, int calibratingWavelength)
       {
       // Values are stored as given; the constructor accepts any status, type and wavelength,
       // including zero or negative wavelengths.
       Status = status;
       PlateCuvetteType = type;
       CalibratingWavelength = calibratingWavelength;
       }

      /// <summary>
      /// Gets or sets the calibration result status.
      /// </summary>
      /// <value>The calibration result status.</value>
      public CalibrationStatus Status
         {
         // Setters are public, so a handler can change the status after the event is raised and
         // later handlers will see the new value.
         get;
         set;
         }

      /// <summary>
      /// Gets or sets the calibration device type, Plate or Cuvette.
      /// </summary>
      /// <value>The calibration device type, Plate or Cuvette.</value>
      public CalibrationType PlateCuvetteType
         {
         get;
         set;
         }

      /// <summary>
      /// Gets or sets the calibration wavelength.
      /// </summary>
      /// <value>The calibration wavelength.</value>
      public int CalibratingWavelength
         {
         // Carries the wavelength passed to the constructor, unchanged.
         get;
         set;
         }
      }
   }
