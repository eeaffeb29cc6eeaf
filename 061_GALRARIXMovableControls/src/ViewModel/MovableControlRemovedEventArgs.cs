namespace GALRARIX.MovableControls.ViewModel
{
    using System;

    /// <summary>
    ///   The MovableControl Removed from section Event Args
    /// </summary>
    public class MovableControlRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// MovableControl removed event args
        /// </summary>
        /// <param name="removedControlViewModel">
        /// The removed control's view model.
        /// </param>
        public MovableControlRemovedEventArgs(MovableControlViewModel removedControlViewModel)
        {
            // The view model is passed so listeners can identify which control left the section
            // after its view is gone.
            RemovedControlViewModel = removedControlViewModel;
        }

        /// <summary>
        ///   Gets or sets the removed control view model.
        /// </summary>
        /// <value>
        ///   The removed control view model.
        /// </value>
        public MovableControlViewModel RemovedControlViewModel { get; set; }
    }
}
