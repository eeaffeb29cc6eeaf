/*
 * Built-in document view: zooming changes the document's ContentScale in steps of 0.1, gated by
 * checks against 0.71 and 2, and choosing the view calls SetClassicView on the document. The scale
 * lives on the document, so it is shared with the comparison view built for the same document;
 * ZoomFactorChanged fires after every zoom call and on the document's ViewChanged.
 */
using System;
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.ViewController.Services
{
    public class OriginalSoftMaxProDocumentView : IDocumentView, IZoomableView, IOriginalView
    {
        private readonly IDocumentViewRelated _document;
        public const string OriginalViewId = "OriginalViews";
        public string Description { get; } = "Show document view";
        public string Name { get; } = "Document";

        public OriginalSoftMaxProDocumentView(IDocumentViewRelated document)
        {
            _document = document;
            _document.ViewChanged += (sender, args)=>OnZoomFactorChanged();
        }

        public bool IsVisible { get; set; }

        public System.Windows.FrameworkElement UI { get; private set; }

        public string Id
        {
            get { return OriginalViewId; }
        }

        public event EventHandler ZoomFactorChanged;

        public void ZoomIn()
        {
            // Checked before stepping, so from 1.95 one step reaches 2.05; at 2 or above nothing
            // changes.
            if (_document.ContentScale < GetMaximumZoom())
            {
                _document.ContentScale += 0.1;
            }
            OnZoomFactorChanged();
        }

        public void ZoomOut()
        {
            // From 1.0 the steps go 0.9, 0.8, about 0.7, then stop, because about 0.7 is not above
            // 0.71.
            if (_document.ContentScale > GetMinimumZoom())
            {
                _document.ContentScale -= 0.1;
            }
            OnZoomFactorChanged();
        }

        public double ZoomFactor => _document.ContentScale;

        public double GetMinimumZoom()
        {
            return 0.71;
        }

        public double GetMaximumZoom()
        {
            return 2;
        }

        public void SetOriginalViewOnDocument()
        {
            _document.SetClassicView();
        }

        protected virtual void OnZoomFactorChanged()
        {
            ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
