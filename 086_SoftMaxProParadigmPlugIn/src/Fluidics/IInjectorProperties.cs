/*
 * Read-only limits for one injector, identified by its number, given as min-max ranges for inject,
 * rinse and prime volumes.
 */
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    public interface IInjectorProperties 
    {
        int InjectorNumber { get; }

        MinMaxSetting InjectorInjectVolume { get; }
        MinMaxSetting InjectorRinseVolume { get; }
        MinMaxSetting InjectorPrimeVolume { get; }
        
    }
}
