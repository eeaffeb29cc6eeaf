/*
 * Carries a connection state, together with the icon and tooltip to show for it, as the payload of
 * OnNetworkChangeEventHandler.
 */
namespace GALRARIX.SoftMaxProGxPInterface
{
    using System.Windows.Media.Imaging;

    public class NetworkEventArgs
    {
        /// <summary>
        /// The values are fixed here, and the private setters allow no later change.
        /// </summary>
        public NetworkEventArgs(ConnectionState state, BitmapSource icon, string tooltip)
        {
            this.State = state;
            this.Icon = icon;
            this.Tooltip = tooltip;
        }

        public ConnectionState State { get; private set; }

        public BitmapSource Icon { get; private set; }

        public string Tooltip { get; private set; }
    }
}
