/*
 * Base wrapper holding a native group-section-from-samples pointer and an ownership flag. Its
 * dispose pattern sends both explicit disposal and finalization to DeleteUnmanaged, and
 * GetModelObject hands the stored pointer to other code.
 */
using System;
using DocumentModelInterface;
using std;

namespace DocumentModelWrapper
{
    public partial class GroupSectionFromSamplesBase : IDisposable
    {
        protected unsafe SampleModel.CGroupSectionFromSamples* mModelObject;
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
        /// Both branches release through DeleteUnmanaged, so the flag does not change the outcome.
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
        /// The constructor leaves mOwnsModelObject false.
        /// </summary>
        public unsafe GroupSectionFromSamplesBase(SampleModel.CGroupSectionFromSamples* inModelObject)
        {
            this.mModelObject = inModelObject;
            this.mOwnsModelObject = false;
        }

        /// <summary>
        /// Returns the stored pointer as is.
        /// </summary>
        public unsafe SampleModel.CGroupSectionFromSamples* GetModelObject()
        {
            SampleModel.CGroupSectionFromSamples* result = this.mModelObject;
            return result;
        }
    }
}
