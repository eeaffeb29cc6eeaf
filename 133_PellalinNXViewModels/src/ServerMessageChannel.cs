using System.Diagnostics;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Handles all the message communication with the UI to the Well Viewer server.
    /// </summary>
    public class ServerMessageChannel
    {
        /// <summary>
        /// The viewer hosts its own service under this name, so the control process must connect to
        /// the same name on its side.
        /// </summary>
        private const string _LocalListenerName = "WellViewerServer";
        private const string _RemoteServiceName = "WellViewerClient";

        private readonly IWellViewer _viewer;
        private readonly ServiceClient<IWellViewerClient> _client;
        private ServiceListener<IWellViewer> _listener;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerMessageChannel"/> class.
        /// </summary>
        /// <param name="viewer">The viewer to listen to client requests.</param>
        public ServerMessageChannel(IWellViewer viewer)
        {
            _viewer = viewer;
            // The client address is built from the name twice, matching the base address plus
            // relative endpoint the listener registers.
            _client = new ServiceClient<IWellViewerClient>(_RemoteServiceName);
        }

        /// <summary>
        /// Start listening to client messages.
        /// </summary>
        public void StartListening()
        {
            // Any earlier host is closed first, so calling this twice never leaves two hosts on
            // one pipe address.
            StopListening();
            _listener = new ServiceListener<IWellViewer>(_LocalListenerName, _viewer);
            _listener.StartListening();
        }

        /// <summary>
        /// Stop listening for client messages.
        /// </summary>
        public void StopListening()
        {
            if (_listener != null)
            {
                try
                {
                    _listener.StopListening();
                }
                finally
                {
                    // The field is cleared even if closing throws, so a later start does not reuse
                    // a broken host.
                    _listener = null;
                }
            }
        }

        /// <summary>
        /// Sends the viewer ready message to the client.
        /// </summary>
        public void SendViewerReady()
        {
            // Include the current Process Id so the Control can try to kill us if it hangs and we
            // don't close in an orderly fashion.
            int processId = Process.GetCurrentProcess().Id;
            // The send is queued on the application context instead of run inline, so the caller
            // does not wait on the pipe.
            BelleRo.Utilities.BaseTypes.AppContext.BeginInvoke(new System.Action(
                () => _CallViaProxy(p => p.WellViewerReady(processId))));
        }

        /// <summary>
        /// Sends the viewer closed message to the client.
        /// </summary>
        /// <param name="configuration">The serialized configuration.</param>
        public void SendViewerClosed(string configuration)
        {
            BelleRo.Utilities.BaseTypes.AppContext.BeginInvoke(new System.Action<string>(
                (string c) => _CallViaProxy(p => p.WellViewerClosed(c))), configuration);
        }

        /// <summary>
        /// Runs the specified action by using a proxy created from the client interface.
        /// </summary>
        /// <param name="action">The action to be run.</param>
        private void _CallViaProxy(System.Action<IWellViewerClient> action)
        {
            // Communication failures are dropped here, so a missing or closed client never stops
            // the viewer from reporting readiness or closing.
            try
            {
                _client.CallViaProxy(action);
            }
            catch (System.ServiceModel.CommunicationException)
            {
            }
        }
    }
}
