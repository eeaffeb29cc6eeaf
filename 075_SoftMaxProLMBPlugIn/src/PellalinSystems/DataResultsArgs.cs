using System;
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Base event arguments for data results.
    /// </summary>
    internal class DataResultsArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataResultsArgs"/> class.
        /// </summary>
        public DataResultsArgs()
        {
        }
    }
}
