internal partial class Module1
{
    /// <summary>
    /// The native functions that the decompiled glue declares with an empty library name were
    /// compiled into this same mixed-mode module; they are bound to it by name.
    /// </summary>
    internal const string NativeModule = "BelleRo.DeviceWrapper.dll";
}
