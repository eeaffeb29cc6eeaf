namespace DocumentModelWrapper {

  /// <summary>
  /// The formula-function members of ICurveFitParameterContainer, over the same native plot
  /// calls as the other curve-fit settings.
  /// </summary>
  public partial class Plot {

  /// <summary>
  /// The native object is passed on to the base class.
  /// </summary>
  public unsafe Plot(SampleModel.CPlot* inModelObject) : base(inModelObject) {
  }

  public virtual unsafe string GetFormulaFunctionName() {

    return Module1.GetPlotFormulaFunctionName(mModelObject);
  }

  public virtual unsafe void SetFormulaFunctionName(string name) {

    Module1.SetPlotFormulaFunctionName(mModelObject, name);
  }

  public virtual unsafe string GetParameterInputValueFormula(uint parameterIndex) {

    return Module1.GetPlotParameterFormula(mModelObject, parameterIndex);
  }

  public virtual unsafe void SetParameterInputValueFormula(uint parameterIndex, string inputValueFormula) {

    Module1.SetPlotParameterFormula(mModelObject, parameterIndex, inputValueFormula);
  }

  public virtual unsafe string GetFunctionParameterName(uint parameterIndex) {

    return Module1.GetPlotParameterName(mModelObject, parameterIndex);
  }
  }
}
