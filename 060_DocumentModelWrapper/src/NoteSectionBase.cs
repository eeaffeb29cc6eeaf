/*
 * Base wrapper holding a native note section pointer and an ownership flag. It exposes the pointer
 * through GetModelObject and uses a dispose pattern in which explicit disposal and finalization
 * both end in DeleteUnmanaged.
 */
using System;
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public partial class NoteSectionBase : IDisposable
    {
        protected unsafe SampleModel.CNoteSection* mModelObject;
        protected bool mOwnsModelObject;
        private void DestroyObject()
        {
            this.DeleteUnmanaged();
        }

        public unsafe SampleModel.CNoteSection* GetModelObject()
        {
            SampleModel.CNoteSection* result = this.mModelObject;
            return result;
        }

        private void FinalizeObject()
        {
            this.DeleteUnmanaged();
        }

        /// <summary>
        /// Both branches take the same action, so the disposing flag does not change the outcome.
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
        /// mOwnsModelObject always starts false here.
        /// </summary>
        public unsafe NoteSectionBase(SampleModel.CNoteSection* inModelObject)
        {
            this.mModelObject = inModelObject;
            this.mOwnsModelObject = false;
        }
    }
}
