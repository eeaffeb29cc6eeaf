/*
 * Looks up a named string in the assembly's resources, returning null when none exists.
 */
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController
{
    internal static class ResourceHelper
    {
        internal static string GetString(string resourceName)
        {
            return Resources.ResourceManager.GetString(resourceName);
        }
    }
}
