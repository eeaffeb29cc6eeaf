/*
 * Shows user account information in a dialog backed by a view model created on each call. Dispose
 * releases the view model held at that time and clears the property.
 */
using System;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.View;
using GALRARIX.SoftMaxProGxP.ViewModel;

namespace GALRARIX.SoftMaxProGxP
{
    public class ManualUserAccountInfo : IAccountInformationRequestHandler, IDisposable
    {
        private bool mDisposed;
        public UserAccountInfoViewModel UserAccountInfoViewModel { get; set; }

        public void DisplayUserAccountInformation(IGxPInterface gxPInterface)
        {
            UserAccountInfoViewModel = new UserAccountInfoViewModel(gxPInterface);
            
            var userAccountInfoDialog = new UserAccountInfoDialog(UserAccountInfoViewModel);
            userAccountInfoDialog.ShowUI();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (mDisposed)
                return;
            if (disposing && UserAccountInfoViewModel != null)
            {
                // Disposal runs only once, guarded by mDisposed, and the property is cleared so
                // the view model is not used afterwards.
                UserAccountInfoViewModel.Dispose();
                UserAccountInfoViewModel = null;
            }
            mDisposed = true;
        }
    }
}
