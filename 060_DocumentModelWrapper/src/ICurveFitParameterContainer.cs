namespace DocumentModelWrapper {
  using System.Runtime.InteropServices;

  using DocumentModelInterface;

  /// <summary>
  /// Plot implements this interface; it covers per-parameter settings and results, and parameter
  /// indices are passed as unsigned integers.
  /// </summary>
  public interface ICurveFitParameterContainer {
  /**
   * Gets the input value formula.
   * @param parameterIndex            parameter index
   * @return                          input value formula
   */
  string GetParameterInputValueFormula(uint parameterIndex);
  /**
   * Sets the input value formula.
   * @param parameterIndex            parameter index
   * @param inputValueFormula         input value formula
   */
  void SetParameterInputValueFormula(uint parameterIndex, string inputValueFormula);
  /**
   * Gets the formula role.
   * @param parameterIndex  parameter index
   * @return                parameter role
   */
  ParameterFormulaRole GetParameterFormulaRole(uint parameterIndex);
  /** 
   * Sets the parameter formula role.
   * @param parameterIndex  parameter index
   * @param role            parameter role
   */
  void SetParameterFormulaRole(uint parameterIndex,
    ParameterFormulaRole role);
  /** 
   * Gets whether the specified parameter role is applicable to the curve fit.
   * @param role            parameter role
   * @return                true, if the role is applicable
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  bool FitParameterRoleApplicable(
    ParameterFormulaRole role);

  /// @name Curve Fit Results Getters. 
  //@{
  /**
   * Gets the fit model.
   * @return  the fit model
   */
  FitModel GetFitModel();

  /**
   * Sets the fit model.
   * @param   inFitModel  fit Model
   */
  void SetFitModel(FitModel inFitModel);

  /**
   * Gets the formula function name.
   * @return                name of the custom fit formula function
   */
  string GetFormulaFunctionName();

  /**
   * Sets the formula function name.
   * @param name            name of the custom fit formula function
   */
  void SetFormulaFunctionName(string name);

  /**
   * Gets the specified parameter's function name.
   * @param parameterIndex  parameter index
   * @return                the parameter's function name
   */
  string GetFunctionParameterName(uint parameterIndex);

  /**
   * Gets whether the parameter has confidence intervals calculated.
   * @param       parameterIndex  parameter index
   * @return                      true if the confidence interval should be calculated
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  bool GetCalculateConfidenceInterval(
    uint parameterIndex);

  /**
   * Sets whether the parameter has confidence intervals calculated.
   * @param parameterIndex            parameter index
   * @param calculateConfidenceInterval  true if the confidence interval should be calculated
   */
  void SetCalculateConfidenceInterval(
    uint parameterIndex,
    [
      MarshalAs(UnmanagedType.U1),
    ]
    bool calculateConfidenceInterval);

  /**
   * Gets the parameter data array from curve fit
   */
  ParameterData[] GetParameterResults();
  //@}
  }
}
