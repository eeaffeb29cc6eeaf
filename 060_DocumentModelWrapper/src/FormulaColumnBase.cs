/*
 * Base wrapper that holds a native formula column pointer and an ownership flag, and implements
 * the dispose pattern so that explicit disposal and finalization both end in DeleteUnmanaged.
 */
using System;
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public partial class FormulaColumnBase : IDisposable
    {
        protected unsafe SampleModel.CFormulaColumn* mModelObject;
        /// <summary>
        /// Starts false for every wrapper built through the constructor.
        /// </summary>
        protected bool mOwnsModelObject;
        public unsafe FormulaColumnBase(SampleModel.CFormulaColumn* inModelObject)
        {
            this.mModelObject = inModelObject;
            this.mOwnsModelObject = false;
        }
        private void DestroyObject()
        {
            this.DeleteUnmanaged();
        }

        private void FinalizeObject()
        {
            this.DeleteUnmanaged();
        }

        /// <summary>
        /// Both branches call DeleteUnmanaged, so explicit disposal and finalization take the same
        /// release path.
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
        /// Lets other wrappers reach the native column this one wraps.
        /// </summary>
        public unsafe SampleModel.CFormulaColumn* GetModelObject()
        {
            return this.mModelObject;
        }
    }
}
