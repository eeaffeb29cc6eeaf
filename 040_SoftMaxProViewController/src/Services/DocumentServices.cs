/*
 * Holds everything attached to one document: its view manager, persistence, export registry and a
 * set of extensions keyed by concrete type. RegisterExtension registers the extension with the
 * document, then replaces and unregisters any stored extension of the same type. GetExtension
 * returns the first stored extension whose type is assignable to the requested one, and
 * DocumentClosed unregisters all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal class DocumentServices : IDocumentServices
    {
        private readonly IDocumentPublic _document;
        private readonly Dictionary<Type, IDocumentExtension> _allDocumentExtensions;
        
        public DocumentServices(IDocumentPublic document)
        {
            if (document == null) throw new ArgumentNullException("document");
            _document = document;
            Views = new DocumentViewManager(document as IDocumentViewRelated);
            Persistence = new DocumentPersistence();
            Export = new DocumentExport();
            _allDocumentExtensions = new Dictionary<Type, IDocumentExtension>();
        }

        public IDocumentPublic Document { get { return _document; } }

        public IDocumentViews Views { get; }

        public IPersistence Persistence { get; }

        public IExport Export { get; }

        public TExt GetExtension<TExt>() where TExt : IDocumentExtension
        {
            var genType = typeof(TExt);
            // Matching is by assignability, so asking for an interface or base type returns
            // whichever matching entry the dictionary enumerates first; with no match the result
            // is default(TExt), which is null for reference types.
            foreach (var @extension in _allDocumentExtensions.Where(@extension => genType.IsAssignableFrom(@extension.Key)))
            {
                return (TExt)@extension.Value;
            }
            return default(TExt);
        }

        public void RegisterExtension(IDocumentExtension extension)
        {
            if (extension == null) throw new ArgumentNullException("extension");
            // The new extension is registered before the old one of the same type is unregistered,
            // so for a moment both are attached to the document.
            extension.Register(_document);
            var type = extension.GetType();
            if (_allDocumentExtensions.ContainsKey(type))
            {
                var exisitingExtension = _allDocumentExtensions[type];
                exisitingExtension.Unregister();
                _allDocumentExtensions[type] = extension;
            }
            else
            {
                _allDocumentExtensions.Add(type, extension);
            }
        }

        public void DocumentClosed()
        {
            foreach (var @extension in _allDocumentExtensions)
            {
                @extension.Value.Unregister();
            }
        }
    }
}
