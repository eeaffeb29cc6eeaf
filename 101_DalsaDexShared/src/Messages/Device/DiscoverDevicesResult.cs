/*
 * Serializable reply listing device addresses for a requestor, tagged with a
 * DiscoverDevicesOperation.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class DiscoverDevicesResult
    {
        /// <summary>
        /// Operation defaults to Add, so senders must set it to report any other kind of change.
        /// </summary>
        public DiscoverDevicesResult()
        {
            this.Operation = DiscoverDevicesOperation.Add;
        }

        public string Requestor { get; set; }
        public IList<string> Addresses { get; set; }
        public DiscoverDevicesOperation Operation { get; set; }
    }
}
