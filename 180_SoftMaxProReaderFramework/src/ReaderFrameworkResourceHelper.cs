namespace SoftMaxPro.ReaderFramework
{
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Gets string values from the ReaderFramework.dll resource manager
    /// </summary>
    public static class ReaderFrameworkResourceHelper
    {
        /// <summary>
        /// Returns the string corresponding to the resource name string passed in,
        /// fromthe SoftMaxPro.ReaderFramework.Resources resource manager
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static string GetString(string resourceName)
        {
            // Uses the current UI culture; a name not in the resources gives null, which callers
            // such as the Offline comparisons do not guard against.
            return SoftMaxPro.ReaderFramework.Properties.Resources.ResourceManager.GetString(resourceName);
        }
    }
}
