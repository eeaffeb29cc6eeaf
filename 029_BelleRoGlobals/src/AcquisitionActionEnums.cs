namespace BelleRo.Globals
{
    public enum AcquisitionActionType
    {
        MoveDevices,
    }

    public enum AcquisitionActionTimeFrequency
    {
        SinglePoint,
        EveryNthPoint,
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
    }

    public enum AcquisitionModeType
    {
        MultidimensionalAcquisition,
        SingleImageAcquisition,
        HighSpeedAcquisition,
        FrapAcquisition,
    }
}
