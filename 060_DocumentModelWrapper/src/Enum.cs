namespace DocumentModelWrapper {

using System;

  /**
   * Formula parser error code
   */               
  public enum EvalErr {
    kOK = 0,
    kSyntax,
    kNoSourceFound,
    kIllegalCharacter,
    kUnexpectedOp,
    kIsNotOp,
    kUnknownOp,
    kUnknownName,
    kBadNumber,
    kUnexpectedEnd,
    kNotEnoughParams,
    kTooManyParams,
    kTypeMismatch,
    kMissingLParen,
    kMissingRParen,
    kUnexpectedLParen,
    kMismatchedParen,
    kUnfinishedQuote,
    kEmptyThread,
    kUnfinishedID,
    /// <summary>
    /// Marks the end of the codes and is not an error itself; new codes go before it.
    /// </summary>
    kLastEvalError,
  }

  /**
   * Graph Type including Scatter plot and Bar graph
   */
  public enum GraphType {
    ScatterPlot = 0,
    BarGraph = 1,
    // Names the view controller (040) uses.
    None = 1000
  }

  /**
   *  Kind of value type in CFormulaValue
   */
  public enum FormulaValueType {
    /// <summary>
    /// The numeric order matters because Summary steps through these types by adding 1 to the
    /// value.
    /// </summary>
    NotYetEvaluated = 0,
    Number          = 1,
    NumberArray     = 2,
    NumberArray2D   = 3,  
    /// <summary>
    /// String must stay last: Summary resets from it back to NotYetEvaluated before adding 1.
    /// </summary>
    String          = 4  
  }

  /**
   * Kind of fit model.
   */
  public enum FitModel {
    /// <summary>
    /// These values are cast straight to the native fit model enumeration, so the order and
    /// numbering must match it exactly.
    /// </summary>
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
    RHPlusLinear ,
    FormulaFunction,
    // Names the view controller (040) uses. The models from 100 on have no native counterpart; the native model never reports them.
    Polynomial = 100,
    PolyN,
    BiPhasicExponential,
    FourPLCOneOverY,
    SpectraMaxBiPhasicExponential,
    Log,
    Log10,
    Logistic,
    Probit,
    Rodbard,
    Weibull,
    Weighted,
    ParabolaForMaxResp,
    ParabolaForMinResp,
    NonlinearRegressionFourParameterCode,
    NonlinearRegressionThreeParameterCode,
    // Names the desktop program (063) uses.
    BestCustom = 2000,
    Empirical,
    LowerCustom,
    UpperCustom,
    Parametric
  };

  /**
   * Kind of confidence interval method
   */
  public enum ConfidenceIntervalMethod {
    Asymptotic = 0,
    ProfileF,
    ProfileChiSqd,
    ProfileT,
    // Names the view controller (040) uses.
    None = 1000
  };

  /**
   * Performs regression using raw or blank subtracted data
   */
  public enum GroupBlankModes {
    PostReduction = 0,
    Raw,
    // Names the view controller (040) uses.
    Blank = 1000,
    // Names the view controller (040) uses.
    None = 1001,
    Well,
    Both
  }


  /// <summary>
  /// Identifies the type of baseline
  /// </summary>
  public enum BaselineOptions {
    NotApplicable = 0,
    Absolute,
    Zero,
    Percentage,
    // Baselines the data reduction dialog adds: by minimum/maximum points, and the legacy
    // lag time/end time baseline.
    MinimumMaximum,
    LagTimeEndTimeOption,
  }

  /// <summary>
  /// Identifies the type of data presentation logic
  /// </summary>
  public enum DataPresentationLogics {
    UnDefined = 0,
    OpticalDensity,
    Transmittance,
    Polarization,
    Anisotropy,
    // Names the view controller (040) uses.
    ConvertToAbsorbance = 1000
  }
}
