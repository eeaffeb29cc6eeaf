/*
 * Wraps a native CPlateSection pointer in the same way FormulaObjectBase wraps a formula: the
 * pointer is stored unowned, and Dispose forwards to DeleteUnmanaged.
 */
using System;
using System.Runtime.InteropServices;
using SampleModel;

namespace DocumentModelWrapper
{
    public partial class PlateSectionBase : IDisposable
    {
        protected unsafe SampleModel.CPlateSection* mModelObject;
        protected bool mOwnsModelObject;
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            DeleteUnmanaged();
        }
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object after explicit disposal.
            GC.SuppressFinalize(this);
        }
        public unsafe PlateSectionBase(SampleModel.CPlateSection* inModelObject)
        {
            mModelObject = inModelObject;
            mOwnsModelObject = false;
        }
        public unsafe SampleModel.CPlateSection* GetModelObject()
        {
            return mModelObject;
        }
    }
}
