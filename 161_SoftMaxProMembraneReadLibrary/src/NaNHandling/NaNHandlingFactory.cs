/*
 * Hands out NaN-handling strategies by integer key from one process-wide instance, each key backed
 * by a single shared object. Before returning one, CreateNaNHandling passes maxValue through
 * INaNHandlingStrategySetter. All three strategies accept that call, but only
 * NaNHandlingSetToValue stores the value, so its substitution value is whatever the latest call
 * supplied.
 */
using System.Collections.Generic;

namespace SoftMaxPro.MembraneReadLibrary.NaNHandling
{
    internal class NaNHandlingFactory
    {
        public static readonly int NoOperation = 1;
        public static readonly int SetToZero = 2;
        public static readonly int SetToValue = 3;

        private static readonly NaNHandlingFactory INSTANCE = new NaNHandlingFactory();

        public static NaNHandlingFactory Instance
        {
            get
            {
                return INSTANCE;
            }
        }
        
        private readonly IDictionary<int, INaNHandlingStrategy> mNaNStrategy = new Dictionary<int, INaNHandlingStrategy>()
                                                {
                                                    {NoOperation, new NaNHandlingNoOperation()},
                                                    {SetToZero, new NaNHandlingSetToZero()},
                                                    {SetToValue, new NaNHandlingSetToValue()}
                                                };

        private NaNHandlingFactory()
        {
        }

        /// <summary>
        /// Passes 0. So CreateNaNHandling(SetToValue) makes the shared strategy return 0, not
        /// 500000, for non-OK readings other than no_reading_on_plate.
        /// </summary>
        public INaNHandlingStrategy CreateNaNHandling(int naNHandling)
        {
            return CreateNaNHandling(naNHandling, 0);
        }

        public INaNHandlingStrategy CreateNaNHandling(int naNHandling, double maxValue)
        {
            if (this.mNaNStrategy.ContainsKey(naNHandling))
            {
                INaNHandlingStrategySetter setter = mNaNStrategy[naNHandling] as INaNHandlingStrategySetter;
                if (setter != null)
                {
                    setter.SetNaNMaximumValue(maxValue);
                }
                
                return this.mNaNStrategy[naNHandling];
            }

            // Unknown keys throw with an empty message.
            throw new NaNHandlingNoFoundException(string.Empty);
        }
    }
}
