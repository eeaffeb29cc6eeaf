namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// This is the set of PellalinSummary measurements that we are currently outputting.
  /// </summary>
  static class AnalysisParameters
  {
    #region  Constants

    /// <summary>
    /// These strings are used as measurement names, so changing one changes the names that are
    /// output.
    /// </summary>
    public const string TotalCells = "Count";
    public const string PercentageOfObjectsByClassification = "Percentage";
    public const string PercentageOfWellCovered = "Covered Area [%]";
    public const string AverageArea = "Area [um2]";
    public const string AverageIntensity = "Average Intensity";
    public const string TotalIntegratedIntensity = "Total Intensity [millions]";
    public const string AverageIntegratedIntensity = "Intensity";
    public const string AverageShapeFactor = "Roundness";



    #region deprecated
    /// <summary>
    /// The legacy measurement for Percent Area Covered
    /// </summary>         
    public const string LegacyPercentCoveredAreaName = "Total Area";
    
    /// <summary>
    /// The legacy measurement for Percentage of Well Covered
    /// </summary>
    public const string LegacyPercentageOfWellCovered = "Percent of Well Covered";

    /// <summary>
    /// The legacy name for the "covered area" measurement (actually returns the sum of area measurement across the entire dataset)
    /// </summary>
    public const string LegacyTotalArea = "Area";

    /// <summary>
    /// The legacy name for the "cell count" measurement
    /// </summary>
    public const string LegacyCellCount = "Cell Count";

    /// <summary>
    /// The legacy name for the Measurement magnitude
    /// </summary>
    public const string LegacyAverageArea = "Average Area";

    /// <summary>
    /// The legacy name for the Measurement magnitude
    /// </summary>
    public const string LegacyAverageIntensity = "Average Intensity";

    /// <summary>
    /// The legacy name for the Measurement magnitude
    /// </summary>
    public const string LegacyTotalIntegratedIntensity = "Total Integrated Intensity";

    /// <summary>
    /// The legacy name for the Measurement magnitude
    /// </summary>
    public const string LegacyAverageIntegratedIntensity = "Average Integrated Intensity";

    /// <summary>
    /// The legacy name for the Measurement magnitude
    /// </summary>
    public const string LegacyAverageShapeFactor = "Average Shape Factor";
    #endregion
    #endregion
  }
}
