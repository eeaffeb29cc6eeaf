/*
 * Declares the native start-up state and routines bound through NativeModule, keeps the managed
 * start-up's lock object in a GC handle, takes ownership of BSTRs from the native layer, and reads
 * and writes profile (.ini) values for the device and VInput callbacks. Each profile entry point
 * builds its file path in a stack buffer with GetDeviceIniFilePath or GetVInputIniFilePath. It
 * then forwards to one shared private reader or writer, so the two sets differ only in which path
 * builder they call. The lock handle is set by aqc and read by aqd. aqe frees it and expects a
 * handle that aqc set.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// Members of the module that the decompiled glue in Module1.cs calls but does not declare: the
/// native start-up and C runtime routines compiled into this module (bound like the other native
/// declarations, through NativeModule), the native start-up globals, the stored configuration
/// folders, the profile (.ini) readers and writers of the device and VInput callbacks, and the lock
/// object of the managed start-up code.
/// </summary>
internal partial class Module1
{
    internal static uint __native_dllmain_reason = uint.MaxValue;

    internal static __enative_startup_state __native_startup_state;

    internal static bool acc;

    internal static bool ace;

    internal static bool acf;

    internal static bool aco;

    internal static int acg;

    internal static ulong aen;

    internal static unsafe delegate*<void>* aeo;

    internal static unsafe delegate*<void>* aep;

    /// <summary>The device configuration folder (ANSI, HGlobal), or null while none is set.</summary>
    internal static unsafe sbyte* iz;

    /// <summary>The VInput configuration folder (ANSI, HGlobal), or null while none is set.</summary>
    internal static unsafe sbyte* wx;

    /// <summary>The size of the buffers the profile readers and writers use for paths and values.</summary>
    private const int ProfileBufferSize = 260;

    /// <summary>
    /// This and the declarations below bind by entry name to NativeModule with the Cdecl
    /// convention. SetLastError keeps the Win32 error for callers to read after the call, and the
    /// U1 marshalling passes each bool as one byte.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ajf(std._Facet_holder* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Built, ulong _Newsize);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool aou();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool aov();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void aoy();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void apm(CrtImplementationDetails.LanguageSupport* self);

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void app();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _exit_callback();

    [System.Runtime.InteropServices.DllImport(NativeModule, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _app_exit_callback();

    /// <summary>
    /// Keeps the lock object alive through a GC handle stored in lockHandle.
    /// </summary>
    internal static unsafe void aqc(object value)
    {
        // GCHandle.Alloc makes a normal handle, so the object stays reachable until aqe frees it.
        // The handle is stored as a raw pointer so it fits in lockHandle.
        lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>
    /// Returns the lock object, or null when none has been set.
    /// </summary>
    internal static unsafe object aqd()
    {
        // A null lockHandle means aqc has not run, or aqe has since cleared it.
        if (lockHandle == null)
        {
            return null;
        }
        // Target is the object that was passed to aqc.
        return GCHandle.FromIntPtr(new IntPtr(lockHandle)).Target;
    }

    /// <summary>
    /// Frees the lock object's handle and clears lockHandle.
    /// </summary>
    internal static unsafe void aqe()
    {
        // Freeing the handle lets the object be collected. lockHandle is cleared right after, so a
        // later aqd returns null instead of resolving a freed handle.
        GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
        lockHandle = null;
    }

    /// <summary>
    /// Takes over a BSTR returned by the native layer: copies it to a string and frees it. A null
    /// BSTR gives an empty string.
    /// </summary>
    internal static unsafe string TakeBSTR(char* bstr)
    {
        // new string(char*) copies characters up to the first zero character, so a BSTR holding an
        // embedded zero is cut off at that point.
        string text = new string(bstr);
        // The BSTR is freed only after the copy, because the string no longer refers to native
        // memory; the caller must not use bstr again.
        Marshal.FreeBSTR(new IntPtr(bstr));
        return text;
    }

    #region Profile (.ini) values of the device and VInput callbacks

    /// <summary>
    /// Reads a floating-point value: the default when the key is missing or empty, else the text
    /// read as a number.
    /// </summary>
    private static unsafe bool ProfileGetDouble(sbyte* iniPath, sbyte* strSectionName, sbyte* strKeyName, double dpDefaultValue, double* dpValue)
    {
        // The buffer lives on the stack until the method returns. GetPrivateProfileStringA
        // truncates a longer value to fit its ProfileBufferSize bytes.
        sbyte* buffer = stackalloc sbyte[ProfileBufferSize];
        // A single zero byte is an empty default, so a missing key leaves buffer empty and the
        // length test below picks dpDefaultValue.
        sbyte empty = 0;
        // For example, if the key holds "2.5", the buffer has length 3 and atof gives 2.5; if the
        // key is missing, the length is 0 and the result is dpDefaultValue. Text that atof cannot
        // parse, such as "abc", gives 0.0 rather than the default.
        GetPrivateProfileStringA(strSectionName, strKeyName, &empty, buffer, ProfileBufferSize, iniPath);
        *dpValue = lstrlenA(buffer) == 0 ? dpDefaultValue : atof(buffer);
        // Returns true whatever was read, so callers see the default value rather than a failure.
        return true;
    }

    /// <summary>
    /// GetPrivateProfileIntA returns lDefaultValue when the key is missing, and the cast back to
    /// int restores the sign of a negative value.
    /// </summary>
    private static unsafe bool ProfileGetLong(sbyte* iniPath, sbyte* strSectionName, sbyte* strKeyName, int lDefaultValue, int* lValue)
    {
        *lValue = (int)GetPrivateProfileIntA(strSectionName, strKeyName, lDefaultValue, iniPath);
        return true;
    }

    /// <summary>
    /// strValue must have room for cbValue bytes. strDefaultValue is copied into it when the key is
    /// missing.
    /// </summary>
    private static unsafe bool ProfileGetString(sbyte* iniPath, sbyte* strSectionName, sbyte* strKeyName, sbyte* strDefaultValue, sbyte* strValue, int cbValue)
    {
        GetPrivateProfileStringA(strSectionName, strKeyName, strDefaultValue, strValue, (uint)cbValue, iniPath);
        return true;
    }

    /// <summary>
    /// Writes a value given as text; true when the profile was written.
    /// </summary>
    private static unsafe bool ProfileSetText(sbyte* iniPath, sbyte* strSectionName, sbyte* strKeyName, string value)
    {
        // StringToHGlobalAnsi copies the managed text into ANSI native memory, and the finally
        // block frees that memory even when the write throws.
        IntPtr text = Marshal.StringToHGlobalAnsi(value);
        try
        {
            return ProfileSetString(iniPath, strSectionName, strKeyName, (sbyte*)text.ToPointer());
        }
        finally
        {
            Marshal.FreeHGlobal(text);
        }
    }

    private static unsafe bool ProfileSetString(sbyte* iniPath, sbyte* strSectionName, sbyte* strKeyName, sbyte* strValue)
    {
        // WritePrivateProfileStringA returns nonzero on success, so this is true only when the
        // profile was written.
        return WritePrivateProfileStringA(strSectionName, strKeyName, strValue, iniPath) != 0;
    }

    /// <summary>
    /// agu to agz use the device configuration file and aky to ald use the VInput one. Each builds
    /// the path in a stack buffer of ProfileBufferSize bytes and forwards to the matching shared
    /// reader or writer.
    /// </summary>
    internal static unsafe bool agu(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpDefaultValue, double* dpValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetDeviceIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileGetDouble(path, strSectionName, strKeyName, dpDefaultValue, dpValue);
    }

    internal static unsafe bool agv(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lDefaultValue, int* lValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetDeviceIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileGetLong(path, strSectionName, strKeyName, lDefaultValue, lValue);
    }

    internal static unsafe bool agw(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strDefaultValue, sbyte* strValue, int cbValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetDeviceIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileGetString(path, strSectionName, strKeyName, strDefaultValue, strValue, cbValue);
    }

    internal static unsafe bool agx(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetDeviceIniFilePath(strRootName, path, ProfileBufferSize);
        // The "R" format gives text that parses back to the same double. Invariant culture keeps
        // the text independent of the user's culture, for example 1234.5 is written "1234.5"
        // rather than "1234,5", matching what atof in ProfileGetDouble reads.
        return ProfileSetText(path, strSectionName, strKeyName, dpValue.ToString("R", CultureInfo.InvariantCulture));
    }

    internal static unsafe bool agy(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetDeviceIniFilePath(strRootName, path, ProfileBufferSize);
        // The value is written as plain invariant digits, for example -42 becomes "-42", which
        // GetPrivateProfileIntA in ProfileGetLong reads back.
        return ProfileSetText(path, strSectionName, strKeyName, lValue.ToString(CultureInfo.InvariantCulture));
    }

    internal static unsafe bool agz(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetDeviceIniFilePath(strRootName, path, ProfileBufferSize);
        // strValue is already ANSI native text, so it goes straight to the writer with no copy or
        // free.
        return ProfileSetString(path, strSectionName, strKeyName, strValue);
    }

    internal static unsafe bool aky(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpDefaultValue, double* dpValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        // Works the same as agu, except that the path comes from GetVInputIniFilePath.
        GetVInputIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileGetDouble(path, strSectionName, strKeyName, dpDefaultValue, dpValue);
    }

    internal static unsafe bool akz(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lDefaultValue, int* lValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetVInputIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileGetLong(path, strSectionName, strKeyName, lDefaultValue, lValue);
    }

    internal static unsafe bool ala(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strDefaultValue, sbyte* strValue, int cbValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetVInputIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileGetString(path, strSectionName, strKeyName, strDefaultValue, strValue, cbValue);
    }

    internal static unsafe bool alb(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, double dpValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetVInputIniFilePath(strRootName, path, ProfileBufferSize);
        // Uses the same round-trip "R" invariant format as agx, so values written here read back
        // exactly through aky.
        return ProfileSetText(path, strSectionName, strKeyName, dpValue.ToString("R", CultureInfo.InvariantCulture));
    }

    internal static unsafe bool alc(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, int lValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetVInputIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileSetText(path, strSectionName, strKeyName, lValue.ToString(CultureInfo.InvariantCulture));
    }

    internal static unsafe bool ald(sbyte* strRootName, sbyte* strSectionName, sbyte* strKeyName, sbyte* strValue)
    {
        sbyte* path = stackalloc sbyte[ProfileBufferSize];
        GetVInputIniFilePath(strRootName, path, ProfileBufferSize);
        return ProfileSetString(path, strSectionName, strKeyName, strValue);
    }

    #endregion
}
