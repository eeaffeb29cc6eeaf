using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MembraneReadLibrary.ScanData
{
  /// <summary>
  /// Returns the raw data of a membrane scan
  /// </summary>
  public interface IMembraneScanData
  {
    int GetVersion();

    /// <summary>
    /// returns byte array that holds serialized raw data for 
    /// retrieving raw data use the RawDataContainerDeSerializationUtil.LoadDataFromStream
    /// </summary>
    IExternalData GetExternalData();

    void GenerateImage(string filePath, IMembraneImageDisplayOptions displayOptions);
    void SaveAsText(string filePath);
    byte[] RawBytes { get; }
  }
}
