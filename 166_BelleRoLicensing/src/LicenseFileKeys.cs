namespace BelleRo.Licensing
{
    /// <summary>
    /// "LicenseFileKeys" contains "strings" whose value match the value of an "ID"
    /// attribute in "<License>" XML elements contained in the license file.  
    /// Each value maps to a "license database key".  These values define the
    /// "feature keys" passed in the "IsFeatureEnabled" and "FeatureExists" methods
    /// of the "License" static class.
    /// 
    /// NOTE: Each time a new version of ADS/MDCS is released, its license system will probably
    /// signal run-time failure (due to a missing dongle) if run in a 24 to 36 month time span
    /// I.e.  Whose value is "2008-09-22" is likely to fail in 2011
    /// </summary>
    public static class LicenseFileKeys
    {
        #region Data

        /// <summary>A license is required to run product software</summary>
        public const string NxCoreKey = "NX Core";

        /// <summary>License required to run software in Online mode</summary>
        public const string OnlineKey = "Online";

        /// <summary>Allow scripting (e.g. VBA)</summary>
        public const string ScriptingKey = "Scripting";

        /// <summary>Allow MDA commands (e.g. multidimensional data acquisition)</summary>
        public const string MultidimensionalAcquisition = "Multidimensional Acquisition";

        /// <summary>Allow Analysis Builder Commands (e.g. analyze an experiment)</summary>
        public const string AnalysisBuilderKey = "Analysis Builder";

        /// <summary>Allow image"Measurements" support (e.g. software object type)</summary>
        public const string MeasurementsKey = "Measurements";

        /// <summary>
        /// Enable "4D" viewer options in "Options->Disk Display" dialog box and 
        /// "Focus 3D Viewer" menu option in "Tools" menus and "Tools" Toolbar
        /// </summary>
        public const string ThreeDFeatureKey = "4DViewer";

        /// <summary>
        /// Allow optional high-speed acquisition protocols (Notications)
        /// </summary>
        public const string HighSpeedAcquisition = "High Speed Acquisition";

        /// <summary>
        /// Super-Resolution optional software feature key. Options will be enabled
        /// license defines support for this flag.
        /// </summary>
        public const string SuperResolution = "Super Resolution";

        /// <summary>
        /// Targeted Illumination optional software feature key. Options will be enabled
        /// license defines support for this flag.
        /// </summary>
        public const string TargetedIllumination = "Targeted Illumination";

        /// <summary>
        /// Gaurds against "ADS RTE" 
        /// </summary>
        public const string CustomModuleEditorApplication = "Custom Module Editor Application";

        /// <summary>
        /// Signals a software beta unlock feature that allows us to distribute 
        /// software that runs for a limited period of (e.g. 90 days)
        /// </summary>
        public const string Beta = "BETA";

        #region device support

        /// <summary>
        /// Hardware shutter control
        /// </summary>
        public const string ShutterKey = "Shutter";

        /// <summary>
        /// Illumination control device support
        /// </summary>
        public const string IlluminationKey = "Illumination";

        /// <summary>
        /// XY Stage control device support
        /// </summary>
        public const string StageKey = "Stage";

        /// <summary>
        /// Z Motor control device support
        /// </summary>
        public const string ZMotorKey = "ZMotor";

        /// <summary>
        /// Magnification control device support
        /// </summary>
        public const string MagnificationKey = "Magnification";

        /// <summary>
        /// Serial I/O control device support
        /// </summary>
        public const string SerialIOKey = "Serial I/O";

        /// <summary>
        /// Parallel I/O control device support
        /// </summary>
        public const string ParallelIOKey = "Parallel I/O";

        /// <summary>
        /// Analog Acquisition control device support
        /// </summary>
        public const string AnalogAcquisitionKey = "Analog Acquisition";

        /// <summary>
        /// T control device support
        /// </summary>
        public const string TemperatureKey = "Temperature";

        /// <summary>
        /// Sample Loader control device support
        /// </summary>
        public const string SampleLoaderKey = "SampleLoader";

        /// <summary>
        /// Slide Loader control device support
        /// </summary>
        public const string SlideLoaderKey = "SlideLoader";

        /// <summary>
        /// Optional miscellaneous custom device control device support
        /// </summary>
        public const string CustomDeviceKey = "Custom Device";

        /// <summary>
        /// Optional laser control device support
        /// </summary>
        public const string LaserKey = "Laser";

        /// <summary>
        /// Fluidics control device support
        /// </summary>
        public const string FluidicsKey = "Fluidics";

        /// <summary>
        /// Environment Control control device support
        /// </summary>
        public const string EnvironmentControlKey = "Environment Control";

        /// <summary>
        /// Zallevel Lasercombiner control device support
        /// </summary>
        public const string ZallevelLaserCombinerKey = "Zallevel Laser Combiner";
        
        /// <summary>
        /// Yokogawa control device support
        /// </summary>
        public const string YokogawaKey = "Yokogawa";

        /// <summary>
        /// Visitech control device support
        /// </summary>
        public const string VisiTechKey = "VisiTech";

        /// <summary>
        /// Yokogawa CARVII control device support
        /// </summary>
        public const string CarvIIKey = "CarvII";

        /// <summary>
        /// Cambridge Research LMM control device support
        /// </summary>
        public const string SpectralLmmKey = "Spectral LMM";

        /// <summary>
        /// Photonic Instruments Micropoint control device support
        /// </summary>
        public const string PhotonicInstrumentsMicropointKey = "Photonic Instruments Micropoint";

        /// <summary>
        /// Photonic Instruments Mosaic control device support
        /// </summary>
        public const string PhotonicInstrumentsMosaicKey = "Photonic Instruments Mosaic";

        /// <summary>
        /// OptiGrid control device support
        /// </summary>
        public const string OptiGridKey = "OptiGrid";

        /// <summary>
        /// ChromoDynamics control device support
        /// </summary>
        public const string ChromoDynamicsKey = "ChromoDynamics";

        /// <summary>
        /// Olympus LCV100 Laser Combiner control device support
        /// </summary>
        public const string OlympusLcv100Key = "Olympus LCV100";

        /// <summary>
        /// Olympus LCV110 Laser Combiner control device support
        /// </summary>
        public const string OlympusLcv110Key = "Olympus LCV110";

        /// <summary>
        /// Zallevel DSD2 control device support
        /// </summary>
        public const string ZallevelDsdKey = "Zallevel DSD";

        /// <summary>
        /// Zallevel FRAPPA control device support
        /// </summary>
        public const string ZallevelFrappaKey = "Zallevel FRAPPA";

        /// <summary>
        /// Olympus IX MCL TIRF control device support
        /// </summary>
        public const string OlympusTIRFKey = "Olympus TIRF";

        #endregion

        #region Camera driver feature support

        /// <summary>
        /// Zallevel camera driver support
        /// </summary>
        public const string ZallevelCameraDriverKey = "Zallevel Camera Driver";

        /// <summary>
        /// CRI Nuance camera driver support
        /// </summary>
        public const string CriNuanceCameraDriverKey = "CRI Nuance Camera Driver";

        /// <summary>
        /// Demonstration (e.g. fake) camera driver support
        /// </summary>
        public const string DemonstrationCameraDriverKey = "Demonstration Camera Driver";

        /// <summary>
        /// Hamamatsu DCAM camera driver support
        /// </summary>
        public const string HamamatsuDcamCameraDriverKey = "Hamamatsu DCAM Camera Driver";

        /// <summary>
        /// Leica DFC camera driver support
        /// </summary>
        public const string LeicaDfcCameraDriverKey = "Leica DFC Camera Driver";

        /// <summary>
        /// Olympus DP camera driver support
        /// </summary>
        public const string OlympusDpCameraDriverKey = "Olympus DP Camera Driver";

        /// <summary>
        /// PCO camera driver support
        /// </summary>
        public const string PcoCameraDriverKey = "PCO Camera Driver";

        /// <summary>
        /// Phtometrics camera driver support
        /// </summary>
        public const string PhotometricsCameraDriverKey = "Photometrics Camera Driver";

        /// <summary>
        /// Photometrics CoolSnap Color camera driver support
        /// </summary>
        public const string PhotometricsCoolSnapColorCameraKey = "Photometrics CoolSNAP Color Camera";

        /// <summary>
        /// Photometrics CoolSnap Monochrome camera driver support
        /// </summary>
        public const string PhotometricsCoolSnapMonochromeCameraKey = "Photometrics CoolSNAP Monochrome Camera";

        /// <summary>
        /// Photometrics CoolSnap Monochrome and CoolSnap ES camera driver
        /// support
        /// </summary>
        public const string PhotometricsCoolSnapMonochromeCoolSnapEsCameraKey = "Photometrics CoolSNAP Monochrome/CoolSNAP ES Camera";

        /// <summary>
        /// SPOT camera driver support
        /// </summary>
        public const string SpotCameraDriverKey = "SPOT Camera Driver";

        /// <summary>
        /// Q-Imaging camera driver support
        /// </summary>
        public const string QImagingCameraDriverKey = "QImaging Camera Driver";

        /// <summary>
        /// Dage XL camera driver support
        /// </summary>
        public const string DageXLCameraDriverKey = "Dage XL Camera Driver";

        /// <summary>
        /// DVC camera driver support
        /// </summary>
        public const string DvcCameraDriverKey = "DVC Camera Driver";

        /// <summary>
        /// Jenoptik camera driver support
        /// </summary>
        public const string JenoptikKey = "Jenoptik";

        /// <summary>
        /// Lumenera camera driver support
        /// </summary>
        public const string LumeneraKey = "Lumenera";

        /// <summary>
        /// Visitron PCO camera driver support
        /// </summary>
        public const string VisitronPcoCameraDriverKey = "Visitron PCO Camera Driver";

        /// <summary>
        /// SDK Example camera driver support driver
        /// </summary>
        public const string SdkExampleCameraDriverKey = "SDK Example Camera Driver";

        /// <summary>
        /// PCO.SDK camera driver support
        /// </summary>
        public const string PcoSdkCameraDriverKey = "PCO.SDK Camera Driver";

        /// <summary>
        /// PointGrey camera driver support
        /// </summary>
        public const string PointGreyCameraDriverKey = "Point Grey Camera Driver";

        /// <summary>
        /// PointGrey Chameleon camera driver support
        /// </summary>
        public const string PointGreyChameleonCameraDriverKey = "Point Grey Chameleon Camera Driver";

        #endregion

        #region Application Module support

        /// <summary>
        /// Apps module Neurite Outgrowth
        /// </summary>
        public const string NeuriteOutgrowthApplicationModule = "Neurite Outgrowth Application Module";

        /// <summary>
        /// Apps module Angiogenesis
        /// </summary>
        public const string AngiogenesisApplicationModule = "Angiogenesis Application Module";
        
        /// <summary>
        /// Apps module Cell Cycle
        /// </summary>
        public const string CellCycleApplicationModule = "Cell Cycle Application Module";
        
        /// <summary>
        /// Apps module Cell Scoring
        /// </summary>
        public const string CellScoringApplicationModule = "Cell Scoring Application Module";
        
        /// <summary>
        /// Apps module Cell Counting
        /// </summary>
        public const string CountNucleiApplicationModule = "Count Nuclei Application Module";

        /// <summary>
        /// Apps module Multiwavelength Cell Scoring
        /// </summary>
        public const string MultiwavelengthCellScoringApplicationModule = "Multiwavelength Cell Scoring Application Module";

        /// <summary>
        /// Apps module Translocation
        /// </summary>
        public const string TranslocationApplicationModule = "Translocation Application Module";

        /// <summary>
        /// Apps module Cell Health
        /// </summary>
        public const string CellHealthApplicationModule = "Cell Health Application Module";

        /// <summary>
        /// Apps module Cell Proliferation HT
        /// </summary>
        public const string CellProliferationHTApplicationModule = "Cell Proliferation HT Application Module";

        /// <summary>
        /// Apps module Transfluor
        /// </summary>
        public const string TransfluorApplicationModule = "Transfluor Application Module";

        /// <summary>
        /// Apps module Granularity
        /// </summary>
        public const string GranularityApplicationModule = "Granularity Application Module";
        
        /// <summary>
        /// Apps module Live Dead
        /// </summary>
        public const string LiveDeadApplicationModule = "Live Dead Application Module";
        
        /// <summary>
        /// Apps module Micronuclei
        /// </summary>
        public const string MicronucleiApplicationModule = "Micronuclei Application Module";
        
        /// <summary>
        /// Apps module Mitotic Index
        /// </summary>
        public const string MitoticIndexApplicationModule = "Mitotic Index Application Module";

        /// <summary>
        /// Apps module Monopole Detection
        /// </summary>
        public const string MonopoleDetectionApplicationModule = "Monopole Detection Application Module";

        /// <summary>
        /// Apps module Multiwavelength Translocation
        /// </summary>
        public const string MultiwavelengthTranslocationApplicationModule = "Multiwavelength Translocation Application Module";

        /// <summary>
        /// Apps module Translocation HT
        /// </summary>
        public const string TranslocationHTApplicationModule = "Translocation HT Application Module";

        /// <summary>
        /// Apps module Transfluor HT
        /// </summary>
        public const string TransfluorHTApplicationModule = "Transfluor HT Application Module";

        /// <summary>
        /// Apps module Neurite Tracing
        /// </summary>
        public const string NeuriteTracingModule = "Neurite Tracing Application Module";

        /// <summary>
        /// Apps module "Fiber" Measurement
        /// </summary>
        public const string FiberMeasurementModule = "Fiber Measurement Application Module";

        /// <summary>
        /// Gaurd against the Scholl Analysis ADA
        /// </summary>
        public const string SchollAnalysis = "Scholl Analysis";

        /// <summary>
        /// Gaurd against the Neurite Spine Detection ADA
        /// </summary>
        public const string NeuriteSpineDetection = "Neurite Spine Detection";

        #endregion

        #endregion
    }
}
