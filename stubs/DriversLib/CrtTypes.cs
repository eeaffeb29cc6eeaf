// Stand-in for the C++/CLI runtime start-up pieces (<CrtImplementationDetails>) and the Windows,
// COM and CRT value types that the mixed-mode device wrapper module passes around. The Windows
// types are opaque: the wrapper only moves pointers to them.
using System;

namespace CrtImplementationDetails
{
    public struct Progress
    {
        public enum State
        {
            NotStarted = 0,
            Started,
            Completed,
        }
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

/// <summary>The GC-root holder of the language support object (one handle-sized slot).</summary>
public struct GCRootString
{
    public long handle;
}

public enum __enative_startup_state
{
    __uninitialized = 0,
    __initializing,
    __initialized,
}

public struct _EXCEPTION_POINTERS { }
public struct _s__ThrowInfo { }
public struct HINSTANCE__ { }
public struct HWND__ { }
public struct tagSAFEARRAY { }
public struct tagSAFEARRAYBOUND
{
    public uint cElements;
    public int lLbound;
}
public struct tagVARIANT { }
