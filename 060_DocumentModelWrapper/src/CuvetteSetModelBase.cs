/*
 * Wraps a raw pointer to a native cuvette-set section so that managed wrappers built on it can
 * reach the native object. The constructor stores the pointer without taking ownership,
 * GetModelObject hands the same pointer back, and both Dispose entry points route native cleanup
 * to DeleteUnmanaged.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace DocumentModelWrapper
{
    public partial class CuvetteSetModelBase : IDisposable
    {
        #region internal attributes
        protected unsafe SampleModel.CCuvetteSetSection* mModelObject;
        /// <summary>
        /// Set to false by the pointer constructor; it records whether this wrapper is responsible
        /// for freeing the native object.
        /// </summary>
        protected bool mOwnsModelObject;
        #endregion

        public unsafe CuvetteSetModelBase(SampleModel.CCuvetteSetSection* inModelObject)
        {
            // save pointer to the native object, which is not owned
            mModelObject = inModelObject;
            mOwnsModelObject = false;
        }

        public unsafe SampleModel.CCuvetteSetSection* GetModelObject()
        {
            return mModelObject;
        }

        #region IDisposable Members
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // DeleteUnmanaged runs whether disposal is explicit or comes from the false path.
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
    }
}
