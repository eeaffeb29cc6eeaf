/*
 * Tracks the views offered for one document and which one is current. It starts with the built-in
 * document and comparison views, with the document view current. Setting CurrentView switches the
 * document either to a built-in view or, for any other view, to an extended view by id, then
 * raises CurrentViewChanged.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    internal class DocumentViewManager : IDocumentViews
    {
        private List<IDocumentView> _allViews;
        private IDocumentView _currentView;
        private readonly OriginalSoftMaxProDocumentView originalSoftMaxProDocumentView;
        private readonly OriginalSoftMaxProComparisonView originalSoftMaxProComparisonView;
        private readonly IDocumentViewRelated _document;
        public event EventHandler CurrentViewChanged;

        public DocumentViewManager(IDocumentViewRelated document)
        {
            _document = document;
            originalSoftMaxProDocumentView = new OriginalSoftMaxProDocumentView(document);
            originalSoftMaxProComparisonView = new OriginalSoftMaxProComparisonView(document);
            _allViews = new List<IDocumentView>
            {
                originalSoftMaxProDocumentView,
                originalSoftMaxProComparisonView,
            };
            _currentView = originalSoftMaxProDocumentView;
        }

        public void AddView(IDocumentView view)
        {
            _allViews.Add(view);
        }

        public IEnumerable<IDocumentView> AllViews => _allViews;

        public IDocumentView CurrentView
        {
            get { return _currentView; }
            set
            {
                // Null falls back to the built-in document view, so CurrentView is never null
                // after a set.
                var newView = value ?? originalSoftMaxProDocumentView;
                _currentView = newView;
                
                var originalView = _currentView as IOriginalView;
                // Built-in views implement IOriginalView and switch the document themselves; added
                // views reach the document only through their Id.
                if (originalView != null)
                {
                    originalView.SetOriginalViewOnDocument();
                }
                else
                {
                    _document.SetExtendedView(_currentView.Id);
                }
                // Raised on every set, even when the same view is assigned again.
                OnCurrentViewChanged();
            } 
        }

        protected virtual void OnCurrentViewChanged()
        {
            CurrentViewChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
