// Stand-in for the native sample model (the C++ document, section, formula and curve-fit classes)
// that DocumentModelWrapper wraps. Each type is an opaque value type of the native object's size
// where the wrapper relies on it; only the fields the wrapper reads by name are laid out.
using System.Runtime.InteropServices;

namespace SampleModel
{
    public struct CDocumentManager { }
    public struct CDocument { }
    public struct CReferableObject { }
    public struct CSubsection { }
    public struct CSampleContainerSection { }
    public struct CPlateSection { }
    public struct CCuvetteSetSection { }
    public struct CGroupSection { }
    public struct CGroupSectionFromSamples { }
    public struct CGraphSection { }
    public struct CNoteSection { }
    public struct CExperimentSection { }
    public struct CSample { }
    public struct CSampleDescriptor { }
    public struct CFormula { }
    public struct CNamedFormula { }
    public struct CFormulaColumn { }
    public struct CPropertyMap { }
    public struct CPlotErrorCalculator { }
    public struct FitSettings { }
    public struct CWellData { }
    public struct CNumericalWellData { }

    [StructLayout(LayoutKind.Sequential, Size = 224)]
    public struct CDataReductionSettings { }

    /// <summary>One-byte flag as the native model stores it.</summary>
    public struct BoolFlag
    {
        public byte data;
    }

    /// <summary>Calculator part of a section: byte 5 is the circular flag, byte 6 the change flag.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public struct CCalculator
    {
        [FieldOffset(5)] public BoolFlag mIsCircular;
        [FieldOffset(6)] public BoolFlag mCalcChanged;
    }

    /// <summary>A plot is a subsection, so its calculator sits at 204 like the other sections'.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 304)]
    public struct CPlot
    {
        [FieldOffset(204)] public CCalculator mCalculator;
        [FieldOffset(209)] public BoolFlag mIsCircular;
        [FieldOffset(210)] public BoolFlag mCalcChanged;
        [FieldOffset(211)] public BoolFlag mYErrorsChanged;
    }

    /// <summary>Four doubles (value, value B, time, time B) then the temperature as a float.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct Measurement
    {
        public double mValue;
        public double mValueB;
        public double mTime;
        public double mTimeB;
        public float mTemperature;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct CTimePoint
    {
        public double mTime;
    }

    /// <summary>Scientific notation, significant figures, decimal places, significant figure count.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct NumberFormat
    {
        public BoolFlag mUseScientificNotation;
        public BoolFlag mUseSignificantFigures;
        public byte mNumDecimalPlaces;
        public byte mNumSignificantFigures;
    }

    /// <summary>Row then column, two 16-bit values.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WellLocation
    {
        public ushort mRowIndex;
        public ushort mColIndex;
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct ParameterData
    {
        public double mValue;
        public double mStandardError;
        public double mCILower;
        public double mCIUpper;
        public double mIndependence;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct ParameterSettings
    {
        /// <summary>The native enumerators; the wrapper spells them both ways.</summary>
        public enum FormulaRole
        {
            NONE = 0,
            FIXED = 1,
            SEED = 2,
            None = NONE,
            Fixed = FIXED,
            Seed = SEED,
        }
    }

    /// <summary>The operator lists a formula context offers.</summary>
    public enum OperatorList
    {
        Formula = 0,
        Reference,
        Static,
    }

    public enum ConfidenceIntervalMethod
    {
        Asymptotic = 0,
        ProfileF,
        ProfileChiSqd,
        ProfileT,
    }
}

namespace CurveFitModel
{
    public struct CFunctionOfParameters { }
    public struct CFormulaFitFunction { }
    public struct CImplicitFormulaFitFunction { }
    public struct CDifferentialFormulaFitFunction { }
    public struct CDifferentialComponent { }

    /// <summary>The native fit models, numbered as DocumentModelWrapper.FitModel.</summary>
    public enum FitModel
    {
        NoFit = 0,
        Linear,
        SemiLog,
        LogLog,
        Quadratic,
        Cubic,
        FourP,
        FiveP,
        CubicSpline,
        Exponential,
        LogLogit,
        PointToPoint,
        RectangularHyperbola,
        TwoPExponential,
        BiExponential,
        BiRectangularHyperbola,
        TwoSiteCompetition,
        Gaussian,
        BrainCousens,
        FivePAlternate,
        Quartic,
        RHPlusLinear,
        FormulaFunction
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct Parameter
    {
        public double mValue;
        public double mStandardError;
        public double mCILower;
        public double mCIUpper;
        public double mIndependence;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct WeightedDataPoint
    {
        public double mX;
        public double mY;
        public double mW;
    }
}

/// <summary>Kind of a formula value or operator parameter, numbered as the formula editor's copy.</summary>
public enum ValueKind
{
    kNoKind,
    kNumOrList,
    kNumArrayOrList,
    kNumKind,
    kNumArrayKind,
    kNumArrayListKind,
    kStrOrList,
    kStrArrayOrList,
    kStrKind,
    kStrArrayKind,
    kStrArrayListKind,
    kBoolOrList,
    kBoolArrayOrList,
    kBoolKind,
    kBoolArrayKind,
    kBoolArrayListKind,
    kPlotKind
}

/// <summary>Curve-fit results of a Vmax reduction; the three values the wrapper reads are at 48, 56 and 64.</summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct CVMaxResults { }
