/*
 * Holds an analysis service's identity and address, and splits the address into Host and Port
 * through AddressHelper, using the analysis-service address type.
 */
using DalsaDex.Shared.Helpers;
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class AnalysisServiceBase
    {
        public AnalysisServiceBase()
        {
        }

        /// <summary>
        /// Copies Id, Address and Description, then derives Host and Port from the copied Address
        /// instead of copying them.
        /// </summary>
        public AnalysisServiceBase(AnalysisServiceBase template)
        {
            Id = template.Id;
            Address = template.Address;
            Description = template.Description;
            CorrectHostAndPort();
        }

        public string Id { get; set; }
        public string Host { get; set; }
        public string Port { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }

        public void CorrectHostAndPort()
        {
            var address = new AddressHelper(Address, AddressType.AnalysisService);
            Host = address.HostName;
            // Port is left empty when the helper reports the default port, so only a non-default
            // port is kept.
            Port = address.IsDefaultPort ? String.Empty : address.Port;
        }
    }
}
