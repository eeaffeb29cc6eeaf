/*
 * Names three request kinds, implicitly numbered 0, 1 and 2.
 */
namespace BelleRo.DeviceWrapper
{
    public enum ApplicationRequest
    {
        CloseSplashScreen,
        MakeApplicationWindowActive,
        RunOlympusKeypadJournal
    }
}
