namespace DocumentModelWrapper {
  using System.Runtime.InteropServices;  // for MarshalAs

  using DocumentModelInterface;

  /** 
   * An instance of this class contains the parameters of a plot with a curve fit.
   * @date    1/26/07
   */
  public partial class Plot : PlotBase, ICalculator, ICurveFitParameterContainer {

  /** 
   * Sets the source of the X data.
   * A source consists of a pair of the group whose samples contain the data
   * and a formula which evaluates to a column formed by the data
   * in the dependent axis by samples in the group.
   * @param   inGroupSection  group section that contain the samples
   * @param   inFormulaColumn post analysis column formula returning data column
   * @return                  whether settings were accepted
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool SetXDataSource(
    GroupSectionFromSamples inGroupSection,
    FormulaColumn inFormulaColumn) {

    // Both arguments must be non-null; if either is null nothing reaches the model and the
    // previous X source stays in place.
    if (inGroupSection != null && inFormulaColumn != null) {
      // The group section is cast to its base type to get the native pointer, then reinterpreted
      // as a native group section pointer.
      Module1.SetPlotGroupFormula(
        mModelObject,
        (SampleModel.CGroupSection*)(inGroupSection.GetModelObject()),
        inFormulaColumn.GetModelObject()
      );
      return true;
    }
    return false;
  }

  /** 
   * Sets the source of the Y data.
   * A source consists of a pair of the group whose samples contain the data
   * and a formula which evaluates to a column formed by the data
   * in the dependent axis by samples in the group.
   * @param   inGroupSection  group section that contain the samples
   * @param   inFormulaColumn post analysis column formula returning data column
   * @return                  whether settings were accepted
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool SetYDataSource(
    GroupSectionFromSamples inGroupSection,
    FormulaColumn inFormulaColumn) {

    // Same contract as the X source: a null group or formula leaves the current Y source unchanged
    // and returns false.
    if (inGroupSection != null && inFormulaColumn != null) {
      Module1.SetPlotGroupColumn(
        mModelObject,
        (SampleModel.CGroupSection*)(inGroupSection.GetModelObject()),
        inFormulaColumn.GetModelObject()
      );
      return true;
    }
    return false;
  }

  /** 
   * Sets the source of the Y errors.
   * A source formula evaluates to a column which must contain
   * the expected mean square error.
   * @param   inFormulaColumn post analysis column formula returning error column
   * @return                  whether settings were accepted
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool SetYErrorSource(
    FormulaColumn inFormulaColumn) {

    // A null formula is rejected without touching the model, so an existing error source can only
    // be removed through ClearYErrorSource.
    if (inFormulaColumn == null) {
      return false;
    }
    Module1.SetPlotFormulaColumn(mModelObject, inFormulaColumn.GetModelObject());
    return true;
  }

  /** 
   * Clears the source of the X data and formulas out of the plot.
   */
  public unsafe void ClearXDataSourceAndFormula() {

    Module1.ClearPlotGroups(mModelObject);
  }

  /** 
   * Clears the source of the Y data and formulas out of the plot.
   */
  public unsafe void ClearYDataSourceAndFormula() {

    Module1.ClearPlotFormulas(mModelObject);
  }

  /** 
   * Clears the source of the Y errors and formulas out of the plot.
   */
  public unsafe void ClearYErrorSource() {

    Module1.RefreshPlot(mModelObject);
  }

  /** 
   * Builds curve-fit data from the data sources.
   */
  public unsafe void BuildDataFromSources() {

    Module1.ResetPlot(mModelObject);
  }

  /** 
   * Gets the data point values for curve fit.
   * @return  points for curve fit as an array
   */
  public unsafe WeightedDataPoint[] GetValidDataPoints() {

    // The native point vector is copied into a new managed array, so later rebuilds of the plot
    // data do not change an array already returned.
    return Module1.CopyToWeightedDataPointArray(
      (std.WeightedPointVector*) Module1.GetPlotDataVector(mModelObject)
    );
  }

  /** 
   * Gets the data point Y error values for curve fit.
   * @return  Y error values for curve fit data as an array
   */
  public unsafe double[] GetYErrorValues() {

    // The result is a managed copy; callers must fetch it again after the sources or the fit
    // change.
    return Module1.CopyToDoubleArray(
      Module1.GetPlotFitValues(mModelObject)
    );
  }

  /** 
   * Returns whether YErrors are changed.
   * @return  whether YErrors are changed
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool YErrorsChanged() {

    // The native flag is treated as a byte-like value where any nonzero value counts as set.
    return mModelObject->mYErrorsChanged.data != 0;
  }

  /** 
   * Clears YErrors changed to be false.
   */
  public unsafe void ClearYErrorsChanged() {

    mModelObject->mYErrorsChanged.data = 0;
  }

  /** 
   * Gets the fit model.
   * @return  the fit model
   */
  public virtual unsafe FitModel GetFitModel() {

    // The first int of the fit settings block is read as the model kind, so FitModel values must
    // keep the same numbering as the native enumeration.
    return (FitModel) (*(int*) Module1.GetPlotFitSettings(mModelObject));
  }

  /** 
   * Sets the fit model.
   * @param   inFitModel  fit Model
   */
  public virtual unsafe void SetFitModel(FitModel inFitModel) {

    // The managed value is cast straight to the native enumeration, so both must keep identical
    // numeric order.
    Module1.SetPlotFitModel(
      (mModelObject),
      (CurveFitModel.FitModel) inFitModel
    );
  }

  /**
   * Clears the formula function from the plot
   */
  public virtual unsafe void ClearFormulaFunction() {

    Module1.ClearPlot(mModelObject);
  }

  /** 
   * Gets the number of parameters.
   * @return  the number of parameters
   */
  public unsafe uint GetNumberOfParameters() {

    return Module1.GetPlotItemCount(mModelObject);
  }

  /** 
   * Gets the parameter formula role.
   * @param parameterIndex  parameter index
   * @return                parameter role
   */
  public virtual unsafe ParameterFormulaRole GetParameterFormulaRole(
    uint parameterIndex) {

    SampleModel.ParameterSettings.FormulaRole parameterFormulaRole
      = Module1.GetPlotFormulaRole(mModelObject, parameterIndex);

    // Native roles with no managed counterpart are reported as None instead of throwing.
    switch (parameterFormulaRole) {

      case SampleModel.ParameterSettings.FormulaRole.NONE: {
        return ParameterFormulaRole.None;
      }
      case SampleModel.ParameterSettings.FormulaRole.FIXED: {
        return ParameterFormulaRole.Fixed;
      }
      case SampleModel.ParameterSettings.FormulaRole.SEED: {
        return ParameterFormulaRole.Seed;
      }
      default: {
        return ParameterFormulaRole.None;       
      }
    }
  }

  /** 
   * Sets the parameter formula role.
   * @param parameterIndex  parameter index
   * @param role            parameter role
   */
  public virtual unsafe void SetParameterFormulaRole(
    uint parameterIndex,
    ParameterFormulaRole role) {

    // Any role value outside the three known cases is ignored and the model is left as it was.
    switch (role) {

      case ParameterFormulaRole.None: {
        Module1.SetPlotFormulaRole(
          mModelObject,
          parameterIndex,
          SampleModel.ParameterSettings.FormulaRole.NONE
        );
        break;
      }
      case ParameterFormulaRole.Fixed: {
        Module1.SetPlotFormulaRole(
          mModelObject,
          parameterIndex,
          SampleModel.ParameterSettings.FormulaRole.FIXED
        );
        break;
      }
      case ParameterFormulaRole.Seed: {
        Module1.SetPlotFormulaRole(
          mModelObject,
          parameterIndex,
          SampleModel.ParameterSettings.FormulaRole.SEED
        );
        break;
      }
    }
  }

  /** 
   * Gets whether the specified parameter role is applicable to the curve fit.
   * @param role            parameter role
   * @return                true, if the role is applicable
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public virtual unsafe bool FitParameterRoleApplicable(
    ParameterFormulaRole role) {

    switch (role) {

      case ParameterFormulaRole.None: {

        return Module1.HasPlotFormulaRole(
          mModelObject,
          SampleModel.ParameterSettings.FormulaRole.NONE
        );
      }
      case ParameterFormulaRole.Fixed: {

        return Module1.HasPlotFormulaRole(
          mModelObject,
          SampleModel.ParameterSettings.FormulaRole.FIXED
        );
      }
      case ParameterFormulaRole.Seed: {

        return Module1.HasPlotFormulaRole(
          mModelObject,
          SampleModel.ParameterSettings.FormulaRole.SEED
        );
      }
      // Unknown role values are reported as not applicable.
      default: {
        return false;
      }
    }
  }

  /** 
   * Gets whether the parameter has confidence intervals calculated.
   * @param       parameterIndex  parameter index
   * @return                      true if the confidence interval should be calculated
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public virtual unsafe bool GetCalculateConfidenceInterval(
    uint parameterIndex) {

    return (Module1.IsPlotItemVisible(mModelObject, parameterIndex));
  }

  /** 
   * Sets whether the parameter has confidence intervals calculated.
   * @param parameterIndex            parameter index
   * @param calculateConfidenceInterval  true if the confidence interval should be calculated
   */
  public virtual unsafe void SetCalculateConfidenceInterval(
    uint parameterIndex,
    [
      MarshalAs(UnmanagedType.U1),
    ]
    bool calculateConfidenceInterval) {

    Module1.SetPlotItemVisible(
      mModelObject,
      parameterIndex,
      calculateConfidenceInterval
    );
  }

  /** 
   * Gets whether weighting is used in regression.
   * @return  true if weighting is used
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool GetUseWeighting() {

    return (Module1.IsPlotHidden(mModelObject));
  }

  /** 
   * Sets whether weighting is used in calculation.
   * @param useWeighting  if true, weighting is used
   */
  public unsafe void SetUseWeighting(
    [
      MarshalAs(UnmanagedType.U1),
    ]
    bool useWeighting) {

    Module1.SetPlotEnabled(mModelObject, useWeighting);
  }

  /** 
   * Gets whether the weights are inverse variances or inverse
   * squared errors for the curve fit.
   * @return                  whether the weights are inverse variances
   *                          or inverse squared errors
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool WeightsAreInverseVariances() {

    return (Module1.IsPlotSelected(mModelObject));
  }

  /** 
   * Sets whether the weigths are inverse variances or inverse
   * squared errors for the curve fit.
   * @param weightsAreInverseVariances  whether the weights are inverse variances 
   *                                    or inverse squared errors
   */
  public unsafe void SetWeightsAreInverseVariances(
    [
      MarshalAs(UnmanagedType.U1),
    ]
    bool weightsAreInverseVariances) {

    Module1.SetPlotVisible(mModelObject, weightsAreInverseVariances);
  }

  /** 
   * Gets whether independency matrix is requested.
   * @return                  independency matrix is requested, true or false
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool GetCalculateParameterIndependence() {

    return (Module1.IsPlotLocked(mModelObject));
  }

  /** 
   * Gets whether the curve fit is good.
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool FitIsGood() {

    return (Module1.IsPlotEnabled(mModelObject));
  }

  /** 
   * Gets the curve fit value at a desired X point.
   */
  public unsafe double FitValue(double x) {

    return (Module1.GetPlotScaleAt(mModelObject, x));
  }

  /** 
   * Gets whether it is preferred to evaluate the curve to verify that it is defined,
   * continuous and smooth over its defined range.
   * @return                      true if it is preferred to use vector evaluation
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public unsafe bool VectorFitEvaluationPreferred() {

    return (Module1.IsPlotVisible(mModelObject));
  }

  /**
   * Gets the vector of curve fit values.
   */
  public unsafe void GetFitValues(
    double* xValues,
    uint numValues,
    double* yValues) {

    // The X range is passed as a begin/end pair; both buffers must hold at least numValues
    // doubles, for example 10 X values need 10 Y slots.
    Module1.GetPlotRange(
      mModelObject,
      xValues,
      xValues + numValues,
      yValues
    );
  }

  /**
   * Gets the X at a fraction of the total Y range
   */
  public unsafe double GetNonnegativeXAtFractionOfYSpan(double fraction) {

    return (Module1.GetPlotValueAt(mModelObject, fraction));
  }

  /**
   * Gets the vector of curve fit confidence intervals at a vector of data points.
   */
  public unsafe void GetFitConfidenceInterval(
    double* xBegin,
    uint numValues,
    double* yCILowerValues,
    double* yCIUpperValues) {

    // All three buffers must hold numValues doubles; the lower and upper bounds for X value i are
    // written to index i.
    Module1.SetPlotBounds(
      mModelObject,
      xBegin,
      xBegin + numValues,
      yCILowerValues,
      yCIUpperValues
    );
  }
  
  /**
   * Gets the vector of curve fit prediction intervals at a vector of data points
   */
  public unsafe void GetFitPredictionInterval(
    double* xBegin,
    uint numValues,
    double* yPILowerValues,
    double* yPIUpperValues) {

    // Same buffer rule as the confidence interval: each output array needs numValues entries.
    Module1.GetPlotBounds(
      mModelObject,
      xBegin,
      xBegin + numValues,
      yPILowerValues,
      yPIUpperValues
    );
  }
  
  /**
   * Gets the value of the correlation coefficient squared.
   * @return                 value of correlation coefficient squared
   */
  public unsafe double GetCorrCoeffSqd() {

    return (Module1.GetPlotScale(mModelObject));
  }

  /**
   * Gets the parameter data array from curve fit
   */
  public virtual unsafe ParameterData[] GetParameterResults() {

    return Module1.CopyToParameterDataArray(
      Module1.GetPlotValueRange(mModelObject)
    );
  }

  /// <summary>
  /// Returns a pointer into the native plot object itself, so it becomes invalid once that object
  /// is freed; it is null when no model object is attached.
  /// </summary>
  public virtual unsafe SampleModel.CCalculator* GetCalculator() {

    return (mModelObject != null) ? &((mModelObject)->mCalculator) : null;
  }

  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public virtual unsafe bool CalculationChanged() {

    // A change to the Y errors alone is enough to report the calculation as changed.
    return 
      (
        mModelObject->mCalcChanged.data != 0
      ) || (
        mModelObject->mYErrorsChanged.data != 0
      );
  }

  /// <summary>
  /// Both flags are reset together, so after this call YErrorsChanged also returns false.
  /// </summary>
  public virtual unsafe void ClearCalculationChanged() {

    // Calculation changes and Y error changes are each cleared here.
    mModelObject->mCalcChanged.data = 0;
    mModelObject->mYErrorsChanged.data = 0;
  }

  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  public virtual unsafe bool IsCircular() {

    return (mModelObject->mIsCircular.data != 0);
  }

  }
}
