using System.Windows;

namespace SoftMaxPro.ViewController
{
    public class SMPResourceHelper
    {
        /// <summary>
        ///     This method returns the resource object given the key by looking in application level resource
        /// </summary>
        /// <param name="resourceKey">The resource key</param>
        /// <returns>The resource object</returns>
        public virtual object GetAppResource(string resourceKey)
        {
            // Service used to access application level resources
            return Application.Current.FindResource(resourceKey);
        }
    }
}
