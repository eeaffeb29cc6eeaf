/*
 * Supplies fixed per-injector state and properties for two injectors numbered 1 and 2. Each list
 * is created on first request and cached, so later calls return the same objects. State entries
 * start with the rinse, prime and wash flags false, and property entries carry value ranges for
 * inject, rinse and prime volumes.
 */
using System.Collections.Generic;

namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    internal class InjectorsStateImp : IInjectorsState
    {
        #region Static
        const int NumberOfInjectors = 2;

        private List<IInjectorState> mStateList;

        private List<IInjectorProperties> mPropertyList;

        internal static IInjectorsState CreateInjectorsState()
        {
            return new InjectorsStateImp();
        }

        #endregion

        #region Properties
        public IEnumerable<IInjectorState> GetInjectorsState()
        {
            if (mStateList == null)
            {
                mStateList = new List<IInjectorState>();
                for (int i = 1; i <= NumberOfInjectors; ++i)
                {
                    mStateList.Add(InjectorStateImp.CreateInjectorState(i));
                }
            }
            return mStateList;
        }

        /// <summary>
        /// Built the same way as the state list, with one entry per injector number, and cached in
        /// mPropertyList.
        /// </summary>
        public IEnumerable<IInjectorProperties> GetInjectorsProperties()
        {
            if (mPropertyList == null)
            {
                mPropertyList = new List<IInjectorProperties>();
                for (int i = 1; i <= NumberOfInjectors; ++i)
                {
                    mPropertyList.Add(InjectorPropertiesImp.CreateInjectorProperties(i));
                }
            }
            return mPropertyList;
        }
        #endregion

        #region Class InjectorState
        internal class InjectorStateImp : IInjectorState
        {
            #region Static
            internal static IInjectorState CreateInjectorState(int number)
            {
                return new InjectorStateImp(number);
            }
            #endregion

            #region Ctor
            /// <summary>
            /// All flags start false; their setters are private, so outside code can only read
            /// them.
            /// </summary>
            private InjectorStateImp(int number)
            {
                InjectorNumber = number;
                IsRinsed = false;
                IsPrimed = false;
                IsWashed = false;
            }
            #endregion

            #region Properties
            public int InjectorNumber { get; private set; }

            public bool IsRinsed { get; private set; }

            public bool IsPrimed { get; private set; }

            public bool IsWashed { get; private set; }
            #endregion
        }
        #endregion Class InjectorState

        #region Class InjectorProperties

        private class InjectorPropertiesImp : IInjectorProperties
        {
            #region Static
            internal static IInjectorProperties CreateInjectorProperties(int number)
            {
                return new InjectorPropertiesImp(number);
            }
            #endregion

            #region Ctor
            /// <summary>
            /// Ranges are inject 0–250 in steps of 1 starting at 0, rinse 0–10000 in steps of 10
            /// starting at 1000, and prime 0–100 in steps of 1 starting at 50. Each initializer
            /// Value runs after the two-argument constructor has left the value at 0, and every
            /// start value lies within its range, so it is accepted.
            /// </summary>
            private InjectorPropertiesImp(int number)
            {
                InjectorNumber = number;
                InjectorInjectVolume = new MinMaxSetting(0, 250) { Increment = 1, Value = 0 };
                InjectorRinseVolume = new MinMaxSetting(0, 10000) { Increment = 10, Value = 1000 };
                InjectorPrimeVolume = new MinMaxSetting(0, 100) { Increment = 1, Value = 50 };
            }
            #endregion

            #region Properties
            public int InjectorNumber { get; private set; }

            public MinMaxSetting InjectorInjectVolume { get; private set; }
            public MinMaxSetting InjectorRinseVolume { get; private set; }
            public MinMaxSetting InjectorPrimeVolume { get; private set; }
            #endregion
        }
        #endregion Class InjectorProperties
    }
}
