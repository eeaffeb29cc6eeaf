// Stand-in for the C++/CLI runtime start-up pieces (<CrtImplementationDetails>, here the namespace
// "d", and the native start-up globals) that a mixed-mode module carries.
using System;
using System.Runtime.InteropServices;

namespace d
{
    public enum Progress
    {
        NotStarted = 0,
        Started,
        Succeeded,
    }

    public struct LanguageSupport { }

    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException { get; }
    }

    public class ModuleUninitializer
    {
        public static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        /// <summary>Runs the handler when the domain unloads or the process exits.</summary>
        public void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}

public struct AppDomainContext { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct _GUID { }

public enum __scrt_native_startup_state
{
    uninitialized = 0,
    initializing,
    initialized,
}
