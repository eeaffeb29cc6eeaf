/*
 * Wraps a native data-reduction settings object behind IDisposable. The constructor stores the
 * pointer without ownership, so disposal frees the native object only when mOwnsModelObject is
 * true. In that case DeleteUnmanaged first runs the native destructor and then releases the
 * memory. It also nulls the pointer, so a repeated Dispose call finds nothing to release.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace DocumentModelWrapper
{
    public class DataReductionSettingsWrapper : IDisposable
    {
        #region internal attributes
        unsafe protected SampleModel.CDataReductionSettings* mModelObject = null;
        protected bool mOwnsModelObject;
        #endregion

        #region IDisposable Members
        private void DeleteUnmanaged()
        {
            unsafe // must unload memory block allocated in C++
            {
                SampleModel.CDataReductionSettings* o = mModelObject;
                if (mOwnsModelObject)
                {
                    if (o != null)
                    {
                        // The destructor must run before the raw release; in the reverse order it
                        // would run on memory that has already been freed.
                        Module1.DestructDataReductionSettings(o);
                        Module1.delete(o, 224u);
                    }
                    // Nulled even when it was already null, so later Dispose calls skip the
                    // release step.
                    mModelObject = null;
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                this.DeleteUnmanaged();
            }
            else
            {
                this.DeleteUnmanaged();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion

        public unsafe DataReductionSettingsWrapper(SampleModel.CDataReductionSettings* inModelObject)
        {
            // save pointer to the CDataReductionSettings (DLL) object
            mModelObject = inModelObject;
            // but not owned. (shares with C++, and unmanaged code does memory management)
            mOwnsModelObject = false;
        }

        public unsafe SampleModel.CDataReductionSettings* GetModelObject( )
        {
	        return mModelObject;
        }
    }
}
