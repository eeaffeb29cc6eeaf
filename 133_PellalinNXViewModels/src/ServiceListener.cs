using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ServiceModel;
using System.Xml;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// (Self) Hosting of a WCF service.
    /// </summary>
    /// <typeparam name="T">The specific service interface we plan to host.</typeparam>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal class ServiceListener<T>
    {
        /// <summary>
        /// This must equal the client's 2 &lt;&lt; 20 (2 MiB). A larger message is rejected by
        /// whichever side has the smaller limit.
        /// </summary>
        private const int _MaxMessageSize = (2 << 20); // Must be same for both client and server.

        private readonly string _name;                      //!< The service name (in case we host several such services).
        private readonly T _service;                        //!< The service to be hosted.
        private ServiceHost _host = null;                   //!< The host.

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceListener{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the service to create.</param>
        /// <param name="service">The WCF service to host.</param>
        public ServiceListener(string name, T service)
        {
            _name = name;
            _service = service;
        }

        /// <summary>
        /// Starts listening for WCF service method invocations.
        /// </summary>
        public void StartListening()
        {
            var uri = string.Format(
                CultureInfo.InvariantCulture,
                @"net.pipe://localhost/MiniMax/WellViewer/{0}",
                _name);
            _host = new ServiceHost(
                _service, new Uri(uri));
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
            {
                MaxBufferSize = _MaxMessageSize,
                MaxReceivedMessageSize = _MaxMessageSize,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max,
            };
            // The endpoint is relative to the base address, so the final address is
            // ".../WellViewer/{name}/{name}".
            _host.AddServiceEndpoint(typeof(T), binding, _name);
            // Open fails if another host already owns this pipe address.
            _host.Open();
        }

        /// <summary>
        /// Stops listening for WCF service method invocations.
        /// </summary>
        public void StopListening()
        {
            if (_host != null)
            {
                try
                {
                    // The short 100 ms timeout keeps shutdown from blocking. A timeout or
                    // communication error is ignored.
                    _host.Close(TimeSpan.FromMilliseconds(100));
                }
                catch (TimeoutException)
                {
                    // Swallow exception
                }
                catch (CommunicationException)
                {
                    // Swallow. We try to close, so the shouldn't be a matter if it is already closed
                    // Even so - we don't have any controlled means of taking care of this exception
                    // because we are already closing.
                }
                finally
                {
                    // The host is dropped in every case, so StopListening can be called again
                    // safely and does nothing the second time.
                    _host = null;
                }
            }
        }
    }
}
