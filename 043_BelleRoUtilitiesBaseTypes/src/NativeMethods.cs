using System;
using System.Runtime.InteropServices;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// The kernel32 functions used to look up exports at run time.
   /// </summary>
   internal static class NativeMethods {

      [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
      internal static extern IntPtr LoadLibrary(string fileName);

      [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, BestFitMapping = false)]
      internal static extern IntPtr GetProcAddress(IntPtr module, string procName);
      }
   }
