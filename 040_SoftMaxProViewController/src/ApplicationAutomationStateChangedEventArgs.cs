/*
 * Event arguments that carry the new ApplicationAutomationState to handlers; the constructor sets
 * the value, and it can still be changed afterwards.
 */
using System;

namespace SoftMaxPro.ViewController
{
    public class ApplicationAutomationStateChangedEventArgs : EventArgs
    {
        /// <summary>
        ///     Application automation data write status changed event
        /// </summary>
        public ApplicationAutomationStateChangedEventArgs(ApplicationAutomationState newStatus)
        {
            NewApplicationAutomationState = newStatus;
        }

        public ApplicationAutomationState NewApplicationAutomationState { get; set; }
    }
}
