using System;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// This interface encapsulates the methods that are used to support calibration
    /// of a reader.
    /// </summary>
    public interface ICalibrator
    {
        /// <summary>
        /// Gets the date the reader was last calibrated using the plate method.
        /// </summary>
        string PlateCalibrationDate { get; }

        /// <summary>
        /// Gets the date the reader was last calibrated using the cuvette method.
        /// </summary>
        string CuvetteCalibrationDate { get; }

        /// <summary>
        /// Returns the minimum calibration range for readers. 
        /// </summary>
        int MinCalibrationRange { get; }

        /// <summary>
        /// Returns the maximum calibration range for readers.
        /// </summary>
        int MaxCalibrationRange { get; }

        /// <summary>
        /// The ability for a reader to simulate readings. This is different than the normal
        /// simulated reading ability which just embeds some simulated data into the results.
        /// If a reader is using the result simulation normally this property should return false.
        /// If the reader is simulating pixel reads this property should return true.
        /// </summary>
        bool IsSimulated { get; set; }

        /// <summary>
        /// Gets a value that indicates whether calibration using cuvettes is
        /// supported by the reader model.
        /// </summary>
        bool IsCuvetteSupported { get; }

        /// <summary>
        /// Event publisher to raise notifications when the state of the reader changes.
        /// </summary>
        event EventHandler ReaderStatusChanged;

        /// <summary>
        /// Event publisher to raise notifications when the state of the reader changes in regards to calibration.
        /// </summary>
        event EventHandler CalibrationStatusChanged;

        /// <summary>
        /// Gets an instance of the object that supports the reader-specific display on
        /// the <c>ReaderCalibrator</c> class.
        /// </summary>
        /// <returns>a reader-specific interface object that extends IReaderCalibrationUI</returns>
        object GetReaderCalibrationUI();
        
        /// <summary>
        /// Encapsulates the mechanism that tells the reader to being calibration.
        /// </summary>
        /// <param name="type">The type of calibration to perform.</param>
        /// <returns>true when the reader accepted the command to start calibration; otherwise false.
        /// There are several reasons the command might not be accepted: 
        /// the reader has failed previous calibrations (failure count = 3), 
        /// or the reader is not in an appropriate state to accept calibration.
        /// </returns>
        bool StartCalibration(CalibrationType type);
    }
}
