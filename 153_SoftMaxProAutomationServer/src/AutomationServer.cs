/*
 * Hosts a WCF automation service on localhost over net.tcp so automation clients can talk to an
 * AutomationService built around the given document controller and dispatcher. Initialize builds
 * the host, picks the port from the registry, replaces the serializer behavior on each operation,
 * throttles the host and opens it; only the three caught exception types make it return false with
 * the message in Error, and any other exception propagates. Initialize must run first, since it
 * creates mService, which the fault handler, Shutdown and ApplicationError use. Shutdown and
 * Dispose tear the host down.
 */
namespace SoftMaxPro.AutomationServer
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using Microsoft.Win32;
    using SoftMaxPro.AutomationInterface;
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;
    using SoftMaxPro.ViewController;
    using SoftMaxPro.Constants;
    using GALRARIX.CommonComponents.Logging;
    using System.Collections.Generic;

    /// <summary>
    /// This class creates a server to allow automation clients to receive instrument status and send commands.
    /// </summary>
    public sealed class AutomationServer : IDisposable
    {
        private string mError = null;
        public string Error
        {
            get { return mError; }
        }

        private AutomationService mService;
        private ServiceHost mServiceHost;
        private bool mIsOpened = false; //If a client fails to connect we do not want to enable/disable SMP. 

        public bool Initialize(DocumentController documentController, Dispatcher dispatcher)
        {
            // Created before the host because the ServiceHost is given this instance, so every
            // client shares this single service object.
            this.mService = new AutomationService(documentController, dispatcher);

            string endpointUri = string.Format("net.tcp://localhost:{0}/AutomationServer", this.GetPortNumber());
            this.mServiceHost = new ServiceHost(this.mService, new Uri[] { new Uri(endpointUri) });
            NetTcpBinding binding = new NetTcpBinding();
            // An infinite receive timeout keeps an idle client session from being dropped.
            binding.ReceiveTimeout = System.TimeSpan.MaxValue;
            binding.Security.Mode = SecurityMode.Transport;
            // Allows string content of up to 1,000,000 characters in incoming messages.
            binding.ReaderQuotas.MaxStringContentLength = 1000000;
            this.mServiceHost.AddServiceEndpoint(typeof(IAutomationService), binding, "");

            // Swap Data Contract Serializer With Net Data Contract Serializer for a more lighter solution when consuming the service.
            foreach (ServiceEndpoint endpoint in this.mServiceHost.Description.Endpoints)
            {
                foreach (OperationDescription op in endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        // The index is captured before removal so the replacement behavior takes
                        // the same position in the collection.
                        int idx = op.Behaviors.IndexOf(dataContractBehavior);

                        op.Behaviors.Remove(dataContractBehavior);
                        op.Behaviors.Insert(idx, new SoftMaxPro.AutomationExtensions.NetDataContractSerializerOperationBehavior(op));
                    }
                }
            }

            // One session at a time, with at most two calls in progress within it.
            ServiceThrottlingBehavior throttleBehavior = new ServiceThrottlingBehavior();
            throttleBehavior.MaxConcurrentCalls = 2;
            throttleBehavior.MaxConcurrentInstances = 2;
            throttleBehavior.MaxConcurrentSessions = 1;
            this.mServiceHost.Description.Behaviors.Add(throttleBehavior);

            try
            {
                this.mServiceHost.Open();
            }
            catch (InvalidOperationException ex)
            {
                this.mIsOpened = false;
                this.mError = ex.Message;
                return false;
            }
            catch (AddressAlreadyInUseException e)
            {
                this.mIsOpened = false;
                this.mError = e.Message;
                return false;
            }
            catch (AddressAccessDeniedException e)
            {
                this.mIsOpened = false;
                this.mError = e.Message;
                return false;
            }

            // Subscribed only after a successful Open, so a host that never opened raises no fault
            // handling.
            this.mServiceHost.Faulted += this.mServiceHost_Faulted;
            this.mIsOpened = true;
            return true;
        }

        /// <summary>
        /// A faulted host cannot be reused, so the service and host are both closed.
        /// </summary>
        void mServiceHost_Faulted(object sender, EventArgs e)
        {
            this.mService.Close();
            this.Shutdown();
        }


        /// <returns>integer that is the port number</returns>
        private int GetPortNumber()
        {
            // Default used when neither registry path has an integer Port value.
            int portNumber = 9000;
            List<string> automationPaths = new List<string>();
            automationPaths.Add("");
            automationPaths.Add(SMPConstants.ReaderPluginsRegistryPath);
            foreach (string path in automationPaths)
            {
                // Paths are tried in order and the first integer Port wins; a missing key gives
                // null through the ?. operator and is skipped. Example: no Port under the first
                // path and an int 9100 under the second gives 9100, while a string value "9100" is
                // ignored.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                {
                    object value = key?.GetValue("Port");

                    if (value is int)
                    {
                        portNumber = (int)value;
                        break;
                    }
                }
            }
            return portNumber;
        }

        public void Shutdown()
        {
            // The guard makes repeated calls harmless: after the first, mIsOpened is false and
            // nothing runs.
            if (this.mServiceHost != null && this.mIsOpened)
            {
                mService.Close();
                // Unhooked before Close so closing cannot re-enter the fault handler.
                this.mServiceHost.Faulted -= this.mServiceHost_Faulted;
                this.mServiceHost.Close();

                // This fixes the COMException that is caused when WCF needed to dispose of the host.
                // The WriteToScreenCommand hung on the dispatcher for an hour. WCF's thread assigned to the dispatcher hung on the
                // dispose.
                this.mServiceHost = null;
                this.mIsOpened = false;
            }
        }

        // called from SoftMaxPro.cs Closing Event
        public void ApplicationError(string text)
        {
            // mService is null until Initialize has run.
            this.mService.ApplicationError(text);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern.
        private bool disposed;

        private void Dispose(bool disposing)
        {
            // The disposed flag makes a second Dispose call skip Shutdown.
            if (!disposed)
            {
                if (disposing)
                {
                    Shutdown();

                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private static void UnsubscribeEvents()
        {
        }
    }
}
