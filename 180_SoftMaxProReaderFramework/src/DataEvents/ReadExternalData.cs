namespace SoftMaxPro.ReaderFramework.DataEvents
{
  using ReaderInterface;
  using SoftMaxPro.ReaderFramework.ReadEvents;

  /// <summary>
  /// This class implements the IReadDataObject interface like other
  /// classes forReader data in ReadEvents directory.
  /// </summary>
  class ReadExternalData : IReadExternalData
  {
    private IExternalData _externalData;
    private bool _isToAppend;

    public IExternalData GetExternalData()
    {
      return _externalData;
    }

    public void SetExternalData(IExternalData data)
    {
      _externalData = data;
    }

    /// <summary>
    /// When true, the consumer adds the data to what it already holds instead of replacing it.
    /// </summary>
    public bool IsToAppend
    {
      get { return _isToAppend; }
      set { _isToAppend = value; }
    }
  }
}
