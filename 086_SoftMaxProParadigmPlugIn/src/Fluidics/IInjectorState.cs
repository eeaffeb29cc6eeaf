/*
 * Read-only flags for one injector telling whether it is rinsed, primed and washed.
 */
namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    public interface IInjectorState 
    {
        int InjectorNumber { get; }
        bool IsRinsed { get; }
        bool IsPrimed { get; }

        bool IsWashed { get; }
    }
}
