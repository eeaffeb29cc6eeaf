using System;
#pragma warning disable BL0005
namespace Nordanix.Analysis {
#region Enumerators

	/// <summary>
	/// Serializable, so the numeric values are persisted; do not renumber existing members.
	/// </summary>
	[Serializable()]
	public enum AnalysisStatus {
		/// <summary>Status OK</summary>
		OK				= 0x00, // PerfectFit was OK
		/// <summary>
		/// These are plain codes, not flags, so they cannot be combined.
		/// </summary>
		Overflow		= 0x01, // > Max
		Error			= 0x02, // Misc Error
		Underflow		= 0x03, // < Min
		Unused			= 0x04, // not used in calculation
		Extrapolated	= 0x05, // extrapolated value
		NotEvaluated	= 0x06, // not evaluated
		Rejected		= 0x07, // rejected in CommandSeries
		Excluded		= 0x08, // excluded from evaluation
		Dirty			= 0x09, // value no longer valid
		MissingFluorescence	= 0x0A, // fluorescence value missing
		MissingValidation	= 0x0B, // validation value missing
		Evaluated		= 0x0C, // evaluated
		Unevaluated		= 0x0D, // not yet evaluated
	}

	/// <summary>
	/// A graph axis type.
	/// </summary>
	public enum AxisType {
		/// <summary>Axis is linear.</summary>
		linear = 0,
		/// <summary>Axis is logarithmic.</summary>
		logarithmic,
	}
	// Kurventypen
	public enum CurveTypes { 
		/// <summary>
		/// PointToPoint is explicitly zero so a default-initialised value selects it.
		/// </summary>
		PointToPoint = 0,
		LinearRegression,
		CubicSpline,
		FourParameterFit,
		Polynomial
	}

#endregion
}
