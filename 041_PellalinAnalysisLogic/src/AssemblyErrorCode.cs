/*
 * Error codes for this assembly. RegisteredErrorCode registers them under one component ID, and
 * each member's DisplayString supplies the message shown to the user. Zero is success, and the
 * small positive values cover unknown and warning outcomes. Every failure takes a negative number.
 */
using System.Diagnostics.CodeAnalysis;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// Set of error codes used in the Pellalin.Analysis.Logic 
  /// </summary>
  [RegisteredErrorCode(ComponentID = "MD.RemoteImageEngine")]
  public enum AssemblyErrorCode
  {
    #region  Error codes

    //Start from the smallest available number
    [DisplayString("Success.")]
    Success = 0,
    /// <summary>
    /// Unknown is positive, like Warning, so a test for negative codes does not count it as an
    /// error.
    /// </summary>
    [DisplayString("Unknown error.")]
    Unknown = 1,
    [DisplayString("Warning.")]
    Warning = 2,

    //Use a negative number for an error
    [DisplayString("Communication error occurred.")]
    CommunicationError = -1,
    [DisplayString("Requested object does not exist.")]
    ObjectNotExist = -2,
    /// <summary>
    /// The suppression keeps the member name DatasetCreationFailed, which the compound-word naming
    /// rule flags for "Dataset".
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    [DisplayString("Dataset creation failed.")]
    DatasetCreationFailed = -3,
    [DisplayString("Wrong argument passed")]
    WrongArgument = -4,
    [DisplayString("Error while running analysis on a well.")]
    WellAnalysisError = -5,
    [DisplayString("Error while reading plate images.")]
    PlateImageReadError = -6,
    /// <summary>
    /// The message carries its own line breaks and a numbered list of likely causes, so it displays
    /// as several lines.
    /// </summary>
    [DisplayString("Error while reading plate images. Requested image was not found.\r\nPossible reasons:\r\n  1) Image was not acquired during plate acquisition (acquisition aborted)\r\n  2) Image was moved or deleted.\r\n")]
    PlateImageReadNoImageError = -7,
    [DisplayString("Error while processing images. Experiment is not running.")]
    AcquisitionExperimentNotRunning = -8,
    [DisplayString("Cannot perform operation.\nRequested plate does not exist.\nPlease make sure that you acquired data first.")]
    ExperimentDoesNotExists = -9,
    [DisplayString("Cannot perform operation.\nInstrument is not ready.\nPossible cause: Instrument is still performing previously requested operation.")]
    InstrumentNotReady = -10,
    [DisplayString("Error while processing images. Image is empty.\r\nPossible reasons:\r\n  1) Image was not acquired during plate acquisition (acquisition aborted).\r\n  2) Image was moved or deleted.\r\n")]
    ProcessImagingErrorImageNotFound = -11,
    [DisplayString("Could not save image to disk.\r\nPossible reasons:\r\n  The disk may be full.\r\n")]
    ImageSaveError = -12,
    /// <summary>
    /// This is the lowest code in use. The next new error, following the start-from-smallest rule
    /// above, would take -14.
    /// </summary>
    [DisplayString("Could not save analysis data to database.\r\nPossible reasons:\r\n  The disk may be full.\r\n")]
    DatabaseOpenError = -13,
    #endregion
  }
}
