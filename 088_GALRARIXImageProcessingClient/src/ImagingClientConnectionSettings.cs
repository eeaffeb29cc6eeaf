/*
 * Connection settings for the imaging service named by c_serviceName, built on the automation
 * client settings. Each override takes the binding the base class builds and loosens its time and
 * size limits for the chosen protocol. A null base binding is returned unchanged, so callers must
 * handle null.
 */
using GALRARIX.AutomationClient;
using GALRARIX.AutomationUtility;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace GALRARIX.ImageProcessingClient
{
    /// <summary>
    /// Class ImagingClientConnectionSettings.
    /// Implements the <see cref="GALRARIX.AutomationClient.AutomationClientConnectionSettings" />
    /// </summary>
    /// <seealso cref="GALRARIX.AutomationClient.AutomationClientConnectionSettings" />
    public sealed class ImagingClientConnectionSettings : AutomationClientConnectionSettings
    {
        /// <summary>
        /// Passed to the base constructor as the service name, so every instance targets this same
        /// service whatever protocol, name and port are given.
        /// </summary>
        private const string c_serviceName = "ImageAnalysisApp";
        /// <summary>
        /// Initializes a new instance of the <see cref="GALRARIX.ImageProcessingClient.ImagingClientConnectionSettings" /> class.
        /// </summary>
        public ImagingClientConnectionSettings(ConnectionProtocol protocolType, string name, int port) : base(protocolType, name, port, c_serviceName)
        {

        }

        /// <summary>
        /// Gets the service binding configuration.
        /// </summary>
        /// <returns>The binding.</returns>
        public override Binding GetBinding()
        {
            var binding = base.GetBinding();
            if (binding is null)
                return binding;

            // Applied to every non-null binding. The TCP and pipe branches below replace it with
            // ten minutes when the binding has the expected concrete type, so the unlimited value
            // survives only when that type check fails.
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            switch (ProtocolType)
            {
                case ConnectionProtocol.TCP:
                    if (binding is NetTcpBinding tcpBinding)
                    {
                        // Turns on reliable sessions, then raises the buffer, message size and
                        // reader quota limits to Int32.MaxValue so that large messages are not
                        // rejected by smaller default quotas.
                        tcpBinding.ReliableSession.Enabled = true;
                        tcpBinding.ReliableSession.InactivityTimeout.Add(TimeSpan.FromSeconds(5));
                        tcpBinding.MaxBufferSize = Int32.MaxValue;
                        tcpBinding.MaxReceivedMessageSize = Int32.MaxValue;
                        tcpBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                        tcpBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                        tcpBinding.SendTimeout = TimeSpan.FromMinutes(10);
                        tcpBinding.ReceiveTimeout = TimeSpan.FromMinutes(10);
                    }
                    break;
                case ConnectionProtocol.Pipes:
                    binding.ReceiveTimeout = TimeSpan.MaxValue;
                    // Pipe connections must open within 30 seconds. The size and timeout limits
                    // that follow match the TCP branch.
                    binding.OpenTimeout = TimeSpan.FromSeconds(30);
                    if (binding is NetNamedPipeBinding pipeBinding)
                    {
                        pipeBinding.MaxBufferSize = Int32.MaxValue;
                        pipeBinding.MaxReceivedMessageSize = Int32.MaxValue;
                        pipeBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                        pipeBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                        pipeBinding.SendTimeout = TimeSpan.FromMinutes(10);
                        pipeBinding.ReceiveTimeout = TimeSpan.FromMinutes(10);
                    }
                    break;
            }

            return binding;
        }

        /// <summary>
        /// Gets the streaming binding.
        /// </summary>
        /// <returns>Binding.</returns>
        public override Binding GetStreamingBinding()
        {
            var binding = base.GetStreamingBinding();
            if (binding is null)
                return binding;

            // The streaming binding only gets an unlimited receive timeout; its size limits stay
            // as the base class sets them.
            binding.ReceiveTimeout = TimeSpan.MaxValue;

            return binding;
        }
    }
}
