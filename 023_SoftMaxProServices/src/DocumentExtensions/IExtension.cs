using SoftMaxPro.Services;

namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// A plug-in of the application, found in its Plugins folder; it gets the application's
    /// services once, at start.
    /// </summary>
    public interface IExtension
    {
        void SetServices(IApplicationServiceProvider appServiceProvider);
    }
}
