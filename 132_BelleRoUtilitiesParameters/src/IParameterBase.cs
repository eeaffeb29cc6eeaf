/*
 * Combines standard property-change notification, broadcasting and XML serialization with a
 * read-only ID and copying values from another parameter.
 */
using System.ComponentModel;

namespace BelleRo.Utilities.Parameters
{
  public interface IParameterBase :
  INotifyPropertyChanged,
  IBroadcastNotifications,
  IXmlSerializable
  {
    string ID { get; }
    void CopyValuesFrom(IParameterBase sourceItem);
  }
}
