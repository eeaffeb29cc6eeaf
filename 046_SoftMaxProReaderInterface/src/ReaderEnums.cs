namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Detection mode of a read. Numbering starts at 1, so a field not yet set holds no mode:
    /// settings that build their dependent objects in the ReadMode setter rely on this.
    /// </summary>
    public enum ReadMode
    {
        Absorbance = 1,
        Fluorescence,
        Luminescence,
        FluorescencePolarization,
        TimeResolvedFluorescence,
        Imaging,
        ImageAnalysis,
        ImageAutofocus
    }

    /// <summary>
    /// Kind of read: a single point, over time, over wavelengths, over points inside a well or a membrane scan.
    /// Numbering starts at 1 for the same reason as ReadMode.
    /// </summary>
    public enum ReadType
    {
        /// <summary>
        /// The older model's "plate" read type, before a read type is set.
        /// </summary>
        Plate = 0,
        Endpoint = 1,
        Kinetic,
        Spectrum,
        WellScan,
        MembraneScan,
        Flex,
        Interrupted,
        FluorPolarWellscan,
        ImageAutofocus,
        Pathlength,
        TimeResolvedSpectrum
    }

    /// <summary>
    /// Whether settings and acquired data belong to a plate or to a cuvette set.
    /// </summary>
    public enum SettingsType
    {
        Plate,
        Cuvette,
        PlateSettings = Plate,
        CuvetteSettings = Cuvette
    }

    /// <summary>
    /// Result of checking the checksum of acquired data.
    /// </summary>
    public enum ChecksumResult
    {
        NotAvailable,
        Pass,
        Fail
    }

    /// <summary>
    /// Result of an executed reader command.
    /// </summary>
    public enum CommandResult
    {
        Success,
        Failed,
        Error
    }

    /// <summary>
    /// Pattern of the points read inside a well by a well scan.
    /// </summary>
    public enum WSPatternType
    {
        Fill,
        DiagonalX,
        HorizontalLine,
        DiagonalPlus,
        VerticalPlus
    }

    /// <summary>
    /// Commands that the application sends to a reader model through ExecuteCommand.
    /// </summary>
    public enum DeviceCommand
    {
        StartRead,
        StopRead,
        StartRefRead,
        OpenDrawer,
        CloseDrawer,
        OpenOrCloseDrawer,
        GetDrawerStatus,
        SetTemperature,
        GetTemperature,
        StartShake,
        StopShake,
        GoOffline,
        CanReadCuvette,
        GetNvramList,
        NvramUpdate,
        SetSimulationMode,
        SetIsInAutomationMode,
        SendCommand,
        Read = StartRead,
        ReadRef = StartRefRead,
        Shake = StartShake
    }
}
