/*
 * Translates between logical slide positions, NFC antennas, and the instrument's requested slide A
 * or B.
 */
using Gimli.Instrument;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Common.TagConnecting;

namespace GALRARIX.Nfc.Operation.GimliAntennaSlideMapper
{
    public interface IGimliAntennaSlideMapper
    {
        NfcAntenna MapSlideToAntenna(SlideAntenna slide);
        SlideAntenna MapAntennaToSlide(NfcAntenna antenna);

        SlideAntenna MapReqSlideToSlide(InstrumentRequestSlide reqSlide);
    }
}
