/*
 * Receives the plugin interface so it can display user account information.
 */
namespace GALRARIX.GxPInterface
{
    public interface IAccountInformationRequestHandler
    {
        void DisplayUserAccountInformation(IGxPInterface gxPInterface);
    }
}
