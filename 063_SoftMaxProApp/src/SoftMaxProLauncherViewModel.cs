#region Using Directives

using System.Collections.Generic;

#endregion

namespace SoftMaxProApp
{
    /// <summary>
    ///   View model for running the SoftMaxProLauncher
    /// </summary>
    public class SoftMaxProLauncherViewModel
    {
        #region Public Methods

        /// <summary>
        ///   gets and sets an enumerable object containing all of the installed versions of the
        ///   SoftMaxPro software
        /// </summary>
        public IEnumerable<string> Versions { get; set; }

        /// <summary>
        ///   gets and sets the current version of the software that the user has selected.
        /// </summary>
        public string SelectedVersion { get; set; }

        #endregion // Public Methods
    }
}
