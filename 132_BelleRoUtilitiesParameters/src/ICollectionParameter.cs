/*
 * Declares lookup by id, copying values from another parameter with an optional resize mode, and
 * loading from XML under a new id.
 */
using System.Xml.Linq;

namespace BelleRo.Utilities.Parameters {
  public interface ICollectionParameter {
    bool ContainsId(string id);
    void CopyValuesFrom(IParameterBase sourceItem);
    void CopyValuesFrom(IParameterBase sourceItem, DestinationResizeMode resizeMode);

    void FromXml(XElement xmlElement, string newID);
  }
}
