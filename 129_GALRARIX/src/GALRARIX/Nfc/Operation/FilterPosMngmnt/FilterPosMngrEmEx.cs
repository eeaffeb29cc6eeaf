/*
 * A concrete filter-position manager that inherits all tag reading, writing and event wiring from
 * FilterPosMngr and adds only a slide-to-antenna mapping. Instances are created through the static
 * Generate method because the constructor is protected.
 */
using System;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;
using GALRARIX.Nfc.Common.TagConnecting;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    public class FilterPosMngrEmEx : FilterPosMngr
    {
        protected FilterPosMngrEmEx(IStrTagManipulator strTagManipulator, System.Action stopNfcTerminal)
            : base(strTagManipulator, stopNfcTerminal)
        {
        }

        /// <summary>
        /// Returns the manager as IFilterPosMngr. The base constructor gets the integrity checker,
        /// mapper and both converters from their factories.
        /// </summary>
        public static IFilterPosMngr Generate(IStrTagManipulator strTagManipulator, 
            System.Action stopNfcTerminal)
        {
            return new FilterPosMngrEmEx(strTagManipulator, stopNfcTerminal);
        }

        /// <summary>
        /// Each known slide goes to its own antenna: Touch to A, Ex to B, Em to C.
        /// </summary>
        protected override NfcAntenna MapAntennaFromNfcSlide(SlideAntenna slide)
        {
            NfcAntenna antenna = NfcAntenna.C;
            switch (slide)
            {
                case SlideAntenna.Touch:
                    antenna = NfcAntenna.A;
                    break;
                case SlideAntenna.Ex:
                    antenna = NfcAntenna.B;
                    break;
                case SlideAntenna.Em:
                    antenna = NfcAntenna.C;
                    break;
                default:
                    // Any other SlideAntenna value throws, reporting the parameter name and the
                    // value.
                    throw new ArgumentOutOfRangeException("slide", slide, null);
            }
            return antenna;
        }
    }


}
