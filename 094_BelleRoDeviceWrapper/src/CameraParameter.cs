namespace BelleRo.DeviceWrapper
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Identifiers for camera parameters. Many members take implicit values, so inserting or
    /// reordering members changes the identifiers of those that follow.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32")]
    public enum CameraParameter
    {
        // The value of 'none' matches the value used in the DeviceParameter structure.
        None = 0,

        // CameraParameters
        PanelModeEnable = 0x0801C100,
        BitDepthEnum = 0x0801C201,
        BlackLevel = 0x0801C402,
        CoolerEnable = 0x0801C103,
        CameraStateEnum = 0x0801C204,
        /// <summary>
        /// TransferSpeedEnum to LightModeEnum take the values 0x0801C205 to 0x0801C209. The
        /// sequence is broken by the explicit 0x0801C10A that follows.
        /// </summary>
        TransferSpeedEnum,
        ImageTypeEnum,
        SensorModeEnum,
        PhotonCountingModeEnum,
        LightModeEnum,
        HighDynamicRangeModeEnable = 0x0801C10A,
        BayerInterpolationEnum = 0x0801C20B,
        /// <summary>
        /// VerticalShiftSpeedEnum is 0x0801C20C and VerticalClockVoltageEnum is 0x0801C20D.
        /// </summary>
        VerticalShiftSpeedEnum,
        VerticalClockVoltageEnum,
        BlackoutModeEnable = 0x0801C10E,
        SharpnessEnum = 0x0801C20F,
        BaselineClampEnable = 0x0801C110,
        BaselineOffsetEnum = 0x0801C211,
        /// <summary>
        /// Implicit value 0x0801C212.
        /// </summary>
        ImageResolutionEnum,

        // CameraParam_Shared_ParameterIDs
        AsyncType = 0x08014800,
        /// <summary>
        /// Implicit value 0x08014801. This member shares its name with the ExtendedError enum but
        /// is a separate value.
        /// </summary>
        ExtendedError,
        ReadoutTimeInMsec = 0x08014402,
        IsReadoutModeDynamic = 0x08014103,
        /// <summary>
        /// Implicit value 0x08014104, one past IsReadoutModeDynamic.
        /// </summary>
        AcquireUsesMessagePump,
        StatusText = 0x08014305,
        MosaicChipType = 0x08014806,
        /// <summary>
        /// Implicit value 0x08014807. The later BitDepthEnum member is a different identifier.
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
        /// GainTypeEnum is 0x085AC202 and PreamplifierGainEnum is 0x085AC203.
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
        /// Implicit value 0x08A0C802, one past the open delay.
        /// </summary>
        ShutterCloseDelayInMsec,
        ElectronicShutterModeEnum = 0x08A0C203,

        // CameraParam_Temperature_ParameterIDs
        TemperatureSet = 0x08B44400,
        /// <summary>
        /// Implicit value 0x08B44401, one past TemperatureSet.
        /// </summary>
        Temperature,
        IsTemperatureReady = 0x08B44102,

        // CameraParam_OutputTrigger_ParameterIDs
        OutputTriggerEnum = 0x08BEC200,
        OutputTriggerDelayInMsec = 0x08BEC401,
        /// <summary>
        /// Implicit value 0x08BEC402.
        /// </summary>
        OutputTriggerWidthInMsec,
        NumberOfTriggersPerFrame = 0x08BEC803,

        // CameraParam_Rgb_ParameterIDs
        RedEnable = 0x081EC100,
        /// <summary>
        /// GreenEnable, BlueEnable and ClearEnable are 0x081EC101 to 0x081EC103. The white-balance
        /// members continue from 0x081FC401 in the same way.
        /// </summary>
        GreenEnable,
        BlueEnable,
        ClearEnable,
        WhiteBalance = 0x081FC400,
        RedWhiteBalance,
        GreenWhiteBalance,
        BlueWhiteBalance,
        IsRedChannelAvailable = 0x08204100,
        IsGreenChannelAvailable,
        IsBlueChannelAvailable,
        IsClearChannelAvailable,
        RedExposureInMsec = 0x0821C400,
        /// <summary>
        /// The per-colour exposures are 0x0821C401 to 0x0821C403.
        /// </summary>
        GreenExposureInMsec,
        BlueExposureInMsec,
        ClearExposureInMsec,
        ClrRedGain = 0x0822C400,
        /// <summary>
        /// The gains are 0x0822C401 and 0x0822C402. The gain enums start again at 0x0822C20A.
        /// </summary>
        ClrGreenGain,
        ClrBlueGain,
        ClrRedGainEnum = 0x0822C20A,
        ClrGreenGainEnum,
        ClrBlueGainEnum,
        ClrRedOffset = 0x0823C400,
        ClrGreenOffset,
        ClrBlueOffset,
        ClrScalingRedMin = 0x0824C800,
        /// <summary>
        /// Each scaling Max is one past its Min, for example 0x0824C801 for red. Each Ratio is then
        /// set explicitly, so its value does not follow the Max.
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
        /// Implicit value 0x08244101.
        /// </summary>
        ClrScalingByRange,

        // CameraParam_Snap_ParameterIds
        SnapNumberOfFramesToAverage = 0x08AAC900,
        /// <summary>
        /// Implicit value 0x08AAC901.
        /// </summary>
        SnapNumberOfFramesToDivide,
        SnapSubtractOffsetEnable = 0x08AAC102,
        SnapSubtractOffset = 0x08AAC803,
        AcquireByTrigger = 0x08AAC104,
        AcquireByTriggerEnum = 0x08AAC205,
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
        /// Implicit value 0x08644101. LiveImageHeight and FocusModeImageDepth follow LiveImageWidth
        /// as 0x08644703 and 0x08644704.
        /// </summary>
        LiveIsDeviceImageAllowed,
        LiveImageWidth = 0x08644702,
        LiveImageHeight,
        FocusModeImageDepth,
        LiveDualCameraStateEnum = 0x0866C200,
        LiveFocusIndicatorEnable = 0x0867C100,
        LiveFocusIndicatorValue = 0x08674400,
        /// <summary>
        /// Implicit value 0x08674401.
        /// </summary>
        LiveFocusIndicatorMaxValue,

        // CameraParam_Sequence_ParameterIDs
        SequenceReleaseMemory = 0x0896C100,
        SequenceCameraStateEnum = 0x0896C201,
        /// <summary>
        /// Implicit value 0x0896C202. SequenceNumberOfFramesToAverage below is 0x0896C704.
        /// </summary>
        SequenceShutterModeEnum,
        SequenceNumberOfFramesToSkip = 0x0896C703,
        SequenceNumberOfFramesToAverage,
        SequenceAutoStop = 0x0896C105,
        SupportsSequence = 0x089A4100,
        SequenceNumberOfAcquiredFrames = 0x089A4901,
        SequenceWidth = 0x089A4802,
        /// <summary>
        /// Implicit value 0x089A4803.
        /// </summary>
        SequenceHeight,
        SequenceSizeInBytesFrameCount = 0x089A8904,
        SequenceSizeInBytes = 0x089A4A05,
        SequenceTimeInSecFrameCount = 0x089A8906,
        SequenceTimeInSec = 0x089A4407,
        SequencePerformanceWarningText = 0x089A4308,
        SequenceProgress = 0x089A4164,
        SequenceCircularModeEnable = 0x0897C100,
        SequenceCircularModePercentFull = 0x08974900,
        SequenceByTriggerEnable = 0x089CC100,
        /// <summary>
        /// Implicit value 0x089CC101.
        /// </summary>
        SequenceByFirstTriggerEnable,
        SequenceDualCameraStateEnum = 0x0898C200,
        SequenceDualCameraDiffFrameIndex = 0x08988900,
        SequenceDualCameraDiffInMsec = 0x08984900,
        SequencePreviewEnable = 0x089BC100,
        SequencePreviewInterval = 0x089BC901,
        SequenceToHardDiskEnable = 0x0899C100,
        SequenceHardDiskFilePath = 0x0899C301,
        SequenceHandler = 0x0899CD64,
        SequenceHardDiskAvailInBytes = 0x08994C00,
        /// <summary>
        /// The footprint members are 0x08994C01 and 0x08994C04, each one past its available-bytes
        /// member.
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
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt2Gain,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt3Gain,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt1Offset = 0x0878C40A,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt2Offset,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        Pmt3Offset,

        // CameraParam_DefaultParameterIDs
        DefaultGain = 0x08284400,
        /// <summary>
        /// The defaults are 0x08284401 to 0x08284404. DefaultBaselineOffsetEnum is set explicitly
        /// to 0x08284705.
        /// </summary>
        DefaultMultiplicationGain,
        DefaultIntensifierGain,
        DefaultBlackLevel,
        DefaultSensitivity,
        DefaultBaselineOffsetEnum = 0x08284705,

        // CameraParam_Advanced_ParameterIDs
        AdvancedModeEnum = 0x0882C200,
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
        /// Saturation is 0x0882C810 and Strength is 0x0882C811.
        /// </summary>
        AntiHaloCorrectionSaturation,
        AntiHaloCorrectionStrength,

        // CameraParam_Other_ParameterIDs
        CameraInformation = 0x083C0000,
        LiveImagePtr = 0x083CCD01,
        OptMeasureWhiteRefRectResult = 0x083D4800,
        /// <summary>
        /// This value is set explicitly and is not one past the white-reference result.
        /// </summary>
        OptMeasureBlackRefRectResult = 0x080FC801,
        WavelengthIndex = 0x086EC700,

        // CameraParam_Laser_ParameterIDs
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt1Enable = 0x1001C100,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt2Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt3Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt4Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt1Voltage = 0x1001C40A,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt2Voltage,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt3Voltage,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ProtocolPmt4Voltage,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt1Enable = 0x1001C114,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt2Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt3Enable,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Pmt")]
        ScanPmt4Enable,
        /// <summary>
        /// The numbered laser members each form a run of four implicit values from the explicit
        /// first member, for example ProtocolLaser1Enable to ProtocolLaser4Enable as 0x1001C11E to
        /// 0x1001C121.
        /// </summary>
        ProtocolLaser1Enable = 0x1001C11E,
        ProtocolLaser2Enable,
        ProtocolLaser3Enable,
        ProtocolLaser4Enable,
        ProtocolLaser1Power = 0x1001C628,
        ProtocolLaser2Power,
        ProtocolLaser3Power,
        ProtocolLaser4Power,
        /// <summary>
        /// ScanLaser4Enable is 0x1001C129, which is just below ProtocolLaser1Power (0x1001C628)
        /// only in the low byte. The full values stay distinct.
        /// </summary>
        ScanLaser1Enable = 0x1001C126,
        ScanLaser2Enable,
        ScanLaser3Enable,
        ScanLaser4Enable,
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
        LaserAvailableConfigIndex = 0x1001CA5A,
        /// <summary>
        /// The per-laser availability flags are 0x1001C158 to 0x1001C15B.
        /// </summary>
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
        ScanActiveReadChannel = 0x1001C8C8,
        ScanPassesToAverage = 0x1001C9C9,
        ProtocolLasersReadySeconds = 0x1001C8CA,
        LastCalibrationTime = 0x1001CACB,
        CalibrationInterval = 0x1001CACC,
        MaxScanWidth = 0x1001C7CD,
        MaxScanHeight = 0x1001C7CE,

        // CameraParam_Color_ParameterIDs
        GammaMode = 0x2001C800,
        Gamma = 0x2001C401,
        DefectCorrectionEnable = 0x2001C102,
        IsSliderPresent = 0x20014100,
        /// <summary>
        /// IsClearFilterPresent is 0x20014101 and AreRgbFiltersPresent is 0x20014102.
        /// </summary>
        IsClearFilterPresent,
        AreRgbFiltersPresent,
        ExposureAdjustFactor = 0x2046C400,
        ColorOrder = 0x201EC200,
        GainAutoExposeLimitEnum = 0x205AC200,
        SnapAutoSubtractBlackLevelEnable = 0x20AAC100,
        LiveBrightness = 0x2064C400,
        /// <summary>
        /// Implicit value 0x2064C401.
        /// </summary>
        LiveGamma,
        LiveFilter = 0x2064C702,
        LiveGainAutoExposeLimit = 0x2068C700,
        LiveGainEnum = 0x2068C201,
        FluorColorProcessingEnable = 0x2082C100,
        /// <summary>
        /// Implicit value 0x2082C101.
        /// </summary>
        EnhanceColorsEnable,
        SpotCamExposureMsec = 0x206EC400,
        SpotCamGainEnum = 0x206EC201,
        SpotHintSnapDepth = 0x206EC702,
        SpotCamRedExposureInMsec = 0x206EC40A,
        /// <summary>
        /// The per-colour exposures are 0x206EC40B to 0x206EC40D.
        /// </summary>
        SpotCamGreenExposureInMsec,
        SpotCamBlueExposureInMsec,
        SpotCamClearExposureInMsec,
        SpotLiveFromSpotDropIn = 0x206EC10E,
        Hue = 0x1801C800,
        /// <summary>
        /// Saturation is 0x1801C801 and Sharpness is 0x1801C802. This Sharpness is separate from
        /// SharpnessEnum.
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
        /// The frame exposures run contiguously from 0x3050C400 for Frame0 to 0x3050C40F for
        /// Frame15, so an index n maps to 0x3050C400 + n.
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
        /// Implicit value 0x4001CD65.
        /// </summary>
        ZallevelAmhDeviceInterfacePtr,

        // CameraParam_Channel_ParameterIDs
        ZallevelDsdFirstChannelIndex = 0x40054766,
        /// <summary>
        /// Implicit value 0x40054767. The trailing comma after it is allowed.
        /// </summary>
        ZallevelDsdNextChannelIndex,
    }
}
