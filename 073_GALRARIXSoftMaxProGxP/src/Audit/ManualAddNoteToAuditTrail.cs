/*
 * Handles a request to add a note to an audit trail. It builds a view model for the given audit
 * manager and session and shows it in a dialog. The view model stays in a public property until
 * disposal. Disposal disposes the view model once and clears the property, and any later Dispose
 * call returns at once.
 */
using System;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.View;
using GALRARIX.SoftMaxProGxP.ViewModel;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    public class ManualAddNoteToAuditTrail : IAddNoteToAuditTrailRequestHandler, IDisposable
    {
        private bool mDisposed;

        public AddNoteToAuditTrailViewModel AddNoteToAuditTrailViewModel { get; set; }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (mDisposed)
                return;

            if (disposing)
            {
                if (AddNoteToAuditTrailViewModel != null)
                {
                    AddNoteToAuditTrailViewModel.Dispose();
                    AddNoteToAuditTrailViewModel = null;
                }
            }

            mDisposed = true;
        }

        public void AddNoteToAuditTrail(IAuditManager iAuditManager, string sessionId)
        {
            AddNoteToAuditTrailViewModel = new AddNoteToAuditTrailViewModel(iAuditManager, sessionId);
           
            var view = new AddNoteToAuditTrailDialog(AddNoteToAuditTrailViewModel);
            view.ShowUI();
            
        }
    }
}
