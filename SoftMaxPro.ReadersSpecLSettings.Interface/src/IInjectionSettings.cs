using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// Injection settings of a read: the P and M injectors and the wells each one injects into.
    /// </summary>
    public interface IInjectionSettings
    {
        ReadAreaSettings PInjectorMap { get; set; }
        ReadAreaSettings MInjectorMap { get; set; }
        IInjectorSettings GetPInjectorSettings();
        IInjectorSettings GetMInjectorSettings();
        bool IsSettingsInError(out string error);
    }
}
