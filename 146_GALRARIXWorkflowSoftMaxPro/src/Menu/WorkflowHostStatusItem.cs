/*
 * Status item that turns the bound host and running log into one state word and a matching color.
 * Both getters test the states in the same order, so the first match wins: no host (red), pausing
 * (yellow), paused (orange), running (green), cancelled log (red), error (red), and otherwise idle
 * (black).
 */
using System.Linq;
using System.Windows.Media;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class WorkflowHostStatusItem : WorkflowHostStatusItemBase
    {
        public override string Message
        {
            get
            {
                if (Workflow == null)
                {
                    return "No Workflow";
                }
                // Pausing is tested before Paused, so a host reporting both shows Pausing.
                if (Workflow.IsPausing)
                {
                    return "Pausing";
                }
                if (Workflow.IsPaused)
                {
                    return "Paused";
                }
                if (Workflow.IsRunning)
                {
                    return "Executing";
                }

                if (RunningLog != null)
                {
                    if (RunningLog.IsCanceled)
                    {
                        return "Canceled";
                    }
                    // An empty log counts as idle rather than error, because the error case needs
                    // at least one event and a log that did not complete successfully.
                    if (RunningLog.GetEvents().Any() && !RunningLog.IsCompletedSuccessfully)
                    {
                        return "Error";
                    }
                }
                return "Idle";
            }
        }

        public override Color Color
        {
            get
            {
                if (Workflow == null)
                {
                    return Colors.Red;
                }
                if (Workflow.IsPausing)
                {
                    return Colors.Yellow;
                }
                if (Workflow.IsPaused)
                {
                    return Colors.Orange;
                }
                if (Workflow.IsRunning)
                {
                    return Colors.Green;
                }

                if (RunningLog != null)
                {
                    if (RunningLog.IsCanceled)
                    {
                        // Canceled and Error share red here; only Message tells them apart.
                        return Colors.Red;
                    }
                    if (RunningLog.GetEvents().Any() && !RunningLog.IsCompletedSuccessfully)
                    {
                        return Colors.Red;
                    }
                }

                return Colors.Black;
            }
        }
    }
}
