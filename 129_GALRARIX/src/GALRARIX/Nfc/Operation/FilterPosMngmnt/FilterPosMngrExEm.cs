/*
 * A concrete filter-position manager whose four Generate overloads match its four public
 * constructors, each passing more collaborators to FilterPosMngr. Whatever is not passed is
 * obtained by the base constructor from a factory: the integrity checker, the slide mapper, and
 * the filter and slide tag converters. A null manipulator is replaced there by a factory-made one,
 * and a null stop action leaves the manipulator's StopNfcTerminal unchanged. The class's own
 * slide-to-antenna mapping sends all three known slides to antenna C and throws for any other
 * value.
 */
using System;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;
using GALRARIX.Nfc.Common.TagConnecting;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    /// <summary>
    /// basic class to manage with FR4 filters
    /// </summary>
    public class FilterPosMngrExEm : FilterPosMngr
    {
        /// <summary>
        /// Simplest form: the checker, mapper and both converters come from their factories.
        /// </summary>
        public static IFilterPosMngr Generate(IStrTagManipulator strTagManipulator, System.Action stopNfcTerminal)
        {
            return new FilterPosMngrExEm(strTagManipulator, stopNfcTerminal);
        }

        /// <summary>
        /// Injects only the mapper; the checker and the converters still come from factories.
        /// </summary>
        public static IFilterPosMngr Generate(IStrTagManipulator strTagManipulator, 
            IGimliAntennaSlideMapper tagMapper,
            System.Action stopNfcTerminal)
        {
            return new FilterPosMngrExEm(strTagManipulator, tagMapper, stopNfcTerminal);
        }

        /// <summary>
        /// Injects the checker and the mapper; the filter and slide converters come from factories.
        /// </summary>
        public static IFilterPosMngr Generate(IStrTagManipulator tagRw, ISliderIntegChecker integChecker, IGimliAntennaSlideMapper tagMapper, System.Action stopNfcTerminal)
        {
            return new FilterPosMngrExEm(tagRw, integChecker, tagMapper, stopNfcTerminal);
        }

        /// <summary>
        /// Injects every collaborator, so tag parsing and the integrity check can both be replaced.
        /// </summary>
        public static IFilterPosMngr Generate(IStrTagManipulator tagRw, 
                                              ISliderIntegChecker integChecker, 
                                              IGimliAntennaSlideMapper tagMapper, 
                                              IStrTagDataConverter<FilterTagData> filterStrTagConverter,
                                              IStrTagDataConverter<SliderTagData> sliderStrTagConverter, System.Action stopNfcTerminal)
        {
            return new FilterPosMngrExEm(tagRw, integChecker, tagMapper, filterStrTagConverter, sliderStrTagConverter, stopNfcTerminal);
        }

        /// <summary>
        /// The constructors are public as well, so direct construction gives the same result as the
        /// matching Generate overload.
        /// </summary>
        public FilterPosMngrExEm(IStrTagManipulator strTagManipulator, System.Action stopNfcTerminal)
            : base(strTagManipulator, stopNfcTerminal)
        {

        }

        public FilterPosMngrExEm(IStrTagManipulator strTagManipulator, IGimliAntennaSlideMapper mapper, System.Action stopNfcTerminal)
            : base(strTagManipulator, mapper, stopNfcTerminal)
        {

        }

        public FilterPosMngrExEm(IStrTagManipulator strTagManipulator, ISliderIntegChecker integChecker, IGimliAntennaSlideMapper mapper, System.Action stopNfcTerminal)
            : base(strTagManipulator, integChecker, mapper, stopNfcTerminal)
        {

        }

        public FilterPosMngrExEm(IStrTagManipulator strTagManipulator,
                                 ISliderIntegChecker integChecker,
                                 IGimliAntennaSlideMapper mapper,
                                 IStrTagDataConverter<FilterTagData> filterStrTagConverter,
                                 IStrTagDataConverter<SliderTagData> slideStrTagConverter, System.Action stopNfcTerminal)
            : base(strTagManipulator, integChecker, mapper, filterStrTagConverter, slideStrTagConverter, stopNfcTerminal)
        {

        }

        /// <summary>
        /// The switch does not change the starting value, so Touch, Ex and Em all give C; the
        /// switch only rejects values outside those three.
        /// </summary>
        protected override NfcAntenna MapAntennaFromNfcSlide(SlideAntenna slide)
        {
            NfcAntenna antenna = NfcAntenna.C;
            switch (slide)
            {
                case SlideAntenna.Touch:
                case SlideAntenna.Ex:
                case SlideAntenna.Em:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("slide", slide, null);
            }
            return antenna;
        }
    }
}
