/*
 * Base wrapper holding a native plot pointer and an ownership flag, with a dispose pattern whose
 * explicit and finalization paths both call DeleteUnmanaged.
 */
using System;

namespace DocumentModelWrapper
{
    public partial class PlotBase : IDisposable
    {
        protected unsafe SampleModel.CPlot* mModelObject;
        protected bool mOwnsModelObject;
        private void DestroyObject()
        {
            this.DeleteUnmanaged();
        }

        private void FinalizeObject()
        {
            this.DeleteUnmanaged();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DeleteUnmanaged();
                return;
            }
            this.DeleteUnmanaged();
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after explicit disposal stops the runtime from also running
            // the finalization path.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Starts with mOwnsModelObject false.
        /// </summary>
        public unsafe PlotBase(SampleModel.CPlot* inModelObject)
        {
            this.mModelObject = inModelObject;
            this.mOwnsModelObject = false;
        }
    }
}
