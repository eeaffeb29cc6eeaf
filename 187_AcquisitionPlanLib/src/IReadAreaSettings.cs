/*
 * Carries read-area editing state, namely an editor control, the fill type, and the supported and
 * selected read orders, and reports changes through PropertyChanged and through
 * ReadAreaSettingsChanged, which NotifyReadAreaSettingsChange pairs with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace AcquisitionPlanLib
{
    public interface IReadAreaSettings : INotifyPropertyChanged
    {
        Control EditingControl { get; set; }
        string PlateAreaFillType { get; set; }
        IEnumerable<string> SupportedReadOrder { get; set; }
        string SelectedReadOrder { get; set; }
        event EventHandler<EventArgs> ReadAreaSettingsChanged;
        void NotifyReadAreaSettingsChange();
    }
}
