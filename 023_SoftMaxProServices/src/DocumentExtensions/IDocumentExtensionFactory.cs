using SoftMaxPro.Services;

namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// Builds the extension of a plug-in for each document the application creates.
    /// </summary>
    public interface IDocumentExtensionFactory
    {
        IDocumentExtension Build(IDocumentServices documentServices);
    }
}
