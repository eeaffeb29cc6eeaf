/*
 * Declares writing to an XmlWriter and reading back from an XElement, optionally under a new ID;
 * it is this namespace's own interface, not System.Xml.Serialization's.
 */
using System.Xml;
using System.Xml.Linq;

namespace BelleRo.Utilities.Parameters
{
  public interface IXmlSerializable
  {
    void ToXml(XmlWriter xmlWriter);
    void FromXml(XElement xmlElement);
    void FromXml(XElement xmlElement, string newID);
  }
}
