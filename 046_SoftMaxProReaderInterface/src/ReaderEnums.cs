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
        TimeResolved,
        Imaging,
        ImageAnalysis,
        ImageAutofocus,
        // Names the Paradigm plug-in (086) uses.
        AlphaScreen = 9,
        BRET = 10,
        CarouselEx = 11,
        Scanning = 12,
        Optimization = 13,
        // Names the FilterMax plug-in (096) uses.
        Normal = 15,
        Kinetic = 16,
        Spectrum = 17,
        WLScan = 18,
        Automix = 19,
        Cuvette = 30,
        // Names the LMB plug-in (075) uses.
        Sequential = 31,
        Simultaneous = 32,
        EndpointReadMode = 33,
        TimeResolvedFluorescenceSpectrum = 34,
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
        TimeResolvedSpectrum,
        // Names the Paradigm plug-in (086) uses.
        CinechroSingleWavelength = 17,
        EndPointWellScan = 18,
        Luminescence = 19,
        SinglePointOrKinetic = 20,
        // Names the view controller (040) uses.
        AbsoluteQuantitation = 1000,
        Bottom,
        BottomWellScan,
        Imaging,
        Line,
        MultiScan,
        PlateVisionMiniPlateImaging,
        Top,
        // Names the view controller (040) uses.
        Ratiometric,
        // Names the FilterMax plug-in (096) uses.
        CuvetteRead = 1100,
        // Names the LMB plug-in (075) uses.
        Fluorescence = 1101,
        Bandwith = 1102,
        Ascending = 1103,
        Manual = 1104,
        // Names the LMB acquisition-plan manager (110) uses.
        INJECTOR = 1105,
        // Names the Gimli (131) and iD5 (084) plug-ins use.
        BRET = 1106
    }

    /// <summary>
    /// Whether settings and acquired data belong to a plate or to a cuvette set.
    /// </summary>
    public enum SettingsType
    {
        Plate,
        Cuvette,
        // Names the Paradigm plug-in (086) uses.
        Absorbance = 8,
        Endpoint = 9,
        Measurement = 10,
        Read = 11,
        // Names the EmaxPlus model (183) uses.
        Extended = 12,
        // Names the Flex3 model (143) uses.
        FluidicSettings = 13,
        // Names the LMB plug-in (075) uses.
        FullR = 14,
        Results = 15
    }

    /// <summary>
    /// Result of checking the checksum of acquired data.
    /// </summary>
    public enum ChecksumResult
    {
        NotAvailable,
        Pass,
        Fail,
    }

    /// <summary>
    /// Result of an executed reader command.
    /// </summary>
    public enum CommandResult
    {
        Success,
        Failed,
        Error,
        // Names the LMB plug-in (075) uses.
        NotSupported = 3,
        // Name the Gimli plug-in (131) uses.
        Communicationfailure = 4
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
        // Names the view controller (040) uses.
        GetFormulas = SendCommand + 1,
        LogEventInformation,
        // Names the Paradigm plug-in (086) uses.
        Initialize = 26,
        InstrumentConfigUI = 27,
        SetOrGetIsAutomated = 28,
        Temperature = 29,
        TopRowCalibration = 30,
        // Names the view controller (040) uses.
        StatusChanged = 31,
        // Names the EmaxPlus model (183) uses.
        Reset = 32,
        CloseDevice = 33,
        GetCommandsList = 34,
        IsReaderSupported = 35,
        SetAutomated = 36,
        IsSettingSupported = 37,
        SendPrint = 38,
        // Names the SpecL model (137) uses.
        SendString,
        OpenCloseDrawer,
        GetCanReadCuvette,
        // Names the FilterMax plug-in (096) uses.
        DisableTempControl = 60,
        Abort = 61,
        // Names the LMB plug-in (075) uses.
        ShutDown = 62,
        // Names the Flex3 sample app (124) uses.
        SendCustom = 70,
        // Names the Gimli plug-in (131) uses.
        UpdateSettings = 71
    }
}
