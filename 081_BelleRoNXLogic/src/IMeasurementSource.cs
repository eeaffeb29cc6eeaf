/*
 * Change-notifying source that exposes its measurement query data.
 */
using System.ComponentModel;

namespace BelleRo.NX.Logic
{
    public interface IMeasurementSource : INotifyPropertyChanged
    {
        IMeasurementQueryData Measurements { get; }
    }
}
