using System;
using Apex.Extensibility.Device;

namespace Apex.Extensibility.Interfaces
{
	public delegate void RunMethodEventHandler(object sender, RunMethodEventArgs args); 
	public delegate void RunMethodErrorEventHandler(object sender, RunMethodErrorEventArgs arg); 
	public delegate void MethodPendingEventHandler(object sender, MethodPendingEventArgs args); 
	/// <summary>
	/// datatags carries the tags of the data produced by a run.
	/// </summary>
	public delegate void RunProtocolEventHandler(object sender, string[] datatags);
	public delegate void RunProtocolErrorEventHandler(IProtocol sender, Exception e);
	public delegate void InstrumentStatusChangedHandler(InstrumentStatusArgs args);
	public delegate void StartingNextMethodHandler(object sender, IMethodController mc);
	public delegate void SimpleCommandEventHandler(object val, System.Exception arg);

 	/// <summary>
 	/// Each option is one bit, so several can be combined with bitwise OR; the values may be
 	/// stored, so keep them fixed.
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
	/// <summary>
	/// Combined bits select several destinations at once.
	/// </summary>
	[Flags]
	public enum OutputTypes
	{
		Printer       = 0x1,
		Excel         = 0x2,
		File          = 0x4,
		Command       = 0x8,
		ResultViewer  = 0x10,
		AddExport     = 0x20,
        SMP           = 0x40
	}

	/// <summary>
	/// Bit flags; new types must take the next unused power of two, for example 0x200 after
	/// Dispense.
	/// </summary>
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
        Fluorescence        =0x200, MultiChromatic = Multichromatic
    }

    /// <summary>
    /// Each technique is one bit, so a device can report all supported techniques as one value.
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
        Absorbance_Standard = 0x10000, Absorbance_Spectral = 0x20000, Luminescence_Standard = 0x40000, Luminescence_Spectral = 0x80000, Fluorescence_Standard = 0x100000, Fluorescence_Spectral = 0x200000, Fluorescence_PL = FluorescencePolarization, LOOP = 0x400000, BOTTOMREAD = 0x800000,
    }

	/// <summary>
	/// data holds the readings for one cycle at the given row and column.
	/// </summary>
	public delegate void RealTimeDataHandler(int cycle, int row, int column, double[,] data);

	[Flags]
	public enum ProcModes
	{
		Row     = 0x01,
		Column  = 0x02,
		Well    = 0x04,
		Plate   = 0x08,
		Vertical = 0x10, W2L1C0R0 = 0x20, W2L1C0R1 = 0x40, W2L1C1R0 = 0x80, W2L1C1R1 = 0x100
	}

	[Flags]
	public enum PreparationTypes
	{
		Wait            = 0x01,
		Temper          = 0x02,
		Shake           = 0x04,
		Eject           = 0x08,
		Load            = 0x10,
        Pause           = 0x20,
        Dispense        = 0x40
    }

    /// <summary>
    /// P3456 and P1 were given higher bits than Custom; sort by value, not by well count.
    /// </summary>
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
        P1              = 0x200
	}

 	/// <summary>
 	/// Flags with no zero member, so a default instance matches neither No nor Yes.
 	/// </summary>
 	[Flags]
	public enum StatusView
	{
		No              = 0x1,
		Yes             = 0x2,
		Statuses        = 0x4
	}

	/// <summary>
	/// Valid and Invalid are separate bits, so both or neither may be set.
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
	/// Plain values, not flags; only one state applies at a time.
	/// </summary>
	public enum TypeUsed
	{
		NotUsed           = 0, 
		InUse             = 1, 
		InTrash           = 2, 
		Protected         = 3, 
        SelfUsed          = 4,
        NoName            = NotUsed
	}

	/// <summary>
	/// Definition is 0, so it cannot be tested with HasFlag; any value contains it.
	/// </summary>
	[Flags]
	public enum PrintType
	{
		Definition                  = 0,
		Result                      = 0x1
	}

 	/// <summary>
 	/// Each result kind is a distinct bit for combined selection.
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
        Image               = 0x80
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
        Waiting
	}

	public enum PmtGainType
	{
		Low,
		Medium,
		High,
		Manual,
		Auto,
		Digital
	}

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
		Rectangular = Square
	}
}
