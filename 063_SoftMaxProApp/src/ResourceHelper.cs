/*
 * Static access to the application's resource table: GetString returns a named string, and
 * GetBitmap casts a named object to a Bitmap.
 */
using SoftMaxProApp.Properties;
using System.Drawing;

namespace SoftMaxProApp
{
    public static class ResourceHelper
    {
        public static string GetString(string resourceName)
        {
            return Resources.ResourceManager.GetString(resourceName);
        }

        public static Bitmap GetBitmap(string resourceName)
        {
            return (Bitmap)Resources.ResourceManager.GetObject(resourceName);
        }
    }
}
