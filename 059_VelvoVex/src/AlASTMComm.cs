// The ASTM communication coclass of the COM component, its default interface, its event
// (source) interface and the event delegate, as the type-library importer lays them out, with
// only the members that the callers use.
// The event interface IID is the one the event provider looks up; the coclass CLSID and the
// IAlASTMComm IID are not known from the repository: these two are placeholders to replace with
// those of the registered component.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace VelvoVex {
  /// <summary>
  /// Source interface for events: the component calls it late-bound through IDispatch, so the
  /// DispId on each method, not its name, decides which method is invoked.
  /// </summary>
  [ComImport]
  [Guid("AC0F8072-8FAB-11D5-BF65-00500446F068")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public interface _IAlASTMCommEvents {
    /// <summary>
    /// The component raises this with DispId 1; the BSTR arguments arrive as .NET strings and the
    /// timestamp type as an int.
    /// </summary>
    [DispId(1)]
    void OnResponse([MarshalAs(UnmanagedType.BStr)] [In] string LogID, [In] int TimestampType, [MarshalAs(UnmanagedType.BStr)] [In] string Timestamp, [MarshalAs(UnmanagedType.BStr)] [In] string strMessageText);
  }
  /// <summary>
  /// Has the same four parameters as OnResponse, so each handler receives exactly the values the
  /// component sent.
  /// </summary>
  public delegate void _IAlASTMCommEvents_OnResponseEventHandler(string LogID, int TimestampType, string Timestamp, string strMessageText);
  /// <summary>
  /// Links this .NET event interface to the COM source interface and to the event provider class,
  /// which does the advising on the connection point when a handler is added.
  /// </summary>
  [ComEventInterface(typeof(_IAlASTMCommEvents), typeof(_IAlASTMCommEvents_EventProvider))]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public interface _IAlASTMCommEvents_Event {
    event _IAlASTMCommEvents_OnResponseEventHandler OnResponse;
  }
  /// <summary>
  /// Dual interface: calls go through the vtable, not through IDispatch.
  /// </summary>
  [ComImport]
  [Guid("087C3F0C-9071-41BB-A9A3-BDEE6DE7EE0B")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IAlASTMComm {
    /// <summary>
    /// Takes the port name, baud rate, parity, data bits, stop bits and handshake flag as
    /// parameters, together with two strings passed as BSTRs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Init([MarshalAs(UnmanagedType.BStr)] [In] string bstrPort, [In] int lBaudrate, [MarshalAs(UnmanagedType.BStr)] [In] string bstrParity, [In] int lDataBits, [In] int lStopBits, [In] bool bHandshake, [MarshalAs(UnmanagedType.BStr)] [In] string bstrStopCmd, [MarshalAs(UnmanagedType.BStr)] [In] string bstrAck);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void UnInit();
    /// <summary>
    /// The response comes back as a BSTR in the out parameter; the marshaller turns it into a
    /// string and frees the native copy.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SendCmd([In] bool bSync, [In] bool bIgnoreASTM, [MarshalAs(UnmanagedType.BStr)] [In] string bstrCmd, [In] uint ulTimeout, [In] uint ulFirstTimeout, [In] uint ulResponses, [MarshalAs(UnmanagedType.BStr)] [In] string bstrEndsWith, [MarshalAs(UnmanagedType.BStr)] out string pbstrResponse);
    /// <summary>
    /// pCmds is passed by reference as a raw pointer: the caller builds the native array of lCount
    /// commands and frees it, and the component may write back a changed pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SendCmdArray([In] int lCount, [In] [Out] ref IntPtr pCmds, [In] uint ulTimeout, [In] uint ulFirstTimeout, [In] uint ulDelay, [In] uint ulResponses, [MarshalAs(UnmanagedType.BStr)] [In] string bstrEndsWith, [MarshalAs(UnmanagedType.BStr)] out string pbstrResponse);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Stop();
    /// <summary>
    /// The count is passed in and can be changed by the component before it is copied back to the
    /// caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void AbandonReceive([In] [Out] ref int plCount);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void FWUpdateExt([MarshalAs(UnmanagedType.BStr)] [In] string bstrFile, [In] bool bPlugged, [In] int lFlags, [In] int lWait2Reconnect);
  }
  /// <summary>
  /// Uses the same IID as IAlASTMComm, and the CoClass attribute lets C# code write new
  /// AlASTMComm(), which creates an AlASTMCommClass. The result exposes the methods and the event
  /// together.
  /// </summary>
  [ComImport]
  [Guid("087C3F0C-9071-41BB-A9A3-BDEE6DE7EE0B")]
  [CoClass(typeof(AlASTMCommClass))]
  public interface AlASTMComm : IAlASTMComm, _IAlASTMCommEvents_Event {
  }
  /// <summary>
  /// Creating this class calls COM with its CLSID, so the component must be registered, or
  /// construction throws a COMException.
  /// </summary>
  [ComImport]
  [Guid("36A3C8E0-2D8C-41E4-9520-94CCC5C5573E")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComSourceInterfaces("VelvoVex._IAlASTMCommEvents\0\0")]
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  public class AlASTMCommClass : IAlASTMComm, AlASTMComm, _IAlASTMCommEvents_Event {
    /// <summary>
    /// These extern members have no body; the runtime sends each call on to the wrapped COM object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Init([MarshalAs(UnmanagedType.BStr)] [In] string bstrPort, [In] int lBaudrate, [MarshalAs(UnmanagedType.BStr)] [In] string bstrParity, [In] int lDataBits, [In] int lStopBits, [In] bool bHandshake, [MarshalAs(UnmanagedType.BStr)] [In] string bstrStopCmd, [MarshalAs(UnmanagedType.BStr)] [In] string bstrAck);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void UnInit();
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void SendCmd([In] bool bSync, [In] bool bIgnoreASTM, [MarshalAs(UnmanagedType.BStr)] [In] string bstrCmd, [In] uint ulTimeout, [In] uint ulFirstTimeout, [In] uint ulResponses, [MarshalAs(UnmanagedType.BStr)] [In] string bstrEndsWith, [MarshalAs(UnmanagedType.BStr)] out string pbstrResponse);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void SendCmdArray([In] int lCount, [In] [Out] ref IntPtr pCmds, [In] uint ulTimeout, [In] uint ulFirstTimeout, [In] uint ulDelay, [In] uint ulResponses, [MarshalAs(UnmanagedType.BStr)] [In] string bstrEndsWith, [MarshalAs(UnmanagedType.BStr)] out string pbstrResponse);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Stop();
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void AbandonReceive([In] [Out] ref int plCount);
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void FWUpdateExt([MarshalAs(UnmanagedType.BStr)] [In] string bstrFile, [In] bool bPlugged, [In] int lFlags, [In] int lWait2Reconnect);
    /// <summary>
    /// Adding or removing a handler goes through _IAlASTMCommEvents_Event to the event provider.
    /// </summary>
    public virtual extern event _IAlASTMCommEvents_OnResponseEventHandler OnResponse;
  }
}
