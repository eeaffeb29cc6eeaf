/*
 * Supplies the vendor code and licensing server address through a static holder that creates the
 * built-in settings lazily unless another IVendorCode has been set.
 */
namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// Vendor code and licensing server settings.
    /// </summary>
    public interface IVendorCode
    {
        string Code { get; }
        string URL { get; }
        int Port { get; }
    }

    /// <summary>
    /// Vendor code Farm.
    /// </summary>
    internal static class VendorCodeFarm
    {
        private static IVendorCode s_vendorCode;
        /// <summary>
        /// Represents the current IVendorCode object.
        /// </summary>
        public static IVendorCode VendorCode
        {
            get
            {
                // Created on first read when nothing is set; assigning null makes the next read
                // create a fresh MDVendorCode.
                return s_vendorCode ?? (s_vendorCode = new MDVendorCode());
            }
            set
            {
                s_vendorCode = value;
            }
        }
    }

    internal sealed class MDVendorCode : IVendorCode
    {
        #region IVendorCode Members

        /// <summary>
        /// Each property returns a fixed constant, so every instance reports the same values.
        /// </summary>
        public string Code { get { return c_vendorCodeString;  } }
        public string URL { get { return c_haspURL;  } }
        public int Port { get { return c_haspPort;  } }
        #endregion

#region IVendorCode Constants
        private const string c_haspURL = "licensingonline.example";
        private const int c_haspPort = 443;
        private const string c_vendorCodeString = "<VENDOR_CODE>";

#endregion
    }
}
