namespace DocumentModelWrapper {
  using System.Runtime.InteropServices;  // MarshalAs

  using DocumentModelInterface;

  /**
   * An instance of this class contains the fitting results of a formula
   * and its associated statistical data.
   * @date    7/26/06
   */
  public partial class Plot : PlotBase, ICalculator, ICurveFitParameterContainer {
  }

  /// <summary>
  /// Holds a managed copy of one fitted parameter; it keeps no reference to the native data.
  /// </summary>
  public class ParameterData {

    /** 
     * Gets the value of the parameter
     */
    public double mValue;

    /** 
     * Gets the standard error of the parameter
     */
    public double mStandardError;

    /** 
     * Gets the lower bound of the confidence interval of the parameter
     */
    public double mCILower;

    /** 
     * Gets the upper bound of the confidence interval of the parameter
     */
    public double mCIUpper;

    /** 
     * Gets the independence of the parameter
     */
    public double mIndependence;

    /// <summary>
    /// Copies the values right away, so the native parameter can be freed once construction
    /// finishes.
    /// </summary>
    public unsafe ParameterData(CurveFitModel.Parameter* parameter) {

      mValue             = parameter->mValue;
      mStandardError     = parameter->mStandardError;
      mCILower           = parameter->mCILower;
      mCIUpper           = parameter->mCIUpper;
      mIndependence      = parameter->mIndependence;
    }

    /// <summary>
    /// Takes the same five values from the sample model layout, so both native sources produce the
    /// same managed data.
    /// </summary>
    public unsafe ParameterData(SampleModel.ParameterData* parameterData) {

      mValue             = parameterData->mValue;
      mStandardError     = parameterData->mStandardError;
      mCILower           = parameterData->mCILower;
      mCIUpper           = parameterData->mCIUpper;
      mIndependence      = parameterData->mIndependence;
    }
  }
}
