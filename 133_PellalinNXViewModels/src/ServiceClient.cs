using System;
using System.Globalization;
using System.ServiceModel;
using System.Xml;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// WCF Service client.
    /// </summary>
    /// <typeparam name="T">The service type we expect to communicate with.</typeparam>
    internal class ServiceClient<T> where T : class
    {
        /// <summary>
        /// 2 &lt;&lt; 20 is 2,097,152 bytes (2 MiB). A larger message than this on either side is
        /// rejected by the binding.
        /// </summary>
        private const int _MaxMessageSize = (2 << 20); // Must be same for both client and server.

        private readonly string _serviceName;                            //!< The service identifier (so client can use it to connect).

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceClient{T}"/> class.
        /// </summary>
        /// <param name="name">The service name (if we host more then one service).</param>
        public ServiceClient(string name)
        {
            // For the name "X" this gives ".../WellViewer/X/X": the listener's base address "X"
            // plus its relative endpoint "X".
            _serviceName = string.Format(
                CultureInfo.InvariantCulture,
                @"net.pipe://localhost/MiniMax/WellViewer/{0}/{0}",
                name);
        }

        /// <summary>
        /// Gets the channel factory.
        /// </summary>
        /// <returns>A new <see cref="ChannelFactory{T}"/> client channel factory.</returns>
        private ChannelFactory<T> _GetFactory()
        {
            // Security is off and the reader quotas are at their maximum, so large serialized
            // plate data is not cut off by the default XML limits.
            NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
            {
                MaxBufferSize = _MaxMessageSize,
                MaxReceivedMessageSize = _MaxMessageSize,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max,
            };
            return new ChannelFactory<T>(
                binding, new EndpointAddress(_serviceName));
        }

        /// <summary>
        /// Calls the WCF service specified by the function returns a value.
        /// </summary>
        /// <param name="func">The function to run.</param>
        /// <typeparam name="TReturn">The type the function is returning.</typeparam>
        /// <returns>The function TReturn value.</returns>
        public TReturn CallWithReturnViaProxy<TReturn>(Func<T, TReturn> func)
        {
            var returnValue = default(TReturn);
            // A new factory is built and disposed for each call, so no channel state lasts between
            // calls.
            using (ChannelFactory<T> factory = _GetFactory())
            {
                T proxy = factory.CreateChannel();
                if (proxy != null)
                {
                    try
                    {
                        // On a communication failure the default value of TReturn is returned, so
                        // callers cannot tell a failure from a real default result.
                        returnValue = func(proxy);
                    }
                    catch (CommunicationException)
                    {
                        ICommunicationObject obj = proxy as ICommunicationObject;
                        if (obj != null)
                        {
                            // The channel is aborted after a fault because a graceful close on a
                            // faulted channel would throw again.
                            obj.Abort();
                        }
                    }
                    finally
                    {
                        IDisposable disposable = proxy as IDisposable;
                        if (disposable != null)
                        {
                            // Dispose still runs after an abort. Exceptions other than
                            // CommunicationException are not caught here and reach the caller.
                            disposable.Dispose();
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Runs the specified action by using a proxy created from the client interface.
        /// </summary>
        /// <param name="action">The action to be run.</param>
        public void CallViaProxy(Action<T> action)
        {
            // This matches CallWithReturnViaProxy but returns nothing. A communication failure is
            // swallowed after the proxy is aborted.
            using (ChannelFactory<T> factory = _GetFactory())
            {
                T proxy = factory.CreateChannel();
                if (proxy == null)
                {
                    return;
                }

                try
                {
                    action(proxy);
                }
                catch (CommunicationException)
                {
                    ICommunicationObject obj = proxy as ICommunicationObject;
                    if (obj != null)
                    {
                        obj.Abort();
                    }
                }
                finally
                {
                    IDisposable disposable = proxy as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
    }
}
