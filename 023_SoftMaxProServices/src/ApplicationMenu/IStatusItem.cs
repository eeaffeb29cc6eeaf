/*
 * A single status message and its display colour, with property-change notification.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace SoftMaxPro.Services.ApplicationMenu
{
    public interface IStatusItem : INotifyPropertyChanged
    {
        string Message { get; }
        Color Color { get; }
    }
}
