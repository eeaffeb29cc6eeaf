internal partial class Module1
{
    /// <summary>
    /// Marks a progress state for vtable setup, reset to its default by ResetInitializedVtables.
    /// FixedAddressValueType keeps this static at one fixed address for the life of the domain, so
    /// native code can keep a pointer to it. The same attribute on the fields below has the same
    /// effect.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State InitializedVtables;

    /// <summary>
    /// Flag cleared by ResetIsDefaultDomain. Nothing in this class sets it to true.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static bool IsDefaultDomain;

    /// <summary>
    /// Progress state for native initialization, reset to its default by ResetInitializedNative.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State InitializedNative;

    /// <summary>
    /// Progress state for per-process initialization, reset to its default by
    /// ResetInitializedPerProcess.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State InitializedPerProcess;

    /// <summary>
    /// Holds 0 until DomainUnload claims the cleanup. Interlocked.Exchange then sets it to 1, so
    /// across racing unload events only the first caller that sees 0 runs Cleanup.
    /// ResetUninitialized sets it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int Uninitialized;

    /// <summary>
    /// DomainUnload does nothing while this is 0, so cleanup only runs after something sets it
    /// nonzero. ResetInitialized clears it again.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int Initialized;

    /// <summary>
    /// Progress state for per-appdomain initialization, reset to its default by
    /// ResetInitializedPerAppDomain.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State InitializedPerAppDomain;

    /// <summary>
    /// Capacity of the app-domain exit list, counted in entries. _initatexit_app_domain sets it to
    /// 32 because its 256-byte block divided by 8-byte function pointers gives 32 slots.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the app-domain exit list. _initatexit_app_domain stores the value returned by
    /// EncodePointer here, so code must pass it through DecodePointer before dereferencing it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe delegate* managed<void>* __onexitbegin_app_domain;

    /// <summary>
    /// End of the used part of the app-domain exit list. It starts equal to
    /// __onexitbegin_app_domain, which means the list is empty, and holds the same encoded form.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe delegate* managed<void>* __onexitend_app_domain;

    /// <summary>
    /// Reference count for the shared lock. AddLockRef raises it and ReleaseLockRef lowers it,
    /// calling dix when it reaches 0. AddLockRef resets it to 0 whenever the lock object is not yet
    /// set up.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int LockRefCount;

    /// <summary>
    /// Raw GCHandle value read by GetLockHandle. SetLockObject clears it before handing the new
    /// object to div.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe void* LockHandle;

    /// <summary>
    /// KERNEL32 counterpart of EncodePointer. Any pointer stored by _initatexit_m or
    /// _initatexit_app_domain must go through this before use, because those methods store only the
    /// encoded value.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint="DecodePointer")]
    [System.Security.SecurityCriticalAttribute()]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* DecodePointer(void* Ptr);
    
    /// <summary>
    /// KERNEL32 pointer encoding. _initatexit_m and _initatexit_app_domain use it to store the
    /// exit-list pointers in encoded form.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint="EncodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCriticalAttribute()]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    public static extern unsafe void* EncodePointer(void* Ptr);
    
    /// <summary>
    /// Raw byte allocator behind every Allocate and AllocateRaw overload here. They treat a null
    /// return as failure and call ThrowBadAlloc. The overload taking a second pointer, further
    /// down, is the placement form and allocates nothing.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void* @new(ulong size);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern int __CxxQueryExceptionSize();
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern double _hypot(double x, double y);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* storage, int rethrow);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void delete(void* memory);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void DeleteArray(void* memory);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);
    
    /// <summary>
    /// Byte-count move. CharMove passes its count as is, while wmemmove and WideCharMove multiply
    /// by 2 first. Like the C function, it copes with overlapping source and destination ranges.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void* memmove(void* destination, void* source, ulong count);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void __ExceptionPtrCopy(void* destination, void* source);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void ThrowLengthError(sbyte* message);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void ThrowOutOfRange(sbyte* message);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.exception* CopyException(std.exception* self, std.exception* other);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void DestroyException(std.exception* self);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void ThrowBadAlloc();
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* MapSystemError(int errorCode);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* MapWindowsError(int errorCode);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void OrphanAll(std._Container_base0* container);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.locale.id* InitLocaleId(std.locale.id* self, ulong value);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool IsGood(std.ios_base* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int GetFlags(std.ios_base* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe long Width(std.ios_base* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe long Width(std.ios_base* stream, long width);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void DestroyStreamBuffer(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void DestroyIos(std.bv* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void SetState(std.bv* stream, int state, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool reraise);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bm* GetStreamBuffer(std.bv* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bx* InitOutputStream(std.bx* stream, std.bm* buffer, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool isStd, int virtualBase);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void DestroyOutputStream(std.bx* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bx* WriteValue(std.bx* stream, int value);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bx* WriteValue(std.bx* stream, double value);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void DestroyStream(std.bc* stream);
    
    /// <summary>
    /// Reads an int into *value and returns the stream, so calls can be chained.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bc* ReadInt(std.bc* stream, int* value);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int Get(std.bc* stream);
    
    /// <summary>
    /// Reads up to count characters into buffer. The overload below also stops at delimiter.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bc* Get(std.bc* stream, sbyte* buffer, long count);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bc* Get(std.bc* stream, sbyte* buffer, long count, sbyte delimiter);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* GetReadBegin(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* GetReadNext(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* GetWriteBegin(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* GetWriteNext(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* GetReadEnd(std.bm* buffer);
    
    /// <summary>
    /// Moves a buffer's read position by offset characters. AdvanceWrite does the same for the
    /// write position.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void AdvanceRead(std.bm* buffer, int offset);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void SetReadArea(std.bm* buffer, sbyte* begin, sbyte* next, sbyte* end);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* GetWriteEnd(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void AdvanceWrite(std.bm* buffer, int offset);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void SetWriteArea(std.bm* buffer, sbyte* begin, sbyte* end);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void SetWriteArea(std.bm* buffer, sbyte* begin, sbyte* next, sbyte* end);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* GetBufferBase(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte Fill(std.bv* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bv* InitIos(std.bv* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bc* InitStream(std.bc* stream, std.bm* buffer, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool isStd, int virtualBase);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bm* InitStreamBuffer(std.bm* buffer);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bx* GetTiedStream(std.bv* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void FinishOutput(std.bx* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.bx* Flush(std.bx* stream);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int PutChar(std.bm* buffer, sbyte value);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte Fill(std.bv* stream, sbyte value);
    
    /// <summary>
    /// C-style parse of text in the given radix. If end is not null, it receives a pointer to the
    /// first character that was not parsed.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe uint strtoul(sbyte* text, sbyte** end, int radix);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void SysFreeString(char* text);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int SafeArrayUnaccessData(tagSAFEARRAY* array);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* _strdup(sbyte* text);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void _com_issue_error(int hr);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe sbyte* ConvertBstrToString(char* text);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe char* ConvertStringToBstr(sbyte* text);
    
    /// <summary>
    /// COM conversion of source into destination as vartype. ChangeVariantType passes 0 for flags
    /// and raises an error on a negative HRESULT.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int VariantChangeType(tagVARIANT* destination, tagVARIANT* source, ushort flags, ushort vartype);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void VariantInit(tagVARIANT* variant);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int VariantCopy(tagVARIANT* destination, tagVARIANT* source);
    
    /// <summary>
    /// Locks a SAFEARRAY and writes its data pointer to *data. Each successful call is meant to be
    /// paired with SafeArrayUnaccessData.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int SafeArrayAccessData(tagSAFEARRAY* array, void** data);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void free(void* memory);
    
    /// <summary>
    /// Creates a one-dimensional SAFEARRAY with the given element type, lower bound and element
    /// count.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe tagSAFEARRAY* SafeArrayCreateVector(ushort vartype, int lowerBound, uint elementCount);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void* NewArray(ulong size);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int VariantClear(tagVARIANT* variant);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool IsExceptionPending();
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.hg* InitStreamPosition(std.hg* position, long offset);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int _stricmp(sbyte* left, sbyte* right);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe char* SysAllocString(char* text);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe HINSTANCE__* LoadLibraryW(char* fileName);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int FreeLibrary(HINSTANCE__* module);
    
    /// <summary>
    /// C division returning both quotient and remainder. For 7 and 2 that is quotient 3 and
    /// remainder 1.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern _ldiv_t ldiv(int numerator, int denominator);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void* _getFiberPtrId();
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void _amsg_exit(int code);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)))]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void __security_init_cookie();
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void Sleep(uint milliseconds);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void _cexit();

    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void terminate();
    
    /// <summary>
    /// Forwards to the C runtime _hypot, which gives sqrt(x*x + y*y) without squaring the inputs
    /// directly. For (3, 4) it returns 5.
    /// </summary>
    internal static double hypot(double x, double y)
    {
        return _hypot(x, y);
    }

    /// <summary>
    /// Copies _Rhs into self through __ExceptionPtrCopy and returns self, so assignments can be
    /// chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }

    /// <summary>
    /// Placement form of new: it allocates nothing, ignores size and gives back _Where. That lets
    /// constructor helpers build an object at an address the caller already owns.
    /// </summary>
    internal static unsafe void* @new(ulong size, void* _Where)
    {
        return _Where;
    }

    /// <summary>
    /// Placement delete paired with the placement new above. It is empty, so the finally blocks of
    /// the Construct and TraitsConstruct helpers can call it on failure without freeing memory they
    /// do not own.
    /// </summary>
    internal static unsafe void delete(void* memory, void* place)
    {
    }

    /// <summary>
    /// Moves _Count single-byte characters. A zero count returns _First1 without calling memmove,
    /// so zero-length moves never touch either pointer. Otherwise the result is memmove's return
    /// value, the destination.
    /// </summary>
    internal static unsafe sbyte* CharMove(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        sbyte* result;
        result = ((_Count) == 0UL) ? _First1 : (sbyte*)memmove(_First1, _First2, _Count);
        return result;
    }

    internal static unsafe void CharAssign(sbyte* _Left, sbyte* _Right)
    {
        *(_Left) = *(_Right);
    }

    /// <summary>
    /// An iterator adopts its container by copying the container's first 8 bytes into the
    /// iterator's first 8 bytes. A null _Parent leaves the iterator unchanged.
    /// </summary>
    internal static unsafe void AdoptIterator(std._Iterator_base12* self, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(((long*)self)) = *(((long*)_Parent));
        }
    }

    /// <summary>
    /// This allocator holds no state, so assignment copies nothing and just returns self.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.au* AssignAllocator(std.au* self, std.au* other)
    {
        return self;
    }

    /// <summary>
    /// Treats the runtime_error as the std.exception at the same address, so the exception part
    /// must sit at offset 0. DestroySystemErrorBase, DestroySystemError and DestroyIosFailure below
    /// depend on the same layout.
    /// </summary>
    internal static unsafe void DestroyRuntimeError(std.runtime_error* self)
    {
        DestroyException(((std.exception*)(self)));
    }

    /// <summary>
    /// Categories compare by address only. Two distinct category objects are unequal even if their
    /// contents match.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CategoryEquals(std.error_category* self, std.error_category* _Right)
    {
        return self == _Right;
    }

    /// <summary>
    /// The error value is the int in the first 4 bytes of the error_code. ErrorConditionValue reads
    /// error_condition the same way.
    /// </summary>
    internal static unsafe int ErrorCodeValue(std.error_code* self)
    {
        return *(((int*)self));
    }

    internal static unsafe int ErrorConditionValue(std.error_condition* self)
    {
        return *(((int*)self));
    }

    internal static unsafe void DestroySystemErrorBase(std._System_error* self)
    {
        DestroyException(((std.exception*)(self)));
    }

    internal static unsafe void DestroySystemError(std.system_error* self)
    {
        DestroyException(((std.exception*)(self)));
    }

    internal static unsafe void DestroyIosFailure(std.ios_base.failure* self)
    {
        DestroyException(((std.exception*)(self)));
    }

    /// <summary>
    /// Destruction is handed to bwl with true and 0.
    /// </summary>
    internal static unsafe void DestroyString(std.av* self)
    {
        bwl(self, true, 0UL);
    }
    
    internal static unsafe std.cf* InitAllocator(std.cf* self)
    {
        return self;
    }
    
    internal static unsafe std.ci* GetAllocator(std.cg* self, std.ci* result)
    {
        return result;
    }
    
    internal static unsafe std.ci* SelectOnCopy(std.ci* self, std.ci* result)
    {
        return result;
    }
    
    internal static unsafe std.ci* InitAllocator(std.ci* self)
    {
        return self;
    }
    
    internal static unsafe std.ci* InitAllocator(std.ci* self, std.cf* _Right)
    {
        return self;
    }
    
    /// <summary>
    /// _Count is ignored. The whole block goes to delete, so _Ptr must be a pointer returned by the
    /// matching Allocate.
    /// </summary>
    internal static unsafe void Deallocate(std.ci* self, sbyte* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.cf* InitAllocator(std.cf* self, std.cf* _Al)
    {
        return self;
    }
    
    /// <summary>
    /// Gives ulong.MaxValue minus 1, one less than MaxSize for the std.ci and std.cf allocators.
    /// </summary>
    internal static unsafe ulong MaxSize(std.av* self)
    {
        return 18446744073709551614UL;
    }
    
    internal static unsafe std.cf* SelectOnCopy(std.cf* self, std.cf* result)
    {
        return result;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.cf* AssignAllocator(std.cf* self, std.cf* other)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.cf* self, sbyte* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.cq* AssignAllocator(std.cq* self, std.cq* other)
    {
        return self;
    }
    
    internal static unsafe sbyte* Allocate(std.ci* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (18446744073709551615UL < _Count || (memory = @new(_Count)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (sbyte*)(memory);
    }
    
    internal static unsafe ulong MaxSize(std.ci* self)
    {
        return 18446744073709551615UL;
    }
    
    internal static unsafe sbyte* Allocate(std.cf* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (18446744073709551615UL < _Count || (memory = @new(_Count)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (sbyte*)(memory);
    }
    
    internal static unsafe ulong TraitsMaxSize(std.cf* _Al)
    {
        return 18446744073709551615UL;
    }
    
    internal static unsafe ulong MaxSize(std.cf* self)
    {
        return 18446744073709551615UL;
    }
    
    /// <summary>
    /// Stores one pointer at _Ptr by copying the 8 bytes at value; a null _Ptr skips the store. The
    /// constructed flag lets the finally block call placement delete only if the copy throws. That
    /// delete is empty, so nothing is freed either way.
    /// </summary>
    internal static unsafe void Construct(std.ci* self, sbyte** _Ptr, sbyte** value)
    {
        sbyte** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void Destroy(std.ci* self, sbyte** _Ptr)
    {
    }
    
    internal static unsafe sbyte* Move(sbyte* _Val)
    {
        return _Val;
    }
    
    /// <summary>
    /// typeTag is never read; it only selects this overload. The body follows the same zero-count
    /// and failure rules as Allocate for std.ci.
    /// </summary>
    internal static unsafe sbyte* AllocateRaw(ulong _Count, sbyte* typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (18446744073709551615UL < _Count || (memory = @new(_Count)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (sbyte*)(memory);
    }
    
    internal static unsafe sbyte** ForwardArg(sbyte** _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Same store-one-pointer body as Construct for std.ci, reached through the allocator-traits
    /// path instead of the allocator itself.
    /// </summary>
    internal static unsafe void TraitsConstruct(std.cf* _Al, sbyte** _Ptr, sbyte** value)
    {
        sbyte** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void TraitsDestroy(std.cf* _Al, sbyte** _Ptr)
    {
    }
    
    /// <summary>
    /// Identical to the std.ci Construct: copies 8 bytes from value to _Ptr when _Ptr is not null.
    /// </summary>
    internal static unsafe void Construct(std.cf* self, sbyte** _Ptr, sbyte** value)
    {
        sbyte** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void Destroy(std.cf* self, sbyte** _Ptr)
    {
    }
    
    /// <summary>
    /// Converts a count of 2-byte characters to bytes before calling memmove: _N of 5 moves 10
    /// bytes. Unlike WideCharMove, it does not test for zero, so memmove runs even for an empty
    /// range.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, ulong _N)
    {
        return (char*)memmove(_S1, _S2, _N * 2);
    }
    
    /// <summary>
    /// Wide version of CharMove. A zero count returns _First1 without calling memmove; otherwise
    /// _Count is doubled into a byte count, so 3 characters move 6 bytes.
    /// </summary>
    internal static unsafe char* WideCharMove(char* _First1, char* _First2, ulong _Count)
    {
        char* result;
        result = ((_Count) == 0UL) ? _First1 : (char*)memmove(_First1, _First2, _Count * 2);
        return result;
    }
    
    /// <summary>
    /// Copies one 2-byte character by reading and writing it as a ushort.
    /// </summary>
    internal static unsafe void WideCharAssign(char* _Left, char* _Right)
    {
        *(((ushort*)(_Left))) = *(((ushort*)(_Right)));
    }

    /// <summary>
    /// Compares the two characters at the pointers as signed bytes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CharEq(sbyte* _Left, sbyte* _Right)
    {
        return *(_Left) == *(_Right);
    }
    
    /// <summary>
    /// Narrows an int to its low byte. 321 (0x141) becomes 65 (0x41), and the Eof value -1 becomes
    /// the byte 0xFF.
    /// </summary>
    internal static unsafe sbyte ToChar(int* _Meta)
    {
        return (sbyte)(*(_Meta));
    }
    
    /// <summary>
    /// Goes through byte so the result is always 0 to 255. A character stored as sbyte -1 becomes
    /// 255 and never matches Eof (-1).
    /// </summary>
    internal static unsafe int ToInt(sbyte* _Ch)
    {
        return (byte)(*(_Ch));
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IntEq(int* _Left, int* _Right)
    {
        return *(_Left) == *(_Right);
    }

    /// <summary>
    /// Maps Eof (-1) to 0 and passes any other value through, so 65 stays 65. Callers get a value
    /// that is never Eof.
    /// </summary>
    internal static unsafe int NotEof(int* _Meta)
    {
        int meta = *(_Meta);
        int result;
        result = (meta == -1) ? 0 : meta;
        return result;
    }

    /// <summary>
    /// End-of-file marker shared with NotEof and ToInt. ToInt maps every real character into 0 to
    /// 255, so no character can equal it.
    /// </summary>
    internal static int Eof()
    {
        return -1;
    }

    internal static unsafe void AdoptIterator(std._Iterator_base0* self, void* parent)
    {
    }
    
    /// <summary>
    /// Plain enum cast with no range check. An int that matches no MChannel member is kept as is.
    /// </summary>
    internal static MChannel _CvtToVInputChannel(int channel)
    {
        return (MChannel)(channel);
    }
    
    /// <summary>
    /// Follows the HRESULT rule that only negative values are failures: 0 and positive codes such
    /// as 1 pass silently, and negatives go to _com_issue_error.
    /// </summary>
    internal static void CheckHResult(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }
    
    /// <summary>
    /// The BSTR wrapper keeps its data pointer in its first 8 bytes. When that pointer is nonzero
    /// it goes to byu and the field is zeroed, so a second call on the same wrapper does nothing.
    /// </summary>
    internal static unsafe void FreeBstr(_bstr_t* self)
    {
        ulong data;
        data = (ulong)(*(((long*)(self))));
        if (data != 0)
        {
            byu(data);
            *(((long*)(self))) = 0;
        }
    }
    
    /// <summary>
    /// Same body as FreeBstr. A zero field is skipped, and the field is cleared after byu so the
    /// data is not handed over twice.
    /// </summary>
    internal static unsafe void ReleaseBstr(_bstr_t* self)
    {
        ulong data;
        data = (ulong)(*(((long*)(self))));
        if (data != 0)
        {
            byu(data);
            *(((long*)(self))) = 0;
        }
    }
    
    /// <summary>
    /// Runs bza on the data, then frees the block itself only when bit 0 of flags is set. Flags 0
    /// tears down the contents but keeps the memory, and flags 1 does both. The pointer is returned
    /// in either case.
    /// </summary>
    internal static unsafe void* DeleteBstrData(_bstr_t.Data_t* self, uint flags)
    {
        bza(self);
        if ((flags & 1) != 0)
        {
            delete(self);
        }
        return self;
    }
    
    /// <summary>
    /// The wide-string pointer sits at offset 0 of Data_t, so the struct address doubles as the
    /// address of that pointer.
    /// </summary>
    internal static unsafe char** GetWideString(_bstr_t.Data_t* self)
    {
        return (char**)(((void*)(self)));
    }
    
    internal static unsafe void* NewBstrData(ulong sz)
    {
        void* memory = @new(sz);
        return memory;
    }
    
    internal static unsafe void DestroyBstrData(_bstr_t.Data_t* self)
    {
        bza(self);
    }
    
    /// <summary>
    /// VariantInit leaves the variant empty, so a later VariantClear or VariantCopy on it has
    /// nothing stale to release.
    /// </summary>
    internal static unsafe _variant_t* InitVariant(_variant_t* self)
    {
        VariantInit(((tagVARIANT*)(self)));
        return self;
    }
    
    /// <summary>
    /// Initializes self before copying, because VariantCopy clears its destination first and must
    /// not see uninitialized memory. A negative HRESULT from the copy goes to _com_issue_error,
    /// leaving self empty.
    /// </summary>
    internal static unsafe _variant_t* InitVariant(_variant_t* self, tagVARIANT* varSrc)
    {
        VariantInit(((tagVARIANT*)(self)));
        int hr = VariantCopy(((tagVARIANT*)(self)), varSrc);
        if ((hr) < 0)
        {
            _com_issue_error(hr);
        }
        return self;
    }

    /// <summary>
    /// Same as the tagVARIANT overload: _variant_t shares the VARIANT layout, so both pointers are
    /// simply reinterpreted.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe _variant_t* InitVariant(_variant_t* self, _variant_t* varSrc)
    {
        VariantInit(((tagVARIANT*)(self)));
        int hr = VariantCopy(((tagVARIANT*)(self)), ((tagVARIANT*)(varSrc)));
        if ((hr) < 0)
        {
            _com_issue_error(hr);
        }
        return self;
    }
    
    /// <summary>
    /// A null pSrc means convert self in place. The conversion is skipped only when converting in
    /// place and the leading 2-byte type field of self already equals vartype. For example, self
    /// already of the target type with pSrc null does nothing, while pSrc pointing elsewhere always
    /// calls VariantChangeType.
    /// </summary>
    internal static unsafe void ChangeVariantType(_variant_t* self, ushort vartype, _variant_t* pSrc)
    {
        if (pSrc == null)
        {
            pSrc = self;
        }
        if (self != pSrc || (vartype) != (*(((ushort*)(self)))))
        {
            int hr = VariantChangeType(((tagVARIANT*)(self)), ((tagVARIANT*)(pSrc)), 0, vartype);
            if ((hr) < 0)
            {
                _com_issue_error(hr);
            }
        }
    }
    
    /// <summary>
    /// Calls VariantClear on self and does not check its HRESULT.
    /// </summary>
    internal static unsafe void ClearVariant(_variant_t* self)
    {
        VariantClear(((tagVARIANT*)(self)));
    }
    
    internal static unsafe void DestroyDatum(CImageDataAccess.Datum* self)
    {
    }
    
    internal static unsafe uint GetPlaneCount(CImageDataAccess* self)
    {
        return 1;
    }
    
    internal static unsafe void WritePixels(CImageDataAccess* self, uint left, uint top, uint width, uint height, uint plane, byte* pixels)
    {
    }
    
    internal static unsafe int Open(CImageDataAccess* self, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool forWriting, sbyte* fileSpec, uint formatId)
    {
        return 0;
    }

    /// <summary>
    /// Runs ccq on the vector, then frees the vector's own block only when bit 0 of flags is set,
    /// and returns self. Same flag rule as DeleteBstrData.
    /// </summary>
    internal static unsafe void* DeleteVector(std.gc* self, uint flags)
    {
        ccq(self);
        if ((flags & 1) != 0)
        {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Rounds a bit count up to whole bytes: 12 bits gives (12 + 7) &gt;&gt; 3 = 2, and 8 bits
    /// gives 1.
    /// </summary>
    internal static unsafe int BytesForBits(CImageDataAccess* self, int bitCount)
    {
        return (bitCount + 7) >> 3;
    }

    /// <summary>
    /// Bytes in one row of len pixels at the given bit depth. For len 10: depth 1 gives 2, depth 8
    /// gives 10, depth 16 gives 20, depth 24 gives 30 and depth 48 gives 60. Any other depth throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal static unsafe int RowBytes(CImageDataAccess* self, int len, int depth)
    {
        int byteCount;
        switch (depth)
        {
            case 1:
                // Depth 1 packs 8 pixels per byte, rounded up, so 9 pixels need 2 bytes.
                byteCount = (len + 7) >> 3;
                break;
            case 8:
                byteCount = len;
                break;
            case 16:
                byteCount = len << 1;
                break;
            case 24:
                byteCount = len * 3;
                break;
            case 48:
                byteCount = len * 6;
                break;
            default:
                throw new System.ArgumentOutOfRangeException("depth");
        }
        return byteCount;
    }

    /// <summary>
    /// Case-insensitive check against a fixed set of 18 names: any of them, such as "annotation" or
    /// "WAVELENGTH", gives false, and every other key gives true. A null key compares unequal to
    /// every name, so it also gives true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsCustomProperty(CImageDataAccess* self, string ptrKey)
    {
        if ((System.String.Compare(ptrKey, "AbsoluteZPosition", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "Annotation", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CameraBinningX", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CameraBinningY", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CameraChipOffsetX", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CameraChipOffsetY", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CreationDay", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CreationMonth", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CreationTime", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "CreationYear", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "SpatialCalibrationState", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "SpatialCalibrationX", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "SpatialCalibrationY", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "SpatialCalibrationUnitName", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "StageLabel", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "StagePositionX", true)) == 0)
        {
            return false;
        }
        if ((System.String.Compare(ptrKey, "StagePositionY", true)) == 0)
        {
            return false;
        }
        // The last name is tested by returning the comparison itself, which saves one more if.
        return (System.String.Compare(ptrKey, "Wavelength", true)) != 0;
    }
    
    /// <summary>
    /// Converts a day count into year, month and day through the three out pointers, using
    /// truncating integer steps. Example: julian 2451544 gives dayNumber 2451545, alpha 15,
    /// corrected 2451558, shifted 2453082, yearPart 6715, daysInYears 2452653 and monthPart 14.
    /// That yields day 1, month 14 - 13 = 1 and year 6715 - 4715 = 2000.
    /// </summary>
    internal static unsafe void JulianToDate(CImageDataAccess* self, uint julian, int* year, int* month, int* day)
    {
        int shifted;
        int corrected;
        // The count is shifted by one before the formulas run, so julian 0 is handled as day
        // number 1.
        int dayNumber = ((int)(julian)) + 1;
        // Below 2299161 the alpha correction is skipped and the day number is used as is. From
        // 2299161 upward the correction adds alpha - alpha / 4 + 1.
        if (dayNumber < 2299161)
        {
            corrected = dayNumber;
        }
        else
        {
            int alpha = (int)(((dayNumber - 1867216.25) / 36524.25));
            corrected = alpha - alpha / 4 + dayNumber + 1;
        }
        // The offset added depends on whether the corrected value is above 1721423: above it 1524
        // is added, otherwise 1158.
        shifted = (corrected > 1721423) ? corrected + 1524 : corrected + 1158;
        // Each cast truncates toward zero, so the fractional constants decide where one year or
        // month ends and the next begins.
        int yearPart = (int)((((shifted - 122.1) / 365.25)));
        int daysInYears = (int)((yearPart * 365.25));
        int monthPart = (int)((((shifted - daysInYears) / 30.6001)));
        double monthValue = monthPart;
        *(day) = shifted - ((int)((monthValue * 30.6001))) - daysInYears;
        int monthNumber;
        // monthPart is at least 4 in this scheme. Values 4 to 13 map to months 3 to 12 by
        // subtracting 1, and 14 and 15 map to months 1 and 2 by subtracting 13.
        if (monthValue < 13.5)
        {
            monthNumber = monthPart - 1;
        }
        else
        {
            monthNumber = monthPart - 13;
        }
        *(month) = monthNumber;
        int yearNumber;
        // Months 1 and 2 belong to the following year, so 4715 is subtracted for them instead of
        // 4716.
        if (monthNumber > 2.5)
        {
            yearNumber = yearPart - 4716;
        }
        else
        {
            yearNumber = yearPart - 4715;
        }
        *(year) = yearNumber;
    }
    
    /// <summary>
    /// Marshal.StringToHGlobalAnsi allocates unmanaged memory that the caller must later release
    /// with Marshal.FreeHGlobal. A null string yields a null pointer.
    /// </summary>
    internal static unsafe sbyte* ToAnsiString(CImageDataAccess* self, string @string)
    {
        return (sbyte*)(System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(@string).ToPointer());
    }
    
    internal static unsafe void* GetNativeHandle(CImageDataAccess* self)
    {
        return null;
    }
    
    internal static unsafe void Close(CImageDataAccess* self)
    {
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsValid(CImageDataAccess* self)
    {
        return true;
    }

    /// <summary>
    /// Self-assignment is skipped. Otherwise bwj is called with a start of 0 and a count of
    /// ulong.MaxValue, which requests the whole of _Right.
    /// </summary>
    internal static unsafe std.av* AssignString(std.av* self, std.av* _Right)
    {
        if (self != _Right)
        {
            bwj(self, _Right, 0, 18446744073709551615UL);
        }
        return self;
    }
    
    internal static unsafe void DestroyString(std.bs* self)
    {
        ccj(self, true, 0UL);
    }
    
    internal static unsafe void DestroyVector(std.gc* self)
    {
        ccq(self);
    }
    
    /// <summary>
    /// The iterator is just the vector's first stored pointer, the address of its first element.
    /// </summary>
    internal static unsafe std.gv* Begin(std.gc* self, std.gv* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    /// <summary>
    /// Each Datum takes 32 bytes, so position 3 is the vector's first pointer plus 96. _Pos must be
    /// below the element count, since nothing here compares it with the size.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum* At(std.gc* self, ulong _Pos)
    {
        return (CImageDataAccess.Datum*)((long)(((_Pos) * 32UL)) + (*(((long*)(self)))));
    }
    
    /// <summary>
    /// The iterator holds a raw element address, so dereferencing it just returns that address.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum* Deref(std.gv* self)
    {
        return (CImageDataAccess.Datum*)(*(((long*)(self))));
    }

    /// <summary>
    /// Iterators are unequal when their stored addresses differ. Equal below uses the same 8-byte
    /// value.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NotEqual(std.gw* self, std.gw* _Right)
    {
        return (*(((long*)(self)))) != (*(((long*)(_Right))));
    }
    
    /// <summary>
    /// Unlike AssignString, this calls bwj even when self and _Right are the same string.
    /// </summary>
    internal static unsafe std.av* Assign(std.av* self, std.av* _Right)
    {
        return bwj(self, _Right, 0, 18446744073709551615UL);
    }
    
    internal static unsafe void InitContainerBase(std.cg* self, std.ci* allocator)
    {
    }
    
    internal static unsafe std.cq* InitAllocator(std.cq* self)
    {
        return self;
    }
    
    internal static unsafe std.ct* GetAllocator(std.cr* self, std.ct* result)
    {
        return result;
    }
    
    internal static unsafe void DestroyRange(std.gc* self, CImageDataAccess.Datum* _First, CImageDataAccess.Datum* _Last)
    {
    }
    
    internal static unsafe void OrphanRange(std.gc* self, CImageDataAccess.Datum* first, CImageDataAccess.Datum* last)
    {
    }
    
    internal static unsafe std.gy* InitAllocator(std.gy* self)
    {
        return self;
    }
    
    internal static unsafe std.ha* GetAllocator(std.gz* self, std.ha* result)
    {
        return result;
    }
    
    /// <summary>
    /// Stores only the element address. _Pvector is ignored, so the iterator keeps no link to its
    /// vector.
    /// </summary>
    internal static unsafe std.gv* InitIterator(std.gv* self, CImageDataAccess.Datum* _Parg, std._Container_base0* _Pvector)
    {
        *(((long*)(self))) = (long)(_Parg);
        return self;
    }
    
    internal static unsafe CImageDataAccess.Datum* Unwrap(std.gv* self)
    {
        return (CImageDataAccess.Datum*)(*(((long*)(self))));
    }
    
    /// <summary>
    /// Steps one Datum forward by adding 32 bytes to the stored address.
    /// </summary>
    internal static unsafe std.gv* Increment(std.gv* self)
    {
        *(((long*)(self))) += 32;
        return self;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Equal(std.gw* self, std.gw* _Right)
    {
        return (*(((long*)(self)))) == (*(((long*)(_Right))));
    }
    
    internal static unsafe CImageDataAccess.Datum* Move(CImageDataAccess.Datum* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.ct* SelectOnCopy(std.ct* self, std.ct* result)
    {
        return result;
    }
    
    internal static unsafe std.ct* InitAllocator(std.ct* self)
    {
        return self;
    }

    internal static unsafe void Deallocate(std.ct* self, char* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    /// <summary>
    /// Largest count of 32-byte Datum elements whose byte size fits in 64 bits: 2^64 / 32 =
    /// 576460752303423488, minus 1.
    /// </summary>
    internal static unsafe ulong MaxSize(std.gc* self)
    {
        return 576460752303423487UL;
    }
    
    internal static unsafe std.ha* InitAllocator(std.ha* self)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.ha* self, CImageDataAccess.Datum* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.gw* InitIterator(std.gw* self, CImageDataAccess.Datum* _Parg, std._Container_base0* _Pvector)
    {
        *(((long*)(self))) = (long)(_Parg);
        return self;
    }
    
    internal static unsafe CImageDataAccess.Datum* Deref(std.gw* self)
    {
        return (CImageDataAccess.Datum*)(*(((long*)(self))));
    }
    
    internal static unsafe std.gw* Increment(std.gw* self)
    {
        *(((long*)(self))) += 32;
        return self;
    }
    
    internal static unsafe void CopyIterator(std.gw* self, std.gw* other)
    {
    }
    
    /// <summary>
    /// Rebuilds a bit mask from _Mode. The result starts at 0 when bit 1 is set and at 4 otherwise,
    /// gains 2 when bit 2 is clear, and maps bit 8 to 8 and bit 4 to 16. Examples: 1 gives 2, 2
    /// gives 4, 3 gives 0, and 5 gives 18.
    /// </summary>
    internal static unsafe int TranslateOpenMode(std.gx* self, int _Mode)
    {
        int mode = 0;
        int initial;
        initial = ((_Mode & 1) != 0) ? mode : 4;
        mode = initial;
        if ((_Mode & 2) == 0)
        {
            mode = mode | 2;
        }
        if ((_Mode & 8) != 0)
        {
            mode = mode | 8;
        }
        if ((_Mode & 4) != 0)
        {
            mode = mode | 16;
        }
        return mode;
    }
    
    /// <summary>
    /// Gives 2^63 minus 2, one less than the 2-byte character limit in MaxSize for std.ct.
    /// </summary>
    internal static unsafe ulong MaxSize(std.bs* self)
    {
        return 9223372036854775806UL;
    }
    
    internal static unsafe void Deallocate(std.cq* self, char* _Ptr, ulong count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.ct* InitAllocator(std.ct* self, std.cq* _Right)
    {
        return self;
    }
    
    internal static unsafe std.cq* InitAllocator(std.cq* self, std.cq* _Al)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.gy* self, CImageDataAccess.Datum* _Ptr, ulong count)
    {
        delete(_Ptr);
    }
    
    /// <summary>
    /// Allocates _Count Datum elements of 32 bytes each. Counts above 576460752303423487 are
    /// rejected before multiplying, because 576460752303423488 * 32 would wrap to 0. A zero count
    /// returns null without allocating.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum* Allocate(std.ha* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (576460752303423487UL < _Count || (memory = @new((_Count) * 32)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (CImageDataAccess.Datum*)(memory);
    }
    
    internal static unsafe ulong MaxSize(std.ha* self)
    {
        return 576460752303423487UL;
    }
    
    internal static unsafe std.cq* SelectOnCopy(std.cq* self, std.cq* result)
    {
        return result;
    }
    
    /// <summary>
    /// Allocates _Count 2-byte characters. The limit 9223372036854775807 (2^63 - 1) is the largest
    /// count for which _Count * 2 does not wrap, so 2^63 characters fail instead of becoming a
    /// 0-byte request.
    /// </summary>
    internal static unsafe char* Allocate(std.ct* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (9223372036854775807UL < _Count || (memory = @new((_Count) * 2)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (char*)(memory);
    }
    
    internal static unsafe ulong MaxSize(std.ct* self)
    {
        return 9223372036854775807UL;
    }
    
    internal static unsafe CImageDataAccess.Datum* Allocate(std.gy* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (576460752303423487UL < _Count || (memory = @new((_Count) * 32)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (CImageDataAccess.Datum*)(memory);
    }
    
    internal static unsafe ulong TraitsMaxSize(std.gy* _Al)
    {
        return 576460752303423487UL;
    }
    
    /// <summary>
    /// Same 2-byte character rule as the std.ct overload: the limit check runs before _Count * 2 so
    /// the product never wraps.
    /// </summary>
    internal static unsafe char* Allocate(std.cq* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (9223372036854775807UL < _Count || (memory = @new((_Count) * 2)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (char*)(memory);
    }
    
    internal static unsafe ulong TraitsMaxSize(std.cq* _Al)
    {
        return 9223372036854775807UL;
    }
    
    internal static unsafe ulong MaxSize(std.gy* self)
    {
        return 576460752303423487UL;
    }
    
    internal static unsafe ulong MaxSize(std.cq* self)
    {
        return 9223372036854775807UL;
    }
    
    /// <summary>
    /// The fill character lives in the first byte of the object. SetFill below writes the same
    /// byte.
    /// </summary>
    internal static unsafe std.hh* InitFill(std.hh* self, sbyte _Ch)
    {
        *(((sbyte*)(self))) = _Ch;
        return self;
    }
    
    internal static unsafe std.av* Move(std.av* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Allocators of this type are stateless, so they never differ; AllocatorsEqual returns true
    /// for the same reason.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AllocatorsDiffer(std.ci* _Left, std.ci* _Right)
    {
        return false;
    }

    internal static unsafe CImageDataAccess.Datum* AddressOf(CImageDataAccess.Datum* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Stores one char pointer by copying 8 bytes from value to _Ptr when _Ptr is not null. The
    /// finally block calls only the empty placement delete.
    /// </summary>
    internal static unsafe void Construct(std.ct* self, char** _Ptr, char** value)
    {
        char** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void Destroy(std.ct* self, char** _Ptr)
    {
    }
    
    internal static unsafe char* Move(char* _Val)
    {
        return _Val;
    }
    
    internal static unsafe void DestroyRange(CImageDataAccess.Datum* _First, CImageDataAccess.Datum* _Last, std.ha* _Al)
    {
    }
    
    internal static unsafe CImageDataAccess.Datum* Forward(CImageDataAccess.Datum* _Val)
    {
        return _Val;
    }
    
    /// <summary>
    /// typeTag only selects the overload and is never read. Datum blocks are 32 bytes each, with
    /// the same limit as Allocate for std.ha.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum* AllocateRaw(ulong _Count, CImageDataAccess.Datum* typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (576460752303423487UL < _Count || (memory = @new((_Count) * 32)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (CImageDataAccess.Datum*)(memory);
    }
    
    /// <summary>
    /// 2-byte character version of AllocateRaw. The count limit 2^63 - 1 keeps _Count * 2 inside 64
    /// bits.
    /// </summary>
    internal static unsafe char* AllocateRaw(ulong _Count, char* typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (9223372036854775807UL < _Count || (memory = @new((_Count) * 2)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (char*)(memory);
    }
    
    internal static unsafe std.hh* SetFill(std.hh* self, sbyte _Ch)
    {
        *(((sbyte*)(self))) = _Ch;
        return self;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AllocatorsEqual(std.ci* _Left, std.ci* _Right)
    {
        return true;
    }
    
    internal static unsafe CImageDataAccess.Datum* ForwardArg(CImageDataAccess.Datum* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe CImageDataAccess.Datum* MoveArg(CImageDataAccess.Datum* _Arg)
    {
        return _Arg;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AllocatorsEqual(std.cf* left, std.cf* right)
    {
        return true;
    }

    internal static unsafe char** ForwardArg(char** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Traits-path copy of a single 8-byte char pointer, with the same null-target skip as
    /// Construct.
    /// </summary>
    internal static unsafe void TraitsConstruct(std.cq* _Al, char** _Ptr, char** value)
    {
        char** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void TraitsDestroy(std.cq* _Al, char** _Ptr)
    {
    }
    
    /// <summary>
    /// Returns a tag value whose type alone steers callers to the non-scalar overloads, such as the
    /// four-argument DestroyRange below.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(CImageDataAccess.Datum* first, CImageDataAccess.Datum* last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }
    
    internal static unsafe void DestroyRange(CImageDataAccess.Datum* _First, CImageDataAccess.Datum* _Last, std.ha* _Al, std._Nonscalar_ptr_iterator_tag category)
    {
    }
    
    /// <summary>
    /// Passes the range to cgt with a null pointer and the non-scalar tag; the result is cgt's
    /// return value.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum* UninitializedCopy(CImageDataAccess.Datum* _First, CImageDataAccess.Datum* _Last, CImageDataAccess.Datum* _Dest, std.ha* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        return cgt(_First, _Last, _Dest, _Al, null, category);
    }
    
    internal static unsafe void Construct(std.cq* self, char** _Ptr, char** value)
    {
        char** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void Destroy(std.cq* self, char** _Ptr)
    {
    }
    
    internal static unsafe void Destroy(std.ha* self, CImageDataAccess.Datum* _Ptr)
    {
    }
    
    internal static unsafe CImageDataAccess.Datum* MoveSource(CImageDataAccess.Datum* _Src)
    {
        return _Src;
    }
    
    /// <summary>
    /// Goes through the same cgt call as UninitializedCopy, so a move and a copy take one path
    /// here.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum* UninitializedMove(CImageDataAccess.Datum* _First, CImageDataAccess.Datum* _Last, CImageDataAccess.Datum* _Dest, std.ha* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        return cgt(_First, _Last, _Dest, _Al, null, category);
    }
    
    /// <summary>
    /// Writes the Datum address into *_Dest as a raw 8-byte value and returns _Dest.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum** StorePointer(CImageDataAccess.Datum** _Dest, CImageDataAccess.Datum* _Src)
    {
        *(((long*)(_Dest))) = (long)(_Src);
        return _Dest;
    }
    
    internal static unsafe void TraitsDestroy(std.gy* _Al, CImageDataAccess.Datum* _Ptr)
    {
    }
    
    /// <summary>
    /// Always null: only the pointer's type is used, to pick an overload.
    /// </summary>
    internal static unsafe CImageDataAccess.Datum* ValueTypeOf(CImageDataAccess.Datum* iterator)
    {
        return null;
    }
    
    internal static unsafe void Destroy(std.gy* self, CImageDataAccess.Datum* _Ptr)
    {
    }

    /// <summary>
    /// Datum needs no teardown here, so this only frees self when bit 0 of flags is set. Flags 0
    /// leaves the memory in place.
    /// </summary>
    internal static unsafe void* DeleteDatum(CImageDataAccess.Datum* self, uint flags)
    {
        if ((flags & 1) != 0)
        {
            delete(self);
        }
        return self;
    }

    internal static unsafe CImageDataAccess.Datum* PassThrough(CImageDataAccess.Datum* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds a managed path from the byte string and asks GetFormatFromFileSpec for a matching
    /// format, reading the file only when bExamineFile is true. On a match the wrapper gets the
    /// path, reports its format id, and the id is written to *idFormat with result 0. With no match
    /// the result is -2147467259 and *idFormat is left untouched.
    /// </summary>
    internal static unsafe int GetFormatId(CImageFileEngine* self, sbyte* stFileSpec, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool bExamineFile, uint* idFormat)
    {
        BelleRo.FileEngine.IImageFormatWrapper wrapper;
        string fileSpec;
        BelleRo.FileEngine.FormatId formatId = default(BelleRo.FileEngine.FormatId);
        string formatName = null;
        fileSpec = new string(stFileSpec);
        wrapper = BelleRo.FileEngine.ImageIO.GetFormatFromFileSpec(fileSpec, bExamineFile);
        int result;
        if (wrapper != null)
        {
            wrapper.SetFileSpec(fileSpec);
            // Keeps fileSpec reachable at least until this point, after SetFileSpec has used it.
            System.GC.KeepAlive(fileSpec);
            wrapper.GetImageInfo(ref formatId, ref formatName);
            *(((int*)(idFormat))) = (int)(formatId);
            result = 0;
        }
        else
        {
            result = -2147467259;
        }
        return result;
    }
    
    /// <summary>
    /// Entries are 8-byte pointers, so position 4 is the stored base address plus 32. Nothing here
    /// checks _Pos against the size.
    /// </summary>
    internal static unsafe CImageFormatInfo** At(std.jt* self, ulong _Pos)
    {
        return (CImageFormatInfo**)((long)(((_Pos) * 8)) + (*(((long*)(self)))));
    }
    
    /// <summary>
    /// Runs cmo on the vector and frees the vector's own block only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DeleteVector(std.jt* self, uint flags)
    {
        cmo(self);
        if ((flags & 1) != 0)
        {
            delete(self);
        }
        return self;
    }
    
    internal static unsafe void DestroyVector(std.jt* self)
    {
        cmo(self);
    }
    
    internal static unsafe void OrphanRange(std.jt* self, CImageFormatInfo** first, CImageFormatInfo** last)
    {
    }
    
    internal static unsafe std.kg* InitAllocator(std.kg* self)
    {
        return self;
    }
    
    internal static unsafe std.ki* GetAllocator(std.kh* self, std.ki* result)
    {
        return result;
    }
    
    /// <summary>
    /// Largest count of 8-byte entries whose byte size fits in 64 bits: 2^64 / 8 =
    /// 2305843009213693952, minus 1.
    /// </summary>
    internal static unsafe ulong MaxSize(std.jt* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe void DestroyRange(std.jt* self, CImageFormatInfo** _First, CImageFormatInfo** _Last)
    {
    }
    
    internal static unsafe std.ki* InitAllocator(std.ki* self)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.ki* self, CImageFormatInfo** _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe void Deallocate(std.kg* self, CImageFormatInfo** _Ptr, ulong count)
    {
        delete(_Ptr);
    }
    
    /// <summary>
    /// Allocates _Count pointer slots of 8 bytes each. The limit check runs before _Count * 8 so
    /// the product cannot wrap; zero returns null and failure calls ThrowBadAlloc.
    /// </summary>
    internal static unsafe CImageFormatInfo** Allocate(std.ki* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (CImageFormatInfo**)(memory);
    }
    
    internal static unsafe ulong MaxSize(std.ki* self)
    {
        return 2305843009213693951UL;
    }
    
    /// <summary>
    /// Same 8-byte slot rule as the std.ki overload, reached through a different allocator type.
    /// </summary>
    internal static unsafe CImageFormatInfo** Allocate(std.kg* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (CImageFormatInfo**)(memory);
    }
    
    internal static unsafe ulong TraitsMaxSize(std.kg* _Al)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe ulong MaxSize(std.kg* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe CImageFormatInfo** Move(CImageFormatInfo** _Val)
    {
        return _Val;
    }
    
    internal static unsafe CImageFormatInfo** ForwardArg(CImageFormatInfo** _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe void Construct(std.ki* self, CImageFormatInfo** _Ptr, CImageFormatInfo** value)
    {
        CImageFormatInfo** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }

    internal static unsafe void DestroyRange(CImageFormatInfo** _First, CImageFormatInfo** _Last, std.ki* _Al)
    {
    }

    /// <summary>
    /// typeTag is never read. The body matches Allocate for std.ki: 8-byte slots with the count
    /// checked before multiplying.
    /// </summary>
    internal static unsafe CImageFormatInfo** AllocateRaw(ulong _Count, CImageFormatInfo** typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (CImageFormatInfo**)(memory);
    }
    
    /// <summary>
    /// Traits-path store of one CImageFormatInfo pointer: an 8-byte copy from value, skipped when
    /// _Ptr is null.
    /// </summary>
    internal static unsafe void TraitsConstruct(std.kg* _Al, CImageFormatInfo** _Ptr, CImageFormatInfo** value)
    {
        CImageFormatInfo** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    /// <summary>
    /// Pointers to pointers count as scalar, so this tag selects the scalar overloads, such as the
    /// four-argument DestroyRange below.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag PointerCategory(CImageFormatInfo** first, CImageFormatInfo** last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }
    
    internal static unsafe void DestroyRange(CImageFormatInfo** _First, CImageFormatInfo** _Last, std.ki* _Al, std._Scalar_ptr_iterator_tag category)
    {
    }
    
    /// <summary>
    /// Same body as TraitsConstruct for std.kg: copies the pointer held at value into _Ptr.
    /// </summary>
    internal static unsafe void Construct(std.kg* self, CImageFormatInfo** _Ptr, CImageFormatInfo** value)
    {
        CImageFormatInfo** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe CImageFormatInfo** MoveSource(CImageFormatInfo** _Src)
    {
        return _Src;
    }
    
    /// <summary>
    /// Writes the pointer-array address into *_Dest as a raw 8-byte value and returns _Dest.
    /// </summary>
    internal static unsafe CImageFormatInfo*** StorePointer(CImageFormatInfo*** _Dest, CImageFormatInfo** _Src)
    {
        *(((long*)(_Dest))) = (long)(_Src);
        return _Dest;
    }
    
    internal static unsafe CImageFormatInfo** ValueTypeOf(CImageFormatInfo** iterator)
    {
        return null;
    }
    
    /// <summary>
    /// Unlike InitVariant, there is no VariantInit first, so self must already hold a valid
    /// VARIANT, which VariantCopy releases before copying. A negative HRESULT goes to
    /// _com_issue_error.
    /// </summary>
    internal static unsafe _variant_t* AssignVariant(_variant_t* self, tagVARIANT* varSrc)
    {
        int hr = VariantCopy(((tagVARIANT*)(self)), varSrc);
        if ((hr) < 0)
        {
            _com_issue_error(hr);
        }
        return self;
    }

    /// <summary>
    /// The table's first 8 bytes are copied into the iterator, so the iterator starts at whatever
    /// address the table keeps there.
    /// </summary>
    internal static unsafe std.mg* Begin(std.mf* self, std.mg* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    /// <summary>
    /// Takes the table down in two steps: crv runs on it viewed as std.mp, then crr runs on it with
    /// 8. The order is fixed here.
    /// </summary>
    internal static unsafe void DestroyTable(std.mf* self)
    {
        crv(((std.mp*)(self)));
        crr(self, 8);
    }
    
    /// <summary>
    /// crq does the lookup and fills result, which is returned so calls can be chained.
    /// </summary>
    internal static unsafe std.mg* Find(std.mf* self, std.mg* result, VELRENIAFileEngine.EImagePlaneProperty* _Keyval)
    {
        crq(self, result, _Keyval);
        return result;
    }
    
    internal static unsafe std.mi* Begin(std.mh* self, std.mi* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    /// <summary>
    /// Same two-step teardown as the std.mf overload, using csg and then csa with 8.
    /// </summary>
    internal static unsafe void DestroyTable(std.mh* self)
    {
        csg(((std.mt*)(self)));
        csa(self, 8);
    }
    
    /// <summary>
    /// crz does the lookup of the string key and fills result.
    /// </summary>
    internal static unsafe std.mi* Find(std.mh* self, std.mi* result, std.av* _Keyval)
    {
        crz(self, result, _Keyval);
        return result;
    }
    
    /// <summary>
    /// The stored value starts 16 bytes into the node, so a node at 0x1000 yields its value at
    /// 0x1010.
    /// </summary>
    internal static unsafe std.mj* Deref(std.mg* self)
    {
        return (std.mj*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NotEqual(std.lw* self, std.lw* _Right)
    {
        return (*(((long*)(self)))) != (*(((long*)(_Right))));
    }
    
    internal static unsafe std.mk* Deref(std.mi* self)
    {
        return (std.mk*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NotEqual(std.lx* self, std.lx* _Right)
    {
        return (*(((long*)(self)))) != (*(((long*)(_Right))));
    }
    
    /// <summary>
    /// These comparison traits store nothing, so construction only returns self.
    /// </summary>
    internal static unsafe stdext.mn* InitTraits(stdext.mn* self, std.lo _Pred)
    {
        return self;
    }
    
    internal static unsafe std.mg* Begin(std.mp* self, std.mg* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    internal static unsafe std.mo* InitAllocator(std.mo* self)
    {
        return self;
    }
    
    /// <summary>
    /// Hands the vector to cth for destruction.
    /// </summary>
    internal static unsafe void DestroyVector(std.mq* self)
    {
        cth(self);
    }
    
    internal static unsafe stdext.mr* InitTraits(stdext.mr* self, std.lp _Pred)
    {
        return self;
    }
    
    internal static unsafe std.mi* Begin(std.mt* self, std.mi* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    internal static unsafe std.ms* InitAllocator(std.ms* self)
    {
        return self;
    }
    
    internal static unsafe void DestroyVector(std.mu* self)
    {
        cty(self);
    }
    
    /// <summary>
    /// Same 16-byte node offset as Deref: member access on the iterator lands on the node's value.
    /// </summary>
    internal static unsafe std.mj* Arrow(std.mg* self)
    {
        return (std.mj*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Equal(std.lw* self, std.lw* _Right)
    {
        return (*(((long*)(self)))) == (*(((long*)(_Right))));
    }
    
    internal static unsafe std.mk* Arrow(std.mi* self)
    {
        return (std.mk*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Equal(std.lx* self, std.lx* _Right)
    {
        return (*(((long*)(self)))) == (*(((long*)(_Right))));
    }
    
    internal static unsafe std.mj* Move(std.mj* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.mk* Move(std.mk* _Val)
    {
        return _Val;
    }
    
    /// <summary>
    /// The list keeps its head node pointer in its first 8 bytes; that node goes to delete.
    /// </summary>
    internal static unsafe void FreeHead(std.mx* self)
    {
        delete((void*)(*(((long*)(self)))));
    }
    
    internal static unsafe void FreeHead(std.my* self)
    {
        delete((void*)(*(((long*)(self)))));
    }
    
    internal static unsafe std.lu* ListBegin(std.mf* self, std.lu* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    internal static unsafe stdext.mz* InitTraits(stdext.mz* self, stdext.mn* _Traits)
    {
        return self;
    }

    /// <summary>
    /// Orders the enum keys by their underlying int value, so key 2 comes before key 5.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool KeyLess(stdext.mn* self, VELRENIAFileEngine.EImagePlaneProperty* _Keyval1, VELRENIAFileEngine.EImagePlaneProperty* _Keyval2)
    {
        return (*(((int*)(_Keyval1)))) < (*(((int*)(_Keyval2))));
    }
    
    internal static unsafe stdext.na* InitTraits(stdext.na* self, std.lo comparator)
    {
        return self;
    }
    
    /// <summary>
    /// Hands the list to crv for teardown.
    /// </summary>
    internal static unsafe void DestroyList(std.mp* self)
    {
        crv(self);
    }
    
    internal static unsafe void FreeHead(std.nc* self)
    {
        delete((void*)(*(((long*)(self)))));
    }
    
    /// <summary>
    /// The node's first 8 bytes are its link, so the node address is reinterpreted as the address
    /// of that link.
    /// </summary>
    internal static unsafe std.nb** NextNode(std.nb* _Pnode)
    {
        return (std.nb**)(_Pnode);
    }
    
    internal static unsafe std.lv* ListBegin(std.mh* self, std.lv* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    internal static unsafe stdext.nh* InitTraits(stdext.nh* self, stdext.mr* _Traits)
    {
        return self;
    }
    
    /// <summary>
    /// Ordering of string keys is delegated to czv with both keys.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool KeyLess(stdext.mr* self, std.av* _Keyval1, std.av* _Keyval2)
    {
        return czv(_Keyval1, _Keyval2);
    }
    
    internal static unsafe stdext.ni* InitTraits(stdext.ni* self, std.lp comparator)
    {
        return self;
    }
    
    internal static unsafe void DestroyList(std.mt* self)
    {
        csg(self);
    }
    
    internal static unsafe void FreeHead(std.nk* self)
    {
        delete((void*)(*(((long*)(self)))));
    }
    
    internal static unsafe std.nj** NextNode(std.nj* _Pnode)
    {
        return (std.nj**)(_Pnode);
    }
    
    /// <summary>
    /// Stores only the node address. _Plist is ignored, so the iterator has no back link to its
    /// list.
    /// </summary>
    internal static unsafe std.mg* InitIterator(std.mg* self, std.nb* _Pnode, std.nd* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.mj* Deref(std.lw* self)
    {
        return (std.mj*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NotEqual(std.lq* self, std.lq* _Right)
    {
        return (*(((long*)(self)))) != (*(((long*)(_Right))));
    }
    
    internal static unsafe std.mi* InitIterator(std.mi* self, std.nj* _Pnode, std.nl* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.mk* Deref(std.lx* self)
    {
        return (std.mk*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NotEqual(std.lr* self, std.lr* _Right)
    {
        return (*(((long*)(self)))) != (*(((long*)(_Right))));
    }
    
    internal static unsafe std.mj* Deref(std.lu* self)
    {
        return (std.mj*)((*(((long*)(self)))) + 16);
    }
    
    internal static unsafe std.mk* Deref(std.lv* self)
    {
        return (std.mk*)((*(((long*)(self)))) + 16);
    }

    /// <summary>
    /// Same int ordering of the enum keys as KeyLess, used through the comparator object.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Less(std.lo* self, VELRENIAFileEngine.EImagePlaneProperty* _Left, VELRENIAFileEngine.EImagePlaneProperty* _Right)
    {
        return (*(((int*)(_Left)))) < (*(((int*)(_Right))));
    }
    
    internal static unsafe std.lo* GetComparator(stdext.na* self, std.lo* result)
    {
        return result;
    }
    
    internal static unsafe std.lu* ListBegin(std.mp* self, std.lu* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    /// <summary>
    /// Nodes are freed one by one with delete, so a node must have come from the matching node
    /// allocator.
    /// </summary>
    internal static unsafe void FreeNode(std.nc* self, std.nb* _Pnode)
    {
        delete(_Pnode);
    }
    
    internal static unsafe std.np* GetAllocator(std.nc* self, std.np* result)
    {
        return result;
    }
    
    internal static unsafe void Deallocate(std.np* self, std.nb* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.nr* Begin(std.mq* self, std.nr* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    /// <summary>
    /// cwg inserts _Count copies of *_Val before _Where and fills result; this wrapper only returns
    /// result.
    /// </summary>
    internal static unsafe std.nr* Insert(std.mq* self, std.nr* result, std.ls _Where, ulong _Count, std.lu* _Val)
    {
        cwg(self, result, _Where, _Count, _Val);
        return result;
    }
    
    internal static unsafe void DestroyRange(std.mq* self, std.lu* _First, std.lu* _Last)
    {
    }
    
    internal static unsafe std.nt* GetAllocator(std.ns* self, std.nt* result)
    {
        return result;
    }
    
    internal static unsafe void Deallocate(std.nt* self, std.lu* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// String comparison is delegated to czv, the same helper KeyLess uses.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Less(std.lp* self, std.av* _Left, std.av* _Right)
    {
        return czv(_Left, _Right);
    }
    
    internal static unsafe std.lp* GetComparator(stdext.ni* self, std.lp* result)
    {
        return result;
    }
    
    internal static unsafe std.lv* ListBegin(std.mt* self, std.lv* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    internal static unsafe void FreeNode(std.nk* self, std.nj* _Pnode)
    {
        delete(_Pnode);
    }
    
    internal static unsafe std.nw* GetAllocator(std.nk* self, std.nw* result)
    {
        return result;
    }
    
    internal static unsafe void Deallocate(std.nw* self, std.nj* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.ny* Begin(std.mu* self, std.ny* result)
    {
        *(((long*)(result))) = *(((long*)(self)));
        return result;
    }
    
    /// <summary>
    /// cwo performs the insert for this vector type and fills result.
    /// </summary>
    internal static unsafe std.ny* Insert(std.mu* self, std.ny* result, std.lt _Where, ulong _Count, std.lv* _Val)
    {
        cwo(self, result, _Where, _Count, _Val);
        return result;
    }
    
    internal static unsafe void DestroyRange(std.mu* self, std.lv* _First, std.lv* _Last)
    {
    }
    
    internal static unsafe std.oa* GetAllocator(std.nz* self, std.oa* result)
    {
        return result;
    }
    
    internal static unsafe void Deallocate(std.oa* self, std.lv* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.lw* InitIterator(std.lw* self, std.nb* _Pnode, std.nd* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.mj* Deref(std.lq* self)
    {
        return (std.mj*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Equal(std.lq* self, std.lq* _Right)
    {
        return (*(((long*)(self)))) == (*(((long*)(_Right))));
    }
    
    internal static unsafe std.lx* InitIterator(std.lx* self, std.nj* _Pnode, std.nl* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.mk* Deref(std.lr* self)
    {
        return (std.mk*)((*(((long*)(self)))) + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Equal(std.lr* self, std.lr* _Right)
    {
        return (*(((long*)(self)))) == (*(((long*)(_Right))));
    }
    
    internal static unsafe std.np* InitAllocator(std.np* self)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.od* self, std.nb* _Ptr, ulong count)
    {
        delete(_Ptr);
    }
    
    /// <summary>
    /// Slots are 8-byte iterators, so position 2 is the stored base address plus 16. The position
    /// is not checked against the size.
    /// </summary>
    internal static unsafe std.lu* At(std.mq* self, ulong _Pos)
    {
        return (std.lu*)((long)(((_Pos) * 8)) + (*(((long*)(self)))));
    }
    
    internal static unsafe void Deallocate(std.ne* self, std.lu* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.nt* InitAllocator(std.nt* self)
    {
        return self;
    }
    
    internal static unsafe std.nw* InitAllocator(std.nw* self)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.of* self, std.nj* _Ptr, ulong count)
    {
        delete(_Ptr);
    }
    
    /// <summary>
    /// Same 8-byte slot arithmetic as the std.mq overload.
    /// </summary>
    internal static unsafe std.lv* At(std.mu* self, ulong _Pos)
    {
        return (std.lv*)((long)(((_Pos) * 8)) + (*(((long*)(self)))));
    }
    
    internal static unsafe void Deallocate(std.nm* self, std.lv* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.oa* InitAllocator(std.oa* self)
    {
        return self;
    }
    
    internal static unsafe std.lq* InitIterator(std.lq* self, std.nb* _Pnode, std.nd* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.lr* InitIterator(std.lr* self, std.nj* _Pnode, std.nl* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.lu* InitIterator(std.lu* self, std.nb* _Pnode, std.nd* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.lv* InitIterator(std.lv* self, std.nj* _Pnode, std.nl* _Plist)
    {
        *(((long*)(self))) = (long)(_Pnode);
        return self;
    }
    
    internal static unsafe std.nr* InitIterator(std.nr* self, std.lu* _Parg, std._Container_base0* _Pvector)
    {
        *(((long*)(self))) = (long)(_Parg);
        return self;
    }
    
    internal static unsafe std.ny* InitIterator(std.ny* self, std.lv* _Parg, std._Container_base0* _Pvector)
    {
        *(((long*)(self))) = (long)(_Parg);
        return self;
    }
    
    /// <summary>
    /// cyc is called with two null pointers, so the new head node gets no neighbours passed in.
    /// </summary>
    internal static unsafe std.nb* BuyHeadNode(std.nc* self)
    {
        return cyc(self, null, null);
    }
    
    internal static unsafe std.od* InitAllocator(std.od* self)
    {
        return self;
    }
    
    internal static unsafe ulong MaxSize(std.mq* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe void OrphanRange(std.mq* self, std.lu* first, std.lu* last)
    {
    }
    
    internal static unsafe std.ne* InitAllocator(std.ne* self)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.oh* self, std.lu* _Ptr, ulong count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.lu* Allocate(std.nt* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lu*)(memory);
    }
    
    /// <summary>
    /// Head node for the other list type, built by cyh with two null pointers.
    /// </summary>
    internal static unsafe std.nj* BuyHeadNode(std.nk* self)
    {
        return cyh(self, null, null);
    }
    
    internal static unsafe std.of* InitAllocator(std.of* self)
    {
        return self;
    }
    
    internal static unsafe ulong MaxSize(std.mu* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe void OrphanRange(std.mu* self, std.lv* first, std.lv* last)
    {
    }
    
    internal static unsafe std.nm* InitAllocator(std.nm* self)
    {
        return self;
    }
    
    internal static unsafe void Deallocate(std.oi* self, std.lv* _Ptr, ulong count)
    {
        delete(_Ptr);
    }
    
    internal static unsafe std.lv* Allocate(std.oa* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lv*)(memory);
    }
    
    internal static unsafe std.ls* InitIterator(std.ls* self, std.lu* _Parg, std._Container_base0* _Pvector)
    {
        *(((long*)(self))) = (long)(_Parg);
        return self;
    }
    
    internal static unsafe std.lt* InitIterator(std.lt* self, std.lv* _Parg, std._Container_base0* _Pvector)
    {
        *(((long*)(self))) = (long)(_Parg);
        return self;
    }
    
    internal static unsafe std.lu* Allocate(std.ne* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lu*)(memory);
    }
    
    internal static unsafe std.oh* InitAllocator(std.oh* self)
    {
        return self;
    }
    
    internal static unsafe ulong MaxSize(std.nt* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe std.lv* Allocate(std.nm* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lv*)(memory);
    }
    
    internal static unsafe std.oi* InitAllocator(std.oi* self)
    {
        return self;
    }
    
    internal static unsafe ulong MaxSize(std.oa* self)
    {
        return 2305843009213693951UL;
    }
    
    /// <summary>
    /// Moves the iterator by _Off slots of 8 bytes. A negative _Off moves it back, so -2 subtracts
    /// 16.
    /// </summary>
    internal static unsafe std.nr* Advance(std.nr* self, long _Off)
    {
        *(((long*)(self))) += (_Off) * 8;
        return self;
    }
    
    internal static unsafe std.ny* Advance(std.ny* self, long _Off)
    {
        *(((long*)(self))) += (_Off) * 8;
        return self;
    }
    
    /// <summary>
    /// List nodes of this type are 48 bytes. 384307168202282325 is the largest count where _Count *
    /// 48 stays below 2^64 (2^64 / 48 is about 384307168202282325.3).
    /// </summary>
    internal static unsafe std.nb* Allocate(std.np* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (384307168202282325UL < _Count || (memory = @new((_Count) * 48)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.nb*)(memory);
    }
    
    internal static unsafe std.lu* Allocate(std.oh* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lu*)(memory);
    }
    
    internal static unsafe ulong TraitsMaxSize(std.ne* _Al)
    {
        return 2305843009213693951UL;
    }
    
    /// <summary>
    /// Nodes of this type are 96 bytes. 192153584101141162 is the largest count where _Count * 96
    /// stays below 2^64 (2^64 / 96 is about 192153584101141162.7).
    /// </summary>
    internal static unsafe std.nj* Allocate(std.nw* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (192153584101141162UL < _Count || (memory = @new((_Count) * 96)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.nj*)(memory);
    }
    
    internal static unsafe std.lv* Allocate(std.oi* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lv*)(memory);
    }
    
    internal static unsafe ulong TraitsMaxSize(std.nm* _Al)
    {
        return 2305843009213693951UL;
    }
    
    /// <summary>
    /// Same 8-byte step as the other Advance overloads: _Off of 3 adds 24 bytes.
    /// </summary>
    internal static unsafe std.ls* Advance(std.ls* self, long _Off)
    {
        *(((long*)(self))) += (_Off) * 8;
        return self;
    }
    
    internal static unsafe std.lt* Advance(std.lt* self, long _Off)
    {
        *(((long*)(self))) += (_Off) * 8;
        return self;
    }
    
    /// <summary>
    /// Same 48-byte node allocation as the std.np overload, reached through the std.od allocator.
    /// </summary>
    internal static unsafe std.nb* Allocate(std.od* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (384307168202282325UL < _Count || (memory = @new((_Count) * 48)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.nb*)(memory);
    }
    
    /// <summary>
    /// Same 96-byte node allocation as the std.nw overload.
    /// </summary>
    internal static unsafe std.nj* Allocate(std.of* self, ulong _Count)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (192153584101141162UL < _Count || (memory = @new((_Count) * 96)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.nj*)(memory);
    }
    
    internal static unsafe std.av* ForwardArg(std.av* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.ne* InitAllocator(std.ne* self, std.mo* _Right)
    {
        return self;
    }
    
    /// <summary>
    /// The key is the first member of the stored pair, at offset 0, so the value address doubles as
    /// the key address.
    /// </summary>
    internal static unsafe VELRENIAFileEngine.EImagePlaneProperty* KeyOf(std.mj* _Val)
    {
        return (VELRENIAFileEngine.EImagePlaneProperty*)(_Val);
    }
    
    internal static unsafe std.nm* InitAllocator(std.nm* self, std.ms* _Right)
    {
        return self;
    }
    
    /// <summary>
    /// The string key also sits at offset 0 of its pair.
    /// </summary>
    internal static unsafe std.av* KeyOf(std.mk* _Val)
    {
        return (std.av*)(_Val);
    }
    
    internal static unsafe std.mj* AddressOf(std.mj* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.mk* AddressOf(std.mk* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.nb** AddressOf(std.nb** _Val)
    {
        return _Val;
    }
    
    internal static unsafe void Destroy(std.np* self, std.nb** _Ptr)
    {
    }
    
    internal static unsafe std.nj** AddressOf(std.nj** _Val)
    {
        return _Val;
    }
    
    internal static unsafe void Destroy(std.nw* self, std.nj** _Ptr)
    {
    }
    
    /// <summary>
    /// Pairs of this type need teardown, so der is run on them.
    /// </summary>
    internal static unsafe void Destroy(std.nw* self, std.mk* _Ptr)
    {
        der(_Ptr);
    }
    
    /// <summary>
    /// Hashes by XOR of the key, widened to ulong, with a fixed constant. XOR with a fixed value is
    /// one-to-one, so distinct keys never collide, and key 0 hashes to the constant itself. A
    /// negative key is sign-extended when widened, which sets the high 32 bits.
    /// </summary>
    internal static unsafe ulong HashKey(VELRENIAFileEngine.EImagePlaneProperty* _Keyval)
    {
        return (ulong)(((*(((int*)(_Keyval)))))) ^ 3735928559UL;
    }
    
    internal static unsafe void DestroyRange(std.lu* _First, std.lu* _Last, std.nt* _Al)
    {
    }
    
    internal static unsafe void DestroyRange(std.lv* _First, std.lv* _Last, std.oa* _Al)
    {
    }
    
    internal static unsafe std.lu* Move(std.lu* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.lu* AddressOf(std.lu* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.lv* Move(std.lv* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.lv* AddressOf(std.lv* _Val)
    {
        return _Val;
    }
    
    /// <summary>
    /// dci fills _Count slots from _First with copies of *_Pval; the null argument and the tag only
    /// select its overload.
    /// </summary>
    internal static unsafe void UninitializedFill(std.lu* _First, ulong _Count, std.lu* _Pval, std.nt* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        dci(_First, _Count, _Pval, _Al, null, category);
    }
    
    /// <summary>
    /// dck performs the same fill for std.lv slots.
    /// </summary>
    internal static unsafe void UninitializedFill(std.lv* _First, ulong _Count, std.lv* _Pval, std.oa* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        dck(_First, _Count, _Pval, _Al, null, category);
    }
    
    /// <summary>
    /// Stores one node pointer by copying 8 bytes from value to _Ptr when _Ptr is not null. A
    /// failure leads only to the empty placement delete.
    /// </summary>
    internal static unsafe void Construct(std.np* self, std.nb** _Ptr, std.nb** value)
    {
        std.nb** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void Construct(std.nw* self, std.nj** _Ptr, std.nj** value)
    {
        std.nj** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }

    /// <summary>
    /// typeTag only selects the overload. The body uses 8-byte slots, with the count checked
    /// against 2^64 / 8 - 1 before multiplying.
    /// </summary>
    internal static unsafe std.lu* AllocateRaw(ulong _Count, std.lu* typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lu*)(memory);
    }
    
    /// <summary>
    /// tag is ignored, and the limit equals MaxSize for std.ne.
    /// </summary>
    internal static unsafe ulong MaxSizeFor(int tag, std.ne* _Al)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe std.lv* AllocateRaw(ulong _Count, std.lv* typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (2305843009213693951UL < _Count || (memory = @new((_Count) * 8)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.lv*)(memory);
    }
    
    internal static unsafe ulong MaxSizeFor(int tag, std.nm* _Al)
    {
        return 2305843009213693951UL;
    }
    
    /// <summary>
    /// 48-byte nodes, with the same limit as Allocate for std.np.
    /// </summary>
    internal static unsafe std.nb* AllocateRaw(ulong _Count, std.nb* typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (384307168202282325UL < _Count || (memory = @new((_Count) * 48)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.nb*)(memory);
    }

    /// <summary>
    /// 96-byte nodes, with the same limit as Allocate for std.nw.
    /// </summary>
    internal static unsafe std.nj* AllocateRaw(ulong _Count, std.nj* typeTag)
    {
        void* memory;
        memory = null;
        if (_Count != 0)
        {
            if (192153584101141162UL < _Count || (memory = @new((_Count) * 96)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (std.nj*)(memory);
    }
    
    internal static unsafe ulong MaxSize(std.ne* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe ulong MaxSize(std.nm* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe ulong TraitsMaxSize(std.oh* _Al)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe ulong TraitsMaxSize(std.oi* _Al)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe ulong MaxSize(std.oh* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe ulong MaxSize(std.oi* self)
    {
        return 2305843009213693951UL;
    }
    
    internal static unsafe VELRENIAFileEngine.EImagePlaneProperty* ForwardArg(VELRENIAFileEngine.EImagePlaneProperty* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe _variant_t* ForwardArg(_variant_t* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.ml* ForwardArg(std.ml* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe VELRENIAFileEngine.CCustomPropertyValue* ForwardArg(VELRENIAFileEngine.CCustomPropertyValue* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.mm* ForwardArg(std.mm* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.oh* InitAllocator(std.oh* self, std.mo* other)
    {
        return self;
    }
    
    internal static unsafe std.oi* InitAllocator(std.oi* self, std.ms* other)
    {
        return self;
    }
    
    internal static unsafe void TraitsDestroy(std.od* _Al, std.nb** _Ptr)
    {
    }
    
    internal static unsafe void TraitsDestroy(std.of* _Al, std.nj** _Ptr)
    {
    }
    
    /// <summary>
    /// Traits path for destroying a pair, which runs der on it as Destroy does.
    /// </summary>
    internal static unsafe void TraitsDestroy(std.of* _Al, std.mk* _Ptr)
    {
        der(_Ptr);
    }
    
    internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(std.lu* first, std.lu* last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }
    
    internal static unsafe void DestroyRange(std.lu* _First, std.lu* _Last, std.nt* _Al, std._Nonscalar_ptr_iterator_tag category)
    {
    }
    
    internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(std.lv* first, std.lv* last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }
    
    internal static unsafe void DestroyRange(std.lv* _First, std.lv* _Last, std.oa* _Al, std._Nonscalar_ptr_iterator_tag category)
    {
    }
    
    /// <summary>
    /// dfj copies [_First, _Last) into uninitialized slots at _Dest; its return value is passed
    /// back.
    /// </summary>
    internal static unsafe std.lu* UninitializedCopy(std.lu* _First, std.lu* _Last, std.lu* _Dest, std.nt* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        return dfj(_First, _Last, _Dest, _Al, null, category);
    }
    
    internal static unsafe std.lu* MoveSource(std.lu* _Src)
    {
        return _Src;
    }
    
    /// <summary>
    /// dfk does the same copy for std.lv slots.
    /// </summary>
    internal static unsafe std.lv* UninitializedCopy(std.lv* _First, std.lv* _Last, std.lv* _Dest, std.oa* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        return dfk(_First, _Last, _Dest, _Al, null, category);
    }
    
    internal static unsafe std.lv* MoveSource(std.lv* _Src)
    {
        return _Src;
    }
    
    internal static unsafe std.lu* ValueTypeOf(std.lu* iterator)
    {
        return null;
    }
    
    internal static unsafe std.lv* ValueTypeOf(std.lv* iterator)
    {
        return null;
    }
    
    internal static unsafe std.nb** ForwardArg(std.nb** _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe void TraitsConstruct(std.od* _Al, std.nb** _Ptr, std.nb** value)
    {
        std.nb** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe std.nj** ForwardArg(std.nj** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void TraitsConstruct(std.of* _Al, std.nj** _Ptr, std.nj** value)
    {
        std.nj** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    /// <summary>
    /// A default iterator holds address 0 and points at no node.
    /// </summary>
    internal static unsafe std.lu* InitIterator(std.lu* self)
    {
        *(((long*)(self))) = 0;
        return self;
    }
    
    internal static unsafe std.lv* InitIterator(std.lv* self)
    {
        *(((long*)(self))) = 0;
        return self;
    }
    
    internal static unsafe std.lq* InitIterator(std.lq* self)
    {
        *(((long*)(self))) = 0;
        return self;
    }
    
    /// <summary>
    /// Gives the raw node address the iterator holds, which is null for a default iterator.
    /// </summary>
    internal static unsafe std.nb* NodePtr(std.lq* self)
    {
        return (std.nb*)(*(((long*)(self))));
    }
    
    internal static unsafe std.lr* InitIterator(std.lr* self)
    {
        *(((long*)(self))) = 0;
        return self;
    }
    
    internal static unsafe std.nj* NodePtr(std.lr* self)
    {
        return (std.nj*)(*(((long*)(self))));
    }
    
    internal static unsafe std.mj* ForwardArg(std.mj* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.mk* ForwardArg(std.mk* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe void Destroy(std.od* self, std.nb** _Ptr)
    {
    }
    
    internal static unsafe void Destroy(std.of* self, std.nj** _Ptr)
    {
    }
    
    /// <summary>
    /// Same der teardown of a pair, reached through the std.of allocator.
    /// </summary>
    internal static unsafe void Destroy(std.of* self, std.mk* _Ptr)
    {
        der(_Ptr);
    }
    
    internal static unsafe void Destroy(std.nt* self, std.lu* _Ptr)
    {
    }
    
    internal static unsafe void Destroy(std.oa* self, std.lv* _Ptr)
    {
    }
    
    /// <summary>
    /// Moving goes through the same dfj call as copying.
    /// </summary>
    internal static unsafe std.lu* UninitializedMove(std.lu* _First, std.lu* _Last, std.lu* _Dest, std.nt* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        return dfj(_First, _Last, _Dest, _Al, null, category);
    }

    internal static unsafe std.lu** StorePointer(std.lu** _Dest, std.lu* _Src)
    {
        *(((long*)(_Dest))) = (long)(_Src);
        return _Dest;
    }

    internal static unsafe std.lv* UninitializedMove(std.lv* _First, std.lv* _Last, std.lv* _Dest, std.oa* _Al)
    {
        std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
        return dfk(_First, _Last, _Dest, _Al, null, category);
    }
    
    internal static unsafe std.lv** StorePointer(std.lv** _Dest, std.lv* _Src)
    {
        *(((long*)(_Dest))) = (long)(_Src);
        return _Dest;
    }
    
    /// <summary>
    /// Copies the 8-byte node pointer from value into _Ptr unless _Ptr is null.
    /// </summary>
    internal static unsafe void Construct(std.od* self, std.nb** _Ptr, std.nb** value)
    {
        std.nb** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }

    internal static unsafe void Construct(std.of* self, std.nj** _Ptr, std.nj** value)
    {
        std.nj** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(((long*)(_Ptr))) = *(((long*)(value)));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    /// <summary>
    /// Runs der on the entry, then frees its memory only when bit 0 of flags is set, and returns
    /// self.
    /// </summary>
    internal static unsafe void* DeleteEntry(std.mk* self, uint flags)
    {
        der(self);
        if ((flags & 1) != 0)
        {
            delete(self);
        }
        return self;
    }
    
    /// <summary>
    /// Matches the 48-byte node limit used by Allocate for std.np, so list size and node allocation
    /// share one bound.
    /// </summary>
    internal static unsafe ulong MaxSize(std.mp* self)
    {
        return 384307168202282325UL;
    }
    
    /// <summary>
    /// Matches the 96-byte node limit used by Allocate for std.nw.
    /// </summary>
    internal static unsafe ulong MaxSize(std.mt* self)
    {
        return 192153584101141162UL;
    }
    
    internal static unsafe ulong MaxSize(std.np* self)
    {
        return 384307168202282325UL;
    }
    
    internal static unsafe ulong MaxSize(std.nw* self)
    {
        return 192153584101141162UL;
    }
    
    internal static unsafe ulong TraitsMaxSize(std.od* _Al)
    {
        return 384307168202282325UL;
    }
    
    internal static unsafe ulong TraitsMaxSize(std.of* _Al)
    {
        return 192153584101141162UL;
    }
    
    internal static unsafe ulong MaxSize(std.od* self)
    {
        return 384307168202282325UL;
    }
    
    internal static unsafe ulong MaxSize(std.of* self)
    {
        return 192153584101141162UL;
    }
    
    internal static unsafe std.mg* ForwardArg(std.mg* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe bool* ForwardArg(bool* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.mi* ForwardArg(std.mi* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe void TraitsDestroy(std.ne* _Al, std.lu* _Ptr)
    {
    }
    
    internal static unsafe void TraitsDestroy(std.nm* _Al, std.lv* _Ptr)
    {
    }
    
    internal static unsafe std.lu* ForwardArg(std.lu* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.lv* ForwardArg(std.lv* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Builds the pair at _Ptr from value through dgr; a null _Ptr skips construction. If dgr
    /// throws, only the empty placement delete runs and the exception keeps propagating.
    /// </summary>
    internal static unsafe void Construct(std.np* self, std.mj* _Ptr, std.ml* value)
    {
        std.mj* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                dgr(_Ptr, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    /// <summary>
    /// Builds the string-keyed pair at _Ptr through dgs, with the same null skip and failure path.
    /// </summary>
    internal static unsafe void Construct(std.nw* self, std.mk* _Ptr, std.mm* value)
    {
        std.mk* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                dgs(_Ptr, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void DestroyFor(int tag, std.ne* _Al, std.lu* _Ptr)
    {
    }
    
    internal static unsafe void DestroyFor(int tag, std.nm* _Al, std.lv* _Ptr)
    {
    }
    
    /// <summary>
    /// Traits path for building a pair through dgr. The behaviour matches Construct for std.np.
    /// </summary>
    internal static unsafe void TraitsConstruct(std.od* _Al, std.mj* _Ptr, std.ml* value)
    {
        std.mj* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                dgr(_Ptr, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }

    /// <summary>
    /// Traits path for building a string-keyed pair through dgs.
    /// </summary>
    internal static unsafe void TraitsConstruct(std.of* _Al, std.mk* _Ptr, std.mm* value)
    {
        std.mk* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                dgs(_Ptr, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void Destroy(std.ne* self, std.lu* _Ptr)
    {
    }
    
    internal static unsafe void Destroy(std.nm* self, std.lv* _Ptr)
    {
    }
    
    internal static unsafe std.lu* MoveArg(std.lu* _Arg)
    {
        return _Arg;
    }
    
    internal static unsafe std.lv* MoveArg(std.lv* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Builds a pair through dgr for the std.od allocator, skipping a null target.
    /// </summary>
    internal static unsafe void Construct(std.od* self, std.mj* _Ptr, std.ml* value)
    {
        std.mj* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                dgr(_Ptr, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    /// <summary>
    /// Builds a string-keyed pair through dgs for the std.of allocator.
    /// </summary>
    internal static unsafe void Construct(std.of* self, std.mk* _Ptr, std.mm* value)
    {
        std.mk* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                dgs(_Ptr, value);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }
    
    internal static unsafe void TraitsDestroy(std.oh* _Al, std.lu* _Ptr)
    {
    }
    
    internal static unsafe void TraitsDestroy(std.oi* _Al, std.lv* _Ptr)
    {
    }
    
    internal static unsafe void Destroy(std.oh* self, std.lu* _Ptr)
    {
    }
    
    internal static unsafe void Destroy(std.oi* self, std.lv* _Ptr)
    {
    }
    
    internal static unsafe VELRENIAFileEngine.EImagePlaneProperty* MoveArg(VELRENIAFileEngine.EImagePlaneProperty* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// __native_dllmain_reason equals uint.MaxValue whenever no DllMain call is in progress, so any
    /// other value means one is.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInDllMain()
    {
        return __native_dllmain_reason != uint.MaxValue;
    }

    /// <summary>
    /// Reason 1 is process attach.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInProcessAttach()
    {
        return __native_dllmain_reason == 1u;
    }

    /// <summary>
    /// Reason 0 is process detach.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInProcessDetach()
    {
        return __native_dllmain_reason == 0u;
    }

    /// <summary>
    /// True outside DllMain, and inside it for any reason other than attach (1) or detach (0).
    /// Reason 2, for example, returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Keeps both the exception that stopped the load and the one that came up while cleaning after
    /// it.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }
    
    internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }
    
    /// <summary>
    /// Adds handler to the module uninitializer's event list; InitializeUninitializer uses it to
    /// hook DomainUnload.
    /// </summary>
    internal static void RegisterModuleUninitializer(System.EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns 0 for every cookie. The GC.KeepAlive call has no effect on the result.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe int DefaultDomainCallback(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// Native setup is needed when dhn() holds and bqn is still false, or when dho() holds, bqq is
    /// false and the native startup state is still at its default. ExitNativeCallback clears bqn
    /// and bqq, which can make this true again.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsNativeInitRequired()
    {
        return (dhn() && !bqn) || (dho() && !bqq && __native_startup_state == default(__enative_startup_state));
    }
    
    /// <summary>
    /// Reports the bqp flag.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsProcessInitialized()
    {
        return bqp;
    }
    
    /// <summary>
    /// This and the Reset methods below each put one static back to 0, false or the default
    /// progress state.
    /// </summary>
    internal static void ResetInitialized()
    {
        Initialized = 0;
    }
    
    internal static void ResetUninitialized()
    {
        Uninitialized = 0;
    }
    
    internal static void ResetIsDefaultDomain()
    {
        IsDefaultDomain = false;
    }
    
    internal static void ResetInitializedVtables()
    {
        InitializedVtables = default(b.Progress.State);
    }
    
    internal static void ResetInitializedPerProcess()
    {
        InitializedPerProcess = default(b.Progress.State);
    }
    
    internal static void ResetInitializedPerAppDomain()
    {
        InitializedPerAppDomain = default(b.Progress.State);
    }
    
    internal static void ResetInitializedNative()
    {
        InitializedNative = default(b.Progress.State);
    }

    /// <summary>
    /// Stores the step's failure text in the GC root before calling dhr. Any later GetGCRoot on
    /// this root, such as the one in Initialize's catch blocks, then names this step.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* self)
    {
        SetGCRoot((pd*)(self), "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        dhr();
    }
    
    /// <summary>
    /// Sets this step's failure text, then registers DomainUnload so the domain's cleanup runs when
    /// the module is uninitialized.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void InitializeUninitializer(b.LanguageSupport* self)
    {
        SetGCRoot((pd*)(self), "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
    }
    
    /// <summary>
    /// Runs the app-domain exit callback; DomainUnload and CleanupOnError both call it.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    internal static void Cleanup()
    {
        _app_exit_callback();
    }
    
    /// <summary>
    /// Runs the exit callback and clears bqn. When bqz is set, it also calls _cexit, returns the
    /// native startup state to its default and clears bqz. bqq is cleared last. The result is 0 for
    /// every cookie.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe int ExitNativeCallback(void* cookie)
    {
        _exit_callback();
        bqn = false;
        if (bqz)
        {
            _cexit();
            __native_startup_state = default(__enative_startup_state);
            bqz = false;
        }
        bqq = false;
        return 0;
    }

    /// <summary>
    /// Cleanup runs at most once per domain, and only after Initialized is set.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Runtime.ConstrainedExecution.PrePrepareMethodAttribute()]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void DomainUnload(object source, System.EventArgs arguments)
    {
        // Exchange returns the old value, so the first unload event sees 0 and proceeds, and later
        // ones see 1 and skip.
        if (Initialized != 0 && System.Threading.Interlocked.Exchange(ref Uninitialized, 1) == 0)
        {
            // The shared counter bqr is decremented atomically; the domain that brings it to 0
            // also runs dii after its own cleanup.
            bool lastDomain = System.Threading.Interlocked.Decrement(ref bqr) == 0;
            Cleanup();
            if (lastDomain)
            {
                dii();
            }
        }
    }

    /// <summary>
    /// Undoes the count taken in Initialize and runs cleanup after a failed load. If cleanup itself
    /// throws, a nested module-load exception carrying both exceptions replaces it.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void CleanupOnError(b.LanguageSupport* self, System.Exception innerException)
    {
        try
        {
            // Same decrement as DomainUnload: only the domain that brings bqr to 0 runs dii.
            bool lastDomain = System.Threading.Interlocked.Decrement(ref bqr) == 0;
            Cleanup();
            if (lastDomain)
            {
                dii();
            }
        }
        catch (System.Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// The GCHandle is created here, so every later SetGCRoot, GetGCRoot or FreeGCRoot on self
    /// needs this call first.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe b.LanguageSupport* InitLanguageSupport(b.LanguageSupport* self)
    {
        CreateGCRoot((pd*)(self));
        return self;
    }
    
    /// <summary>
    /// Frees the handle created by InitLanguageSupport. After this, any Get or Set on self fails,
    /// because the stored handle is 0.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void DestroyLanguageSupport(b.LanguageSupport* self)
    {
        FreeGCRoot((pd*)(self));
    }

    /// <summary>
    /// Loads the module in one guarded step. If anything throws, the count is rolled back when it
    /// was taken and a ModuleLoadException is thrown with the message currently held by the GC
    /// root.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void Initialize(b.LanguageSupport* self)
    {
        bool counted = false;
        // Prepares the constrained regions ahead of time so their finally blocks can run without
        // being stopped partway.
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Generic failure text, used unless a later step replaces it with its own message.
            SetGCRoot((pd*)(self), "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The try block is left empty so the increment runs in the finally block, which a
            // thread abort cannot interrupt. The count and the counted flag are therefore set
            // together or not at all.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref bqr);
                counted = true;
            }
            // dif runs only after the count is taken, so any failure in it reaches the catch with
            // counted true.
            dif(self);
        }
        catch (System.Exception exception)
        {
            // Cleanup runs only if the increment happened, so a failure before it never lowers the
            // shared count.
            if (counted)
            {
                CleanupOnError(self, exception);
            }
            // The message comes from the GC root, so it is the text stored by the last SetGCRoot
            // call before the failure.
            ThrowModuleLoadException(GetGCRoot((pd*)(self)), exception);
        }
        catch
        {
            if (counted)
            {
                CleanupOnError(self, null);
            }
            ThrowModuleLoadException(GetGCRoot((pd*)(self)), null);
        }
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores its IntPtr in the first 8 bytes of
    /// self. SetGCRoot later fills in the target.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe pd* CreateGCRoot(pd* self)
    {
        System.IntPtr handle = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null));
        *(((long*)(self))) = (long)(handle.ToPointer());
        return self;
    }
    
    /// <summary>
    /// Frees the handle stored in self and then zeroes that slot. A second call fails, because a
    /// zero IntPtr cannot be converted back into a GCHandle.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void FreeGCRoot(pd* self)
    {
        nint pointer = new System.IntPtr(*(((long*)(self))));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Free();
        *(((long*)(self))) = 0;
    }

    /// <summary>
    /// Replaces the handle's target with message. The handle keeps the string alive until the next
    /// set or until FreeGCRoot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe pd* SetGCRoot(pd* self, string message)
    {
        nint pointer = new System.IntPtr(*(((long*)(self))));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Target = message;
        return self;
    }
    
    /// <summary>
    /// Casts the target to string, which works because SetGCRoot only ever stores strings. It
    /// yields null until a message has been set.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe string GetGCRoot(pd* self)
    {
        nint pointer = new System.IntPtr(*(((long*)(self))));
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)(pointer);
        return (string)(handle.Target);
    }

    /// <summary>
    /// Returns the handle wrapped as a boxed GCHandle, or null while LockHandle is null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe System.ValueType GetLockHandle()
    {
        if (LockHandle != null)
        {
            nint pointer = new System.IntPtr(LockHandle);
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer);
        }
        return null;
    }
    
    /// <summary>
    /// Clears LockHandle first and then passes the new object to div.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void SetLockObject(object value)
    {
        LockHandle = null;
        div(value);
    }
    
    /// <summary>
    /// The lock counts as set up when diw returns a non-null object; EnterLock and ExitLock use
    /// that same object.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return diw() != null;
    }
    
    /// <summary>
    /// On first use it creates a fresh lock object and restarts the count at 0, so the first call
    /// leaves LockRefCount at 1 and each further call adds 1.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static void AddLockRef()
    {
        if (!IsLockInitialized())
        {
            SetLockObject(new object());
            LockRefCount = 0;
        }
        LockRefCount = LockRefCount + 1;
    }
    
    /// <summary>
    /// When the count returns to 0, dix is called. InitLock and CloseLock calls must therefore be
    /// balanced.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static void ReleaseLockRef()
    {
        LockRefCount = LockRefCount - 1;
        if (LockRefCount == 0)
        {
            dix();
        }
    }
    
    /// <summary>
    /// Monitor.Enter on the object from diw; each call needs a matching ExitLock on the same
    /// thread.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static void EnterLock()
    {
        System.Threading.Monitor.Enter(diw());
    }
    
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static void ExitLock()
    {
        System.Threading.Monitor.Exit(diw());
    }

    /// <summary>
    /// Enters only when the lock object exists; the return value tells the caller whether a
    /// matching exit is owed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool entered = false;
        if (IsLockInitialized())
        {
            EnterLock();
            entered = true;
        }
        return entered;
    }

    /// <summary>
    /// Exits only when the lock object exists and reports whether it did.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool exited = false;
        if (IsLockInitialized())
        {
            ExitLock();
            exited = true;
        }
        return exited;
    }

    /// <summary>
    /// Takes a reference, creating the lock object if needed, and reports whether the lock object
    /// now exists.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitLock()
    {
        AddLockRef();
        return IsLockInitialized();
    }
    
    /// <summary>
    /// Drops one reference; the last release leads to dix.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static void CloseLock()
    {
        ReleaseLockRef();
    }
    
    /// <summary>
    /// Returns 1 only when InitLock reports a working lock. It then allocates 256 bytes of
    /// unmanaged memory, stores its encoded address as both list start and end, and sets the
    /// capacity to 32 eight-byte entries. Otherwise it returns 0 and allocates nothing.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe int _initatexit_m()
    {
        bool expected = true;
        int result = 0;
        if (InitLock() == expected)
        {
            System.IntPtr memory = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            // The pointer is kept encoded, so readers must run DecodePointer on it before use.
            // Start equal to end marks the list as empty.
            bsy = (delegate* managed<void>*)(EncodePointer(memory.ToPointer()));
            bsz = bsy;
            bsx = 32;
            result = 1;
        }
        return result;
    }
    
    /// <summary>
    /// Same setup as _initatexit_m, but for the app-domain exit list. It returns 1 even when
    /// InitLock fails, in which case nothing is allocated and the fields keep their previous
    /// values.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe int _initatexit_app_domain()
    {
        bool expected = true;
        if (InitLock() == expected)
        {
            System.IntPtr memory = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate* managed<void>*)(EncodePointer(memory.ToPointer()));
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }
        return 1;
    }
    
    /// <summary>
    /// The module handle comes from the module that defines b.ThisModule.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static System.ModuleHandle GetModuleHandle()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }
    
    /// <summary>
    /// Treats the incoming function pointer value as a metadata token, resolves it to a method in
    /// this module and returns that method's entry point.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe delegate* managed<void*> GetFunctionPointer(delegate* managed<void*> methodToken)
    {
        System.IntPtr pointer;
        System.RuntimeMethodHandle handle;
        System.ModuleHandle module = GetModuleHandle();
        // Only the low 32 bits are used as the token, since the value is narrowed to int before
        // resolving.
        handle = module.ResolveMethodHandle((int)(nint)methodToken);
        pointer = handle.GetFunctionPointer();
        return (delegate* managed<void*>)(pointer.ToPointer());
    }
}
