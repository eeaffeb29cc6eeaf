/*
 * Holds the settings of one injector operation as a plain mutable set of values: the operation
 * kind, per-injector selection flags for the P and M injectors, injection count and speed, and the
 * wash and empty-lines switches.
 */
namespace SoftMaxPro.ReadersSpecL
{
    using SoftMaxPro.Readers.CommonReadersControls.Interface;

    public class SpecLInjectorOpParameters
    {
        public InjectorOperations Operation { get; set; }

        public bool[] PInjectors { get; set; }

        public bool[] MInjectors { get; set; }

        public int NumberOfInjections { get; set; }

        public int InjSpeed { get; set; }

        public bool UseWash { get; set; }

        public bool EmptyLines { get; set; }

        /// <summary>
        /// The arrays are stored as given, not copied, so later changes by the caller show through.
        /// </summary>
        public SpecLInjectorOpParameters(InjectorOperations operation, bool[] pInjectors, bool[] mInjectors, int numberOfInjections, int injSpeed, bool useWash, bool emptyLines)
        {
            Operation = operation;
            PInjectors = pInjectors;
            MInjectors = mInjectors;
            NumberOfInjections = numberOfInjections;
            InjSpeed = injSpeed;
            UseWash = useWash;
            EmptyLines = emptyLines;
        }
    }
}
