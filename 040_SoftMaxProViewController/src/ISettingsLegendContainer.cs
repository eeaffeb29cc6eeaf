/*
 * Exposes a settable plate-settings parameter suite for a settings legend.
 */
using GALRARIX.Utilities;

namespace SoftMaxPro.ViewController
{
    public interface ISettingsLegendContainer
    {
        IParameterBase PlateSettingsParameterSuite { get; set; }
    }
}
