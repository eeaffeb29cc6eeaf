// The rest of the importer's event provider: the event that _IAlASTMCommEvents_Event declares,
// bound to add_OnResponse/remove_OnResponse, and the clean-up that its Finalize did
// (unadvise every sink and release the connection point), now shared by Dispose and the finalizer.
using System;
using System.Runtime.InteropServices;
namespace VelvoVex {
  internal sealed partial class _IAlASTMCommEvents_EventProvider {
    event _IAlASTMCommEvents_OnResponseEventHandler _IAlASTMCommEvents_Event.OnResponse {
      add { add_OnResponse(value); }
      remove { remove_OnResponse(value); }
    }
    ~_IAlASTMCommEvents_EventProvider() {
      Release();
    }
    private void Release() {
      lock(this) {
        try {
          if ((m_ConnectionPoint != null)) {
            foreach (_IAlASTMCommEvents_SinkHelper sinkHelper in m_aEventSinkHelpers) {
              m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
            }
            Marshal.ReleaseComObject(m_ConnectionPoint);
          }
        }
        catch (Exception) {
        }
      }
    }
  }
}
