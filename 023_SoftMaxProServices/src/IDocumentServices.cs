/*
 * Services bound to one document: its views, persistence and export registries, plus typed lookup
 * of extensions.
 */
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.Services
{
    public interface IDocumentServices
    {
        IDocumentPublic Document { get; }
        IDocumentViews Views { get; }
        IPersistence Persistence { get; }
        IExport Export { get; }

        /// <summary>
        /// The constraint limits the lookup to IDocumentExtension types.
        /// </summary>
        TExt GetExtension<TExt>() where TExt : IDocumentExtension;
    }
}
