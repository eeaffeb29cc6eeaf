/*
 * Connects native device and VInput drivers to the managed application, and holds the mixed-mode
 * runtime plumbing the module needs to load and unload. Each driver callback is a static function
 * that takes a pointer to its callback object. The device set answers license checks, raises
 * application events, writes log output and serves configuration values. The VInput set mostly
 * returns fixed defaults. Profile reads and writes go to helpers keyed by a root name, and INI
 * paths are built from a folder that the matching Set...ConfigurationFolder call must store first.
 * The rest tracks startup and AppDomain teardown: a shared reference count decides which unload
 * runs the final cleanup, a GC handle holds the message reported if loading fails, and a
 * reference-counted lock object must exist before the at-exit tables are allocated.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using DriversLib;
using BelleRo.DeviceWrapper;
using BelleRo.Globals;
using BelleRo.Licensing;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

internal partial class Module1
{
    /// <summary>
    /// Progress marker for vtable setup. FixedAddressValueType keeps this static at one fixed
    /// address, and ResetInitializedVtables sets it back to NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State InitializedVtables;

    /// <summary>
    /// Set to false by ResetIsDefaultDomain.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool IsDefaultDomain;

    /// <summary>
    /// Progress marker for native initialization. ResetInitializedNative sets it back to
    /// NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State InitializedNative;

    /// <summary>
    /// Progress marker for per-process initialization. ResetInitializedPerProcess sets it back to
    /// NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State InitializedPerProcess;

    /// <summary>
    /// DomainUnload swaps this to 1 with Interlocked.Exchange and runs teardown only when the old
    /// value was 0. Teardown therefore runs at most once until ResetUninitialized clears it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int Uninitialized;

    /// <summary>
    /// While this is 0, DomainUnload does nothing. ResetInitialized clears it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int Initialized;

    /// <summary>
    /// Progress marker for per-AppDomain initialization. ResetInitializedPerAppDomain sets it back
    /// to NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State InitializedPerAppDomain;

    /// <summary>
    /// Capacity of the app-domain exit table. _initatexit_app_domain sets it to 32 entries.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the app-domain exit table. It is stored in EncodePointer form, so it must go
    /// through DecodePointer before it is dereferenced.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// End marker of the app-domain exit table. After _initatexit_app_domain it equals the start
    /// pointer, which means the table holds no entries yet.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Counts InitializeLock calls not yet matched by TerminateLock. It is reset to 0 each time
    /// AddLockReference creates a new lock object.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockRefCount;

    /// <summary>
    /// Raw value of a GCHandle. GetLockHandle turns it back into a handle, and SetLockObject clears
    /// it before handing the new object to aqc.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* lockHandle;

    /// <summary>
    /// Kernel32 inverse of EncodePointer. Encoded table pointers are only usable after passing
    /// through here.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* DecodePointer(void* Ptr);

    /// <summary>
    /// Kernel32 pointer encoding. Both exit-table initializers store their freshly allocated table
    /// through this, so the raw address is not kept in the static.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    public static extern unsafe void* EncodePointer(void* Ptr);

    /// <summary>
    /// ANSI INI write. The Win32 function returns nonzero on success and zero on failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WritePrivateProfileStringA(sbyte* appName, sbyte* keyName, sbyte* value, sbyte* fileName);

    /// <summary>
    /// ANSI INI read. It copies the value, or defaultValue when the key is absent, into
    /// returnedString, using at most size characters including the terminator. It returns the
    /// number of characters copied, not counting the terminator.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetPrivateProfileStringA(sbyte* appName, sbyte* keyName, sbyte* defaultValue, sbyte* returnedString, uint size, sbyte* fileName);

    /// <summary>
    /// ANSI INI integer read. It returns defaultValue when the key is missing.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetPrivateProfileIntA(sbyte* appName, sbyte* keyName, int defaultValue, sbyte* fileName);

    /// <summary>
    /// C runtime conversion. It parses a leading number from text and yields 0.0 when no number can
    /// be read.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double atof(sbyte* text);

    /// <summary>
    /// Length of an ANSI string in bytes, not counting the terminator.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int lstrlenA(sbyte* text);

    /// <summary>
    /// Copies at most maxLength-1 characters and always writes a terminator when maxLength is
    /// positive. Copying "Stage.ini" with maxLength 5 gives "Stag". Both INI path builders and
    /// GetDeviceConfigurationFolder rely on this truncation.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* lstrcpynA(sbyte* destination, sbyte* source, int maxLength);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* __RTDynamicCast(void* pointer, int vfDelta, void* sourceType, void* targetType, int isReference);

    /// <summary>
    /// COM variant conversion. It writes the converted value into destination and returns an
    /// HRESULT.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int VariantChangeType(tagVARIANT* destination, tagVARIANT* source, ushort flags, ushort variantType);

    /// <summary>
    /// COM rule: an array still locked by SafeArrayAccessData cannot be destroyed, so
    /// SafeArrayUnaccessData has to come first.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SafeArrayDestroy(tagSAFEARRAY* array);

    /// <summary>
    /// Releases the lock taken by SafeArrayAccessData. Every successful access call needs exactly
    /// one of these.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SafeArrayUnaccessData(tagSAFEARRAY* array);

    /// <summary>
    /// Puts a VARIANT into the empty state. A VARIANT is expected to be in that state before it is
    /// used as a conversion destination.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void VariantInit(tagVARIANT* variant);

    /// <summary>
    /// Locks the array and returns a pointer to its elements through data. The pointer is only
    /// valid until the matching SafeArrayUnaccessData.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SafeArrayAccessData(tagSAFEARRAY* array, void** data);

    /// <summary>
    /// Creates a COM array with the given element type and per-dimension bounds. It returns null
    /// when creation fails.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe tagSAFEARRAY* SafeArrayCreate(ushort variantType, uint dimensions, tagSAFEARRAYBOUND* bounds);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.locale.id* aqq(std.locale.id* self, ulong value);

    /// <summary>
    /// Allocation used by the three Allocate methods below. They treat a null result as failure,
    /// call aqw, and then return null.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(ulong size);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double _hypot(double x, double y);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* storage, int rethrow);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildObject);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void aqr(void* pointer);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* destination, void* source, ulong count);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy(void* destination, void* source);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void aqs(sbyte* message);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void aqt(sbyte* message);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.exception* aqu(std.exception* self, std.exception* other);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void aqv(std.exception* self);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void aqw();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* aqx(int errorCode);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* aqy(int errorCode);

    /// <summary>
    /// Loads a string resource into buffer, holding at most bufferMax wide characters. It returns
    /// the number of characters copied.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int LoadStringW(HINSTANCE__* instance, uint id, char* buffer, int bufferMax);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HINSTANCE__* LoadLibraryExW(char* fileName, void* file, uint flags);

    /// <summary>
    /// Version-info reads follow a fixed order: GetFileVersionInfoSizeW gives the block size, a
    /// buffer of that size is filled here, and VerQueryValueW then reads fields out of that same
    /// block.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetFileVersionInfoW(char* fileName, uint handle, uint length, void* data);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetFileVersionInfoSizeW(char* fileName, uint* handle);

    /// <summary>
    /// Returns a pointer into the block passed in, not a copy. The result is only valid while that
    /// block is alive.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int VerQueryValueW(void* block, char* subBlock, void** buffer, uint* length);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* aqz(ulong size);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int errorNumber);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// Suspends the calling thread for the given number of milliseconds.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint milliseconds);

    /// <summary>
    /// Runs the C runtime's exit-time cleanup without ending the process. UninitializeDefaultDomain
    /// calls it only when aco is set.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    /// <summary>
    /// The device callback keeps no state of its own, so construction and destruction are empty.
    /// </summary>
    internal static unsafe void DeviceCallback_Construct(DeviceCallback* self)
    {
    }

    internal static unsafe void DeviceCallback_Destruct(DeviceCallback* self)
    {
    }

    /// <summary>
    /// Answers a driver's license query. The four built-in names SHELL, RUNTIME, STANDARDLIB and
    /// NULL are granted without asking licensing. StageX and StageY are both checked as the one
    /// feature Stage. Any other name goes to License.IsFeatureEnabled unchanged. The answer is
    /// returned as a one-byte bool and copied into the disposition, 1 when allowed and 0 otherwise.
    /// A LicensingException is reported and treated as a denial. Any other exception leaves the
    /// method and skips the result log.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_IsLicenseAllowed(DeviceCallback* self, sbyte* pszLicenseName, tagECallbackLicenseError* nErrorDisposition)
    {
        _CallbackHelper.s_log.Debug("** Entering IsLicenseAllowed");
        *(int*)nErrorDisposition = 0;
        // The disposition was already zeroed, so every path that does not reach the success branch
        // below leaves it at 0.
        bool allowed = false;
        string licenseName = new string(pszLicenseName);
        // Built before the Stage aliasing, so the log shows the name the driver sent. A query for
        // StageX logs as "Device::StageX" even though Stage is the feature checked.
        string deviceName = string.Format("Device::{0}", licenseName);
        try
        {
            // Exact, case-sensitive matches only. "shell" is not treated as SHELL and is checked
            // with licensing instead.
            if (licenseName == "SHELL" || licenseName == "RUNTIME" || licenseName == "STANDARDLIB" || licenseName == "NULL")
            {
                allowed = true;
            }
            else
            {
                // Both stage axes share one license. Enabling Stage therefore grants StageX and
                // StageY together.
                if (licenseName == "StageX" || licenseName == "StageY")
                {
                    licenseName = "Stage";
                }
                allowed = BelleRo.Licensing.License.IsFeatureEnabled(licenseName);
            }
            // The disposition is raised to 1 only inside the try block after a positive answer. A
            // licensing failure leaves it at 0.
            if (allowed)
            {
                *(int*)nErrorDisposition = 1;
            }
        }
        catch (LicensingException ex)
        {
            // The failure is reported through ExceptionReporter and the driver gets a plain
            // denial. The exception is not passed on to the driver.
            ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
            allowed = false;
        }
        // Every decision that gets here is logged at Info level as, for example, "License Check -
        // Device::Stage: Allowed".
        string str = allowed ? "Allowed" : "Denied";
        _CallbackHelper.s_log.InfoFormat("License Check - {0}: {1}", deviceName, str);
        _CallbackHelper.s_log.Debug("** Exiting IsLicenseAllowed");
        return allowed;
    }

    /// <summary>
    /// Turns five native notification codes into ApplicationNotification events, each raised with
    /// argument 0. NotifyData is never read. Codes not listed are ignored without a log entry. The
    /// driver always gets 0 back, whether or not an event was raised.
    /// </summary>
    internal static unsafe int DeviceCallback_AppNotify(DeviceCallback* self, tagECallbackAppNotify eNotify, long NotifyData)
    {
        _CallbackHelper.s_log.Debug("** Entering AppNotify");
        switch (eNotify)
        {
            case tagECallbackAppNotify.PositionChanged:
                PeripheralEvents._RaiseApplicationNotificationEvent(ApplicationNotification.PositionChanged, 0);
                break;
            case tagECallbackAppNotify.ManualPositionChanged:
                PeripheralEvents._RaiseApplicationNotificationEvent(ApplicationNotification.ManualPositionChanged, 0);
                break;
            case tagECallbackAppNotify.ParameterChanged:
                PeripheralEvents._RaiseApplicationNotificationEvent(ApplicationNotification.ParameterChanged, 0);
                break;
            // The two asynchronous stage-move codes map to differently named members of
            // ApplicationNotification. This mapping has to be kept when either enum changes.
            case tagECallbackAppNotify.AsyncStageMoveStarted:
                PeripheralEvents._RaiseApplicationNotificationEvent(ApplicationNotification.OlympusAsyncStageMoveStarted, 0);
                break;
            case tagECallbackAppNotify.AsyncStageMoveEnded:
                PeripheralEvents._RaiseApplicationNotificationEvent(ApplicationNotification.OlympusAsyncStageMoveEnded, 0);
                break;
        }
        _CallbackHelper.s_log.Debug("** Exiting AppNotify");
        return 0;
    }

    /// <summary>
    /// Turns three native action requests into ApplicationRequest events. Only RunKeypadJournal
    /// passes data along; the other two send 0. Unknown actions are dropped, and the return value
    /// is 0 in every case.
    /// </summary>
    internal static unsafe int DeviceCallback_AppRequestAction(DeviceCallback* self, tagECallbackAppRequestAction eAction, long ActionData)
    {
        _CallbackHelper.s_log.Debug("** Entering AppRequestAction");
        switch (eAction)
        {
            case tagECallbackAppRequestAction.CloseSplashScreen:
                PeripheralEvents._RaiseApplicationRequestActionEvent(ApplicationRequest.CloseSplashScreen, 0);
                break;
            case tagECallbackAppRequestAction.MakeApplicationWindowActive:
                PeripheralEvents._RaiseApplicationRequestActionEvent(ApplicationRequest.MakeApplicationWindowActive, 0);
                break;
            case tagECallbackAppRequestAction.RunKeypadJournal:
                // Casting the 64-bit ActionData to int keeps only its low 32 bits. A value of
                // 0x1_0000_0005 reaches listeners as 5.
                PeripheralEvents._RaiseApplicationRequestActionEvent(ApplicationRequest.RunOlympusKeypadJournal, (int)ActionData);
                break;
        }
        _CallbackHelper.s_log.Debug("** Exiting AppRequestAction");
        return 0;
    }

    /// <summary>
    /// No numeric application values are supported. The output pointer is never written and false
    /// tells the driver to fall back.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_AppValueGetDouble(DeviceCallback* self, tagEAppValueId eAppValueId, double* dpValue)
    {
        _CallbackHelper.s_log.Debug("** Entering AppValueGetDouble");
        _CallbackHelper.s_log.Debug("** Exiting AppValueGetDouble");
        return false;
    }

    /// <summary>
    /// Same as the double getter: lValue is left untouched and false is returned for every id.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_AppValueGetLong(DeviceCallback* self, tagEAppValueId eAppValueId, int* lValue)
    {
        _CallbackHelper.s_log.Debug("** Entering AppValueGetLong");
        _CallbackHelper.s_log.Debug("** Exiting AppValueGetLong");
        return false;
    }

    /// <summary>
    /// Only the configuration folder can be read. A null buffer or a size of 0 or less returns
    /// false before the id is looked at. Any other id also returns false without touching the
    /// buffer.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_AppValueGetString(DeviceCallback* self, tagEAppValueId eAppValueId, sbyte* strValue, int cbValue)
    {
        _CallbackHelper.s_log.Debug("** Entering AppValueGetString");
        bool succeeded = strValue != null && cbValue > 0;
        if (succeeded)
        {
            if (eAppValueId != tagEAppValueId.ConfigurationFolder)
            {
                succeeded = false;
            }
            else
            {
                // Truncates to cbValue through lstrcpynA, and returns false if no folder has been
                // stored with SetDeviceConfigurationFolder.
                succeeded = GetDeviceConfigurationFolder(strValue, cbValue);
            }
        }
        _CallbackHelper.s_log.Debug("** Exiting AppValueGetString");
        return succeeded;
    }

    /// <summary>
    /// Application values cannot be written from a driver. The setters log entry and exit and
    /// return false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_AppValueSetDouble(DeviceCallback* self, tagEAppValueId eAppValueId, double dpValue)
    {
        _CallbackHelper.s_log.Debug("** Entering AppValueSetDouble");
        _CallbackHelper.s_log.Debug("** Exiting AppValueSetDouble");
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_AppValueSetLong(DeviceCallback* self, tagEAppValueId eAppValueId, int lValue)
    {
        _CallbackHelper.s_log.Debug("** Entering AppValueSetLong");
        _CallbackHelper.s_log.Debug("** Exiting AppValueSetLong");
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_AppValueSetString(DeviceCallback* self, tagEAppValueId eAppValueId, sbyte* strValue)
    {
        _CallbackHelper.s_log.Debug("** Entering AppValueSetString");
        _CallbackHelper.s_log.Debug("** Exiting AppValueSetString");
        return false;
    }

    /// <summary>
    /// Ignores the flag and section names and reports whether Info logging is on. StatusLogString
    /// and StatusLogErrorMessage both write at that level. The cast throws InvalidCastException if
    /// the shared log is not a StatusLog.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_StatusLogIsEnabled(DeviceCallback* self, sbyte* stFlagName, sbyte* stSectionName)
    {
        _CallbackHelper.s_log.Debug("** Entering StatusLogIsEnabled");
        _CallbackHelper.s_log.Debug("** Exiting StatusLogIsEnabled");
        return ((BelleRo.StatusOutput.StatusLog)_CallbackHelper.s_log).IsInfoEnabled;
    }

    /// <summary>
    /// Logs a driver status line at Info level whatever the message type is. Section "Camera", flag
    /// "Gain" and message "set to 4" produce "Camera::Gain : set to 4".
    /// </summary>
    internal static unsafe void DeviceCallback_StatusLogString(DeviceCallback* self, sbyte* stFlagName, sbyte* stSectionName, sbyte* stMessage, tagECallbackStatusLogMessage eSLMType)
    {
        _CallbackHelper.s_log.Debug("** Entering StatusLogString");
        string flagName = new string(stFlagName);
        string sectionName = new string(stSectionName);
        string message = new string(stMessage);
        _CallbackHelper.s_log.InfoFormat("{0}::{1} : {2}", sectionName, flagName, message);
        _CallbackHelper.s_log.Debug("** Exiting StatusLogString");
    }

    /// <summary>
    /// Error messages are also logged at Info level, as "section: message". eSLMType is not used
    /// here either.
    /// </summary>
    internal static unsafe void DeviceCallback_StatusLogErrorMessage(DeviceCallback* self, sbyte* stSectionName, sbyte* stMessage, tagECallbackStatusLogMessage eSLMType)
    {
        _CallbackHelper.s_log.Debug("** Entering StatusLogErrorMessage");
        string sectionName = new string(stSectionName);
        string message = new string(stMessage);
        _CallbackHelper.s_log.InfoFormat("{0}: {1}", sectionName, message);
        _CallbackHelper.s_log.Debug("** Exiting StatusLogErrorMessage");
    }

    /// <summary>
    /// DebugWrite and DebugWriteLine both end in DriverDebugWriteLine. The driver's difference
    /// between a partial line and a full line is not kept.
    /// </summary>
    internal static unsafe void DeviceCallback_DebugWrite(DeviceCallback* self, sbyte* pszBaseDriverName, sbyte* pszText)
    {
        _CallbackHelper.s_log.Debug("** Entering DebugWrite");
        _CallbackHelper.DriverDebugWriteLine(pszBaseDriverName, pszText);
        _CallbackHelper.s_log.Debug("** Exiting DebugWrite");
    }

    internal static unsafe void DeviceCallback_DebugWriteLine(DeviceCallback* self, sbyte* pszBaseDriverName, sbyte* pszText)
    {
        _CallbackHelper.s_log.Debug("** Entering DebugWriteLine");
        _CallbackHelper.DriverDebugWriteLine(pszBaseDriverName, pszText);
        _CallbackHelper.s_log.Debug("** Exiting DebugWriteLine");
    }

    /// <summary>
    /// The driver path argument is dropped. Only the root, section and key reach agu, which
    /// produces the result and fills dpValue.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_ProfileGetDouble(DeviceCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpDefaultValue, double* dpValue)
    {
        return agu(strRootName, strSectionName, strKeyName, dpDefaultValue, dpValue);
    }

    /// <summary>
    /// Integer read through agv, with the same arguments dropped as the double read.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_ProfileGetLong(DeviceCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lDefaultValue, int* lValue)
    {
        return agv(strRootName, strSectionName, strKeyName, lDefaultValue, lValue);
    }

    /// <summary>
    /// String read through agw. The caller's buffer and its size cbValue are passed on unchanged.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_ProfileGetString(DeviceCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strDefaultValue, sbyte* strValue, int cbValue)
    {
        return agw(strRootName, strSectionName, strKeyName, strDefaultValue, strValue, cbValue);
    }

    /// <summary>
    /// The profile setters pass root, section, key and value to agx, agy and agz, and return what
    /// those report.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_ProfileSetDouble(DeviceCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpValue)
    {
        return agx(strRootName, strSectionName, strKeyName, dpValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_ProfileSetLong(DeviceCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lValue)
    {
        return agy(strRootName, strSectionName, strKeyName, lValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DeviceCallback_ProfileSetString(DeviceCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strValue)
    {
        return agz(strRootName, strSectionName, strKeyName, strValue);
    }

    /// <summary>
    /// Builds "&lt;folder&gt;\&lt;root&gt;.ini" from the folder set by SetDeviceConfigurationFolder
    /// and copies it into strOutPath, cut to cbOutPath. With folder "cfg" and root "Stage", the
    /// result is "cfg\Stage.ini".
    /// </summary>
    internal static unsafe void GetDeviceIniFilePath(sbyte* strRootName, sbyte* strOutPath, int cbOutPath)
    {
        IntPtr ptr = new IntPtr(strRootName);
        string fileNameRoot = Marshal.PtrToStringAnsi(ptr);
        IntPtr ptr2 = new IntPtr(iz);
        // The folder must have been set first. If it is null, PtrToStringAnsi returns null and
        // Path.Combine throws ArgumentNullException. A root that is itself an absolute path
        // replaces the folder completely.
        string ciFileFullPath = Path.Combine(Marshal.PtrToStringAnsi(ptr2), fileNameRoot);
        // The extension is added after the combine, so the root name gives the file name without
        // ".ini".
        ciFileFullPath = ciFileFullPath + ".ini";
        // Temporary unmanaged ANSI copy so lstrcpynA can read it. It is freed right after the
        // copy, so nothing keeps this pointer.
        ptr = Marshal.StringToHGlobalAnsi(ciFileFullPath);
        sbyte* ptr3 = (sbyte*)ptr.ToPointer();
        lstrcpynA(strOutPath, ptr3, cbOutPath);
        if (ptr3 != null)
        {
            IntPtr ptr4 = new IntPtr(ptr3);
            Marshal.FreeHGlobal(ptr4);
        }
    }

    /// <summary>
    /// Replaces the stored folder. The earlier unmanaged copy is freed first, then a new ANSI copy
    /// is allocated. Passing null stores a null pointer, so GetDeviceConfigurationFolder returns
    /// false and GetDeviceIniFilePath throws until a folder is set again.
    /// </summary>
    internal static unsafe void SetDeviceConfigurationFolder(string configurationFolder)
    {
        IntPtr ptr;
        if (iz != null)
        {
            ptr = new IntPtr(iz);
            Marshal.FreeHGlobal(ptr);
        }
        IntPtr ptr2 = Marshal.StringToHGlobalAnsi(configurationFolder);
        iz = (sbyte*)ptr2.ToPointer();
    }

    /// <summary>
    /// Copies the stored folder into the caller's buffer. It returns false when the buffer is null
    /// or no folder is stored. cbValue is not checked here; DeviceCallback_AppValueGetString
    /// rejects sizes of 0 or less before calling.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool GetDeviceConfigurationFolder(sbyte* strValue, int cbValue)
    {
        bool copied = strValue != null && iz != null;
        if (copied)
        {
            lstrcpynA(strValue, iz, cbValue);
        }
        return copied;
    }

    /// <summary>
    /// Euclidean length sqrt(x*x+y*y) through the C runtime. hypot(3, 4) is 5.
    /// </summary>
    internal static double hypot(double x, double y)
    {
        return _hypot(x, y);
    }

    /// <summary>
    /// Copies the exception reference through __ExceptionPtrCopy and returns self, so assignments
    /// can be chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* ExceptionPtr_Assign(std.exception_ptr* self, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }

    /// <summary>
    /// Placement form: the size is ignored and nothing is allocated. The caller's storage is
    /// returned as it is.
    /// </summary>
    internal static unsafe void* @new(ulong size, void* _Where)
    {
        return _Where;
    }

    /// <summary>
    /// Matches placement new, so there is nothing to free. The ConstructElement methods call it
    /// when an element copy throws.
    /// </summary>
    internal static unsafe void delete(void* pointer, void* place)
    {
    }

    /// <summary>
    /// Uses memmove, so the source and destination ranges may overlap. A zero count returns the
    /// destination without calling memmove, so pointers are not used at all for empty moves.
    /// </summary>
    internal static unsafe sbyte* CharTraits_Move(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        sbyte* result;
        if (_Count == 0)
        {
            result = _First1;
        }
        else
        {
            result = (sbyte*)memmove(_First1, _First2, _Count);
        }
        return result;
    }

    /// <summary>
    /// Copies exactly one character.
    /// </summary>
    internal static unsafe void CharTraits_Assign(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Copies the first 8 bytes of the container into the iterator. A null parent leaves the
    /// iterator unchanged.
    /// </summary>
    internal static unsafe void IteratorBase_Adopt(std._Iterator_base12* self, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(long*)self = *(long*)_Parent;
        }
    }

    /// <summary>
    /// Returns self without copying anything from other.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std._Ptr_holder* PtrHolder_Assign(std._Ptr_holder* self, std._Ptr_holder* other)
    {
        return self;
    }

    /// <summary>
    /// The exception-derived destructors here each pass the same object, seen as std.exception, to
    /// aqv. Nothing specific to the derived type is released.
    /// </summary>
    internal static unsafe void RuntimeError_Destruct(std.runtime_error* self)
    {
        aqv((std.exception*)self);
    }

    /// <summary>
    /// Identity comparison: two categories are equal only when they are the same object at the same
    /// address.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ErrorCategory_Equals(std.error_category* self, std.error_category* _Right)
    {
        return self == _Right;
    }

    /// <summary>
    /// The value is the first 32-bit field of the error code. ErrorCondition_Value reads the same
    /// position.
    /// </summary>
    internal static unsafe int ErrorCode_Value(std.error_code* self)
    {
        return *(int*)self;
    }

    internal static unsafe int ErrorCondition_Value(std.error_condition* self)
    {
        return *(int*)self;
    }

    internal static unsafe void SystemErrorBase_Destruct(std._System_error* self)
    {
        aqv((std.exception*)self);
    }

    internal static unsafe void SystemError_Destruct(std.system_error* self)
    {
        aqv((std.exception*)self);
    }

    internal static unsafe void IosFailure_Destruct(std.ios_base.failure* self)
    {
        aqv((std.exception*)self);
    }

    /// <summary>
    /// Passes the holder to ajf with arguments true and 0.
    /// </summary>
    internal static unsafe void FacetHolder_Destruct(std._Facet_holder* self)
    {
        ajf(self, true, 0);
    }

    /// <summary>
    /// The allocator types carry no state. Their constructors return self and their select methods
    /// return the other allocator.
    /// </summary>
    internal static unsafe std._Char_allocator* CharAllocator_Construct(std._Char_allocator* self)
    {
        return self;
    }

    internal static unsafe std._Proxy_allocator* AllocatorWrapper_Select(std._Allocator_wrapper* self, std._Proxy_allocator* _Other)
    {
        return _Other;
    }

    internal static unsafe std._Proxy_allocator* ProxyAllocator_Select(std._Proxy_allocator* self, std._Proxy_allocator* _Other)
    {
        return _Other;
    }

    internal static unsafe std._Proxy_allocator* ProxyAllocator_Construct(std._Proxy_allocator* self)
    {
        return self;
    }

    internal static unsafe std._Proxy_allocator* ProxyAllocator_Construct(std._Proxy_allocator* self, std._Char_allocator* _Right)
    {
        return self;
    }

    /// <summary>
    /// The count is ignored and only the pointer is handed to delete. CharAllocator_Deallocate does
    /// the same.
    /// </summary>
    internal static unsafe void ProxyAllocator_Deallocate(std._Proxy_allocator* self, sbyte* _Ptr, ulong _Count)
    {
        delete(_Ptr);
    }

    internal static unsafe std._Char_allocator* CharAllocator_ConstructFrom(std._Char_allocator* self, std._Char_allocator* _Al)
    {
        return self;
    }

    /// <summary>
    /// Returns ulong.MaxValue - 1, one less than the maximum the allocator MaxSize methods report.
    /// </summary>
    internal static unsafe ulong FacetHolder_MaxSize(std._Facet_holder* self)
    {
        return ulong.MaxValue - 1;
    }

    internal static unsafe std._Char_allocator* CharAllocator_Select(std._Char_allocator* self, std._Char_allocator* _Other)
    {
        return _Other;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std._Char_allocator* CharAllocator_Construct(std._Char_allocator* self, std._Char_allocator* other)
    {
        return self;
    }

    internal static unsafe void CharAllocator_Deallocate(std._Char_allocator* self, sbyte* _Ptr, ulong count)
    {
        delete(_Ptr);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std._Rebound_allocator* ReboundAllocator_Construct(std._Rebound_allocator* self, std._Rebound_allocator* other)
    {
        return self;
    }

    internal static unsafe sbyte* ProxyAllocator_Allocate(std._Proxy_allocator* self, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0)
        {
            ptr = @new(_Count);
            if (ptr == null)
            {
                aqw();
                return null;
            }
        }
        return (sbyte*)ptr;
    }

    internal static unsafe ulong ProxyAllocator_MaxSize(std._Proxy_allocator* self)
    {
        return ulong.MaxValue;
    }

    internal static unsafe sbyte* CharAllocator_Allocate(std._Char_allocator* self, ulong _Count)
    {
        void* ptr = null;
        if (_Count != 0)
        {
            ptr = @new(_Count);
            if (ptr == null)
            {
                aqw();
                return null;
            }
        }
        return (sbyte*)ptr;
    }

    internal static unsafe ulong AllocatorTraits_MaxSize(std._Char_allocator* _Al)
    {
        return ulong.MaxValue;
    }

    internal static unsafe ulong CharAllocator_MaxSize(std._Char_allocator* self)
    {
        return ulong.MaxValue;
    }

    /// <summary>
    /// Copies the pointer value into the slot only when the slot address is not null. The flag is
    /// set only after the copy, so the finally block calls placement delete only if the copy threw,
    /// and that delete frees nothing.
    /// </summary>
    internal static unsafe void ProxyAllocator_ConstructElement(std._Proxy_allocator* self, sbyte** _Ptr, sbyte** _Other)
    {
        sbyte** ptr = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *_Ptr = *_Other;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Elements are plain pointers, so destroying one needs no work.
    /// </summary>
    internal static unsafe void ProxyAllocator_DestroyElement(std._Proxy_allocator* self, sbyte** _Ptr)
    {
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe sbyte* Forward(sbyte* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Same allocation path as the allocator Allocate methods. The hint is ignored.
    /// </summary>
    internal static unsafe sbyte* AllocateChars(ulong _Count, sbyte* hint)
    {
        void* ptr = null;
        if (_Count != 0)
        {
            ptr = @new(_Count);
            if (ptr == null)
            {
                aqw();
                return null;
            }
        }
        return (sbyte*)ptr;
    }

    internal static unsafe sbyte** ForwardPointer(sbyte** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded copy as ProxyAllocator_ConstructElement, reached through the traits form.
    /// </summary>
    internal static unsafe void AllocatorTraits_Construct(std._Char_allocator* _Al, sbyte** _Ptr, sbyte** _Other)
    {
        sbyte** ptr = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *_Ptr = *_Other;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(ptr, _Ptr);
            }
        }
    }

    internal static unsafe void AllocatorTraits_Destroy(std._Char_allocator* _Al, sbyte** _Ptr)
    {
    }

    /// <summary>
    /// Same guarded copy pattern, for the char allocator.
    /// </summary>
    internal static unsafe void CharAllocator_ConstructElement(std._Char_allocator* self, sbyte** _Ptr, sbyte** _Other)
    {
        sbyte** ptr = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *_Ptr = *_Other;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(ptr, _Ptr);
            }
        }
    }

    internal static unsafe void CharAllocator_DestroyElement(std._Char_allocator* self, sbyte** _Ptr)
    {
    }

    /// <summary>
    /// Same construction as GetDeviceIniFilePath but from the VInput folder. With folder "vin" and
    /// root "Cam", the result is "vin\Cam.ini". It also throws when that folder has not been set.
    /// </summary>
    internal static unsafe void GetVInputIniFilePath(sbyte* strRootName, sbyte* strOutPath, int cbOutPath)
    {
        IntPtr ptr = new IntPtr(strRootName);
        string fileNameRoot = Marshal.PtrToStringAnsi(ptr);
        IntPtr ptr2 = new IntPtr(wx);
        string siFileFullPath = Path.Combine(Marshal.PtrToStringAnsi(ptr2), fileNameRoot);
        siFileFullPath = siFileFullPath + ".ini";
        ptr = Marshal.StringToHGlobalAnsi(siFileFullPath);
        sbyte* ptr3 = (sbyte*)ptr.ToPointer();
        lstrcpynA(strOutPath, ptr3, cbOutPath);
        if (ptr3 != null)
        {
            IntPtr ptr4 = new IntPtr(ptr3);
            Marshal.FreeHGlobal(ptr4);
        }
    }

    /// <summary>
    /// Frees the previous VInput folder copy before storing a new ANSI copy. The device folder is
    /// stored separately.
    /// </summary>
    internal static unsafe void SetVInputConfigurationFolder(string configurationFolder)
    {
        IntPtr ptr;
        if (wx != null)
        {
            ptr = new IntPtr(wx);
            Marshal.FreeHGlobal(ptr);
        }
        IntPtr ptr2 = Marshal.StringToHGlobalAnsi(configurationFolder);
        wx = (sbyte*)ptr2.ToPointer();
    }

    /// <summary>
    /// VInput license query. Only "NULL" is granted without asking licensing; there are no other
    /// built-in names and no Stage aliasing. Any other name goes to License.IsFeatureEnabled. The
    /// disposition is 1 only when the answer is allowed. A LicensingException is reported and
    /// becomes a denial.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_IsLicenseAllowed(VInputCallback* self, sbyte* pszLicenseName, DalsaDex.Camera.ECallbackLicenseError* nErrorDisposition)
    {
        _VInputCallbackHelper.s_log.Debug("** Entering IsLicenseAllowed");
        *(int*)nErrorDisposition = 0;
        bool flag = false;
        string name = new string(pszLicenseName);
        string deviceName = string.Format("Device::{0}", name);
        try
        {
            if (name == "NULL")
            {
                flag = true;
            }
            else
            {
                // The name is rebuilt from the native pointer rather than taken from the variable
                // above. Both hold the same text.
                flag = BelleRo.Licensing.License.IsFeatureEnabled(new string(pszLicenseName));
            }
            if (flag)
            {
                *(int*)nErrorDisposition = 1;
            }
        }
        catch (LicensingException ex)
        {
            ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
            flag = false;
        }
        string str = flag ? "Allowed" : "Denied";
        _VInputCallbackHelper.s_log.InfoFormat("License Check - {0}: {1}", deviceName, str);
        _VInputCallbackHelper.s_log.Debug("** Exiting IsLicenseAllowed");
        return flag;
    }

    /// <summary>
    /// The image services are fixed answers: no images are available, lookups return null, and
    /// release always succeeds.
    /// </summary>
    internal static unsafe int VInputCallback_GetImageCount(VInputCallback* self)
    {
        return 0;
    }

    internal static unsafe void* VInputCallback_GetImage(VInputCallback* self, int index, int frame)
    {
        return null;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ReleaseImage(VInputCallback* self, void* img)
    {
        return true;
    }

    internal static unsafe void* VInputCallback_LoadImage(VInputCallback* self, sbyte* fspec, int plane)
    {
        return null;
    }

    /// <summary>
    /// No image handle is ever valid, because none is ever produced by GetImage or LoadImage.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_IsImageValid(VInputCallback* self, void* img)
    {
        return false;
    }

    /// <summary>
    /// Images are described as 2 bytes per pixel, which agrees with the channel range 0 to 65535
    /// reported below.
    /// </summary>
    internal static unsafe int VInputCallback_GetBytesPerPixel(VInputCallback* self, void* img)
    {
        return 2;
    }

    /// <summary>
    /// Line writes are refused for every image.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_WriteImageLine(VInputCallback* self, void* img, int x, int y, int len, int depth, byte* buffer)
    {
        return false;
    }

    internal static unsafe int VInputCallback_GetPlaneCount(VInputCallback* self, void* img)
    {
        return 0;
    }

    internal static unsafe ushort VInputCallback_GetChannelMinimum(VInputCallback* self, void* img, int nChannel)
    {
        return 0;
    }

    internal static unsafe ushort VInputCallback_GetChannelMaximum(VInputCallback* self, void* img, int nChannel)
    {
        return 65535;
    }

    /// <summary>
    /// Reports the origin (0, 0) and success for every image, plane and coordinate type. Both
    /// output pointers must be writable.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_GetImagePosition(VInputCallback* self, void* im, int plane, DalsaDex.Camera.ImageCoordType nCoordType, double* pdpX, double* pdpY)
    {
        *pdpX = 0;
        *pdpY = 0;
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImageZPosition(VInputCallback* self, void* img, int plane, double dpZ, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bValid)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImageModified(VInputCallback* self, void* img, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool modified)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetActiveChannel(VInputCallback* self, void* img, int nChannel)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImageName(VInputCallback* self, void* img, sbyte* name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSetModified)
    {
        return false;
    }

    /// <summary>
    /// Position, Z, timestamp, calibration, visibility and region updates are accepted and ignored.
    /// They report success so drivers do not stop.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImagePosition(VInputCallback* self, void* im, int plane, DalsaDex.Camera.ImageCoordType nCoordType, double dpX, double dpY)
    {
        return true;
    }

    /// <summary>
    /// Locking, naming and channel selection report failure instead.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImageLocked(VInputCallback* self, void* img, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool state)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImageTimeStamp(VInputCallback* self, void* img, int stamp, uint date, uint time)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImageCalibration(VInputCallback* self, void* img, int plane, double x, double y, sbyte* units)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_UpdateImage(VInputCallback* self, void* img)
    {
        return true;
    }

    /// <summary>
    /// Every image counts as a single frame.
    /// </summary>
    internal static unsafe int VInputCallback_GetImageFrameCount(VInputCallback* self, void* img)
    {
        return 1;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetImageVisible(VInputCallback* self, void* img, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool state)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_InvalidateImageRegion(VInputCallback* self, void* img, int xLeft, int yTop, int xRight, int yBottom)
    {
        return true;
    }

    /// <summary>
    /// Colour model conversion is not provided in either direction. The output pointers are left
    /// unwritten.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ConvertToRgb(VInputCallback* self, int nModel, int nValue1, int nValue2, int nValue3, int* pnRed, int* pnGreen, int* pnBlue)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ConvertFromRgb(VInputCallback* self, int nModel, int nRed, int nGreen, int nBlue, int* pnValue1, int* pnValue2, int* pnValue3)
    {
        return false;
    }

    /// <summary>
    /// Z is always reported as 0 with success.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_GetZPosition(VInputCallback* self, double* pdpZ)
    {
        *pdpZ = 0;
        return true;
    }

    /// <summary>
    /// The stage position is reported as (0, 0), and pbEnable is set to false. The call still
    /// returns true, so a driver has to read pbEnable to see that no stage is available.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_GetStagePosition(VInputCallback* self, DalsaDex.Camera.ImageCoordType nCoordType, double* pdpX, double* pdpY, bool* pbEnable)
    {
        *pdpX = 0;
        *pdpY = 0;
        *pbEnable = false;
        return true;
    }

    /// <summary>
    /// Settings cannot be read, and the buffer is left untouched. SetSetting below discards writes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_GetSetting(VInputCallback* self, int kSettingId, sbyte* strValue, int strValuebuffersize)
    {
        return false;
    }

    internal static unsafe void VInputCallback_SetSetting(VInputCallback* self, int kSettingId, sbyte* strValue)
    {
    }

    /// <summary>
    /// Progress display is not shown. ProgressUpdate returns true at every position.
    /// </summary>
    internal static unsafe void VInputCallback_ProgressStart(VInputCallback* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool icon, sbyte* msg, int min, int max, int nUpdateMs)
    {
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ProgressUpdate(VInputCallback* self, int pos)
    {
        return true;
    }

    internal static unsafe void VInputCallback_ProgressEnd(VInputCallback* self)
    {
    }

    internal static unsafe void VInputCallback_ShowHelp(VInputCallback* self, sbyte* pszHelpFile, uint idHelpTopic)
    {
    }

    /// <summary>
    /// Questions are never shown and always get the answer false. ShowMessage reports success
    /// without showing anything.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_AskQuestion(VInputCallback* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bChild, sbyte* msg1, sbyte* msg2)
    {
        return false;
    }

    internal static unsafe void VInputCallback_BringToFront(VInputCallback* self)
    {
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ShowMessage(VInputCallback* self, sbyte* msg1, sbyte* msg2)
    {
        return true;
    }

    /// <summary>
    /// Requests from VInput drivers are accepted and ignored. 0 is returned for every action.
    /// </summary>
    internal static unsafe int VInputCallback_AppRequestAction(VInputCallback* self, DalsaDex.Camera.ECallbackAppRequestAction eAction, long ActionData)
    {
        return 0;
    }

    /// <summary>
    /// File-format queries, file info, file writes and image saving all report failure.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_GetFileFormatValue(VInputCallback* self, int nId, DalsaDex.Camera.ECallbackFileFormat eFormat, uint* nVal)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_GetFileInfo(VInputCallback* self, sbyte* file, int* width, int* height, int* depth, int* planes, sbyte* pszAnnotation, int pszAnnotationBufferSize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bMessages)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_BeginFileWrite(VInputCallback* self, sbyte* fspec, uint cFramesToWrite)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SetFileFormatValue(VInputCallback* self, int nId, uint nValue, DalsaDex.Camera.ECallbackFileFormat idFormat)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_SaveImage(VInputCallback* self, void* img, sbyte* fspec, int plane)
    {
        return false;
    }

    internal static unsafe void VInputCallback_EnterModalState(VInputCallback* self)
    {
    }

    internal static unsafe void VInputCallback_LeaveModalState(VInputCallback* self)
    {
    }

    internal static unsafe void VInputCallback_BeginWaitCursor(VInputCallback* self)
    {
    }

    internal static unsafe void VInputCallback_EndWaitCursor(VInputCallback* self)
    {
    }

    /// <summary>
    /// Reports that acquisition is not running, abort was not requested and no journal is running.
    /// Tick counts are not available.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_IsAcquisitionActive(VInputCallback* self)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_IsAbortRequested(VInputCallback* self)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_GetTickCount(VInputCallback* self, uint* dwValue)
    {
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_IsJournalRunning(VInputCallback* self)
    {
        return false;
    }

    /// <summary>
    /// Logs at Debug level as "driver: text", skipping the call only when the text is null. Unlike
    /// the device callback, it writes to the VInput log directly.
    /// </summary>
    internal static unsafe void VInputCallback_DebugWrite(VInputCallback* self, sbyte* pszBaseDriverName, sbyte* pszText)
    {
        if (pszText != null)
        {
            string driverName = new string(pszBaseDriverName);
            string msgText = new string(pszText);
            _VInputCallbackHelper.s_log.DebugFormat("{0}: {1}", driverName, msgText);
        }
    }

    internal static unsafe void VInputCallback_DebugWriteLine(VInputCallback* self, sbyte* pszBaseDriverName, sbyte* pszText)
    {
        if (pszText != null)
        {
            string driverName = new string(pszBaseDriverName);
            string msgText = new string(pszText);
            _VInputCallbackHelper.s_log.DebugFormat("{0}: {1}", driverName, msgText);
        }
    }

    /// <summary>
    /// The VInput profile calls also drop the driver path. They forward to a separate helper set,
    /// aky to ald.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ProfileGetDouble(VInputCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpDefaultValue, double* dpValue)
    {
        return aky(strRootName, strSectionName, strKeyName, dpDefaultValue, dpValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ProfileGetLong(VInputCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lDefaultValue, int* lValue)
    {
        return akz(strRootName, strSectionName, strKeyName, lDefaultValue, lValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ProfileGetString(VInputCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strDefaultValue, sbyte* strValue, int cbValue)
    {
        return ala(strRootName, strSectionName, strKeyName, strDefaultValue, strValue, cbValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ProfileSetDouble(VInputCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpValue)
    {
        return alb(strRootName, strSectionName, strKeyName, dpValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ProfileSetLong(VInputCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lValue)
    {
        return alc(strRootName, strSectionName, strKeyName, lValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VInputCallback_ProfileSetString(VInputCallback* self, sbyte* strCameraDriverFullPath, sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strValue)
    {
        return ald(strRootName, strSectionName, strKeyName, strValue);
    }

    /// <summary>
    /// Runs alo on the object first. Bit 0 of flags then decides whether the memory is freed: flags
    /// 1 destroys and frees, flags 0 only destroys. The returned pointer is self even after it has
    /// been freed.
    /// </summary>
    internal static unsafe void* VInputCallback_DeletingDestructor(VInputCallback* self, uint flags)
    {
        alo(self);
        if ((flags & 1u) != 0)
        {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Unloads the wrapper. A DeviceWrapperFailureException is reported and absorbed, while other
    /// exception types leave the method.
    /// </summary>
    [CodeCoverageIgnore]
    internal static void UnloadVInputWrapper(BelleRo.DeviceWrapper.VInputWrapper wrapper)
    {
        try
        {
            wrapper.Unload();
        }
        catch (DeviceWrapperFailureException ex)
        {
            ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Error);
        }
    }

    /// <summary>
    /// uint.MaxValue marks that no DllMain call is in progress. Any other value is the reason code
    /// of the DllMain call that is running.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInDllMain()
    {
        return __native_dllmain_reason != uint.MaxValue;
    }

    /// <summary>
    /// Reason 1 is DLL_PROCESS_ATTACH.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInProcessAttach()
    {
        return __native_dllmain_reason == 1;
    }

    /// <summary>
    /// Reason 0 is DLL_PROCESS_DETACH.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInProcessDetach()
    {
        return __native_dllmain_reason == 0;
    }

    /// <summary>
    /// True outside DllMain, and inside DllMain for reasons other than process attach or detach.
    /// Reason 2, thread attach, gives true; reason 1 gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }

    /// <summary>
    /// Wraps a failure that happened during cleanup together with the exception that started the
    /// load failure, so neither exception is lost.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to the module uninitializer. LanguageSupport_InitializeUninitializer uses
    /// this to register DomainUnload.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Ignores the cookie and returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe int DoNothing(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when aou() holds and acc is false, or when aov() holds, acf is false and the native
    /// startup state is still uninitialized.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        return (aou() && !acc) || (aov() && !acf && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    /// <summary>
    /// Returns ace unchanged.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsUninitialization()
    {
        return ace;
    }

    /// <summary>
    /// The Reset methods put each flag back to its starting value: 0, false or NotStarted.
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
        InitializedVtables = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetInitializedPerProcess()
    {
        InitializedPerProcess = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetInitializedPerAppDomain()
    {
        InitializedPerAppDomain = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetInitializedNative()
    {
        InitializedNative = CrtImplementationDetails.Progress.State.NotStarted;
    }

    /// <summary>
    /// The message is stored before aoy runs, so a failure inside aoy is reported with this text.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe void LanguageSupport_InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* self)
    {
        GCRoot_Assign((GCRootString*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        aoy();
    }

    /// <summary>
    /// Stores its failure message and then registers DomainUnload, so domain teardown goes through
    /// the Initialized and Uninitialized checks.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void LanguageSupport_InitializeUninitializer(CrtImplementationDetails.LanguageSupport* self)
    {
        GCRoot_Assign((GCRootString*)self, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(DomainUnload);
    }

    /// <summary>
    /// Runs the app-domain exit callback. DomainUnload and LanguageSupport_Cleanup both call this
    /// before deciding whether app runs.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void ProcessAppDomainExit()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Tears down in a fixed order. The exit callback runs first, then acc is cleared. When aco is
    /// set, _cexit runs and the native startup state goes back to uninitialized, which lets
    /// NeedsInitialization report true again. acf is cleared last, and 0 is always returned.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe int UninitializeDefaultDomain(void* cookie)
    {
        _exit_callback();
        acc = false;
        if (aco)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            aco = false;
        }
        acf = false;
        return 0;
    }

    /// <summary>
    /// Domain-unload handler. It runs only once the module is marked initialized, and at most once
    /// until ResetUninitialized.
    /// </summary>
    [PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        if (Initialized != 0 && Interlocked.Exchange(ref Uninitialized, 1) == 0)
        {
            // The shared count is decremented before the exit callbacks run. With two domains
            // loaded the count goes 2 to 1 on the first unload, and app does not run. The second
            // unload takes it to 0, and app runs after that domain's exit callbacks.
            bool lastUser = Interlocked.Decrement(ref acg) == 0;
            ProcessAppDomainExit();
            if (lastUser)
            {
                app();
            }
        }
    }

    /// <summary>
    /// Repeats the DomainUnload release steps without the Initialized and Uninitialized checks. It
    /// is used when loading fails after the reference was counted. Anything thrown during cleanup
    /// is rethrown together with the original load exception.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void LanguageSupport_Cleanup(CrtImplementationDetails.LanguageSupport* self, Exception innerException)
    {
        try
        {
            bool lastUser = Interlocked.Decrement(ref acg) == 0;
            ProcessAppDomainExit();
            if (lastUser)
            {
                app();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedModuleLoadException(innerException, ex);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the GC handle that holds the failure message. LanguageSupport_Destruct frees it.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* LanguageSupport_Construct(CrtImplementationDetails.LanguageSupport* self)
    {
        GCRoot_Construct((GCRootString*)self);
        return self;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void LanguageSupport_Destruct(CrtImplementationDetails.LanguageSupport* self)
    {
        GCRoot_Destruct((GCRootString*)self);
    }

    /// <summary>
    /// Counts this domain in the shared reference and runs apm. On any failure, the reference is
    /// released through LanguageSupport_Cleanup if it was taken, and a ModuleLoadException carrying
    /// the stored message is thrown.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void LanguageSupport_Initialize(CrtImplementationDetails.LanguageSupport* self)
    {
        bool referenceTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            GCRoot_Assign((GCRootString*)self, "The C++ module failed to load.\n");
            // The increment and the flag are set in the finally block of an empty try, inside a
            // constrained region. A thread abort therefore cannot leave the count raised without
            // referenceTaken recording it.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref acg);
                referenceTaken = true;
            }
            apm(self);
        }
        catch (Exception ex)
        {
            // Cleanup runs only when this call actually raised the count, so a failure before the
            // increment does not lower the shared count.
            if (referenceTaken)
            {
                LanguageSupport_Cleanup(self, ex);
            }
            // The message is read at failure time, so whichever step last stored its own text
            // decides what the exception says.
            ThrowModuleLoadException(GCRoot_GetString((GCRootString*)self), ex);
        }
        catch
        {
            if (referenceTaken)
            {
                LanguageSupport_Cleanup(self, null);
            }
            ThrowModuleLoadException(GCRoot_GetString((GCRootString*)self), null);
        }
    }

    /// <summary>
    /// Allocates a GC handle with a null target and stores its IntPtr as a 64-bit value in the
    /// first 8 bytes of the struct. Every construct needs a matching GCRoot_Destruct, or the handle
    /// stays allocated.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe GCRootString* GCRoot_Construct(GCRootString* self)
    {
        GCHandle value = GCHandle.Alloc(null);
        *(long*)self = GCHandle.ToIntPtr(value).ToInt64();
        return self;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void GCRoot_Destruct(GCRootString* self)
    {
        IntPtr value = new IntPtr(*(long*)self);
        GCHandle handle = (GCHandle)value;
        handle.Free();
        *(long*)self = 0L;
    }

    /// <summary>
    /// Replaces the handle's target with the string. The handle itself stays the same, so any
    /// earlier copy of the handle value sees the new text.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe GCRootString* GCRoot_Assign(GCRootString* self, string t)
    {
        IntPtr value = new IntPtr(*(long*)self);
        GCHandle handle = (GCHandle)value;
        handle.Target = t;
        return self;
    }

    /// <summary>
    /// Returns the current target as a string. This is null if nothing has been assigned since
    /// construction.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe string GCRoot_GetString(GCRootString* self)
    {
        IntPtr value = new IntPtr(*(long*)self);
        return (string)((GCHandle)value).Target;
    }

    /// <summary>
    /// Rebuilds a GCHandle from the stored raw value and returns it boxed, or null when none is
    /// stored. ValueType is the return type so that null can be returned.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ValueType GetLockHandle()
    {
        if (lockHandle != null)
        {
            IntPtr value = new IntPtr(lockHandle);
            return GCHandle.FromIntPtr(value);
        }
        return null;
    }

    /// <summary>
    /// Clears the stored handle value before passing the new object to aqc.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void SetLockObject(object value)
    {
        lockHandle = null;
        aqc(value);
    }

    /// <summary>
    /// The lock counts as initialized exactly when aqd() returns an object.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return aqd() != null;
    }

    /// <summary>
    /// Creates the lock object on the first reference, or whenever none exists, and resets the
    /// count to 0 before incrementing. The first call leaves the count at 1, and two more calls
    /// take it to 3.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void AddLockReference()
    {
        if (!IsLockInitialized())
        {
            SetLockObject(new object());
            lockRefCount = 0;
        }
        lockRefCount++;
    }

    /// <summary>
    /// aqe runs only when the count lands exactly on 0. Three references need three removals; a
    /// removal while the count is already 0 takes it to -1 and does not run aqe.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void RemoveLockReference()
    {
        lockRefCount--;
        if (lockRefCount == 0)
        {
            aqe();
        }
    }

    /// <summary>
    /// Monitor.Enter on the object from aqd(). That object has to exist; TryAcquireLock checks
    /// first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void AcquireLock()
    {
        Monitor.Enter(aqd());
    }

    /// <summary>
    /// Monitor.Exit has to run on the thread that entered, once per Enter, or it throws
    /// SynchronizationLockException.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLock()
    {
        Monitor.Exit(aqd());
    }

    /// <summary>
    /// Enters the monitor only when a lock object exists, and reports whether it did. Callers
    /// should release only after a true result.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryAcquireLock()
    {
        bool result = false;
        if (IsLockInitialized())
        {
            AcquireLock();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Mirrors TryAcquireLock. It exits only when the lock exists and returns whether an exit
    /// happened.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static bool TryReleaseLock()
    {
        bool result = false;
        if (IsLockInitialized())
        {
            ReleaseLock();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Adds a reference and then confirms the lock object exists. The exit-table initializers
    /// depend on this result.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        AddLockReference();
        return IsLockInitialized();
    }

    /// <summary>
    /// Drops one reference. The last reference leads to aqe through RemoveLockReference.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void TerminateLock()
    {
        RemoveLockReference();
    }

    /// <summary>
    /// Allocates a 256-byte table, which is 32 eight-byte entry slots, and keeps the start in
    /// encoded form. The end is set equal to the start, meaning the table is empty. It returns 1 on
    /// success and 0 without allocating when the lock could not be set up.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (InitializeLock())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            aeo = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            aep = aeo;
            aen = 32L;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same layout as _initatexit_m for the app-domain table, but it returns 1 even when the lock
    /// was not set up and nothing was allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        if (InitializeLock())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32L;
        }
        return 1;
    }

    /// <summary>
    /// Handle of the module that defines ThisModule. ResolveMethodPointer uses it to look up method
    /// tokens.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer's value as a metadata method token, resolves it in this module and
    /// returns the method's native entry point. Only the low 32 bits of the value are used as the
    /// token.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        RuntimeMethodHandle methodHandle = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken);
        IntPtr functionPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
