/*
 * Per-document registry of exportables: Register appends in call order without checking for null
 * or duplicates, and GetAllRegisteredExportables returns the live list itself rather than a copy.
 */
using System.Collections.Generic;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal class DocumentExport : IExport
    {
        private readonly List<IExportable> _exportables;

        public DocumentExport()
        {
            _exportables = new List<IExportable>();
        }

        public void Register(IExportable exportable)
        {
            _exportables.Add(exportable);
        }

        public IEnumerable<IExportable> GetAllRegisteredExportables()
        {
            return _exportables;
        }
    }
}
