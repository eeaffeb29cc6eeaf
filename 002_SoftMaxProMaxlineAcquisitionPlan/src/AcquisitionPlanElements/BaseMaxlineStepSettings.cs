/*
 * Base settings for a plan step. Its own constructor subscribes to OnChanged so that every raised
 * change refreshes the subclass's summary. PerformeAction turns a reason string into a raised
 * event. Subclasses supply the summary object and the editor control.
 */
using System;
using System.Windows.Controls;
using AcquisitionPlanLib;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements
{
    public abstract class BaseMaxlineStepSettings : IStepSettings
    {
        protected BaseMaxlineStepSettings()
        {
            // Defaults to true; the protected setter lets a subclass turn it off.
            ChangesRequiresReload = true;
            OnChanged += OnOnChanged;
        }

        private void OnOnChanged(object sender, EventArgs stepChangedEventArgs)
        {
            // MaxlineSummary is abstract, so a subclass may return null; in that case a change
            // raises the event without updating any summary.
            if (MaxlineSummary != null)
            {
                MaxlineSummary.UpdateSummary();
            }
        }

        public IStepSummary Summary => MaxlineSummary;

        public abstract BaseMaxlineStepSummary MaxlineSummary { get; }

        /// <summary>
        /// Starting with an empty handler means raising the event is harmless before anyone
        /// subscribes.
        /// </summary>
        public event EventHandler OnChanged = (b, e) => { };

        public event EventHandler<StepAddedDeleteEventArgs> OnDeleted = (b, e) => { };

        public bool ChangesRequiresReload { get; protected set; }

        /// <summary>
        /// Always false and does not consult IsInError.
        /// </summary>
        public bool HasError => false;

        public virtual bool IsInError(out string errorMessage)
        {
            errorMessage = string.Empty;
            return false;
        }

        public void PerformeAction(string reason, IAcquisitionPlanStep step = null)
        {
            // Reasons are matched exactly and are case-sensitive: only "Delete" and "Changed"
            // raise events, and any other string does nothing.
            if (reason == "Delete" && OnDeleted != null)
                OnDeleted.Invoke(this, new StepAddedDeleteEventArgs(0));

            if (reason == "Changed" && OnChanged != null)
                OnChanged.Invoke(this, null);
        }

        public abstract Control GetSettingsControl();
    }
}
