/*
 * Collects a document's exportable parts through registration.
 */
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.Services
{
    public interface IExport
    {
        void Register(IExportable exportable);
    }
}
