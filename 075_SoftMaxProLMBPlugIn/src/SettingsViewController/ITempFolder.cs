using System.IO;
using GALRARIX.Utilities;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// Interface specification for temporary folders.
    /// </summary>
    public interface ITempFolder
    {
        /// <summary>
        /// Removes the folder; the Path is not usable after that.
        /// </summary>
        void Delete();
        string Path { get; }
        /// <summary>
        /// Returns an independent folder object for the caller to own and delete.
        /// </summary>
        ITempFolder Clone();
    }
}
