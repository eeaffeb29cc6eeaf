/*
 * Filter cube identified by Id, with separate sequences of emission and excitation pass bands;
 * both stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public class FilterCube
    {
        #region Public methods
        public FilterCube()
        {
        }
        #endregion

        #region Properties
        public string Id { get; set; }
        public IEnumerable<PassBand> EmissionFilterPassBands { get; set; }
        public IEnumerable<PassBand> ExcitationFilterPassBands { get; set; }
        #endregion
    }
}
