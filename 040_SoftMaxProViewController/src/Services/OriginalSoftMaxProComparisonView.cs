/*
 * Built-in comparison view for one document: zooming changes the document's ContentScale in steps
 * of 0.1, gated by checks against 0.11 and 2, and choosing the view calls SetComparisonView on the
 * document. ZoomFactorChanged fires after every zoom call, whether or not the scale changed, and
 * whenever the document raises ViewChanged.
 */
using System;
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.ViewController.Services
{
    public class OriginalSoftMaxProComparisonView : IDocumentView, IZoomableView, IOriginalView
    {
        private readonly IDocumentViewRelated _document;
        public const string OriginalViewId = "ComparisonView";
        public string Description { get; } = "Show comparison view";
        public string Name { get; } = "Comparison";

        public OriginalSoftMaxProComparisonView(IDocumentViewRelated document)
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
            // The bound is checked before stepping, so from 1.95 one step reaches 2.05, and at 2
            // or above nothing changes.
            if (_document.ContentScale < GetMaximumZoom())
            {
                _document.ContentScale += 0.1;
            }
            OnZoomFactorChanged();
        }

        public void ZoomOut()
        {
            // From 1.0 the steps go down to about 0.1 and then stop, because about 0.1 is not
            // above 0.11.
            if (_document.ContentScale > GetMinimumZoom())
            {
                _document.ContentScale -= 0.1;
            }
            OnZoomFactorChanged();
        }

        public double ZoomFactor => _document.ContentScale;

        public double GetMinimumZoom()
        {
            return 0.11;
        }

        public double GetMaximumZoom()
        {
            return 2;
        }

        public void SetOriginalViewOnDocument()
        {
            _document.SetComparisonView();
        }

        protected virtual void OnZoomFactorChanged()
        {
            ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
