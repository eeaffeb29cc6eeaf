/*
 * Wraps a native sample pointer in a disposable managed object. Explicit disposal and finalization
 * both end in DeleteUnmanaged. The named subclass exposes the same pointer as a referable object.
 */
namespace DocumentModelWrapper {

  using System;
  using System.Runtime.ExceptionServices;  // HandleProcessCorruptedStateExceptions
  using System.Runtime.InteropServices;  // MarshalAs

  public partial class NativeSampleBase : IDisposable {

    unsafe protected SampleModel.CSample* mModelObject;
    protected bool mOwnsModelObject;

    // IDisposable.Dispose
    private void ReleaseOnDispose() {
      DeleteUnmanaged();
    }

    // Finalizer
    private void ReleaseOnFinalize() {
      DeleteUnmanaged();
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(
      [
        MarshalAs(UnmanagedType.U1),
      ]
      bool disposing) {

      if (disposing) {

        DeleteUnmanaged();
      }
      else {

        DeleteUnmanaged();
      }
    }

    public void Dispose() {

      // True for "manual" disposing:
      
      Dispose(true);
      // After explicit disposal the finalizer is suppressed, so Dispose(false) does not run a
      // second time for this object.
      GC.SuppressFinalize(this);
    }

    ~NativeSampleBase() {

      Dispose(false);
    }

    // Construction
    unsafe public NativeSampleBase(SampleModel.CSample* inModelObject) {

      mModelObject = inModelObject;
      // Starts false: the constructor takes the pointer as given and does not mark it as owned.
      mOwnsModelObject = false;
    }

  }

  public class NamedNativeSample : NativeSampleBase, INamedObject {

    // Construction
    unsafe public NamedNativeSample(SampleModel.CSample* inModelObject) : base(inModelObject) {
    }

    // Properties
    public string Name { get; set; }

    public virtual unsafe SampleModel.CReferableObject* GetNamedObject() {

      // Reinterprets the same sample pointer as a referable-object pointer; nothing is converted
      // or copied.
      return (SampleModel.CReferableObject*) mModelObject;
    }

  }

}
