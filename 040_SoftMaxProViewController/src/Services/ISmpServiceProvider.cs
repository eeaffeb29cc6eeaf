using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;
using GALRARIX.ExceptionLogging;

namespace SoftMaxPro.ViewController.Services
{
    /// <summary>
    /// The same as an IApplicationServiceProvider with additional members needed by the ViewController layer since it is initialized later in the app startup lifecycle.
    /// </summary>
    internal interface ISmpServiceProvider : IApplicationServiceProvider
    {
        /// <summary>
        /// Adds an IDocumentExtensionFactory capable of create document extensions for the given key.
        /// </summary>
        void AddDocumentExtensionFactory(IDocumentExtensionFactory extensionFactory);

        /// <summary>
        /// Initializes the provider for use by the ViewController.
        /// </summary>
        /// <param name="user">Access to notifying the user.</param>
        /// <param name="dispatcher">Access to the UI and View thread.</param>
        void Initialize(IUser user, IDispatcher dispatcher);
    }
}
