/*
 * Wraps one Hasp handle bound to a single feature id. The constructor opens the handle, and each
 * method passes login, logout, session info, or a read or write of the key's read-write file
 * straight to it, converting the HaspStatus with ToIResult. Login uses the vendor code from
 * VendorCodeFarm. Dispose releases the handle once and then clears it.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using Aladdin.HASP;

#endregion

namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// This driver is dedicated strictly to individual features, and handles feature login,
    /// feature logout, retrieving information about HASP file handling and available features,
    /// along with licenses.
    /// </summary>
    internal class HASPDriverObject : IDriverObject
    {
        /// <summary>
        /// Handle for this feature; it is set to null once it has been disposed.
        /// </summary>
        private Hasp _hasp;
        private bool _disposed;

        public HASPDriverObject(int featureActivate)
        {
            var feature = HaspFeature.FromFeature(featureActivate);
            _hasp = new Hasp(feature);
        }

        /// <summary>
        /// The product key lives in the key's read-write file, so a key stored by SaveProductKey
        /// can be read back here.
        /// </summary>
        public IResult ReadProductKey(ref string key)
        {
            HaspFile file = _hasp.GetFile(HaspFileId.ReadWrite);
            return file.Read(ref key).ToIResult();
        }

        public IResult SaveProductKey(string key)
        {
            HaspFile file = _hasp.GetFile(HaspFileId.ReadWrite);
            return file.Write(key).ToIResult();
        }

        public IResult Login()
        {
            HaspStatus status = _hasp.Login(VendorCodeFarm.VendorCode.Code);
            return status.ToIResult();
        }

        public IResult Logout()
        {
            HaspStatus status = _hasp.Logout();
            return status.ToIResult();
        }

        public IResult GetSessionInfo(ref string info)
        {
            // Hasp.SessionInfo selects the session-info query; the XML lands in info, and
            // LicensingCommands scans it for the currentlogins element.
            HaspStatus status = _hasp.GetSessionInfo(Hasp.SessionInfo, ref info);
            return status.ToIResult();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Aladdin.HASP.Hasp.GetFile(Byte)", Justification = "Return value is not necessary in this case.")]
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed == false)
            {
                // The handle is released only on an explicit Dispose, and the _disposed flag turns
                // repeated calls into no-ops.
                if (disposing && _hasp != null)
                {
                    _hasp.Dispose();
                    _hasp = null;
                }

                _disposed = true;
            }
        }
    }
}
