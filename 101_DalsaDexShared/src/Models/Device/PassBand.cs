/*
 * Sealed wavelength band: centre wavelength and band width, both in whole nanometres.
 */
using System;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public sealed class PassBand
    {
        public PassBand()
        {
        }

        public int CenterWavelengthNm { get; set; }
        public int PassBandNm { get; set; }
    }
}
