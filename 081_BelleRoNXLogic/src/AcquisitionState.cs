namespace BelleRo.NX.Logic
{
    /// <summary>Operational state of the acquisition control</summary>
    public enum AcquisitionState
    {
        /// <summary>Should never be present as starting state.</summary>
        Undefined = 0
        /// <summary>App start-up state, waiting for acquisition request from UI. No acquisition request queued or in progress.</summary>
        , Idle
        /// <summary>Waiting to acquire</summary>
        , Pending
        /// <summary>Acquisition in progress</summary>
        , Acquiring
        /// <summary>Acquisition sequence successfully completed and all images loaded into display grid (or fatal error reported to operator).</summary>
        , Completed
        /// <summary>Operator requested that current acquisition be canceled. All queued images are discarded, current requests are unwound and button invalidated.</summary>
        , Canceled
    }

    /// <summary>Cache request categories</summary>
    public enum CacheRequestType
    {
        /// <summary>Requests related to image acquisition.</summary>
        AcquisitionImage
        /// <summary>Requests related to data acquisition (primarily analog waveforms).</summary>
        , AcquisitionData
        /// <summary>Request associated with image currently displayed in the data grid.</summary>
        , DisplayedImage
        /// <summary>Request associated with data currently displayed in the data grid.</summary>
        , DisplayedMeasurement
        /// <summary>Request to open an image from the dataset explorer. Higher prority than anticipatory request, but lower priority than displayed images.</summary>
        , NavigationImage
        , Anticipatory
        /// <summary>Request to open an image from the dataset created as a result of background process (autofind and custom analysis).</summary>
        , BackgroundOperation
        /// <summary>Request specific to the generation of information for mouse over events (mouse pop-up timer).</summary>
        , MouseOverInfo
        /// <summary>Request for the low-resolution pixels of images shown in a well grid display.</summary>
        , LowRes
        /// <summary>Request for the segmentation border overlays drawn over displayed images.</summary>
        , BorderBitmaps
        /// <summary>Request for data loaded by a chart in the experiment viewer.</summary>
        , ExperimentViewerChart
    }
}
