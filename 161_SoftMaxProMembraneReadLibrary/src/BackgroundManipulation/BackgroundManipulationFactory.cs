/*
 * Hands out background strategies by integer key from one process-wide instance. The dictionary
 * holds a single object per key, built once, so every caller asking for the same key gets the same
 * object. Before returning it, CreateBackgroundManipulation passes the caller's background value
 * through IBackgroundManipulationSetter, which stores it on that shared object. The value a
 * strategy then uses is whatever the latest call for that key supplied.
 */
using System.Collections.Generic;

namespace SoftMaxPro.MembraneReadLibrary.BackgroundManipulation
{
    /// <summary>
    /// implementation of the factory pattern
    /// this class returns the required background manipulation strategy
    /// </summary>
    internal class BackgroundManipulationFactory
    {
        public static readonly int Nothing = 1;
        public static readonly int SubstractValue = 2;
        public static readonly int SubstractMean = 3;
        public static readonly int SubstractMedian = 4;
        public static readonly int SetValueToZeroIfUnderBackgroundValue = 5;

        private static readonly BackgroundManipulationFactory INSTANCE = new BackgroundManipulationFactory();

        /// <summary>
        /// property returns singleton instance of this class
        /// </summary>
        public static BackgroundManipulationFactory Instance
        {
            get
            {
                return INSTANCE;
            }
        }

        private readonly IDictionary<int, IBackgroundManipulation> mBackgroundTypes =
            new Dictionary<int, IBackgroundManipulation>()
                                                                            {
                                                                                {Nothing, new BackgroundManipulationNothing()},
                                                                                {SubstractValue, new BackgroundManipulationSubstractValue()},
                                                                                {SubstractMean, new BackgroundManipulationSubstractMean()},
                                                                                {SubstractMedian, new BackgroundManipulationSubstractMedian()},
                                                                                {SetValueToZeroIfUnderBackgroundValue, new BackgroundManipulationSetValueToZeroIfUnderBackgroundValue()}
                                                                            };

        private BackgroundManipulationFactory()
        {
        }

        /// <summary>
        /// backgroundValue must suit the key: a boxed double for SubstractValue and
        /// SetValueToZeroIfUnderBackgroundValue, or a WellData for SubstractMean and
        /// SubstractMedian. Anything else, including a boxed int such as 10, leaves the stored
        /// value unchanged. Example: key SubstractValue with 10.0, then Execute(25) gives 15 and
        /// Execute(5) gives 0.
        /// </summary>
        public IBackgroundManipulation CreateBackgroundManipulation(int backgroundManipulation, object backgroundValue)
        {
            if (this.mBackgroundTypes.ContainsKey(backgroundManipulation))
            {
                IBackgroundManipulationSetter setter = mBackgroundTypes[backgroundManipulation] as IBackgroundManipulationSetter;
                if (setter != null)
                {
                    setter.SetBackgroundValue(backgroundValue);
                }

                return this.mBackgroundTypes[backgroundManipulation];
            }

            // Unknown keys, such as 0 or 6, end here with an empty message.
            throw new BackgroundManipulationNoFoundException(string.Empty);
        }
    }
}
