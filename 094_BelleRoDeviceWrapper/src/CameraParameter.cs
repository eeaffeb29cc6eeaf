/*
 * Gives symbolic names to 32-bit camera parameter identifiers, so code can refer to a setting by
 * name instead of by its raw number. Members are grouped under heading comments, and in many
 * groups the low byte of the value counts up by one in declaration order. Some of those values are
 * written out and the rest are left to the compiler. A member with no initializer gets the
 * previous member's value plus one, so the order of lines is part of the numbering. An initializer
 * appears wherever the next code is not simply one more than the last.
 */
namespace BelleRo.DeviceWrapper
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// No base type is declared, so the storage is int and every value must stay at or below
    /// 0x7FFFFFFF. A hex literal of 0x80000000 or more is a uint that will not convert implicitly,
    /// and an implicit increment past int.MaxValue fails to compile; the highest values here begin
    /// with 0x40. default(CameraParameter) is the zero member, None.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32")]
    public enum CameraParameter
    {
        // The value of 'none' matches the value used in the DeviceParameter structure.
        None = 0,

        // CameraParameters
        PanelModeEnable = 0x0801C100,
        /// <summary>
        /// Each member would otherwise follow the one above: BitDepthEnum is written as 0x0801C201
        /// because PanelModeEnable plus one would give 0x0801C101.
        /// </summary>
        BitDepthEnum = 0x0801C201,
        BlackLevel = 0x0801C402,
        CoolerEnable = 0x0801C103,
        CameraStateEnum = 0x0801C204,
        /// <summary>
        /// TransferSpeedEnum through LightModeEnum are CameraStateEnum plus one, two and so on, so
        /// they are 0x0801C205 to 0x0801C209. Adding, removing or moving a line here shifts every
        /// implicit value below it, up to the next initializer.
        /// </summary>
        TransferSpeedEnum,
        ImageTypeEnum,
        SensorModeEnum,
        PhotonCountingModeEnum,
        LightModeEnum,
        /// <summary>
        /// HighDynamicRangeModeEnable needs its own value: continuing from LightModeEnum would give
        /// 0x0801C20A, but it is 0x0801C10A, even though the low byte still steps from 09 to 0A.
        /// </summary>
        HighDynamicRangeModeEnable = 0x0801C10A,
        BayerInterpolationEnum = 0x0801C20B,
        /// <summary>
        /// VerticalShiftSpeedEnum is 0x0801C20C and VerticalClockVoltageEnum is 0x0801C20D, both
        /// counted on from BayerInterpolationEnum.
        /// </summary>
        VerticalShiftSpeedEnum,
        VerticalClockVoltageEnum,
        BlackoutModeEnable = 0x0801C10E,
        SharpnessEnum = 0x0801C20F,
        BaselineClampEnable = 0x0801C110,
        BaselineOffsetEnum = 0x0801C211,
        /// <summary>
        /// ImageResolutionEnum is BaselineOffsetEnum plus one, 0x0801C212, which ends this group's
        /// low-byte count at 0x12.
        /// </summary>
        ImageResolutionEnum,

        // CameraParam_Shared_ParameterIDs
        AsyncType = 0x08014800,
        /// <summary>
        /// ExtendedError is implicitly AsyncType plus one, 0x08014801.
        /// </summary>
        ExtendedError,
        ReadoutTimeInMsec = 0x08014402,
        IsReadoutModeDynamic = 0x08014103,
        /// <summary>
        /// AcquireUsesMessagePump is implicitly 0x08014104, one past IsReadoutModeDynamic.
        /// </summary>
        AcquireUsesMessagePump,
        StatusText = 0x08014305,
        MosaicChipType = 0x08014806,
        /// <summary>
        /// BitDepth is implicitly 0x08014807, a different value from BitDepthEnum (0x0801C201)
        /// above, so the two names cannot stand in for each other.
        /// </summary>
        BitDepth,
        ImageResolutionFactor = 0x08014408,
        IsUnloadRequiredForConfiguration = 0x08014109,

        // CameraParameters
        ChannelUsage = 0x08144800,

        // CameraParam_Exposure_ParameterIDs
        ExposureTimeInMsec = 0x0846C400,
        AutoExposureEnable = 0x0846C101,

        // CameraParam_Binning_ParameterIDs
        HBin = 0x080AC700,
        /// <summary>
        /// VBin and Binning carry their own values, 0x080AC701 and 0x080AC702.
        /// IsIntensityAffectedByBinning keeps the low byte at 03 but changes the third byte, so the
        /// implicit 0x080AC703 would be wrong for it.
        /// </summary>
        VBin = 0x080AC701,
        Binning = 0x080AC702,
        IsIntensityAffectedByBinning = 0x080A4103,

        // CameraParam_BleachCorrection_ParameterID
        BleachCorrectionEnable = 0x0811C100,

        // CameraParam_ClearMode_ParameterIds
        ClearCount = 0x0819C700,
        ClearModeEnum = 0x0819C201,

        // CameraParam_Gain_ParameterIDs
        Gain = 0x085AC400,
        GainEnum = 0x085AC201,
        /// <summary>
        /// GainTypeEnum and PreamplifierGainEnum count on from GainEnum as 0x085AC202 and
        /// 0x085AC203. IntensifierGain then carries its own 0x085AC404 and keeps the low byte at
        /// 04.
        /// </summary>
        GainTypeEnum,
        PreamplifierGainEnum,
        IntensifierGain = 0x085AC404,
        MultiplicationGainEnable = 0x085AC105,
        MultiplicationGain = 0x085AC406,
        MultiplicationGainEnum = 0x085AC207,

        // CameraParam_Sensitivity_ParameterIDs
        Sensitivity = 0x088CC400,
        SensitivityEnable = 0x088CC101,
        SensitivityEnum = 0x088CC202,

        // CameraParam_Shutter_Parameter_IDs
        ShutterMode = 0x08A0C200,
        ShutterOpenDelayInMsec = 0x08A0C801,
        /// <summary>
        /// ShutterCloseDelayInMsec is ShutterOpenDelayInMsec plus one, 0x08A0C802.
        /// </summary>
        ShutterCloseDelayInMsec,
        ElectronicShutterModeEnum = 0x08A0C203,

        // CameraParam_Temperature_ParameterIDs
        TemperatureSet = 0x08B44400,
        /// <summary>
        /// Temperature is implicitly 0x08B44401, one past TemperatureSet.
        /// </summary>
        Temperature,
        IsTemperatureReady = 0x08B44102,

        // CameraParam_OutputTrigger_ParameterIDs
        OutputTriggerEnum = 0x08BEC200,
        OutputTriggerDelayInMsec = 0x08BEC401,
        /// <summary>
        /// OutputTriggerWidthInMsec is implicitly 0x08BEC402. NumberOfTriggersPerFrame needs an
        /// initializer because the implicit value would be 0x08BEC403, not 0x08BEC803.
        /// </summary>
        OutputTriggerWidthInMsec,
        NumberOfTriggersPerFrame = 0x08BEC803,

        // CameraParam_Rgb_ParameterIDs
        RedEnable = 0x081EC100,
        /// <summary>
        /// GreenEnable, BlueEnable and ClearEnable are 0x081EC101, 0x081EC102 and 0x081EC103,
        /// counted on from RedEnable.
        /// </summary>
        GreenEnable,
        BlueEnable,
        ClearEnable,
        /// <summary>
        /// The white-balance run starts again at 0x081FC400, so the red, green and blue members
        /// after it are 0x081FC401 to 0x081FC403.
        /// </summary>
        WhiteBalance = 0x081FC400,
        RedWhiteBalance,
        GreenWhiteBalance,
        BlueWhiteBalance,
        /// <summary>
        /// Each availability flag is one past the one before: IsGreenChannelAvailable is 0x08204101
        /// and IsClearChannelAvailable is 0x08204103.
        /// </summary>
        IsRedChannelAvailable = 0x08204100,
        IsGreenChannelAvailable,
        IsBlueChannelAvailable,
        IsClearChannelAvailable,
        /// <summary>
        /// The per-channel exposures run from 0x0821C400 to 0x0821C403 in red, green, blue, clear
        /// order.
        /// </summary>
        RedExposureInMsec = 0x0821C400,
        GreenExposureInMsec,
        BlueExposureInMsec,
        ClearExposureInMsec,
        /// <summary>
        /// ClrGreenGain and ClrBlueGain are 0x0822C401 and 0x0822C402. The Enum variants restart at
        /// low byte 0x0A, so ClrGreenGainEnum is 0x0822C20B and ClrBlueGainEnum is 0x0822C20C.
        /// </summary>
        ClrRedGain = 0x0822C400,
        ClrGreenGain,
        ClrBlueGain,
        ClrRedGainEnum = 0x0822C20A,
        ClrGreenGainEnum,
        ClrBlueGainEnum,
        ClrRedOffset = 0x0823C400,
        /// <summary>
        /// ClrGreenOffset and ClrBlueOffset are implicitly 0x0823C401 and 0x0823C402.
        /// </summary>
        ClrGreenOffset,
        ClrBlueOffset,
        ClrScalingRedMin = 0x0824C800,
        /// <summary>
        /// Each colour's Min and Max use one third byte and its Ratio uses another, so every Ratio
        /// and the Min after it need initializers. The low byte still counts 00 to 08 across all
        /// nine, and ClrScalingRedMax is implicitly 0x0824C801.
        /// </summary>
        ClrScalingRedMax,
        ClrScalingRedRatio = 0x0824C402,
        ClrScalingGreenMin = 0x0824C803,
        ClrScalingGreenMax,
        ClrScalingGreenRatio = 0x0824C405,
        ClrScalingBlueMin = 0x0824C806,
        ClrScalingBlueMax,
        ClrScalingBlueRatio = 0x0824C408,
        ClrScalingByRatio = 0x08244100,
        /// <summary>
        /// ClrScalingByRange is implicitly 0x08244101.
        /// </summary>
        ClrScalingByRange,

        // CameraParam_Snap_ParameterIds
        SnapNumberOfFramesToAverage = 0x08AAC900,
        /// <summary>
        /// SnapNumberOfFramesToDivide follows implicitly as 0x08AAC901.
        /// </summary>
        SnapNumberOfFramesToDivide,
        SnapSubtractOffsetEnable = 0x08AAC102,
        SnapSubtractOffset = 0x08AAC803,
        AcquireByTrigger = 0x08AAC104,
        AcquireByTriggerEnum = 0x08AAC205,
        /// <summary>
        /// IsSnapSubtractBlackLevelEnable restarts the low byte at 00, under third byte 0x41
        /// instead of the 0xC1 to 0xC9 used above it.
        /// </summary>
        IsSnapSubtractBlackLevelEnable = 0x08AA4100,

        // CameraParam_MultipleCamera_ParameterIDs
        MultipleCameraSelection = 0x0832C700,
        SecondaryFocalPlanePosition = 0x0832C401,
        MultipleCameraFormat = 0x08324800,

        // CameraParam_Live_ParameterIDs
        LiveFramesToAverage = 0x0864C700,
        LiveByTrigger = 0x0864C101,
        LiveByTriggerEnum = 0x0864C202,
        LiveAutoExposureEnable = 0x0864C103,
        LiveFastFocusEnable = 0x0864C104,
        LiveBinning = 0x0864C705,
        IsLiveSubtractBlackLevelEnable = 0x08644100,
        /// <summary>
        /// LiveIsDeviceImageAllowed is implicitly 0x08644101.
        /// </summary>
        LiveIsDeviceImageAllowed,
        LiveImageWidth = 0x08644702,
        /// <summary>
        /// LiveImageHeight and FocusModeImageDepth follow LiveImageWidth as 0x08644703 and
        /// 0x08644704.
        /// </summary>
        LiveImageHeight,
        FocusModeImageDepth,
        LiveDualCameraStateEnum = 0x0866C200,
        LiveFocusIndicatorEnable = 0x0867C100,
        LiveFocusIndicatorValue = 0x08674400,
        /// <summary>
        /// LiveFocusIndicatorMaxValue is implicitly 0x08674401.
        /// </summary>
        LiveFocusIndicatorMaxValue,

        // CameraParam_Sequence_ParameterIDs
        SequenceReleaseMemory = 0x0896C100,
        SequenceCameraStateEnum = 0x0896C201,
        /// <summary>
        /// SequenceShutterModeEnum is 0x0896C202 and SequenceNumberOfFramesToAverage is 0x0896C704,
        /// each one past the line above it.
        /// </summary>
        SequenceShutterModeEnum,
        SequenceNumberOfFramesToSkip = 0x0896C703,
        SequenceNumberOfFramesToAverage,
        SequenceAutoStop = 0x0896C105,
        SupportsSequence = 0x089A4100,
        SequenceNumberOfAcquiredFrames = 0x089A4901,
        SequenceWidth = 0x089A4802,
        /// <summary>
        /// SequenceHeight is implicitly 0x089A4803, one past SequenceWidth.
        /// </summary>
        SequenceHeight,
        SequenceSizeInBytesFrameCount = 0x089A8904,
        SequenceSizeInBytes = 0x089A4A05,
        SequenceTimeInSecFrameCount = 0x089A8906,
        SequenceTimeInSec = 0x089A4407,
        SequencePerformanceWarningText = 0x089A4308,
        /// <summary>
        /// SequenceProgress jumps its low byte to 0x64 instead of continuing at 09.
        /// SequenceCircularModeEnable carries its own value, so nothing after this line inherits
        /// from it.
        /// </summary>
        SequenceProgress = 0x089A4164,
        SequenceCircularModeEnable = 0x0897C100,
        SequenceCircularModePercentFull = 0x08974900,
        SequenceByTriggerEnable = 0x089CC100,
        /// <summary>
        /// SequenceByFirstTriggerEnable is implicitly 0x089CC101.
        /// </summary>
        SequenceByFirstTriggerEnable,
        SequenceDualCameraStateEnum = 0x0898C200,
        SequenceDualCameraDiffFrameIndex = 0x08988900,
        SequenceDualCameraDiffInMsec = 0x08984900,
        SequencePreviewEnable = 0x089BC100,
        SequencePreviewInterval = 0x089BC901,
        SequenceToHardDiskEnable = 0x0899C100,
        SequenceHardDiskFilePath = 0x0899C301,
        /// <summary>
        /// SequenceHandler also ends in 0x64 instead of continuing the count, and the next member
        /// resets with its own initializer.
        /// </summary>
        SequenceHandler = 0x0899CD64,
        SequenceHardDiskAvailInBytes = 0x08994C00,
        /// <summary>
        /// SequenceHardDiskFootprintInBytes is implicitly 0x08994C01, and
        /// SequenceHardDiskTmpFootprintInBytes further down is 0x08994C04.
        /// </summary>
        SequenceHardDiskFootprintInBytes,
        SequenceHardDiskNumberOfMissedFrames = 0x08994A02,
        SequenceHardDiskTmpAvailInBytes = 0x08994C03,
        SequenceHardDiskTmpFootprintInBytes,

        // CameraParam_Frame_Integration_ParameterIDs
        IntegrateFramesEnable = 0x08D2C100,
        IntegrateNumberOfFrames = 0x08D2C801,

        // CameraParam_NoiseFilter_ParameterIDs
        NoiseFilterThreshold = 0x0873C800,
        NoiseFilterEnable = 0x0873C101,
        NoiseFilterEnum = 0x0873C202,

        // CameraParam_Pmt_ParameterIDs
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt1Gain = 0x0878C400,
        /// <summary>
        /// The SuppressMessage lines only silence a spelling rule and play no part in numbering, so
        /// Pmt2Gain and Pmt3Gain are still 0x0878C401 and 0x0878C402.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt2Gain,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt3Gain,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt1Offset = 0x0878C40A,
        /// <summary>
        /// Pmt2Offset and Pmt3Offset follow Pmt1Offset as 0x0878C40B and 0x0878C40C, so this family
        /// has no member at low bytes 03 to 09.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt2Offset,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt3Offset,

        // CameraParam_DefaultParameterIDs
        DefaultGain = 0x08284400,
        /// <summary>
        /// DefaultMultiplicationGain to DefaultSensitivity are 0x08284401 to 0x08284404.
        /// DefaultBaselineOffsetEnum is written as 0x08284705 because the implicit 0x08284405 would
        /// have a different third byte.
        /// </summary>
        DefaultMultiplicationGain,
        DefaultIntensifierGain,
        DefaultBlackLevel,
        DefaultSensitivity,
        DefaultBaselineOffsetEnum = 0x08284705,

        // CameraParam_Advanced_ParameterIDs
        AdvancedModeEnum = 0x0882C200,
        /// <summary>
        /// Every member from AdvancedModeEnum to AntiHaloCorrectionAsymmetry carries an
        /// initializer. The third byte varies among them while the low byte counts 00 to 0F.
        /// </summary>
        ElectronsPerCount = 0x0882CA01,
        BiasEnable = 0x0882C102,
        BiasLevel = 0x0882CA03,
        BlackLockEnable = 0x0882C104,
        BlackLockAduPerElectron = 0x0882CA05,
        TopLockEnable = 0x0882C106,
        TopLockAduPerElectron = 0x0882CA07,
        DespeckleEnable = 0x0882C108,
        DespeckleThreshold = 0x0882C409,
        FlatFieldCorrectionEnable = 0x0882C10A,
        SpotNoiseReducerEnable = 0x0882C10B,
        AdvancedModeWavelength = 0x0882C40C,
        AdvancedModeBitShift = 0x0882C80D,
        AntiHaloCorrectionEnable = 0x0882C10E,
        AntiHaloCorrectionAsymmetry = 0x0882C80F,
        /// <summary>
        /// AntiHaloCorrectionSaturation and AntiHaloCorrectionStrength are implicitly 0x0882C810
        /// and 0x0882C811.
        /// </summary>
        AntiHaloCorrectionSaturation,
        AntiHaloCorrectionStrength,

        // CameraParam_Other_ParameterIDs
        CameraInformation = 0x083C0000,
        LiveImagePtr = 0x083CCD01,
        OptMeasureWhiteRefRectResult = 0x083D4800,
        OptMeasureBlackRefRectResult = 0x080FC801,
        WavelengthIndex = 0x086EC700,

        // CameraParam_Laser_ParameterIDs
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt1Enable = 0x1001C100,
        /// <summary>
        /// Each numbered run in this group gives member 1 an initializer and leaves members 2 to 4
        /// implicit, so ProtocolPmt2Enable to ProtocolPmt4Enable are 0x1001C101 to 0x1001C103.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt2Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt3Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt4Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt1Voltage = 0x1001C40A,
        /// <summary>
        /// ProtocolPmt2Voltage to ProtocolPmt4Voltage are 0x1001C40B to 0x1001C40D.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt2Voltage,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt3Voltage,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt4Voltage,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt1Enable = 0x1001C114,
        /// <summary>
        /// ScanPmt2Enable to ScanPmt4Enable are 0x1001C115 to 0x1001C117.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt2Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt3Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt4Enable,
        ProtocolLaser1Enable = 0x1001C11E,
        /// <summary>
        /// ProtocolLaser2Enable to ProtocolLaser4Enable are implicitly 0x1001C11F to 0x1001C121.
        /// </summary>
        ProtocolLaser2Enable,
        ProtocolLaser3Enable,
        ProtocolLaser4Enable,
        /// <summary>
        /// ProtocolLaser2Power to ProtocolLaser4Power follow as 0x1001C629 to 0x1001C62B.
        /// </summary>
        ProtocolLaser1Power = 0x1001C628,
        ProtocolLaser2Power,
        ProtocolLaser3Power,
        ProtocolLaser4Power,
        /// <summary>
        /// ScanLaser1Enable to ScanLaser4Enable are 0x1001C126 to 0x1001C129. Their low bytes
        /// overlap those of the power run, but the third byte (C1 against C6) keeps every full
        /// value distinct.
        /// </summary>
        ScanLaser1Enable = 0x1001C126,
        ScanLaser2Enable,
        ScanLaser3Enable,
        ScanLaser4Enable,
        /// <summary>
        /// Laser1Wavelength to Laser4Wavelength take 0x1001443C to 0x1001443F. The power-output,
        /// on-time, availability, max-power, test-result and service runs below follow the same
        /// pattern of one initializer and three implicit members.
        /// </summary>
        Laser1Wavelength = 0x1001443C,
        Laser2Wavelength,
        Laser3Wavelength,
        Laser4Wavelength,
        Laser1PowerOutput = 0x10014846,
        Laser2PowerOutput,
        Laser3PowerOutput,
        Laser4PowerOutput,
        Laser1OnTime = 0x10014850,
        Laser2OnTime,
        Laser3OnTime,
        Laser4OnTime,
        /// <summary>
        /// LaserAvailableConfigIndex (0x1001CA5A) is declared before the
        /// LaserAvailableInConfigLaser run (0x1001C158 to 0x1001C15B), so declaration order here is
        /// not numeric order.
        /// </summary>
        LaserAvailableConfigIndex = 0x1001CA5A,
        LaserAvailableInConfigLaser1 = 0x1001C158,
        LaserAvailableInConfigLaser2,
        LaserAvailableInConfigLaser3,
        LaserAvailableInConfigLaser4,
        Laser1MaxPowerAvailable = 0x1001486E,
        Laser2MaxPowerAvailable,
        Laser3MaxPowerAvailable,
        Laser4MaxPowerAvailable,
        Laser1MaxPowerTestResult = 0x10014178,
        Laser2MaxPowerTestResult,
        Laser3MaxPowerTestResult,
        Laser4MaxPowerTestResult,
        Laser1NeedsService = 0x10014182,
        Laser2NeedsService,
        Laser3NeedsService,
        Laser4NeedsService,
        /// <summary>
        /// These seven members have low bytes 0xC8 to 0xCE in order. Each is written out, and the
        /// third byte varies among them.
        /// </summary>
        ScanActiveReadChannel = 0x1001C8C8,
        ScanPassesToAverage = 0x1001C9C9,
        ProtocolLasersReadySeconds = 0x1001C8CA,
        LastCalibrationTime = 0x1001CACB,
        CalibrationInterval = 0x1001CACC,
        MaxScanWidth = 0x1001C7CD,
        MaxScanHeight = 0x1001C7CE,

        // CameraParam_Color_ParameterIDs
        GammaMode = 0x2001C800,
        /// <summary>
        /// Gamma and DefectCorrectionEnable need initializers because the third byte moves from C8
        /// to C4 to C1 while the low byte counts 00 to 02.
        /// </summary>
        Gamma = 0x2001C401,
        DefectCorrectionEnable = 0x2001C102,
        IsSliderPresent = 0x20014100,
        /// <summary>
        /// IsClearFilterPresent and AreRgbFiltersPresent are implicitly 0x20014101 and 0x20014102.
        /// </summary>
        IsClearFilterPresent,
        AreRgbFiltersPresent,
        ExposureAdjustFactor = 0x2046C400,
        ColorOrder = 0x201EC200,
        GainAutoExposeLimitEnum = 0x205AC200,
        SnapAutoSubtractBlackLevelEnable = 0x20AAC100,
        LiveBrightness = 0x2064C400,
        /// <summary>
        /// LiveGamma is implicitly 0x2064C401.
        /// </summary>
        LiveGamma,
        LiveFilter = 0x2064C702,
        LiveGainAutoExposeLimit = 0x2068C700,
        LiveGainEnum = 0x2068C201,
        FluorColorProcessingEnable = 0x2082C100,
        /// <summary>
        /// EnhanceColorsEnable is implicitly 0x2082C101.
        /// </summary>
        EnhanceColorsEnable,
        SpotCamExposureMsec = 0x206EC400,
        SpotCamGainEnum = 0x206EC201,
        SpotHintSnapDepth = 0x206EC702,
        SpotCamRedExposureInMsec = 0x206EC40A,
        /// <summary>
        /// SpotCamGreenExposureInMsec to SpotCamClearExposureInMsec are 0x206EC40B to 0x206EC40D.
        /// SpotLiveFromSpotDropIn then continues the low byte at 0x0E with its own initializer.
        /// </summary>
        SpotCamGreenExposureInMsec,
        SpotCamBlueExposureInMsec,
        SpotCamClearExposureInMsec,
        SpotLiveFromSpotDropIn = 0x206EC10E,
        Hue = 0x1801C800,
        /// <summary>
        /// Saturation and Sharpness follow Hue as 0x1801C801 and 0x1801C802. Sharpness is a
        /// separate value from SharpnessEnum (0x0801C20F).
        /// </summary>
        Saturation,
        Sharpness,

        // CameraParam_Parameters
        LiveAverageModeEnum = 0x1864C200,

        // CameraParam_Init_ParameterIDs
        Initialize = 0x183CC000,

        // CameraParam_SequenceRes_ParameterIDs
        SequenceResModeEnum = 0x1896C200,

        // CameraParam_MultiGain_ParameterIDs
        IsMultiplicationGainFragile = 0x285A4100,

        // CameraParam_Intensifier_ParameterIDs
        IntensifierModeEnum = 0x3001C200,

        // CameraParam_Frame_Exposure_ParameterIDs
        Frame0Exposure = 0x3050C400,
        /// <summary>
        /// Frame1Exposure to Frame15Exposure are each one more than the line above, so the frame
        /// number equals the low byte and Frame15Exposure is 0x3050C40F.
        /// </summary>
        Frame1Exposure,
        Frame2Exposure,
        Frame3Exposure,
        Frame4Exposure,
        Frame5Exposure,
        Frame6Exposure,
        Frame7Exposure,
        Frame8Exposure,
        Frame9Exposure,
        Frame10Exposure,
        Frame11Exposure,
        Frame12Exposure,
        Frame13Exposure,
        Frame14Exposure,
        Frame15Exposure,

        // CameraParam_ReInitialize_ParameterIDs
        RequiresInitialize = 0x303CC164,

        // CameraParam_EasyMultiGain_ParameterIDs
        EasyMultiplicationGainEnable = 0x385AC100,

        // CameraParam_Zallevel_Processing_ParameterIDs
        ZallevelProcessingInterfacePtr = 0x4001CD00,
        /// <summary>
        /// The processing members each carry an initializer, spread over the 0x4001, 0x406E and
        /// 0x4005 upper halves. Under 0x406E and 0x4005 the low byte restarts at 00 whenever the
        /// third byte changes.
        /// </summary>
        ZallevelProcessingAlignmentCalibrationFilePath = 0x406EC300,
        ZallevelProcessingEnable = 0x406EC101,
        ZallevelProcessingModeEnum = 0x406EC202,
        ZallevelProcessingBlackLevel = 0x406EC403,
        ZallevelProcessingIsAllowed = 0x406E4100,
        ZallevelProcessingCalibrationIsValid = 0x406E4101,
        ZallevelProcessingCalibrationIsBusy = 0x406E4102,
        ZallevelProcessingBackgroundCorrectionFilePath = 0x4005C300,
        ZallevelProcessingBackgroundCorrectionEnable = 0x4005C101,
        ZallevelProcessingBackgroundCorrectionAdjustment = 0x4005C902,
        ZallevelProcessingBackgroundCorrectionIsValid = 0x40054100,

        // CameraParam_Zallevel_DeviceInterface_ParameterIDs
        ZallevelDsdDeviceInterfacePtr = 0x4001CD64,
        /// <summary>
        /// ZallevelAmhDeviceInterfacePtr is implicitly 0x4001CD65, one past
        /// ZallevelDsdDeviceInterfacePtr.
        /// </summary>
        ZallevelAmhDeviceInterfacePtr,

        // CameraParam_Channel_ParameterIDs
        ZallevelDsdFirstChannelIndex = 0x40054766,
        /// <summary>
        /// ZallevelDsdNextChannelIndex is implicitly 0x40054767.
        /// </summary>
        ZallevelDsdNextChannelIndex,

        // The names 113 (BelleRo.Hardware) uses that this enum did not hold; families 0x08E0 to 0x08E8, none sharing a value.
        AbsoluteSensitivityEnabled = 0x08E0C100,
        /// <summary>
        /// Every member from here to the end has an initializer, so inserting or reordering lines
        /// never shifts a value. In the 0x08E0 family the low byte counts 0x00 to 0x5A in
        /// declaration order; for example, AccumulationRateOld is 0x08E0C408, next to
        /// AccumulationRate.
        /// </summary>
        AbsoluteSensitivityEnabledAvailability = 0x08E04201,
        AbsoluteSensitivityEnabledMax = 0x08E04102,
        AccumulationCount = 0x08E0C703,
        AccumulationCountAvailability = 0x08E04204,
        AccumulationCountMax = 0x08E04705,
        AccumulationCountMin = 0x08E04706,
        AccumulationRate = 0x08E0C407,
        AccumulationRateOld = 0x08E0C408,
        AdcOffset = 0x08E0C709,
        AdcOffsetOld = 0x08E0C70A,
        AdcOffsetRange = 0x08E0400B,
        Bin = 0x08E0C70C,
        BinOld = 0x08E0C70D,
        ConversionFactor = 0x08E0440E,
        CoolerActive = 0x08E0C10F,
        CoolerActiveOld = 0x08E0C110,
        CoolingFanEnabled = 0x08E0C111,
        CoolingFansAvailable = 0x08E04112,
        CoolingMode = 0x08E0C213,
        CoolingModeAvailability = 0x08E04214,
        CoolingModeMax = 0x08E04215,
        CoolingModeOld = 0x08E0C216,
        CoolerTargetTemperature = 0x08E0C417,
        CoolerTargetTemperatureOld = 0x08E0C418,
        CropRegion = 0x08E0C019,
        ElectronMultiplierEnabled = 0x08E0C11A,
        ElectronMultiplierEnabledAvailability = 0x08E0421B,
        ElectronMultiplierEnabledMax = 0x08E0411C,
        ElectronMultiplierGain = 0x08E0C41D,
        ElectronMultiplierGainAvailability = 0x08E0421E,
        ElectronMultiplierGainMax = 0x08E0441F,
        ElectronMultiplierGainMin = 0x08E04420,
        ElectronMultiplierGainOld = 0x08E0C421,
        ImeName = 0x08E04322,
        ImeVersion = 0x08E04323,
        Light = 0x08E0C424,
        LightMax = 0x08E04425,
        ReadoutMode = 0x08E0C226,
        ReadoutModeAvailability = 0x08E04227,
        ReadoutModeOld = 0x08E0C228,
        ReadoutRate = 0x08E0C229,
        ReadoutRateMax = 0x08E0422A,
        ReadoutRateOld = 0x08E0C22B,
        ReadoutTime = 0x08E0C42C,
        ReadoutTimeOld = 0x08E0C42D,
        SensorTemperatureReading = 0x08E0442E,
        SensorTemperatureSetpoint = 0x08E0C42F,
        SensorTemperatureSetpointAvailability = 0x08E04230,
        SensorTemperatureSetpointOld = 0x08E0C431,
        SerialNumber = 0x08E04332,
        ShutterOpenBeforeTrigger = 0x08E0C433,
        ShutterOpenBeforeTriggerMax = 0x08E04434,
        ShutterOpenDelay = 0x08E0C435,
        ShutterOpenDelayMax = 0x08E04436,
        ShutterPeriod = 0x08E0C437,
        ShutterTimeExposure = 0x08E0C438,
        ShutterTimeExposureAvailability = 0x08E04239,
        ShutterTimeExposureMax = 0x08E0443A,
        ShutterTimeExposureMin = 0x08E0443B,
        ShutterTimeExposureMode = 0x08E0C23C,
        ShutterTimeExposureModeAvailability = 0x08E0423D,
        ShutterTimeExposureModeMax = 0x08E0423E,
        ShutterTimeExposureModeOld = 0x08E0C23F,
        ShutterTimeExposureOld = 0x08E0C440,
        ShutterTimeExposureResolution = 0x08E04441,
        SpectrometerGratingCenterWavelength = 0x08E0C442,
        PixelScanningMode = 0x08E0C243,
        ParallelShift = 0x08E0C744,
        ParallelSpeed = 0x08E0C245,
        ScanLineDelay = 0x08E0C446,
        ExposureStartSignal = 0x08E0C247,
        ExposureEndSignal = 0x08E0C248,
        ShutterTriggerMode = 0x08E0C249,
        DcOffsetEnabled = 0x08E0C14A,
        TriggerTimeOut = 0x08E0C44B,
        PreExposureSequence = 0x08E0C24C,
        PreTriggerTiming = 0x08E0C44D,
        RepetitiveFreeRun = 0x08E0C14E,
        RepetitiveFreeRunTimingPreTriggerTiming = 0x08E0C44F,
        RepetitiveFreeRunNumberOfRepetitions = 0x08E0C750,
        LowRateWarningEnabled = 0x08E0C151,
        CameraMaster = 0x08E0C152,
        AcquisitionOwner = 0x08E0C353,
        SettingsRevision = 0x08E0C754,
        UsageModel = 0x08E0C255,
        DriverCapabilities = 0x08E04756,
        TestImageEnabled = 0x08E0C157,
        TestImageEnabledOld = 0x08E0C158,
        TestImageExposureResult = 0x08E0C459,
        TestImageExposureResultOld = 0x08E0C45A,
        /// <summary>
        /// The 0x08E1 family restarts the low byte at 0x00 and counts to 0x1D.
        /// </summary>
        VaccumDetectionTimingAverage0 = 0x08E1C400,
        VaccumDetectionTimingAverage1 = 0x08E1C401,
        VaccumDetectionTimingAverage2 = 0x08E1C402,
        VaccumDetectionTimingCapacityDetection0 = 0x08E1C403,
        VaccumDetectionTimingCapacityDetection1 = 0x08E1C404,
        VaccumDetectionTimingCapacityDetection2 = 0x08E1C405,
        VaccumDetectionTimingSubtractionTiming0 = 0x08E1C406,
        VaccumDetectionTimingSubtractionTiming1 = 0x08E1C407,
        VaccumDetectionTimingSubtractionTiming2 = 0x08E1C408,
        VaccumDetectionTimingSaturationTiming = 0x08E1C409,
        VaccumAverageTimePerPixel0 = 0x08E1C40A,
        VaccumAverageTimePerPixel1 = 0x08E1C40B,
        VaccumAverageTimePerPixel2 = 0x08E1C40C,
        VaccumAverageTimePerPixel3 = 0x08E1C40D,
        VaccumAverageTimePerPixelOffset = 0x08E1C40E,
        VaccumAverageTimePerLine = 0x08E1C40F,
        VaccumDetectionTimeOut = 0x08E1C410,
        VaccumEnabled = 0x08E1C111,
        VaccumMode = 0x08E1C212,
        VaccumAdjustmentTimingMode = 0x08E1C213,
        VaccumAdjustmentTiming = 0x08E1C414,
        VaccumVacuumActualTime0 = 0x08E14415,
        VaccumVacuumActualTime1 = 0x08E14416,
        VaccumVacuumActualTime2 = 0x08E14417,
        VaccumCleanCycleCount = 0x08E1C718,
        VaccumCleanCyclePeriod = 0x08E1C419,
        VaccumCleanSerialRegister = 0x08E1C11A,
        VaccumCleanSerialRegisterCycle = 0x08E1C71B,
        VaccumCleanParallelRegister = 0x08E1C11C,
        VaccumCleanParallelRegisterCycle = 0x08E1C71D,
        /// <summary>
        /// The 0x08E2 family holds six members, with low bytes 0x00 to 0x05.
        /// </summary>
        DelayTimeOnThetaAxisUpdateSelectionIsAvailable = 0x08E24100,
        ThetaAxisPositionLimit = 0x08E2C401,
        TimingResetEnabled = 0x08E2C102,
        TimingResetCount = 0x08E2C703,
        TimingResetTime = 0x08E2C404,
        TimingVideoOutputEnabled = 0x08E2C105,
        /// <summary>
        /// The 0x08E3 family counts 0x00 to 0x1D: the 20mhz-named members take 0x00 to 0x0D and the
        /// 10mhz-named ones take 0x0E to 0x1D.
        /// </summary>
        SpecialGainExport20mhzUsesElectronMultiplication = 0x08E3C100,
        SpecialGainExport20mhzBinnedGain = 0x08E3C401,
        SpecialGainExport20mhzUsesColorProcess = 0x08E3C102,
        SpecialGainExport20mhzColorProcess = 0x08E3C703,
        SpecialGainExport20mhzRGain = 0x08E3C404,
        SpecialGainExport20mhzGGain = 0x08E3C405,
        SpecialGainExport20mhzBGain = 0x08E3C406,
        SpecialGainExport20mhzWhiteBalanceRGain = 0x08E3C407,
        SpecialGainExport20mhzWhiteBalanceGGain = 0x08E3C408,
        SpecialGainExport20mhzWhiteBalanceBGain = 0x08E3C409,
        SpecialGainExport20mhzColorCorrectionNumerator = 0x08E3C70A,
        SpecialGainExport20mhzColorCorrectionDenominator = 0x08E3C70B,
        SpecialGainExport20mhzNoiseReductionNumerator = 0x08E3C70C,
        SpecialGainExport20mhzNoiseReductionDenominator = 0x08E3C70D,
        SpecialGainExport10mhzUsesSmear = 0x08E3C10E,
        SpecialGainExport10mhzBlackAdjust = 0x08E3C70F,
        SpecialGainExport10mhzCrtContrast = 0x08E3C410,
        SpecialGainExport10mhzBinnedGain = 0x08E3C411,
        SpecialGainExport10mhzUsesColorProcess = 0x08E3C112,
        SpecialGainExport10mhzColorProcess = 0x08E3C713,
        SpecialGainExport10mhzRGain = 0x08E3C414,
        SpecialGainExport10mhzGGain = 0x08E3C415,
        SpecialGainExport10mhzBGain = 0x08E3C416,
        SpecialGainExport10mhzWhiteBalanceRGain = 0x08E3C417,
        SpecialGainExport10mhzWhiteBalanceGGain = 0x08E3C418,
        SpecialGainExport10mhzWhiteBalanceBGain = 0x08E3C419,
        SpecialGainExport10mhzColorCorrectionNumerator = 0x08E3C71A,
        SpecialGainExport10mhzColorCorrectionDenominator = 0x08E3C71B,
        SpecialGainExport10mhzNoiseReductionNumerator = 0x08E3C71C,
        SpecialGainExport10mhzNoiseReductionDenominator = 0x08E3C71D,
        /// <summary>
        /// The 0x08E4 family runs 0x00 to 0x2A over forty-three members.
        /// </summary>
        SpecialGainExpress20MhzReadRate = 0x08E4C200,
        SpecialGainExportIITYHamamatsuSrcGain = 0x08E4C401,
        SpecialGainExportIITYHamamatsuVideoGain = 0x08E4C402,
        SpecialGainExportIITYHamamatsuPhotocathodeVoltage = 0x08E4C403,
        SpecialGainExportIITYHamamatsuMcpGain = 0x08E4C404,
        SpecialGainExportIITYHamamatsuPhosphorGain = 0x08E4C405,
        SpecialGainExportIITYHamamatsuVisibleGain = 0x08E4C406,
        SpecialGainExportIIYHamamatsuMcpGain = 0x08E4C407,
        SpecialGainExportIIYHamamatsuVisibleGain = 0x08E4C408,
        SpecialGainExportIITXHamamatsuSrcGain = 0x08E4C409,
        SpecialGainExportIITXHamamatsuVideoGain = 0x08E4C40A,
        SpecialGainExportIITXHamamatsuPhotocathodeVoltage = 0x08E4C40B,
        SpecialGainExportIITXHamamatsuMcpGain = 0x08E4C40C,
        SpecialGainExportIITXHamamatsuPhosphorGain = 0x08E4C40D,
        SpecialGainExportIITXHamamatsuVisibleGain = 0x08E4C40E,
        SpecialGainExportIIIXHamamatsuMinimumGate = 0x08E4C40F,
        SpecialGainExportIIIXHamamatsuMaximumGate = 0x08E4C410,
        SpecialGainExportIIIXHamamatsuGateWidth = 0x08E4C411,
        SpecialGainExportIIIXHamamatsuGateDelay = 0x08E4C412,
        SpecialGainExportIIIXHamamatsuGatePulsePeriod = 0x08E4C413,
        SpecialGainExportIIIXHamamatsuGatePulseCount = 0x08E4C714,
        SpecialGainExportIIIXHamamatsuSrcGain = 0x08E4C415,
        SpecialGainExportIIIXHamamatsuVideoGain = 0x08E4C416,
        SpecialGainExportIIIXHamamatsuPhotocathodeVoltage = 0x08E4C417,
        SpecialGainExportIIIXHamamatsuMcpGain = 0x08E4C418,
        SpecialGainExportIIIXHamamatsuPhosphorGain = 0x08E4C419,
        SpecialGainExportIIIXHamamatsuVisibleGain = 0x08E4C41A,
        SpecialGainExportIIIXHamamatsuIiOnOff = 0x08E4C11B,
        SpecialGainExportIIIXHamamatsuVideoOnScreenDisplayOnOff = 0x08E4C11C,
        SpecialGainExportIIIXHamamatsuVideoOnScreenDisplayPosition = 0x08E4C71D,
        SpecialGainExportIIIXHamamatsuTriggerMode = 0x08E4C21E,
        SpecialGainExportIIIXHamamatsuTriggerMonitorSourceLevel = 0x08E4C41F,
        SpecialGainExportIIIXHamamatsuTriggerMonitorVisibleLevel = 0x08E4C420,
        SpecialGainExportIIIXHamamatsuTriggerMonitorFastLevel = 0x08E4C421,
        SpecialGainExportIIIXHamamatsuTriggerMonitorLevelTimeMs = 0x08E4C422,
        SpecialGainExportIIIYHamamatsuMcpGain = 0x08E4C423,
        SpecialGainExportIIIYHamamatsuVisibleGain = 0x08E4C424,
        SpecialGainExportIIIYHamamatsuIiOnOff = 0x08E4C125,
        SpecialGainExportIIIYHamamatsuVideoOnScreenDisplayOnOff = 0x08E4C126,
        SpecialGainExportIIIYHamamatsuVideoOnScreenDisplayPosition = 0x08E4C727,
        SpecialGainExportIIIYHamamatsuTriggerMode = 0x08E4C228,
        SpecialGainExportIIIYHamamatsuTriggerMonitorMcpLevel = 0x08E4C429,
        SpecialGainExportIIIYHamamatsuTriggerMonitorVisibleLevel = 0x08E4C42A,
        /// <summary>
        /// The 0x08E5 family covers low bytes 0x00 to 0x09.
        /// </summary>
        PvcamPortMultiplierSelection = 0x08E5C200,
        PvcamIsoSpeedSelection = 0x08E5C201,
        PvcamResetStatusLed = 0x08E5C002,
        PrincetonJadeHoVbLevel = 0x08E5C203,
        PvcamGainMultEnable = 0x08E5C104,
        PvcamGainMultFactor = 0x08E5C705,
        PvcamMultiplierGainMax = 0x08E54706,
        PvcamMultiplierGainMin = 0x08E54707,
        PvcamTemp = 0x08E5C408,
        PvcamTempSetpoint = 0x08E5C409,
        /// <summary>
        /// The 0x08E6 family runs 0x00 to 0x22, ending with ShutterModeSmartStream.
        /// </summary>
        StreamingFilteringOptions = 0x08E6C200,
        StreamingPacketCount = 0x08E6C701,
        StreamingExposureWide = 0x08E6C702,
        StreamingExposureNarrow = 0x08E6C703,
        StreamingExposureMicroseconds = 0x08E6C404,
        StreamingExposureNumerator = 0x08E6C705,
        StreamingExposureDenominator = 0x08E6C706,
        StreamingExposureLines = 0x08E6C707,
        StreamingEmgainDriverSetSH = 0x08E6C708,
        StreamingAvailableColors = 0x08E64709,
        StreamingColorTemp = 0x08E6C40A,
        StreamingUeyeExposureTime = 0x08E6C40B,
        StreamingUeyeExposureTimeNumerator = 0x08E6C70C,
        StreamingUeyeExposureTimeDenominator = 0x08E6C70D,
        StreamingExtendedGain = 0x08E6C40E,
        StreamingExtendedGainWide = 0x08E6C40F,
        StreamingPvcamFastExposureMode = 0x08E6C210,
        StreamingNumCircBufs = 0x08E6C711,
        StreamingCircBufSize = 0x08E6C712,
        StreamingLiveFreeRunTimeout = 0x08E6C413,
        StreamingExposeSHPhase = 0x08E6C714,
        StreamingPvcamPixelTime = 0x08E6C715,
        StreamingPvcamFramesPerTrigger = 0x08E6C716,
        StreamingFrameCount = 0x08E6C717,
        StreamingFrameRate = 0x08E6C418,
        StreamingBufferMode = 0x08E6C219,
        StreamingSaveToDisk = 0x08E6C11A,
        StreamingDiskBufferSize = 0x08E6C71B,
        StreamingTriggerMode = 0x08E6C21C,
        StreamingTriggerTimeout = 0x08E6C41D,
        StreamingDisplayEnabled = 0x08E6C11E,
        StreamingDisplayInterval = 0x08E6C71F,
        StreamingTimestampEnabled = 0x08E6C120,
        StreamingDroppedFrameCount = 0x08E64721,
        ShutterModeSmartStream = 0x08E6C222,
        /// <summary>
        /// The 0x08E7 family runs 0x00 to 0x0E.
        /// </summary>
        LiveModeFilteringOptions = 0x08E7C200,
        LiveModeExposeSHPhase = 0x08E7C701,
        LiveModeExposeWide = 0x08E7C702,
        LiveModeExposeNarrow = 0x08E7C703,
        LiveModeExposeMicroseconds = 0x08E7C404,
        LiveModeExposeNumerator = 0x08E7C705,
        LiveModeExposeDenominator = 0x08E7C706,
        LiveModeExposeLines = 0x08E7C707,
        LiveModeEmgainDriverSetSH = 0x08E7C708,
        LiveModeAvailableColors = 0x08E74709,
        LiveModeColorTemp = 0x08E7C40A,
        LiveModePvcamPixelTime = 0x08E7C70B,
        LiveModePvcamFramesPerTrigger = 0x08E7C70C,
        LiveModeExtendedGain = 0x08E7C40D,
        LiveModeExtendedGainWide = 0x08E7C40E,
        /// <summary>
        /// The 0x08E8 family runs 0x00 to 0x3B over sixty members.
        /// </summary>
        IXUsePixelBinning = 0x08E8C100,
        IXUsePixelBinningOld = 0x08E8C101,
        IXUseChipBinning = 0x08E8C102,
        IXUseChipBinningOld = 0x08E8C103,
        IXEnableShutterCamera = 0x08E8C104,
        IXEnableShutterCameraOld = 0x08E8C105,
        IXEnableBackDoorIllumination = 0x08E8C106,
        IXCameraVoltageLevel = 0x08E8C207,
        IXBackDoorIlluminationTimeOut = 0x08E8C408,
        IXBackDoorIlluminationWarningTime = 0x08E8C409,
        IXBackDoorIlluminationAlarmTime = 0x08E8C40A,
        IXBackDoorIlluminationDimmerLevel = 0x08E8C70B,
        IXBackDoorIlluminationDimmerLevelOld = 0x08E8C70C,
        IXEnableTriggerOut1 = 0x08E8C10D,
        IXEnableTriggerOut1Old = 0x08E8C10E,
        IXEnableTriggerOut2 = 0x08E8C10F,
        IXEnableTriggerOut2Old = 0x08E8C110,
        IXPvcamSetParam = 0x08E8C011,
        IXPvcamGetParamCoolerTemp = 0x08E84412,
        IXPvcamSetParamCoolerSetTemp = 0x08E8C413,
        IXPvcamSetParamMultiplierGain = 0x08E8C714,
        IXPvcamSetParamMultiplierGainOld = 0x08E8C715,
        IXPvcamSetParamShutterOpenDelay = 0x08E8C416,
        IXPvcamSetParamShutterOpenDelayOld = 0x08E8C417,
        IXPvcamSetParamShutterCloseDelay = 0x08E8C418,
        IXPvcamSetParamShutterCloseDelayOld = 0x08E8C419,
        IXPvcamSetParamReadoutTimeout = 0x08E8C41A,
        IXPvcamSetParamReadoutTimeoutOld = 0x08E8C41B,
        IXPvcamSetParamExposureTime = 0x08E8C41C,
        IXPvcamSetParamExposureTimeOld = 0x08E8C41D,
        IXPvcamSetParamExposureTimeManual = 0x08E8C11E,
        IXPvcamSetParamExposureTimeManualOld = 0x08E8C11F,
        IXPvcamSetParamTriggerMode = 0x08E8C220,
        IXPvcamSetParamTriggerModeOld = 0x08E8C221,
        IXPvcamSetParamTriggerSource = 0x08E8C222,
        IXPvcamSetParamTriggerSourceOld = 0x08E8C223,
        IXPvcamSetParamTriggerSyncPolarity = 0x08E8C224,
        IXPvcamSetParamTriggerSyncPolarityOld = 0x08E8C225,
        IXPvcamSetParamFanSpeed = 0x08E8C226,
        IXPvcamSetParamFanSpeedOld = 0x08E8C227,
        IXPvcamSetParamAdcOffset = 0x08E8C728,
        IXPvcamSetParamAdcOffsetOld = 0x08E8C729,
        IXPvcamSetParamImageAspectWidth = 0x08E8C72A,
        IXPvcamSetParamImageAspectHeight = 0x08E8C72B,
        IXPvcamSetParamPixelTime = 0x08E8C72C,
        IXPvcamSetParamPixelTimeOld = 0x08E8C72D,
        IXPvcamSetParamSummingBegin = 0x08E8C72E,
        IXPvcamSetParamSummingEnd = 0x08E8C72F,
        IXPvcamGainMultFactor = 0x08E8C730,
        IXPvcamGainMultEnable = 0x08E8C131,
        IXPvcamGainMultEnableOld = 0x08E8C132,
        IXPvcamSerialNumber = 0x08E84333,
        IXPvcamFirmwareVersion = 0x08E84334,
        IXPvcamReadoutOffset = 0x08E8C735,
        IXTriggerOut1Mode = 0x08E8C236,
        IXTriggerOut2Mode = 0x08E8C237,
        IXTriggerOut1Polarity = 0x08E8C238,
        IXTriggerOut2Polarity = 0x08E8C239,
        IXTriggerOut1PulseWidth = 0x08E8C43A,
        IXTriggerOut2PulseWidth = 0x08E8C43B,

        // The names 025 (BelleRo.Acquisition) uses; looked up by name, so each has a value of its own (family 0x08E9).
        CAMERA_PARAM_TRIGGER_SOFTWARE = 0x08E9C101,
        /// <summary>
        /// The 0x08E9 run starts at low byte 0x01 rather than 0x00 and continues one by one to
        /// 0x09.
        /// </summary>
        CAMERA_PARAM_DISPLAY_BKGND_PROCESSED_FILENAME = 0x08E9C302,
        CALIBRATION_STATE = 0x08E94103,
        ZallevelDSD_DsdInterface = 0x08E9CD04,
        ZallevelDSD_DsdInterfaceHandle = 0x08E9C705,
        ZallevelDSD_AcousticFilterInterfaceHandle = 0x08E9C706,
        ZallevelDSD_CalibrationFilePath = 0x08E9C307,
        ZallevelDsd_LaserLine1 = 0x08E9C708,
        ZallevelDsd_LaserLine2 = 0x08E9C709,
    }
}
