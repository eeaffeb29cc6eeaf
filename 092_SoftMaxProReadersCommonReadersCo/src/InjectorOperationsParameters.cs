/*
 * Holds an injector operation's settings as settable properties; the two array properties stay
 * null until assigned.
 */
namespace SoftMaxPro.Readers.CommonReadersControls.Interface
{ public class InjectorOperationsParameters
    {
        public bool[] SelectedPInjectors { get; set; }
        public bool[] SelectedMInjectors { get; set; }
        public int NUmberOfInjections { get; set; }
        public bool FromWashBottle { get; set; }
        public bool EmptyLinesAfter { get; set; }
        public int PrimeSpeed { get; set; }

    }
}
