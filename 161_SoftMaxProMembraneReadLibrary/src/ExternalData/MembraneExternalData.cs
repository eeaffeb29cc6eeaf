/*
 * Carries serialized membrane scan bytes under the fixed ID c_MembrabeDataId. The constructor and
 * GetData share the caller's array without copying. Clone copies the bytes into a new array, so
 * clones are independent.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MembraneReadLibrary.ExternalData {
  internal class MembraneExternalData : IExternalData {
    private readonly byte[] _data;

    internal static IExternalData Generate(byte[] data)
    {
      return new MembraneExternalData(data);
    }

    private MembraneExternalData(byte[] data)
    {
      this._data = data;
    }

    public string ID
    {
      get
      {
        return ExternalDataDefinitions.c_MembrabeDataId;
      }
    }

    public byte[] GetData()
    {
      return _data;
    }

    #region IExternalData Members

    public IExternalData Clone()
    {
      return Generate((byte[])this._data.Clone());
    }

    #endregion
  }
}
