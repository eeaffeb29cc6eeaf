using System.Xml.Linq;

namespace SoftMaxPro.MembraneReadLibrary.DisplayOptions {
  /// <summary>
  /// Provides an interface for the easy serialization of an object.
  /// </summary>
  public interface IXmlSerializable {
    XElement Serialize();
  }
}
