/*
 * Wraps a 2D double array for IExtractedData, keeping the caller's array reference and exposing it
 * through both the public field and DataArray.
 */
namespace SoftMaxPro.MembraneReadLibrary.ExternalData
{
  public class ExtractedData : IExtractedData
      {
          public readonly double[,] mDataArray;

          protected internal ExtractedData(double[,] dataArray)
          {
              mDataArray = dataArray;
          }

          public double[,] DataArray
          {
              get
              {
                  return mDataArray;
              }
          }
      }
}
