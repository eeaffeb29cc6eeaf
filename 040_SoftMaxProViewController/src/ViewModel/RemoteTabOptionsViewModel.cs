/*
 * Binds the remote-control options. The enabled flag and port are read and written straight
 * through to the RemoteOptions object, the host name comes from DNS, and permission is checked
 * against the loaded GxP plugin.
 */
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.OptionsModel;
using System.Net;
using System.Net.Sockets;
using GALRARIX.SoftMaxProGxPInterface;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class RemoteTabOptionsViewModel : NotifyPropertyChanged
    {
        private RemoteOptions mRemoteTabOptions;

        public RemoteTabOptionsViewModel(RemoteOptions remoteTabOptions)
        {
            mRemoteTabOptions = remoteTabOptions;
            // If remote control is on but the current user lacks the remote-control permission,
            // construction switches it off in the wrapped options object.
            if (mRemoteTabOptions.RemoteEnabled && !RemoteUsePermitted) mRemoteTabOptions.RemoteEnabled = false;
        }

        /// <summary>
        /// Queried from the plugin on every read rather than cached.
        /// </summary>
        public bool RemoteUsePermitted
        {
            get
            {
                return (PluginManager.GetLoadedPlugin<ISoftMaxProGxP>
                    (
                        PluginManager.GxPPlugin).HasUserPermission(SMPAdminPermissions.RemoteControlPermission));
            }
        }

        public bool RemoteEnabled
        {
            get { return mRemoteTabOptions.RemoteEnabled; }
            set
            {
                mRemoteTabOptions.RemoteEnabled = value;
                OnPropertyChanged("RemoteEnabled");
            }
        }

        public int RemotePort
        {
            get { return mRemoteTabOptions.RemotePort; }
            set
            {
                // There is no range check, so any int is stored as the port.
                mRemoteTabOptions.RemotePort = value;
                OnPropertyChanged("RemotePort");
            }
        }

        public string HostName
        {
            get
            {
                try
                {
                    // A SocketException yields an empty host name instead of propagating.
                    return Dns.GetHostName();
                }
                catch (SocketException)
                {
                    //IP has not been resolved.
                    return string.Empty;
                }
            }
        }
    }
}
