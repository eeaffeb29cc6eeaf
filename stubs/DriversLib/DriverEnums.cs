// Stand-in for the device-driver type library (DriversLib) of the native microscope drivers: the
// callback enums that the drivers pass to BelleRo.DeviceWrapper's device callback. Only the
// members the wrapper names are listed.
namespace DriversLib
{
    public enum tagECallbackLicenseError
    {
        Denied = 0,
        Allowed = 1,
    }

    public enum tagECallbackAppNotify
    {
        PositionChanged = 0,
        ManualPositionChanged,
        ParameterChanged,
        AsyncStageMoveStarted,
        AsyncStageMoveEnded,
    }

    public enum tagECallbackAppRequestAction
    {
        CloseSplashScreen = 0,
        MakeApplicationWindowActive,
        RunKeypadJournal,
    }

    public enum tagEAppValueId
    {
        ConfigurationFolder = 0,
    }

    public enum tagECallbackStatusLogMessage
    {
        Information = 0,
        Warning,
        Error,
    }
}
