/*
 * Wraps an external-data object handed in at construction and returns it unchanged on request, as
 * acquired data that is never to be appended.
 */
using System.Collections.Concurrent;
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers
{
    internal class AcquiredExternalDataImp:IAcquiredExternalData
    {
        readonly SoftMaxPro.ReaderInterface.IExternalData _externalData;
        
        internal AcquiredExternalDataImp(SoftMaxPro.ReaderInterface.IExternalData externalData)
        {
            _externalData = externalData;
        }

        #region IAcquiredExternalData

        public SoftMaxPro.ReaderInterface.IExternalData GetExternalData()
        {
            return _externalData;
        }

        #endregion

        #region IAcquiredData
        /// <summary>
        /// Hard-wired to false, so any caller checking this flag treats the data as not to be
        /// appended.
        /// </summary>
        public bool IsToAppend
        {
            get { return false; }
        }
        #endregion
    }
}
