/*
 * Checks a navigation object for an error state, passing the message back through the out
 * parameter.
 */
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    public interface IUserInterfaceErrorSupport
    {
        bool IsUserInterfaceInErrorState(NavigationObject navigationObject, out string errorMessage);
    }
}
