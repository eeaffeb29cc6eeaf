/*
 * Device roles with explicit values 0 through 14; since each value is pinned, reordering members
 * keeps their numbers, and a new member needs an unused one.
 */
namespace BelleRo.Globals
{
    public enum DeviceUsage
    {
        Unknown = 0,
        Any = 1,
        Illumination = 2,
        Shutter = 3,
        ZMotor = 4,
        StageX = 5,
        StageY = 6,
        Magnification = 7,
        Camera = 8,
        Laser = 9,

        // The names 025 (BelleRo.Acquisition) uses.
        Frap = 10,
        MagnificationObjectiveControlDeviceRevolver = 11,
        MagnificationObjectiveControlDeviceXPosition = 12,
        MagnificationObjectiveControlDeviceYPosition = 13,
        MagnificationObjectiveControlDeviceZPosition = 14,
    };
}
