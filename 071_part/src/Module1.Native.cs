/// <summary>
/// Members of the module that the decompiled glue in Module1.cs calls but does not declare: the
/// native C++ standard-library, COM and start-up routines compiled into this module (bound like
/// the other native declarations, through NativeModule), the native start-up globals, and the
/// lock object of the managed start-up code.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Starts at uint.MaxValue (every bit set) instead of the default 0, so a reason of 0 can be
    /// told apart from the initial value.
    /// </summary>
    internal static uint __native_dllmain_reason = uint.MaxValue;

    /// <summary>
    /// No initializer, so this holds the zero value of __enative_startup_state until assigned.
    /// </summary>
    internal static __enative_startup_state __native_startup_state;

    /// <summary>
    /// This flag and the three below have no initializer, so each reads false until assigned.
    /// </summary>
    internal static bool bqn;

    internal static bool bqp;

    internal static bool bqq;

    internal static bool bqz;

    /// <summary>
    /// bqr and bsx have no initializer, so both start at 0.
    /// </summary>
    internal static int bqr;

    internal static ulong bsx;

    /// <summary>
    /// A raw pointer to a slot that holds a managed function pointer taking nothing and returning
    /// void; it starts null, so it must be assigned before anything reads through it.
    /// </summary>
    internal static unsafe delegate* managed<void>* bsy;

    /// <summary>
    /// Same type as bsy and likewise null until assigned.
    /// </summary>
    internal static unsafe delegate* managed<void>* bsz;

    /// <summary>
    /// Every extern here binds by its own method name in NativeModule with the Cdecl convention, so
    /// the caller pops the arguments; SetLastError=true lets Marshal.GetLastWin32Error read the
    /// native error code after the call, and SuppressUnmanagedCodeSecurity drops the runtime's
    /// permission demand on each call. bwj takes two pointers of one type plus a 64-bit offset and
    /// count, ulong matching a 64-bit size_t, and returns a pointer of that same type.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.av* bwj(std.av* self, std.av* _Right, ulong _Roff, ulong _Count);
    
    /// <summary>
    /// _Built is marshaled as U1, one byte, to match a C++ bool; without it the default marshaling
    /// would pass a four-byte Win32 BOOL and the native side would read the wrong width. _Newsize
    /// is a 64-bit count.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void bwl(std.av* self, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Built, ulong _Newsize);
    
    /// <summary>
    /// Takes one 64-bit value by value and returns nothing; the only other thing the call hands
    /// back is the last error captured by SetLastError.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void byu(ulong data);
    
    /// <summary>
    /// Receives a raw pointer to a _bstr_t.Data_t and returns nothing; pointers are blittable, so
    /// the address crosses unchanged with no marshaling step.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void bza(_bstr_t.Data_t* self);
    
    /// <summary>
    /// Same shape as bwl but on std.bs; the bool again needs U1 so that exactly one byte crosses.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void ccj(std.bs* self, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Built, ulong _Newsize);
    
    /// <summary>
    /// Takes only the self pointer and returns nothing, so its effect is on the pointed-to object.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void ccq(std.gc* self);
    
    /// <summary>
    /// _First and _Last are pointers of one element type and _Dest a third of that type, _Al a
    /// std.ha pointer, typeTag an untyped pointer and category an iterator tag passed by value; the
    /// return is a pointer of the element type. dfj and dfk below follow the same shape with other
    /// element types.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe CImageDataAccess.Datum* cgt(CImageDataAccess.Datum* _First, CImageDataAccess.Datum* _Last, CImageDataAccess.Datum* _Dest, std.ha* _Al, void* typeTag, std._Nonscalar_ptr_iterator_tag category);
    
    /// <summary>
    /// Self-only call, like ccq, here on a std.jt.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void cmo(std.jt* self);
    
    /// <summary>
    /// result is both an argument and the return type, so the caller allocates the std.mg that
    /// result points to and gets a pointer of that type back; _Keyval is passed by pointer, not
    /// copied.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.mg* crq(std.mf* self, std.mg* result, VELRENIAFileEngine.EImagePlaneProperty* _Keyval);
    
    /// <summary>
    /// _Buckets is a 64-bit count passed by value; csa below has the same shape for std.mh.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void crr(std.mf* self, ulong _Buckets);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void crv(std.mp* self);
    
    /// <summary>
    /// Same result-plus-key shape as crq, here with a std.av key, the type that bwj and czv also
    /// take.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.mi* crz(std.mh* self, std.mi* result, std.av* _Keyval);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void csa(std.mh* self, ulong _Buckets);
    
    /// <summary>
    /// csg, cth and cty each take only a self pointer; cth and cty act on the std.mq and std.mu
    /// types that cwg and cwo below take as self.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void csg(std.mt* self);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void cth(std.mq* self);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void cty(std.mu* self);
    
    /// <summary>
    /// _Where is a std.ls passed by value, so the whole struct is copied onto the native stack,
    /// while _Val is a pointer; _Count is 64-bit and result again doubles as the returned pointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.nr* cwg(std.mq* self, std.nr* result, std.ls _Where, ulong _Count, std.lu* _Val);
    
    /// <summary>
    /// Mirrors cwg with std.mu, std.lt, std.lv and std.ny in place of std.mq, std.ls, std.lu and
    /// std.nr.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.ny* cwo(std.mu* self, std.ny* result, std.lt _Where, ulong _Count, std.lv* _Val);
    
    /// <summary>
    /// Takes self and two untyped pointers and returns a std.nb pointer; cyh below has the same
    /// layout with std.nk and std.nj.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.nb* cyc(std.nc* self, void* _Larg, void* _Parg);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.nj* cyh(std.nk* self, void* _Larg, void* _Parg);
    
    /// <summary>
    /// The return attribute reads the bool result as a single byte (U1), and any nonzero byte
    /// becomes true; both arguments are std.av pointers.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool czv(std.av* _Left, std.av* _Right);
    
    /// <summary>
    /// Takes a start pointer and a 64-bit count rather than an end pointer, plus _Pval, a std.nt
    /// pointer _Al, typeTag and the iterator tag; dck below repeats it for std.lv and std.oa.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void dci(std.lu* _First, ulong _Count, std.lu* _Pval, std.nt* _Al, void* typeTag, std._Nonscalar_ptr_iterator_tag category);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void dck(std.lv* _First, ulong _Count, std.lv* _Pval, std.oa* _Al, void* typeTag, std._Nonscalar_ptr_iterator_tag category);
    
    /// <summary>
    /// Self-only call on std.mk, the same type dgs below takes as _Ptr.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void der(std.mk* self);
    
    /// <summary>
    /// Same range shape as cgt, with std.lu elements and the std.nt type that dci uses for _Al.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.lu* dfj(std.lu* _First, std.lu* _Last, std.lu* _Dest, std.nt* _Al, void* typeTag, std._Nonscalar_ptr_iterator_tag category);
    
    /// <summary>
    /// Repeats dfj for std.lv elements and std.oa, matching dck.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe std.lv* dfk(std.lv* _First, std.lv* _Last, std.lv* _Dest, std.oa* _Al, void* typeTag, std._Nonscalar_ptr_iterator_tag category);
    
    /// <summary>
    /// _Ptr and value are both pointers; dgs below pairs std.mk with std.mm the same way.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void dgr(std.mj* _Ptr, std.ml* value);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void dgs(std.mk* _Ptr, std.mm* value);
    
    /// <summary>
    /// No arguments and a one-byte bool result; dho below has the identical signature, so the two
    /// differ only by the entry name they bind to.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool dhn();
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool dho();
    
    /// <summary>
    /// dhr and dii take nothing and return nothing.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void dhr();
    
    /// <summary>
    /// Takes a pointer to a LanguageSupport value as self and returns nothing.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern unsafe void dif(b.LanguageSupport* self);
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void dii();
    
    /// <summary>
    /// Both exit callbacks take no arguments and return void, and their bodies run in native code.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void _exit_callback();
    
    [System.Runtime.InteropServices.DllImportAttribute(NativeModule, SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal static extern void _app_exit_callback();
    
    /// <summary>
    /// Keeps the lock object alive through a GC handle stored in LockHandle.
    /// </summary>
    internal static unsafe void div(object value)
    {
        // GCHandle.Alloc with no type gives a Normal handle, which keeps value reachable until
        // Free is called; ToIntPtr and then ToPointer turn the handle into a raw pointer that fits
        // the LockHandle field. Each call allocates a new handle and replaces whatever LockHandle
        // held.
        LockHandle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>
    /// Returns the lock object, or null when none has been set.
    /// </summary>
    internal static unsafe object diw()
    {
        // FromIntPtr throws InvalidOperationException on a zero handle, so this check is what lets
        // diw return null before div has run or after dix.
        if (LockHandle == null)
        {
            return null;
        }
        // Rebuilding the GCHandle from the stored pointer and reading Target gives back the object
        // passed to div.
        return System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(LockHandle)).Target;
    }

    /// <summary>
    /// Frees the lock object's handle and clears LockHandle.
    /// </summary>
    internal static unsafe void dix()
    {
        // Needs a prior div: with LockHandle null the pointer becomes IntPtr.Zero and FromIntPtr
        // throws InvalidOperationException, so a second dix in a row also throws. Free releases
        // the handle, and the object can then be collected once nothing else references it.
        System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(LockHandle)).Free();
        // Clearing the field right after Free keeps diw from rebuilding a freed handle; diw
        // returns null instead.
        LockHandle = null;
    }
}
