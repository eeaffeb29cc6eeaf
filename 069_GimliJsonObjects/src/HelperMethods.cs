using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// Host name and addresses of this machine, as used in actor connection strings and sent to
    /// the host.
    /// </summary>
    public static class HelperMethods
    {
        public static string GetLocalHostName()
        {
            return Dns.GetHostName();
        }

        public static IEnumerable<IPAddress> GetIPAddressList()
        {
            return Dns.GetHostAddresses(Dns.GetHostName());
        }

        /// <summary>
        /// The first IPv4 address of the list, or null if it has none.
        /// </summary>
        public static string GetLocalIPAddress(List<IPAddress> addresses)
        {
            return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString();
        }
    }
}
