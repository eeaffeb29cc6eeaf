using System;
using System.Windows.Controls;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// A settings interface
    /// </summary>
    public interface IStepSettings
    {
        /// <summary>
        /// Returns the control for this setting
        /// </summary>
        /// <returns></returns>
        Control GetSettingsControl();

        /// <summary>
        /// some steps can hold down the UI, but they have a brief so instead of swapping out the view we have a summary to chage.
        /// An example is the read setting that has multiple sub views and the repeat inside. To work we need to redraw the UI.
        /// </summary>
        IStepSummary Summary { get; }

        /// <summary>
        /// Tracks if the settings contains changes that will require a summary reload
        /// </summary>
        bool ChangesRequiresReload { get; }

        /// <summary>
        /// tracks if the settings contains error that shoud be resolved before proceeding
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// event is fired if a setting changes
        /// </summary>
        event EventHandler OnChanged;

        /// <summary>
        /// event thats fired when a call to be deleted is made.
        /// </summary>
        event EventHandler<StepAddedDeleteEventArgs> OnDeleted;

        /// <summary>
        /// performes a action, like verify the settings or something.
        /// </summary>
        /// <param name="reason">the reason</param>
        /// <param name="step">if we are creating a new step, this will contain the step thats is to be inserted.</param>
        void PerformeAction(string reason, IAcquisitionPlanStep step = null);
    }
}
