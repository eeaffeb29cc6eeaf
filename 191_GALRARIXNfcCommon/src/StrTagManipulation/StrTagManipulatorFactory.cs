/*
 * Returns the string-tag manipulator as IStrTagManipulator, built either on the default comm
 * server or on a given server plus a module name that must match the device string exactly.
 */
using System;
using Apex.Remoting;
using GALRARIX.Nfc.Common.TagConnecting;

namespace GALRARIX.Nfc.Common.StrTagManipulation
{
	// Factory class for STR Tag manipulator
    public static class StrTagManipulatorFactory
    {
		public static IStrTagManipulator GenerateStrTagManip(Action stopNfcTerminal)
		{
			return StrTagManipulator.Generate(stopNfcTerminal);
		}

		public static IStrTagManipulator GenerateStrTagManip(Action stopNfcTerminal, ICommServer commServer, string moduleName)
        {
            return StrTagManipulator.Generate(commServer, stopNfcTerminal, moduleName);
        }
    }
}
