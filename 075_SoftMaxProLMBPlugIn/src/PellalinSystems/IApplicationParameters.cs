/*
 * Describes an external application launch: name, working directory, arguments, path, start retry
 * count, close-on-disconnect flag, and an equality check against another description.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IApplicationParameters
    {
        string AppName();

        string WorkingDirectory();

        string Args();

        string AppPath();

        int TimesToTryStartApplication();

        bool IsCloseOnDisconnect();

        bool IsSameAs(IApplicationParameters applicationParameters);
    }
}
