namespace DocumentModelWrapper {
  using System.Diagnostics;  // Trace
  using System.Runtime.InteropServices;  // marshal
  using System.Xml.Schema;
  using System.Xml.Serialization;

  /// <summary>
  /// Data point with weight.
  /// </summary>
  public class WeightedDataPoint {

    /// <summary>
    /// The three fields are public and copied one by one; a new field has to be added to all three
    /// copy paths.
    /// </summary>
    public double mX;
    public double mY;
    public double mW;

    /// <summary>
    /// Weighted data point's copy constructor.
    /// </summary>
    public WeightedDataPoint(WeightedDataPoint dataPoint) {

      // This copies field by field, so the new point shares no state with the source point.
      mX = dataPoint.mX;
      mY = dataPoint.mY;
      mW = dataPoint.mW;
    }

    /// <summary>
    /// Weighted data point's copy c-tor.
    /// </summary>
    public unsafe WeightedDataPoint(CurveFitModel.WeightedDataPoint* dataPoint) {

      mX = dataPoint->mX;
      mY = dataPoint->mY;
      mW = dataPoint->mW;
    }

    /// <summary>
    /// Assign operator.
    /// </summary>
    public unsafe void Assign(CurveFitModel.WeightedDataPoint* dataPoint) {

      // Overwrites every field, which lets a single instance be reused for each native point.
      mX = dataPoint->mX;
      mY = dataPoint->mY;
      mW = dataPoint->mW;
    }
  }  // End of class.
}
