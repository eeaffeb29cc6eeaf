/*
 * Wraps a native CNamedFormula pointer for managed code. The constructor stores the pointer
 * without taking ownership, and both Dispose overloads end in DeleteUnmanaged.
 */
using System;
using System.Runtime.InteropServices;
using SampleModel;

namespace DocumentModelWrapper
{
    public partial class FormulaObjectBase : IDisposable
    {
        protected unsafe SampleModel.CNamedFormula* mModelObject;
        /// <summary>
        /// Set false by the constructor, so a freshly wrapped pointer is marked as not owned by
        /// this wrapper.
        /// </summary>
        protected bool mOwnsModelObject;
        public unsafe SampleModel.CNamedFormula* GetModelObject()
        {
            return mModelObject;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is not consulted, so every call takes this same path.
            DeleteUnmanaged();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public unsafe FormulaObjectBase(SampleModel.CNamedFormula* inModelObject)
        {
            mModelObject = inModelObject;
            mOwnsModelObject = false;
        }
    }
}
