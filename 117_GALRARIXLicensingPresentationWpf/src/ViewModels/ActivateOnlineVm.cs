/*
 * Activates a key online by calling Licensing.Activate on the base class's background task, with
 * no pre-checks. The ActivateOffline command only raises ActivateOfflineRequested, so a listener
 * can switch to the offline flow. That command is disabled while an activation is running.
 */
using System;
using GALRARIX.Licensing.Presentation.Wpf.Properties;
using System.Windows.Input;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    internal sealed class ActivateOnlineVm : ActivateVmBase
    {
        public ActivateOnlineVm(ILicensing licensing) : base(licensing) { }

        public event EventHandler ActivateOfflineRequested;

        public ICommand ActivateOffline
        {
            get
            {
                return new Command(
                    o =>
                        {
                            OnActivateOfflineRequested();
                        },
                    o =>
                        {
                            return !IsActivating;
                        });
            }
        }

        protected override System.Collections.Generic.IEnumerable<IEntitlement> OnAsyncActivate()
        {
            return Licensing.Activate(NewKey);
        }

        protected override bool PreActivation()
        {
            return true;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnActivateOfflineRequested()
        {
            if (ActivateOfflineRequested != null)
            {
                ActivateOfflineRequested(this, EventArgs.Empty);
            }
        }
    }
}
