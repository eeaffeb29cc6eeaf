using System;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Apex.Remoting
{
	/// <summary>
	/// Signature shared by firmware update progress reports. The error is null on normal progress
	/// and is set when the update fails.
	/// </summary>
	public delegate void UpdateProgressHandler( string status, int pecentDone, Exception  error);

    /// <summary>
    /// Apex.Remoting.IUpdateSupport
    /// Defines an interface used to perform firmware updates
    /// </summary>
    public interface IUpdateSupport
    {
        /// <summary>
        /// Will be called when the devices send updates
        /// </summary>
        event Apex.Remoting.UpdateProgressHandler UpdateInProgress;

        /// <summary>
        /// Will be called when the update has to be stopped
        /// </summary>
        void AbortUploading();
    }
}
