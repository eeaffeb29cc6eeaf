/*
 * Wires COM connection-point events to .NET delegates. The event provider wraps an object that
 * must implement IConnectionPointContainer. Adding an OnResponse handler finds the connection
 * point on first use, then advises a new sink helper and keeps its cookie. COM then calls
 * OnResponse on that sink, which forwards to the stored delegate. Removing a handler unadvises the
 * matching sink and, if it was the only one, releases the connection point so a later add looks it
 * up again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.InteropServices.ComTypes;
namespace VelvoVex {
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public sealed class _IAlASTMCommEvents_SinkHelper : _IAlASTMCommEvents {
    /// <summary>
    /// Cookie from Advise, kept so remove_OnResponse can pass it to Unadvise.
    /// </summary>
    public int m_dwCookie;
    public _IAlASTMCommEvents_OnResponseEventHandler m_OnResponseDelegate;
    public void OnResponse(string LogID, int TimestampType, string Timestamp, string strMessageText) {
      // Reading the delegate into a local first means a concurrent reset to null after the check
      // cannot cause a null call; if no delegate is set, the event is dropped.
      _IAlASTMCommEvents_OnResponseEventHandler Response;
      Response = m_OnResponseDelegate;
      if ((Response != null)) {
        Response.Invoke(LogID, TimestampType, Timestamp, strMessageText);
      }
    }
    internal _IAlASTMCommEvents_SinkHelper() {
      m_dwCookie = 0;
      m_OnResponseDelegate = null;
    }
  }
  internal sealed partial class _IAlASTMCommEvents_EventProvider : _IAlASTMCommEvents_Event, System.IDisposable {
    private IConnectionPointContainer m_ConnectionPointContainer;
    private ArrayList m_aEventSinkHelpers;
    private IConnectionPoint m_ConnectionPoint;
    /// <summary>
    /// Called only under the lock in add_OnResponse; it must run before Advise because it supplies
    /// both the connection point and the helper list.
    /// </summary>
    private void Init() {
      IConnectionPoint connectionPoint;
      Guid iid;
      iid = new Guid(new byte[] {
              114, 128, 15, 172, 
              171, 143, 213, 17, 
              191, 101, 0, 80, 
              4, 70, 240, 104});
      m_ConnectionPointContainer.FindConnectionPoint(ref iid, out connectionPoint);
      m_ConnectionPoint = connectionPoint;
      m_aEventSinkHelpers = new ArrayList();
    }
    public void add_OnResponse(_IAlASTMCommEvents_OnResponseEventHandler handler) {
      _IAlASTMCommEvents_SinkHelper sinkHelper;
      int cookie;
      lock(this) {
        if ((m_ConnectionPoint == null)) {
          Init();
        }
        sinkHelper = new _IAlASTMCommEvents_SinkHelper();
        cookie = 0;
        // If Advise throws, the helper is never stored, so the list holds only sinks that have a
        // cookie.
        m_ConnectionPoint.Advise(sinkHelper, out cookie);
        sinkHelper.m_dwCookie = cookie;
        sinkHelper.m_OnResponseDelegate = handler;
        m_aEventSinkHelpers.Add(sinkHelper);
      }
    }
    /// <summary>
    /// Only the first helper whose delegate equals the handler is removed, so a handler added twice
    /// needs two removals; with a null list this does nothing.
    /// </summary>
    public void remove_OnResponse(_IAlASTMCommEvents_OnResponseEventHandler handler) {
      _IAlASTMCommEvents_SinkHelper sinkHelper;
      int count;
      int index;
      lock(this) {
        if ((m_aEventSinkHelpers != null)) {
          count = m_aEventSinkHelpers.Count;
          index = 0;
          if ((0 < count)) {
            do {
              sinkHelper = ((_IAlASTMCommEvents_SinkHelper)(m_aEventSinkHelpers[index]));
              if ((sinkHelper.m_OnResponseDelegate != null) && (sinkHelper.m_OnResponseDelegate.Equals(handler))) {
                m_aEventSinkHelpers.RemoveAt(index);
                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                // count is the size before removal: with 2 helpers, 1 stays advised and the
                // connection point is kept; with 1, everything is released and nulled.
                if ((count > 1)) {
                  break;
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
                break;
              }
              index = (index + 1);
            } while ((index < count));
          }
        }
      }
    }
    /// <summary>
    /// Only stores the container; a non-container throws InvalidCastException here, and no COM
    /// lookup happens until the first add.
    /// </summary>
    public _IAlASTMCommEvents_EventProvider(object container) {
      m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
    }
    public void Dispose() {
      Release();
      GC.SuppressFinalize(this);
    }
  }
}
namespace VelvoVex {
  public enum AlEnTransferFileType {
    ftTest = 0,
    ftResult = 1,
    ftAsciResult = 2,
  }
}
namespace VelvoVex {
  [ComImport]
  [Guid("426DC141-A74A-11D5-BF85-00500446F068")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAlCommResponse {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ResponseReceived([MarshalAs(UnmanagedType.BStr)] [In] string bstrResponse, [MarshalAs(UnmanagedType.Error)] [In] int hrState);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void JobFinished();
  }
}
