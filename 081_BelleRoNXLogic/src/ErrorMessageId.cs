namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Message ids are grouped by number range per subsystem; keep new ids inside their group's
    /// range so that values stay unique.
    /// </summary>
    internal static class ErrorMessageId
    {
        #region Measurement 1#
        // MeasurementComponent
        public const int 
            MeasurePlanesFailure        = 1000, 
            TransformPlaneFailure       = 1002,
            RunMeasurementFailure       = 1003,
            LoopAllPlanesProgress       = 1004,
            MeasurementColumnNameError  = 1005,
            FailedRunningQuery          = 1006,
            /// <summary>
            /// Thrown when an exception occurred while cancelling a measurement thread.
            /// </summary>
            FailedCancellingLongRunningOperations = 1007;
        #endregion

        #region File Engine 13xx
        // ExperimentManager.cs - Heads up! This number range is currently in use!
        public const int FileEngineInitializationFailure  = 1300;
        #endregion

        #region Data Grid 15xx
        /// <summary>
        /// Values from 1500 to 1599 are reserved for the data grid.
        /// </summary>
        public const int 
            FailedLoadingThumbnail      = 1503;
        #endregion

        #region Step & Repeat Batch 21xx
        // RepeatBatch
        /// <summary>
        /// Total failure for a step - last ditch to try to handle recheable exceptions from a step.
        /// </summary>
        public const int StepFailedNotification = 2100;
        /// <summary>
        /// Basic progress message while running step-and-repeat batch
        /// </summary>
        public const int RunStepsProgressMessage = 2101;
        /// <summary>
        /// Step-and-repeat ids use the 2100 to 2199 range.
        /// </summary>
        public const int TransformNotFoundError = 2102;
        #endregion

        #region Custom Analysis 22xx
        // In StepWorker.cs
        public const int AutofindRegionUnexpectedlyErrorCode  = 2201;
        #endregion

        #region Raster Exposure (FRAP) 23xx
        /// <summary>
        /// User attempted to start raster exposure with no regions (thereby requesting a mask that makes no sense). The typical mistake is to leave the 
        /// default setting for raster exposure configuration. The resolution is to select the appropriate fixed rois or set raster exposure properly.
        /// If on the other hand a FRAP type experiment was loaded and this error is encountered it is really unexpected unless the operator was being 
        /// mischevious (there's no way to eliminate all failure modes with graphical input).
        /// </summary>
        public const int FrapPulseNoRegionsAvailable = 2301;
        #endregion

        #region File Path 40xx
        /// <summary>
        /// Ids marked dead are kept so their numbers are not reused.
        /// </summary>
        public const int IllegalCharactersInStatusLogFileName       = 4001, //Dead, was associated with Undefined file path (which was scheduled for removal in NXv1.2.0)
                         MasterHardwareProfilePathNotLegal          = 4002,
                         UserHardwareProfilePathNotLegal            = 4003,
                         ScratchFolderNotLegal                      = 4004, //Dead, scratch files now write to a pre-defined subdirectory (beneath the user directory).
                         IllegalCharactersInExperimentLoadPath      = 4005,
                         IllegalCharactersInDatasetLinkPath         = 4006,
                         IllegalCharactersInExperimentSavePath      = 4007,
                         IllegalCharactersInExperimentNamePrefix    = 4008,
                         IllegalCharactersInDatasetNamePrefix       = 4009,
                         CameraConfigurationPathNotLegal            = 4010,
                         // Direct access (no higher level path component)
                         SaveDirectoryNotWritable                   = 4011,
                         ScratchFolderNotWritable                   = 4012,
                         ExperimentFileNotWritable                  = 4013;

        #endregion
        #region Hardware Control 41xx
        // All message id's from this range are connected to the HardwareControl.cs file
        public const int FailedToActivateCamera                   = 4100;
        #endregion
        #region Experiment 42xx and Datasets in 42xx - 43xx
        // ExperimentManager.
        public const int ErrorLoadingExperiment                   = 4200, //Dead, not used - ExperimentLoadCanceled is the catchall.
                         ExperimentFileDoesNotExistErrorCode      = 4201,
                         ExperimentNotWritable                    = 4202,
                         //42XX are exclusively BelleRo engine (or near to it) type of errors
                         ErrorReadingImages                       = 4203;
        #endregion
        #region Status / Console Output
        // In Status.cs 43xx
        public const int ErrorConfiguringStatusOutput = 4300;
        #endregion

        #region .NET File IO 50xx

        /// <summary>
        /// Catches problem exporting the grid to PowerPoint
        /// </summary>
        public const int ErrorExportingGridToPowerPoint = 6000;
        #endregion

        #region File Engine 8xxx
        /// <summary>
        /// The save has failed or closing experiment has caused fault - The file(s) may or may not be complete.
        /// The error message associated with this notification is in the form of a FileEngineErrorGroup,
        /// and the source is expected to catch the file engine exceptions (caught by outer most exception) and
        /// generate this notification using suppressed messages to provide more detail about the failure.
        /// </summary>
        public const int 
            SaveFailedMessage = 8000,
            SaveFailureDuringAcquisition = 8002;
        #endregion

        /// <summary>
        /// Sits outside every grouped range above.
        /// </summary>
        public const int CustomAnalysisRunnerTerminatedUnexpectedly = 10000;
    }
}
