namespace GALRARIX.PlateMap.ViewModel
{
    using System;
    using GALRARIX.PlateMapModel;

    /// <summary>
    /// Class to deliver the event arguments for SelectedWellChanged
    /// </summary>
    public class SelectedWellEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether [is selected Well blank].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is selected Well blank]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectedWellBlank { get; set; }

        /// <summary>
        /// Gets or sets the selected sample.
        /// </summary>
        /// <value>
        /// The selected sample.
        /// </value>
        public Sample SelectedWellSample { get; set; }
    }
}
