/*
 * Carries a status string, fixed once at construction, and exposes it read-only through
 * IStatusUpdateData.
 */
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers.Events
{
    internal class StatusUpdateData : IStatusUpdateData
    {
        private readonly string _status;

        /// <summary>
        /// A null status is stored as given; no check is made.
        /// </summary>
        internal StatusUpdateData(string status)
        {
            _status = status;
        }

        public string Status
        {
            get { return _status; }
        }
    }
}
