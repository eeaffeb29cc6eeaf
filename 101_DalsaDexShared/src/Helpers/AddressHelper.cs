using System;
using System.Net;

namespace DalsaDex.Shared.Helpers
{
    //helper class that deals with the address scheme
    public class AddressHelper
    {
        public AddressType Type { get; set; }
        public string Host { get; set; }
        public string Port { get; set; }
        public string Path { get; set; }
        public string Scheme { get; set; }
        public string User { get; set; }
        /// <summary>
        /// Computed on every read, so each access with an IP-literal Host may perform a reverse DNS
        /// lookup; it is null when that lookup throws.
        /// </summary>
        public string HostName => GetHostName(Host);

        public bool IsDefaultPort
        {
            get
            {
                // Ports are compared as plain strings, so a port written with different text from
                // the default, such as with leading zeros, counts as non-default.
                switch (Type)
                {
                    case AddressType.Device:
                        return Port == DefaultAddressPart.DevicePort;
                    case AddressType.AnalysisService:
                        return Port == DefaultAddressPart.AnalysisServicePort;
                    case AddressType.StorageService:
                        return Port == DefaultAddressPart.StorageServicePort;
                    default:
                        return false;
                }
            }
        }

        public AddressHelper(string address, AddressType type)
        {
            Parse(address, type);
        }


        public string CreateFullAddress()
        {
            var result = string.Empty;
            // Any Type other than the three handled leaves the result empty; service addresses
            // carry a user but no path.
            switch (Type)
            {
                case AddressType.Device:
                    result = $"{Scheme}://{Host}:{Port}/{Path}";
                    break;
                case AddressType.AnalysisService:
                //fall through
                case AddressType.StorageService:
                    result = $"{Scheme}://{User}@{Host}:{Port}";
                    break;
            }
            return result;
        }

        private void Parse(string address, AddressType type)
        {
            Type = type;
            address = address.Trim();
            switch (type)
            {
                case AddressType.Device:
                    var portIdx = address.IndexOf("://");
                    if (portIdx > 0)
                    {
                        Scheme = address.Substring(0, portIdx);
                        address = address.Substring(portIdx + 3);
                    }
                    else
                        Scheme = DefaultAddressPart.DeviceScheme;

                    portIdx = address.IndexOf("/");
                    if (portIdx > 0)
                    {
                        Path = address.Substring(portIdx + 1);
                        address = address.Substring(0, portIdx);
                    }
                    else
                        Path = DefaultAddressPart.DevicePath;

                    portIdx = address.IndexOf(":");
                    if (portIdx > 0)
                    {
                        Host = address.Substring(0, portIdx);
                        Port = address.Substring(portIdx + 1);
                    }
                    else
                    {
                        Host = address;
                        Port = DefaultAddressPart.DevicePort;
                    }
                    break;
                case AddressType.AnalysisService:
                    ParseServiceAddress(address, DefaultAddressPart.AnalysisServiceScheme,
                        DefaultAddressPart.AnalysisServiceActorSystemName, DefaultAddressPart.AnalysisServicePort);
                    return;
                case AddressType.StorageService:
                    ParseServiceAddress(address, DefaultAddressPart.StorageServiceScheme,
                        DefaultAddressPart.StorageServiceActorSystemName, DefaultAddressPart.StorageServicePort);
                    return;
                default:
                    throw new Exception("Invalid address type");
            }
        }

        private void ParseServiceAddress(string address, string dfltScheme, string dfltActorSystemName, string dfltServicePort)
        {
            var partIdx = address.IndexOf("://");
            if (partIdx > 0)
            {
                Scheme = address.Substring(0, partIdx);
                address = address.Substring(partIdx + 3);
            }
            else
                Scheme = dfltScheme;

            // Without "@", the whole remainder becomes Host and both User and Port take their
            // defaults; a port is only split out when a user part is present.
            partIdx = address.IndexOf("@");
            if (partIdx < 0)
            {
                Host = address;
                User = dfltActorSystemName;
                Port = dfltServicePort;
                return;
            }
            User = address.Substring(0, partIdx);
            address = address.Substring(partIdx + 1);

            partIdx = address.IndexOf(":");
            if (partIdx > 0)
            {
                Host = address.Substring(0, partIdx);
                Port = address.Substring(partIdx + 1);
                partIdx = Port.IndexOf("/");
                if (partIdx > 0)
                {//some older analysis service had a trailing slash
                    Port = Port.Substring(0, partIdx);
                }
            }
            else
            {
                Host = address;
                Port = dfltServicePort;
            }
        }

        /// <summary>
        /// Only IP literals are resolved, via Dns.GetHostEntry, to the name DNS reports; other text
        /// is returned as given, and any exception from the lookup makes the method return null.
        /// </summary>
        public string GetHostName(string address)
        {
            try
            {
                IPAddress ip;
                if (IPAddress.TryParse(address, out ip))
                {
                    var hostInfo = Dns.GetHostEntry(address);
                    if (hostInfo != null)
                    {
                        return hostInfo.HostName;
                    }
                }
                return address;
            }
            catch { }
            return null;
        }
    }
}
