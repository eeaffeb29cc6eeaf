/*
 * Access modes numbered 0 to 3; Undefined is 0 and so is the default value.
 */
namespace BelleRo.DeviceWrapper
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32")]
    public enum CameraParameterAccess
    {
        Undefined,
        ReadOnly,
        WriteOnly,
        ReadWrite
    }
}
