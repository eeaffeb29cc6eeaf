using Apex.Device.Cartridges;

using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn
{
    /// <summary>
    /// Defines a a read object that is being read. 
    /// </summary>
    public class CartridgeTypeObject : ReadObject
    {
        /// <summary>
        /// Gets or sets the value of cartridge type.
        /// </summary>
        public CartridgeType CartridgeType { get; set; }

        /// <summary>
        /// Gets or sets drawer ID.
        /// </summary>
        public string Drawer { get; set; }

        /// <summary>
        /// Gets or sets name that is displayed on UI.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets cartridge alias.
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber { get; set; }
    }
}
