/*
 * Declares the delegates and value enums that the extensibility interfaces share for protocol
 * runs, methods, output, plates, shaking-free preparation steps and results. Most enums are
 * [Flags] with one bit per member, so values combine with | and are tested with &. Several enums
 * also hold members in the 0x7f000000 range, which are sequential ids rather than single bits. The
 * unflagged enums are plain counters starting at 0.
 */
using System;
using Apex.Extensibility.Device;

namespace Apex.Extensibility.Interfaces
{
	public delegate void RunMethodEventHandler(object sender, RunMethodEventArgs args); 
	public delegate void RunMethodErrorEventHandler(object sender, RunMethodErrorEventArgs arg); 
	public delegate void MethodPendingEventHandler(object sender, MethodPendingEventArgs args); 
	/// <summary>
	/// Passes the run's data tags as a string array instead of an EventArgs object.
	/// </summary>
	public delegate void RunProtocolEventHandler(object sender, string[] datatags);
	/// <summary>
	/// Unlike the other handlers, the sender is typed as the IProtocol, and the failure arrives as
	/// the Exception itself.
	/// </summary>
	public delegate void RunProtocolErrorEventHandler(IProtocol sender, Exception e);
	/// <summary>
	/// Has no sender parameter; the subscriber gets only the args.
	/// </summary>
	public delegate void InstrumentStatusChangedHandler(InstrumentStatusArgs args);
	public delegate void StartingNextMethodHandler(object sender, IMethodController mc);
	/// <summary>
	/// Hands over a value and an exception in one call rather than wrapping them in EventArgs.
	/// </summary>
	public delegate void SimpleCommandEventHandler(object val, System.Exception arg);

 	/// <summary>
 	/// Each member is one bit from 0x1 to 0x80000, so report parts combine into one value; for
 	/// example ReducedData | PrintGraph is 0x82.
 	/// </summary>
 	[Flags]
	public enum OutputOptions
	{
		AutomaticOutput  = 0x1,
		ReducedData      = 0x2,
		LabwareInfo      = 0x4,
		GeneralInfo      = 0x8,
		MethodInfo       = 0x10,
		Parameters       = 0x20,
		Definition       = 0x40,
		PrintGraph       = 0x80,
		PrintCV          = 0x100,
		PrintRawData     = 0x200,
		PrintMatrix      = 0x400,
		PrintList        = 0x800,
		PrintSD          = 0x1000,
		PrintStatus      = 0x2000,
		Summary          = 0x4000,
		Detail           = 0x8000,
		Intermediate     = 0x10000,
		Debug            = 0x20000,
		MeanList         = 0x40000,
		MeanMatrix       = 0x80000,
	}
	[Flags]
	public enum OutputTypes
	{
		/// <summary>
		/// Output targets as single bits: Printer | File is 0x5, and (t &amp; OutputTypes.File) !=
		/// 0 picks out one target.
		/// </summary>
		Printer       = 0x1,
		Excel         = 0x2,
		File          = 0x4,
		Command       = 0x8,
		ResultViewer  = 0x10,
		AddExport     = 0x20,
        SMP           = 0x40
	}

	[Flags]
	public enum MeasureTypes
	{
		Monochromatic       =  0x1,
		Bichromatic         =  0x2,
		LinearScan          =  0x4,
		AreaScan            =  0x8,
		Kinetic             = 0x10,
		Multichromatic      = 0x20,
		WavelengthScan      = 0x40,
        MultiWavelengthScan = 0x80,
        Dispense            =0x100,
        Fluorescence        =0x200,
        Lumi                =0x400,
        LinearKinetic       =0x800,
        Absorbance = 0x1000, FP = 0x2000, Time = 0x4000, BRET = 0x8000, FRET = 0x10000, PseudoKW = 0x20000, HiSpeed = 0x40000, InjectOnly = 0x80000, Injectors = 0x100000, Otf2Dimension = 0x200000, Otf3Dimension = 0x400000, AbsSpecWL340Min = 0x800000, TI = 0x1000000, PolarizationDual = 0x2000000, PolarizationUnwiredDual = 0x4000000,
        // Names the Paradigm plug-in (086) uses.
        MultiMode = 0x7f000000,
        /// <summary>
        /// None is 0, so v.HasFlag(MeasureTypes.None) is true for every value; only v == None
        /// detects it.
        /// </summary>
        None = 0,
        /// <summary>
        /// WavelengthBased is MultiMode | Monochromatic (0x7f000000 | 0x1). MultiMode sets bits 24
        /// to 30, which include the bits of TI, PolarizationDual, PolarizationUnwiredDual,
        /// CyclePhase, Background and Filter. A mask test such as (v &amp; MeasureTypes.TI) != 0 is
        /// therefore true for both of these members, and only an equality test identifies them.
        /// </summary>
        WavelengthBased = 0x7f000001,
        // Names the Paradigm plug-in (086) uses.
        CyclePhase = 0x8000000,
        // Names the Paradigm plug-in (086) uses.
        Background = 0x10000000,
        // Names the LMB acquisition-plan manager (110) uses.
        Filter = 0x20000000
    }

    /// <summary>
    /// Members from Undefined (0) to Nano_TRF (0x40000000) are single bits that combine. The
    /// members from 0x7f000000 on are sequential ids that all carry bits 24 to 30 plus a low
    /// counter.
    /// </summary>
    [Flags]
    public enum MeasureTech
	{
		Undefined                    =      0x00,
		Absorbance                   =      0x01,
		Luminescence                 =      0x02,
		LuminescenceGlow             =      0x04,
		LuminescenceFlash            =      0x08,
		BioLuminescenceRET           =      0x10,
		FluorescenceRET              =      0x20,
        FluorescenceIntensityTop     =      0x40,
        FluorescenceIntensityBottom  =      0x80,
        FluorescencePolarization     =     0x100,
        TimeResolvedFluorescence     =     0x200,
        TimeResolvedFluorescenceDual =     0x400,
        AlphaScreen                  =     0x800,
        FluorescenceIntensityDual    =    0x1000,
        WhiteLightImaging            =    0x2000,
        TimeResolvedFRET             =    0x4000,
        Injecting        =    0x8000,
        Absorbance_Standard = 0x10000, Absorbance_Spectral = 0x20000, Luminescence_Standard = 0x40000, Luminescence_Spectral = 0x80000, Fluorescence_Standard = 0x100000, Fluorescence_Spectral = 0x200000, LOOP = 0x400000, BOTTOMREAD = 0x800000,
        Backglow = 0x1000000, FITuneEmissionNg = 0x2000000, FITuneFlash = 0x4000000, FluorescenceIntensity = 0x8000000, FluorescenceIntensityTopFRET = 0x10000000, LBA = 0x20000000, Nano_TRF = 0x40000000,
        // Names the Paradigm plug-in (086) uses.
        ALPHALISA = 0x7f000000,
        /// <summary>
        /// Ids do not survive combination with bit members: ALPHALISA | Absorbance is 0x7f000001,
        /// which is AlphaFC. Every id also contains bits 24 to 30. A mask test for Backglow,
        /// FITuneEmissionNg, FITuneFlash, FluorescenceIntensity, FluorescenceIntensityTopFRET, LBA
        /// or Nano_TRF is therefore true for any id; for example ALPHALISA &amp; Nano_TRF is
        /// 0x40000000.
        /// </summary>
        AlphaFC = 0x7f000001,
        AlphaScreenCounts = 0x7f000002,
        AlphaScreenSureFire = 0x7f000003,
        BRET = 0x7f000004,
        BaseLuminescence = 0x7f000005,
        BioluminescenceResonanceEnergyTransfer = 0x7f000006,
        Chemiluminescence = 0x7f000007,
        ComboKineticLuminescence = 0x7f000008,
        DirectSpeedKinetics = 0x7f000009,
        DualLumiFluorescence = 0x7f00000a,
        DualLuminescence = 0x7f00000b,
        EnhancedLuminescence = 0x7f00000c,
        EnhanchedFluorescence = 0x7f00000d,
        Fluorescence10 = 0x7f00000e,
        Fluorescence13 = 0x7f00000f,
        Fluorescence14 = 0x7f000010,
        Fluorescence15 = 0x7f000011,
        Fluorescence2 = 0x7f000012,
        Fluorescence3 = 0x7f000013,
        Fluorescence4 = 0x7f000014,
        Fluorescence5 = 0x7f000015,
        Fluorescence6 = 0x7f000016,
        Fluorescence8 = 0x7f000017,
        Fluorescence9 = 0x7f000018,
        FluorescenceAlphaScreen = 0x7f000019,
        FluorescenceDual = 0x7f00001a,
        FluorescenceKinetic = 0x7f00001b,
        FluorescenceResonanceEnergyTransfer = 0x7f00001c,
        FluorescentProtein = 0x7f00001d,
        FluoroNGAlpha = 0x7f00001e,
        Fp = 0x7f00001f,
        Fret = 0x7f000020,
        HomogenousTimeResolvedFluorescence = 0x7f000021,
        KineticLuminescence = 0x7f000022,
        LuciferaseFlash = 0x7f000023,
        LumiDual = 0x7f000024,
        Luminescence2 = 0x7f000025,
        LuminescenceBRET = 0x7f000026,
        LuminescenceDual = 0x7f000027,
        LuminescenceKinetic = 0x7f000028,
        LuminescenceMono = 0x7f000029,
        OnBoardInjection = 0x7f00002a,
        Richflex = 0x7f00002b,
        Spectrophotometry = 0x7f00002c,
        TRFDual = 0x7f00002d,
        TRFFRET = 0x7f00002e,
        TRFMembraneScan = 0x7f00002f,
        TRFRET = 0x7f000030,
        TimeResolved320 = 0x7f000031,
        TimeResolvedFluorescenceICCD = 0x7f000032,
        TotalFluorescenceKinetic = 0x7f000033,
        TrFrET = 0x7f000034,
        Trf = 0x7f000035,
        TrfKineticTrace = 0x7f000036,
        WhiteLight = 0x7f000037,
        // Names the FilterMax plug-in (096) uses. The read setup tells the seven dye-specific
        // time-resolved techniques apart, so they keep values of their own.
        TimeResolvedFluorescenceFluorescein = 0x7f000038,
        TimeResolvedFluorescenceTerbium = 0x7f000039,
        TimeResolvedFluorescenceEuropium = 0x7f00003a,
        TimeResolvedFluorescenceLana = 0x7f00003b,
        TimeResolvedFluorescenceDyelight = 0x7f00003c,
        TimeResolvedFluorescenceAPC = 0x7f00003d,
        TimeResolvedFluorescenceHtrf = 0x7f00003e,
        // Names the LMB plug-in (075) uses.
        ActualFluorescencePolarization = 0x7f00003f,
        TimeResolvedFluorescancePolarization = 0x7f000040,
        LuminescenceSpectrum = 0x7f000041,
        TimeResolvedFluorescencePolarizationSpectrum = 0x7f000042,
        FluorescencePolarizationSpectrum = 0x7f000043,
        FluorescenceSpectrum = 0x7f000044,
        FluorescenceCutOffSpectrum = 0x7f000045,
        FluorescenceCutOffSpectrumTypeK = 0x7f000046,
        DynamicRangeFluorescence = 0x7f000047,
        LuminescenceInject = 0x7f000048,
        LuminescenceNoInject = 0x7f000049,
        ColorimetricTemperature = 0x7f00004a,
        FluorescenceLifetime = 0x7f00004b,
        PellalinFixedDual = 0x7f00004d,
        PellalinKinetic = 0x7f00004e,
        PellalinSpectrum = 0x7f00004f,
        PellalinPolarization = 0x7f000050,
        PellalinMembraneScan = 0x7f000051,
        PellalinMembraneDipping = 0x7f000052,
        PellalinTimeResolved = 0x7f000053,
        PellalinRef = 0x7f000054,
        PellalinRefDual = 0x7f000055,
        PellalinRef2 = 0x7f000056,
        LaunchStoic = 0x7f000057,
        LaunchStoicOverlap = 0x7f000058,
        PellalinFP = 0x7f000059,
        Dual = 0x7f00005a,
        MEASTC_ABSTC = 0x7f00005b,
        MEASTC_ABSBOTTOMTC = 0x7f00005c,
        // Names the LMB acquisition-plan manager (110) uses.
        MEASURE_TECH_OPTICAL_DENSITY = 0x7f000100,
        /// <summary>
        /// This block counts up from 0x7f000100, apart from the ids above, which end at 0x7f00005c;
        /// PeakPla sits at 0x7f000180.
        /// </summary>
        RADIOMETRIC = 0x7f000101,
        LumEL = 0x7f000102,
        LumPL = 0x7f000103,
        FLTop = 0x7f000104,
        // Names the Gimli (131) and iD5 (084) plug-ins use; 084 maps a stored 8192 to BRET blue-green, its BRET method.
        PeakPla = 0x7f000180,
    }

	/// <summary>
	/// Delivers a two-dimensional block of values together with the cycle, row and column it
	/// belongs to.
	/// </summary>
	public delegate void RealTimeDataHandler(int cycle, int row, int column, double[,] data);

	/// <summary>
	/// Members from 0x01 to 0x40000000 are single bits. None is 0, and All is 0x7FFFFFFF, every bit
	/// from 0 to 30, so All also covers every 0x7f000000-range id below.
	/// </summary>
	[Flags]
	public enum ProcModes
	{
		Row     = 0x01,
		Column  = 0x02,
		Well    = 0x04,
		Plate   = 0x08,
		Vertical = 0x10, W2L1C0R0 = 0x20, W2L1C0R1 = 0x40, W2L1C1R0 = 0x80, W2L1C1R1 = 0x100,
		Aborbance = 0x200, Average = 0x400, CrossBased = 0x800, Flash = 0x1000, Imaging = 0x2000, IncreasingSpectrumScan = 0x4000, Kinetic = 0x8000, MatrixScan = 0x10000, Scan = 0x20000, Tune = 0x40000, WellScan = 0x80000,
		EndPoint = 0x100000, FastKinetic = 0x200000, CuvetteIntegration = 0x400000, Cycle = 0x800000, Batch = 0x1000000, SingleWl = 0x2000000, ModeLoop = 0x4000000, SRWMode = 0x8000000, Profile = 0x10000000, RunToRun = 0x20000000, RowColumnBatch = 0x40000000, None = 0, All = 0x7FFFFFFF,
	    // Names the Paradigm plug-in (086) uses.
	    Discrete = 0x7f000000,
	    /// <summary>
	    /// Discrete (0x7f000000) equals Batch | SingleWl | ModeLoop | SRWMode | Profile | RunToRun
	    /// | RowColumnBatch, since those seven bits sum to 0x7f000000. DoubleM is Discrete | Row. A
	    /// value built from those bit members therefore compares equal to an id, and ToString
	    /// prints the id's name, such as "Discrete".
	    /// </summary>
	    DoubleM = 0x7f000001,
	    Exclusive = 0x7f000002,
	    Fl = 0x7f000003,
	    Linear = 0x7f000004,
	    LumiDual = 0x7f000005,
	    LumiExternal = 0x7f000006,
	    LumiInject1 = 0x7f000007,
	    PM_ORD_Well = 0x7f000008,
	    PlateWavescaleFirst = 0x7f000009,
	    SecondLinear = 0x7f00000a,
	    Serpentine = 0x7f00000b,
	    Spectral = 0x7f00000c,
	    Standard = 0x7f00000d,
	    WavescalePlateFirst = 0x7f00000e,
	    WellFirst = 0x7f00000f,
	    WellKineticBatch = 0x7f000010,
	    allSpectra = 0x7f000011,
	    // Names the LMB plug-in (075) uses.
	    Combo = 0x7f000012,
	    WellBased = 0x7f000013,
	    FixedWavelength = 0x7f000014,
	    WavelengthBased = 0x7f000015,
	    AUTOMATED = 0x7f000016,
	    Assay = 0x7f000017,
	    Normal = 0x7f000018,
	    // Names the LMB acquisition-plan manager (110) uses.
	    Postspin = 0x7f000100,
	    Prespin = 0x7f000101
	}

	/// <summary>
	/// Preparation steps as single bits; None is 0, the value with no step set.
	/// </summary>
	[Flags]
	public enum PreparationTypes
	{
		Wait            = 0x01,
		Temper          = 0x02,
		Shake           = 0x04,
		Eject           = 0x08,
		Load            = 0x10,
        Pause           = 0x20,
        Dispense        = 0x40,
        ReadyForRead    = 0x80,
        Incubation      = 0x100,
        Start           = 0x200,
        None = 0,
    }

    [Flags]
	public enum PlateFormats
	{
		P6              = 0x1,
		P12             = 0x2,
		P24             = 0x4,
		P48             = 0x8,
		P96             = 0x10,
		P384            = 0x20,
		P1536           = 0x40,
		Custom          = 0x80,
        P3456           = 0x100,
        P1              = 0x200,
        MFilter         = 0x400,
        SBS128          = 0x800,
        Membrane        = 0x1000,
        NarrowTube      = 0x2000,
        /// <summary>
        /// Microplate is the mask 0x17F of the eight well-count formats. Custom (0x80), P1 (0x200)
        /// and the later members lie outside it, so (f &amp; PlateFormats.Microplate) != 0 is true
        /// for P96 (0x10) but false for Custom.
        /// </summary>
        Microplate = P6 | P12 | P24 | P48 | P96 | P384 | P1536 | P3456,
        Area = 0x4000, Array = 0x8000, Imaging = 0x10000, Mp32 = 0x20000, NH = 0x40000, P1536FL = 0x80000, PCR384 = 0x100000, Petri = 0x200000, Plate1536ByDesign = 0x400000, Slide = 0x800000, ULD384 = 0x1000000, bd384w = 0x2000000, i_Plate1_2000000 = 0x4000000, None = 0,
	    // Names the Paradigm plug-in (086) uses.
	    GenericPlate = 0x8000000
	}

 	[Flags]
	public enum StatusView
	{
		No              = 0x1,
		Yes             = 0x2,
		Statuses        = 0x4
	}

	/// <summary>
	/// States are separate bits, so a plate can be Defined | Measured | Calculated at once (0x7).
	/// </summary>
	[Flags]
	public enum PlateState
	{
		Defined    = 0x1,
		Measured   = 0x2,
		Calculated = 0x4,
		Valid      = 0x8,
		Invalid    = 0x10
	}

	[Flags]
	public enum ValueTypes
	{
		RawData           = 0x1, 
		RawResult         = 0x2, 
		Mean              = 0x4, 
        Concentration     = 0x8, 
        Transformation    = 0x10, 
		Factor            = 0x20
	}

	/// <summary>
	/// Not a flags enum: the five states are plain values 0 to 4. Combining them does not give
	/// meaningful results, for example InUse | InTrash is 3, which reads as Protected.
	/// </summary>
	public enum TypeUsed
	{
		NotUsed           = 0, 
		InUse             = 1, 
		InTrash           = 2, 
		Protected         = 3, 
        SelfUsed          = 4,
	}

	/// <summary>
	/// Definition is 0, so it is the value with the Result bit clear, and
	/// HasFlag(PrintType.Definition) is true for every value.
	/// </summary>
	[Flags]
	public enum PrintType
	{
		Definition                  = 0,
		Result                      = 0x1
	}

 	/// <summary>
 	/// All is 0x7FFFFFFF and therefore contains every member bit.
 	/// </summary>
 	[Flags]
	public enum ResultTypes
	{
		OD                  = 0x1,
		ODExt               = 0x2,
		RawData             = 0x4,
		Transm              = 0x8,
		TransmExt           = 0x10,
		RLU                 = 0x20,
        RFU                 = 0x40,
        Image               = 0x80,
        StDev               = 0x100,
        Time                = 0x200,
        Time_Std            = 0x400,
        FluorescenceTimeAbsorbance = 0x800,
        FluorescenceTimeCounts = 0x1000,
        WellValue           = 0x2000,
        Net = 0x4000, Kinetic = 0x8000, Endpoint = 0x10000, Plate = 0x20000, LifeTime = 0x40000, TimeResolved = 0x80000, Volts = 0x100000, All = 0x7FFFFFFF,
    }

	public enum MethodType
	{
		Detection,
		Preparation
	}

	public enum MethodPendingReason
	{
		Tempering,
        Paused,
        Waiting,
	}

	/// <summary>
	/// Implicit values run from Low = 0 to UltraFlash = 6, and PMT_GAIN_Factor continues at 7. The
	/// numbers 8 to 13 have no member, so a cast from one of them yields an unnamed value.
	/// </summary>
	public enum PmtGainType
	{
		Low,
		Medium,
		High,
		Manual,
		Auto,
		Digital,
		UltraFlash,
		PMT_GAIN_Factor = 7,
	    // Names the Paradigm plug-in (086) uses.
	    SearchOptimumGain = 14,
	    // Names the LMB plug-in (075) uses.
	    AttenuationFilterOnly = 15
	}

	/// <summary>
	/// Cone is 1 here but 2 in eWellShape, and Round is 2 here but 0 there. Moving a shape between
	/// the two enums by integer cast changes it: (eWellShape)eWellBottomShape.Cone is Square.
	/// </summary>
	public enum eWellBottomShape
	{
		Flat,
		Cone,
		Round
	}

	public enum eWellShape
	{
		Round,
		Square,
		Cone,
	}
}
