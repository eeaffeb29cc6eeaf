namespace BelleRo.Globals
{
    public enum AcquisitionActionType
    {
        MoveDevices,

        // The names 025 (BelleRo.Acquisition) uses.
        Hardware,
    }

    public enum AcquisitionActionTimeFrequency
    {
        SinglePoint,
        EveryNthPoint,

        // The names 025 (BelleRo.Acquisition) uses.
        Once,
        Frequent,
    }

    /// <summary>
    /// Values are parsed from XML and are numbered by position, so existing members must keep their
    /// order.
    /// </summary>
    public enum AcquisitionActionTriggerStep
    {
        PreImage,
        PostImage,
        StartOfZSeries,
        EndOfZSeries,
        StartOfStagePosition,
        EndOfStagePosition,
        StartOfTimePoint,
        EndOfTimePoint,
        StartOfAcquisition,
        EndOfAcquisition,
        PreFocusStabilizer,
        PreImageAutofocus,
        OnPause,
        OnResume,
        /// <summary>
        /// New steps belong after this member, so earlier members keep their numeric values.
        /// </summary>
        OnCancel,
        //Add new trigger steps between here... 
        //...and here so the XML that we parse still works.

        // The names 025 (BelleRo.Acquisition) uses.
        OnProtocolStart,
        OnProtocolEnd,
        OnProtocolOneStepBegin,
        OnProtocolTriggerTime,
        OnProtocolTriggerZ,
        OnProtocolTriggerStagePosition,
        BeforeProtocolAutofocus,
        BeforeProtocolFocusStabilizer,
        AfterProtocolTimeStep,
        BeforePushToHardwareQueue,
        OnCapture,
        AllCaptureFinished,
        ZStack,
        StagePosition,
    }

    public enum AcquisitionModeType
    {
        MultidimensionalAcquisition,
        SingleImageAcquisition,
        HighSpeedAcquisition,
        FrapAcquisition,

        // The names 025 (BelleRo.Acquisition) uses.
        Multidimensional,
        Interactive,
        Frap,

        // The names 081 (BelleRo.NX.Logic) uses; Snap, AllChannels and Panorama run no protocol.
        Snap,
        AllChannels,
        Panorama,
    }
}
