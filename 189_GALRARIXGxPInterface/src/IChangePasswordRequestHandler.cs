/*
 * Runs a password change for a session and reports error, success or connection state through
 * separate message calls.
 */
namespace GALRARIX.GxPInterface
{
    public interface IChangePasswordRequestHandler
    {
        bool ChangePassword(IGxPInterface iGxPInterface, string sessionId, string message);
        void Error(string message);
        void Success();

        void UserConnectedOfflineMessageBox();
        void UserNotConnectedMessageBox();
    }
}
