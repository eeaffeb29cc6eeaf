/*
 * Provides static entry points into Module1: initialization and shutdown pass straight through,
 * and RunTestFunction marshals two strings to ANSI for a named test and returns its text.
 */
using System;
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	public class Utility
	{

		public static String RunTestFunction(String testName, String path)
		{
			unsafe
			{
				IntPtr testNamePtr = Marshal.StringToHGlobalAnsi(testName);
				IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);

				// The returned text is copied into a managed string before the two ANSI buffers
				// are freed.
				String ret = new string(Module1.RunTest(((sbyte*)testNamePtr.ToPointer()), ((sbyte*)pathPtr.ToPointer())));

				Marshal.FreeHGlobal(testNamePtr);
				Marshal.FreeHGlobal(pathPtr);

				return ret;
			}		
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Initialize()
		{
			return Module1.Initialize();
		}

		public static void Shutdown()
		{
			Module1.Shutdown();
		}
		
		internal static AdvancedProcessingCallbacks _advancedProcessingCallbacks = null;
		
	}

} // End namespace
