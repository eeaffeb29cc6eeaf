// Stand-in for the C++/CLI runtime start-up pieces (<CrtImplementationDetails>, here the namespace
// "b") and the Windows/COM/CRT value types (VARIANT, BSTR, SAFEARRAY, exception records) that the
// mixed-mode image-file engine module passes around. All of them are opaque here: the glue only
// moves pointers to them and reads them through raw offsets.
using System;

namespace b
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
public struct pd { }

public enum __enative_startup_state
{
    __uninitialized = 0,
    __initializing,
    __initialized,
}

public struct _EXCEPTION_POINTERS { }
public struct HINSTANCE__ { }
public struct _s__ThrowInfo { }
public struct _ldiv_t { }
public struct tagSAFEARRAY { }
public struct tagVARIANT { }
public struct _variant_t { }

public struct _bstr_t
{
    public struct Data_t { }
}
