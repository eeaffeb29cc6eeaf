/*
 * Excitation source identified by Id, with one PassBand describing its wavelength band.
 */
using System;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public class ExcitationSource
    {
        #region Public methods
        public ExcitationSource()
        {
        }
        #endregion

        #region Properties
        public string Id { get; set; }
        public PassBand PassBand { get; set; }
        #endregion
    }
}
