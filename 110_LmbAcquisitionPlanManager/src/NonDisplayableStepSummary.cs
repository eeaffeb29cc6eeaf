/*
 * Holds fixed summary and header text for an acquisition plan step and passes help requests on to
 * an optional help provider; without a provider, step help is empty and external help is
 * unavailable.
 */
using System;
using AcquisitionPlanLib;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// Used for steps that are not displayed in the acquisition plan.
    /// </summary>
    internal class NonDisplayableStepSummary : IStepSummary
    {
        #pragma warning disable 67 //disable the compiler warning for an event that is never raised.

        /// <summary>
        /// The empty handler means the event's delegate is never null, so it can be raised without
        /// a null check.
        /// </summary>
        public event EventHandler SummaryUpdatedEvent = (b, e) => { };

        internal static IStepSummary Generate(string summary, string header, IStepHelpProvider helpProvider = null)
        {
            return new NonDisplayableStepSummary(summary, header, helpProvider);
        }

        internal static IStepSummary Generate(string summary, IStepHelpProvider helpProvider = null)
        {
            // This overload uses an empty header.
            return new NonDisplayableStepSummary(summary, string.Empty, helpProvider);
        }

        private readonly IStepHelpProvider _helpProvider;

        private NonDisplayableStepSummary(string summary, string header, IStepHelpProvider helpProvider = null)
        {
            _helpProvider = helpProvider;
            mSummary = summary;
            mHeader = header;
        }

        private readonly string mSummary;

        /// <summary>
        /// Step help is global for all plans.
        /// </summary>
        public string GetStepHelp()
        {
            // Without a provider the help text is empty, and OpenExternalHelp does nothing.
            if (_helpProvider != null)
            {
                return _helpProvider.GetStepHelp();
            }

            return string.Empty;
        }

        public void OpenExternalHelp()
        {
            if (_helpProvider != null)
            {
                _helpProvider.OpenExternalHelp();
            }
        }

        public bool CanOpenExternalHelp()
        {
            // False when there is no provider; otherwise the provider decides.
            return (_helpProvider != null) && _helpProvider.CanOpenExternalHelp();
        }

        private readonly string mHeader;

        public string Header { get { return mHeader; } }

        public string ShortSummary()
        {
            return mSummary;
        }
    }
}
