namespace SoftMaxPro.MembraneReadLibrary.ExternalData {
  /// <summary>
  /// Definitons for the exchange dataset
  /// </summary>
  public static class ExternalDataDefinitions {
    /// <summary>
    /// An identifier for the exchange data set.
    /// </summary>
    public const string c_MembrabeDataId = "ParadigmPlugIn.MembraneData";
  }
}
