/*
 * Camera register addresses and register values. The two CAMERA_RDY values are the GPIO pin 1
 * settings that RecaptureImage switches between: one for retrying the last image, one for the next
 * image.
 */
namespace Pellalin.CameraDevice
{
    internal static class Fc2Registers
    {
        internal const uint SOFTWARE_TRIGGER = 0x62C;

        internal const uint GPIO_CTRL_PIN_1 = 0x1120;
        internal const uint GPIO_XTRA_PIN_1 = 0x1124;
        internal const uint CAMERA_RDY_GPIO_FOR_NEXT_IMAGE = 0x27102710;
        internal const uint CAMERA_RDY_GPIO_FOR_RETRY_OF_LAST_IMAGE = 0x9C409C40;
        internal const uint PIXEL_CLOCK_FREQ = 0x1AF0;
        internal const uint CAMERA_POWER = 0x610;
        internal const uint CAMERA_POWER_CTRL = 0x80000000;
    }
}
