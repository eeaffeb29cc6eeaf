namespace DocumentModelWrapper
{
    /// <summary>
    /// The data formulas, the fit function and the parallel-line relative potency of a plot.
    /// </summary>
    public partial class Plot
    {
        public unsafe string GetXDataFormula() { return Module1.GetPlotDataFormula(mModelObject, 0); }

        public unsafe void SetXDataFormula(string formula) { Module1.SetPlotDataFormula(mModelObject, 0, formula); }

        public unsafe string GetYDataFormula() { return Module1.GetPlotDataFormula(mModelObject, 1); }

        public unsafe void SetYDataFormula(string formula) { Module1.SetPlotDataFormula(mModelObject, 1, formula); }

        public unsafe string GetWeightFormula() { return Module1.GetPlotDataFormula(mModelObject, 2); }

        public unsafe void SetWeightFormula(string formula) { Module1.SetPlotDataFormula(mModelObject, 2, formula); }

        /// <summary>
        /// Points the plot at the named fit function without rebuilding its parameters.
        /// </summary>
        public unsafe void SetFormulaFunction(string name) { Module1.SetPlotFormulaFunction(mModelObject, name); }

        public unsafe void CalculateYErrors(bool recalculate) { Module1.CalculatePlotYErrors(mModelObject, recalculate); }

        public unsafe ParameterData GetPLARelativePotency()
        {
            SampleModel.ParameterData potency;
            Module1.GetPlotPLARelativePotency(mModelObject, &potency);
            return new ParameterData(&potency);
        }
    }

    public partial class GraphSection
    {
        public unsafe Plot GetPlot(string name)
        {
            return new Plot(Module1.GetGraphPlotByName(mModelObject, name));
        }

        public unsafe void DeletePlot(string name)
        {
            Module1.DeleteGraphPlotByName(mModelObject, name);
        }

        /// <summary>
        /// Chi-square, normalised chi-square and R² of the global parallel-line fit; false when
        /// no global fit was made.
        /// </summary>
        public unsafe bool GetPLAStatistics(out double chiSquare, out double normalizedChiSquare, out double rSquared)
        {
            double chi, norm, r;
            bool result = Module1.GetGraphPLAStatistics(mModelObject, &chi, &norm, &r);
            chiSquare = chi;
            normalizedChiSquare = norm;
            rSquared = r;
            return result;
        }
    }
}
