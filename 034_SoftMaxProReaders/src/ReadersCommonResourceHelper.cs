/*
 * Looks up a named string in the ReadersCommon resources; ResourceManager returns null when no
 * such resource exists.
 */
using System.Resources;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers
{
    public static class ReadersCommonResourceHelper
    {
        public static string GetString(string resourceName)
        {
            ResourceManager resourceManager = Resources.ResourceManager;
            return resourceManager.GetString(resourceName);
        }

    }
}
