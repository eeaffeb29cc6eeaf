/// <summary>
/// The native driver layer that the wrapper classes call (device manager sessions, components,
/// hardware-manager objects, the device and camera callbacks, the VInput camera drivers, and the
/// allocation and library calls on their paths) is declared by DeviceWrapperNative. The other
/// native functions that the decompiled glue declares with an empty library name, which only the
/// C++ start-up and the drivers' callbacks reach, were compiled into this same mixed-mode module;
/// they are bound to it by name.
/// </summary>
internal partial class Module1 : DeviceWrapperNative.NativeFunctions
{
    internal const string NativeModule = "BelleRo.DeviceWrapper.dll";
}
