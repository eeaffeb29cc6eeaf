/*
 * Translates between three identifiers for the same physical position: the slide (Touch, Ex, Em),
 * the NFC antenna (A, B, C) and the instrument's request slot (A, B). The abstract base fixes the
 * three mapping operations. The two concrete variants differ only in which of Ex and Em sits on
 * antenna B and which on antenna C; Touch stays on antenna A in both. The constructors are
 * protected, so instances come from the static Generate methods. Every mapping throws
 * ArgumentOutOfRangeException for a value it does not handle.
 */
using System;
using Gimli.Instrument;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Common.TagConnecting;

namespace GALRARIX.Nfc.Operation.GimliAntennaSlideMapper
{
    /// <summary>
    /// Subclasses decide the layout. MapSlideToAntenna and MapAntennaToSlide are meant to be exact
    /// inverses of each other within one subclass.
    /// </summary>
    public abstract class GimliAntennaSlideMapper : IGimliAntennaSlideMapper
    {
        public abstract NfcAntenna MapSlideToAntenna(SlideAntenna slide);
        public abstract SlideAntenna MapAntennaToSlide(NfcAntenna antenna);
        public abstract SlideAntenna MapReqSlideToSlide(InstrumentRequestSlide reqSlide);
    }

    /// <summary>
    /// Layout with Ex on antenna B and Em on antenna C.
    /// </summary>
    public class GimliAntennaSlideMapperExEm : GimliAntennaSlideMapper
    {
        /// <summary>
        /// The only way to obtain this variant, because its constructor is protected.
        /// </summary>
        public static IGimliAntennaSlideMapper Generate()
        {
            return new GimliAntennaSlideMapperExEm();
        }

        protected GimliAntennaSlideMapperExEm()
        {
        }

        /// <summary>
        /// Touch gives A, Ex gives B and Em gives C; any other value throws.
        /// </summary>
        public override NfcAntenna MapSlideToAntenna(SlideAntenna slide)
        {
            // This starting value never reaches the return unchanged, because every case
            // overwrites it or the default throws.
            var returnValue = NfcAntenna.A;
            
            switch (slide)
            {
                case SlideAntenna.Touch:
                    returnValue = NfcAntenna.A;
                    break;
                case SlideAntenna.Ex:
                    returnValue = NfcAntenna.B;
                    break;
                case SlideAntenna.Em:
                    returnValue = NfcAntenna.C;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(slide), slide, null);
            }
            return returnValue;
        }

        /// <summary>
        /// Inverse of MapSlideToAntenna: A gives Touch, B gives Ex and C gives Em.
        /// </summary>
        public override SlideAntenna MapAntennaToSlide(NfcAntenna antenna)
        {
            var returnValue = SlideAntenna.Touch;
            
            switch (antenna)
            {
                case NfcAntenna.A:
                    returnValue = SlideAntenna.Touch;
                    break;
                case NfcAntenna.B:
                    returnValue = SlideAntenna.Ex;
                    break;
                case NfcAntenna.C:
                    returnValue = SlideAntenna.Em;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(antenna), antenna, null);
            }

            return returnValue;
        }

        /// <summary>
        /// Request slot A gives the slide on antenna B and slot B the slide on antenna C, which
        /// here are Ex and Em. Touch cannot be requested through a slot.
        /// </summary>
        public override SlideAntenna MapReqSlideToSlide(InstrumentRequestSlide reqSlide)
        {
            SlideAntenna returnValue;

            switch (reqSlide)
            {
                case InstrumentRequestSlide.A:
                    returnValue = SlideAntenna.Ex;
                    break;
                case InstrumentRequestSlide.B:
                    returnValue = SlideAntenna.Em;
                    break;
                // Any slot other than A or B throws, so callers must pass one of the two listed
                // values.
                default:
                    throw new ArgumentOutOfRangeException(nameof(reqSlide), reqSlide, null);
            }

            return returnValue;
        }
    }
    
    /// <summary>
    /// Mirror of the ExEm variant, with Em on antenna B and Ex on antenna C. For example,
    /// MapSlideToAntenna(Ex) gives C here but B in ExEm.
    /// </summary>
    public class GimliAntennaSlideMapperEmEx : GimliAntennaSlideMapper
    {
        public static IGimliAntennaSlideMapper Generate()
        {
            return new GimliAntennaSlideMapperEmEx();
        }

        protected GimliAntennaSlideMapperEmEx()
        {
        }

        /// <summary>
        /// Em gives B, Ex gives C and Touch gives A; any other value throws.
        /// </summary>
        public override NfcAntenna MapSlideToAntenna(SlideAntenna slide)
        {
            NfcAntenna returnValue;
            
            switch (slide)
            {
                case SlideAntenna.Em:
                    returnValue = NfcAntenna.B;
                    break;
                case SlideAntenna.Ex:
                    returnValue = NfcAntenna.C;    
                    break;
                case SlideAntenna.Touch:
                    returnValue = NfcAntenna.A;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(slide), slide, null);
            }

            return returnValue;
        }

        /// <summary>
        /// Inverse of MapSlideToAntenna in this variant: B gives Em and C gives Ex.
        /// </summary>
        public override SlideAntenna MapAntennaToSlide(NfcAntenna antenna)
        {
            SlideAntenna returnValue;
            
            switch (antenna)
            {
                case NfcAntenna.A:
                    returnValue = SlideAntenna.Touch;
                    break;
                case NfcAntenna.B:
                    returnValue = SlideAntenna.Em;    
                    break;
                case NfcAntenna.C:
                    returnValue = SlideAntenna.Ex;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(antenna), antenna, null);
            }
            
            return returnValue;
        }
        
        /// <summary>
        /// As in ExEm, slot A resolves to antenna B's slide and slot B to antenna C's, which here
        /// are Em and Ex.
        /// </summary>
        public override SlideAntenna MapReqSlideToSlide(InstrumentRequestSlide reqSlide)
        {
            SlideAntenna returnValue;

            switch (reqSlide)
            {
                case InstrumentRequestSlide.A:
                    returnValue = SlideAntenna.Em;
                    break;
                case InstrumentRequestSlide.B:
                    returnValue = SlideAntenna.Ex;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(reqSlide), reqSlide, null);
            }

            return returnValue;
        }
    }
    
    
}
