/*
 * Event data carrying the acquisition mode an acquisition started in; the mode is set by the
 * constructor and cannot be changed afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Acquisition
{
    using BelleRo.Globals;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class AcquisitionStartedEventArgs : EventArgs
    {
        public AcquisitionModeType Mode { get; private set; }

        public AcquisitionStartedEventArgs(AcquisitionModeType mode)
        {
            Mode = mode;
        }
    }
}
