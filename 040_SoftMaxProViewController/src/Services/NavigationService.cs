/*
 * Exposes the document controller's selected document and republishes its DocumentSelectionChanged
 * as SelectionChanged with empty event args, so listeners read SelectedDocument to learn the new
 * selection.
 */
using System;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal class NavigationService : INavigationService
    {
        private IDocumentController _documentController;

        public event EventHandler SelectionChanged;

        public NavigationService(IDocumentController documentController)
        {
            _documentController = documentController;
            // Subscribed once here and not removed in this class.
            _documentController.DocumentSelectionChanged += (sender, args) => OnSelectionChanged();
        }

        public IDocumentPublic SelectedDocument => _documentController.SelectedDocument;

        protected virtual void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
