/*
 * Builds WCF connection details from a protocol, host, port and path segment. GetUri formats the
 * address for the chosen protocol, GetEndpointAddress wraps that address, and GetBinding and
 * GetStreamingBinding return bindings that match the protocol. Values are set once in the
 * constructor, and subclasses can change them through the protected setters and override both
 * binding methods. A protocol value outside the enum makes the switch-based methods return null.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel;

namespace GALRARIX.AutomationUtility
{
    /// <summary>
    /// Values are numbered explicitly, so an int cast maps 0, 1 and 2 to these members. Any other
    /// cast value reaches the default branches, which return null.
    /// </summary>
    public enum ConnectionProtocol
    {
        /// <summary>
        /// Транспортный протокол TCPIP
        /// </summary>
        TCP = 0,
        /// <summary>
        /// Транспортный протокол Named Pipes
        /// </summary>
        Pipes = 1,
        Http = 2
    }

    public interface IConnectionSettings
    {
        Uri GetUri();
        Binding GetBinding();
        Binding GetStreamingBinding();
        EndpointAddress GetEndpointAddress();

        ConnectionProtocol ProtocolType { get; }
        int Port { get; }
        string ServiceLocation { get; }
        string ExtentionPropertyName { get; }
        Type ContractInterface { get; }
        Type ServiceHost { get; }
    }

    public class ConnectionSettings : IConnectionSettings
    {
        public ConnectionSettings(ConnectionProtocol protocolType, string serviceLocation, int port, string extentionPropertyName, Type contractInterface, Type serviceHost)
        {
            ProtocolType = protocolType;
            Port = port;
            ServiceLocation = serviceLocation;
            ExtentionPropertyName = extentionPropertyName;
            ContractInterface = contractInterface;
            ServiceHost = serviceHost;
        }

        public ConnectionProtocol ProtocolType { get; protected set; }
        public int Port { get; protected set; }
        public string ServiceLocation { get; protected set; }
        public string ExtentionPropertyName { get; protected set; }
        public Type ContractInterface { get; protected set; }
        public Type ServiceHost { get; protected set; }

        #region Implementation of IConnectionSettings

/// <summary>
///  Возвращает строку соединения в соответствии с настройками протокола соединения
/// </summary>
/// <returns>Строка соединения</returns>
        public Uri GetUri()
        {
            const string c_formatTCPUri = "net.tcp://{0}:{1}/{2}";
            // The named pipe format has no port slot, so Port is ignored for Pipes.
            const string c_formatPipesUri = "net.pipe://{0}/{1}";
            const string c_formatHTTPUri = "http://{0}:{1}/{2}";

            switch (ProtocolType)
            {
                case ConnectionProtocol.TCP:
                    // The Uri constructor throws if the formatted text is not a valid absolute
                    // URI, for example when ServiceLocation is empty.
                    return new Uri(string.Format(c_formatTCPUri, ServiceLocation, Port, ExtentionPropertyName));
                case ConnectionProtocol.Pipes:
                    string sPipesUri = string.Format(c_formatPipesUri, ServiceLocation, ExtentionPropertyName);
                    return new Uri(sPipesUri);
                case ConnectionProtocol.Http:
                    return new Uri(string.Format(c_formatHTTPUri, ServiceLocation, Port, ExtentionPropertyName));
                default:
                    return null;
            }
        }

        public virtual Binding GetBinding()
        {
            switch (ProtocolType)
            {
                case ConnectionProtocol.TCP:
                    // Only TCP turns on reliable sessions. Client and service must both use this
                    // binding, because a reliable session must be enabled on both ends.
                    var bindingTCP = new NetTcpBinding {ReliableSession = {Enabled = true}};
                    return bindingTCP;

                case ConnectionProtocol.Pipes:
                    return new NetNamedPipeBinding();

                case ConnectionProtocol.Http:
                    return new BasicHttpBinding();
                default:
                    return null;
            }
        }

        /// <summary>
        /// TCP and Pipes get a streamed custom binding with binary encoding. Http falls back to the
        /// same buffered BasicHttpBinding that GetBinding returns.
        /// </summary>
        public virtual Binding GetStreamingBinding()
        {
            switch (ProtocolType)
            {
                case ConnectionProtocol.TCP:

                    var tcpTransport = new TcpTransportBindingElement {TransferMode = TransferMode.Streamed};

                    var encodingTcp = new BinaryMessageEncodingBindingElement();

                    // The encoding element comes before the transport because WCF requires the
                    // transport element to be last in a custom binding.
                    return new CustomBinding(encodingTcp, tcpTransport);

                case ConnectionProtocol.Pipes:

                    var pipesTransport = new NamedPipeTransportBindingElement { TransferMode = TransferMode.Streamed }; ;

                    var encodingPipes = new BinaryMessageEncodingBindingElement();

                    return new CustomBinding(encodingPipes, pipesTransport);

                case ConnectionProtocol.Http:
                    return new BasicHttpBinding();
                default:
                    return null;
            }
        }

        public EndpointAddress GetEndpointAddress()
        {
            // The address is built from GetUri, so it always matches the URI for the current
            // settings.
            return new EndpointAddress(GetUri());
        }

        #endregion
    }
}
