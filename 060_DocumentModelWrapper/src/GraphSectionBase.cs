/*
 * Base wrapper for a native graph section pointer with an ownership flag, implementing the dispose
 * pattern so that explicit disposal and finalization both end in DeleteUnmanaged.
 */
using System;
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public partial class GraphSectionBase : IDisposable
    {
        protected unsafe SampleModel.CGraphSection* mModelObject;
        protected bool mOwnsModelObject;
        private void DestroyObject()
        {
            this.DeleteUnmanaged();
        }

        private void FinalizeObject()
        {
            this.DeleteUnmanaged();
        }

        /// <summary>
        /// The disposing flag does not change the outcome, because both branches call
        /// DeleteUnmanaged.
        /// </summary>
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
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Every wrapper made here starts with mOwnsModelObject false.
        /// </summary>
        public unsafe GraphSectionBase(SampleModel.CGraphSection* inModelObject)
        {
            this.mModelObject = inModelObject;
            this.mOwnsModelObject = false;
        }
    }
}
