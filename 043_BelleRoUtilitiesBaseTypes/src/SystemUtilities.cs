using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BelleRo.Utilities.BaseTypes {
   /// <summary>
   /// Functions to access information about the operating system and platform.
   /// </summary>
   public static class SystemUtilities {
      private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, out bool isWow64Process);

      /// <summary>
      /// Get a value indicating whether the current process is running in 64-bits or not.
      /// </summary>
      public static bool IsProcess64Bit() {
         // A pointer is 8 bytes only in a 64-bit process and 4 bytes in a 32-bit one.
         return IntPtr.Size == 8;
         }

      /// <summary>
      /// Get a value indicating whether the OS is running a 64-bit process or not.
      /// </summary>
      [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
      public static bool IsOS64Bit() {
         // A 64-bit process implies a 64-bit OS. Otherwise the OS is 64-bit only when this 32-bit
         // process runs under WOW64.
         return IsProcess64Bit() || (!IsProcess64Bit() && _Is32BitProcessOn64BitProcessor());
         }

      [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
      private static IsWow64ProcessDelegate _GetIsWow64ProcessDelegate() {
         // IsWow64Process is looked up at run time rather than imported. This lets a system
         // without that export be handled by returning null instead of failing to bind.
         IntPtr handle = NativeMethods.LoadLibrary("kernel32");
         if (handle != IntPtr.Zero) {
            IntPtr fnPtr = NativeMethods.GetProcAddress(handle, "IsWow64Process");
            if (fnPtr != IntPtr.Zero)
               return (IsWow64ProcessDelegate)Marshal.GetDelegateForFunctionPointer(fnPtr, typeof(IsWow64ProcessDelegate));
            }
         return null;
         }

      [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
      private static bool _Is32BitProcessOn64BitProcessor() {
         IsWow64ProcessDelegate fnDelegate = _GetIsWow64ProcessDelegate();
         if (fnDelegate == null) {
            // When the function is absent, the OS is reported as not 64-bit.
            return false;
            }
         bool isWow64;
         bool ret = fnDelegate.Invoke(Process.GetCurrentProcess().Handle, out isWow64);
         // A failed call is treated the same as "not under WOW64".
         if (!ret) {
            return false;
            }
         else {
            return isWow64;
            }
         }
      }
   }
