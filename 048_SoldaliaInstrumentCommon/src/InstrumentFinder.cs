/*
 * Finds WCF services on the local network through UDP WS-Discovery and returns their addresses as
 * strings. Each public method passes a contract-specific search to DiscoverServices.
 * DiscoverServices runs the search and reports progress to a caller-supplied callback: a start
 * message, each address found, then the final count. The search blocks for a duration taken from
 * the DiscoveryDuration app setting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Discovery;
using MD.SiLAService.Common.Interfaces;

namespace Soldalia.Instrument.Common
{
    public interface IInstrumentFinder
    {
        ObservableCollection<string> Discover(Action<string> reporter);
        ObservableCollection<string> DiscoverOutOfDateReader(Action<string> reporter);
    }

    public class InstrumentFinder : IInstrumentFinder
    {
        public ObservableCollection<string> Discover(Action<string> reporter)
        {
            return DiscoverServices(reporter, () => FindDiscoverableServices<IInstrumentService>());
        }

        public ObservableCollection<string> DiscoverOutOfDateReader(Action<string> reporter)
        {
            return DiscoverServices(reporter, () => FindDiscoverableServices<ISiLADeviceService>());
        }

        private ObservableCollection<string> DiscoverServices(Action<string> reporter,
            Func<IEnumerable<EndpointAddress>> discovery)
        {
            reporter("Service Discovery started");
            var addresses = discovery();
            var list = new ObservableCollection<string>();
            // Materializes the sequence once, so the loop and the final count enumerate the same
            // results. FindDiscoverableServices returns a List, not an array, so ToArray makes a
            // copy here.
            var enderpointAddresses = addresses as EndpointAddress[] ?? addresses.ToArray();
            foreach (var endpointAddress in enderpointAddresses)
            {
                list.Add(endpointAddress.ToString());
                reporter(endpointAddress.ToString());
            }
            reporter("Service Discovery finished. Services found: " + enderpointAddresses.Length);
            return list;
        }

        public static IEnumerable<EndpointAddress> FindDiscoverableServices<T>()
        {
            using (var discoveryClient = new DiscoveryClient(new UdpDiscoveryEndpoint()))
            {
                var setting = ConfigurationManager.AppSettings["DiscoveryDuration"];

                // Seconds to search when DiscoveryDuration is missing or empty. For example, a
                // setting of "10" makes Find listen for ten seconds.
                var discoveryDuration = 5;
                if (!string.IsNullOrEmpty(setting))
                {
                    int.TryParse(setting, out discoveryDuration);
                }

                var findCriteria = new FindCriteria(typeof(T))
                {
                    Duration = TimeSpan.FromSeconds(discoveryDuration)
                };
                // Find blocks until Duration elapses and gathers every response received in that
                // window.
                var findResponce = discoveryClient.Find(findCriteria);
                // Sorts addresses by URI scheme, so http endpoints come before net.tcp ones. When
                // nothing answered, an empty list is returned.
                return findResponce.Endpoints.Count > 0
                    ? findResponce.Endpoints.OrderBy(x => x.Address.Uri.Scheme)
                        .Select(x => x.Address)
                        .ToList()
                    : new List<EndpointAddress>();
            }
        }
    }

    /// <summary>
    /// The type of this contract is the discovery criterion that Discover searches for.
    /// </summary>
    [ServiceContract]
    public interface IInstrumentService
    {
        [OperationContract]
        void Dummy();
    }
}
