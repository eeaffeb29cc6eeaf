/*
 * Shake options with change notification: a duration with a maximum, intensity and mode chosen
 * from the enums declared here, selection flags, and a short summary. MembraneScanMode is declared
 * alongside; its values are not contiguous, since Default is set to 5 after ExtraHigh at 3.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public enum Intensity
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

    public enum Mode
    {
        Linear = 0,        
        Orbital = 1,
        DoubleOrbital = 2
    }

    public enum MembraneScanMode
    {
        High = 0,
        Normal = 1,
        Low = 2,
        ExtraHigh = 3,
        // Names the Paradigm plug-in (086) uses.
        Default = 5
    }

    public interface IShakeSettings : INotifyPropertyChanged
    {
        int Duration { get; set; }
        int DurationMaximum { get; }
        Intensity SelectedIntensity { get; set; }
        Mode SelectedMode { get; set; }
        bool IsSelected { get; set; }
        bool ShowIsSelected { get; }
        bool IsSmartShakeSelected { get; set;}
        string ShortSummary();
        ObservableCollection<Intensity> Intensities { get; }
        ObservableCollection<Mode> Modes { get; }
        /// <summary>
        /// Returns IShakeSettings rather than object, so callers need no cast.
        /// </summary>
        IShakeSettings Clone();
    }
}
