using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;
using SoftMaxPro.ViewController;
using System;
using System.Windows.Input;

namespace SoftMaxProApp
{
    /// <summary>
    /// Zoom view model that provides data binding to the zoom functionality on a view.
    /// </summary>
    public class ZoomableDocumentViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// The document controller for this application.
        /// </summary>
        private readonly IDocumentController _documentController;

        /// <summary>
        /// The <see cref="IZoomableView"/> that is currently in context from the document controller.
        /// </summary>
        private IZoomableView _currentView;

        /// <summary>
        /// The views for the document that is currently in context.
        /// </summary>
        private IDocumentViews _currentDocumentViews;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="documentController">The document controller for this application.</param>
        public ZoomableDocumentViewModel(IDocumentController documentController)
        {
            _documentController = documentController;
            // The handler is attached before the initial view is read, so a selection change after
            // construction is not missed.
            documentController.DocumentSelectionChanged += DocumentSelectionChanged;
            // With no selected document at startup, there is no current view and zooming stays
            // disabled until a document is selected.
            if (_documentController.SelectedDocument != null)
            {
                AttachToDocument(_documentController.SelectedDocument);
            }
        }

        private void DocumentSelectionChanged(object sender, DocumentSelectedEventArgs documentSelectedEventArgs)
        {
            if (_currentDocumentViews != null)
            {
                // Detaching from the old document's views first means that document's view changes
                // no longer reach this view model.
                _currentDocumentViews.CurrentViewChanged -= CurrentDocumentViewsOnCurrentViewChanged;
            }

            Document currentDocument = documentSelectedEventArgs.SelectedDocument;
            if (currentDocument == null)
            {
                // When no document is selected, the previous zoomable view is kept and stays
                // subscribed.
                return;
            }

            AttachToDocument(currentDocument);
        }

        /// <summary>
        /// Subscribes to the views of the given document and takes its current view as the zoomable view.
        /// </summary>
        /// <param name="document">The document now in context.</param>
        private void AttachToDocument(IDocumentPublic document)
        {
            _currentDocumentViews = _documentController.ApplicationServiceProvider.GetDocumentServices(document).Views;
            _currentDocumentViews.CurrentViewChanged += CurrentDocumentViewsOnCurrentViewChanged;
            SetNewCurrentZoomableView(_currentDocumentViews.CurrentView as IZoomableView);
        }

        private void CurrentDocumentViewsOnCurrentViewChanged(object sender, EventArgs eventArgs)
        {
            var currentView = _currentDocumentViews.CurrentView as IZoomableView;
            SetNewCurrentZoomableView(currentView);
        }

        /// <summary>
        /// Notify of various properties that may have been affected by the new zoom factor.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="eventArgs">unused</param>
        private void ZoomableViewOnZoomFactorChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged("ZoomFactor");
            OnPropertyChanged("MinimumZoomFactor");
            OnPropertyChanged("MaximumZoomFactor");
        }

        /// <summary>
        /// Set new current zoomable view.
        /// </summary>
        /// <param name="zoomableView">The current zoomable view.</param>
        private void SetNewCurrentZoomableView(IZoomableView zoomableView)
        {
            // With no previous view, the new view counts as a change, so the zoom out/in step
            // below always runs for the first view.
            bool zoomFactorChanged = true;
            if (_currentView != null)
            {
                _currentView.ZoomFactorChanged -= ZoomableViewOnZoomFactorChanged;
                // This is only true when the new view is null or its factor differs from the old
                // one. Switching between views at the same factor skips the zoom round trip.
                zoomFactorChanged = zoomableView == null || Math.Abs(_currentView.ZoomFactor - zoomableView.ZoomFactor) > double.Epsilon;
            }

            _currentView = zoomableView;
            if (zoomableView != null)
            {
                zoomableView.ZoomFactorChanged += ZoomableViewOnZoomFactorChanged;
            }

            OnPropertyChanged("ZoomFactor");
            OnPropertyChanged("IsZoomFeatureEnabled");
            OnPropertyChanged("MinimumZoomFactor");
            OnPropertyChanged("MaximumZoomFactor");

            if (zoomFactorChanged && _currentView != null)
            {
                // A zoom out followed by a zoom in runs the view's own zoom logic once more. This
                // only happens when the factor differs or there was no previous view.
                _currentView.ZoomOut();
                _currentView.ZoomIn();
            }
        }

        /// <summary>
        /// The zoom factor.
        /// </summary>
        public double ZoomFactor
        {
            get
            {
                if (_currentView == null)
                {
                    // No view reports 100 percent, which matches a factor of 1.0 multiplied by
                    // 100.
                    return 100;
                }
                // The view's factor is a fraction; 1.5 is shown as 150.
                return _currentView.ZoomFactor * 100;
            }

            set
            {
                if (!IsZoomFeatureEnabled)
                {
                    return;
                }

                // The bound value is in percent, so a difference below 0.001 percent counts as no
                // change.
                if (Math.Abs(ZoomFactor - value) < .001)
                {
                    return;
                }

                // Each set moves only one zoom step in the direction of the new value, however far
                // away that value is.
                if (value > ZoomFactor)
                {
                    ZoomIn();
                }
                else
                {
                    ZoomOut();
                }
            }
        }

        /// <summary>
        /// Command to zoom in on the current zoomable view.
        /// </summary>
        public ICommand ZoomInCommand
        {
            get
            {
                // Each read of this property builds a new command, and the CanExecute check reads
                // the current view on every query.
                return new RelayCommand(
                    o => ZoomIn(),
                    o => IsZoomFeatureEnabled && ZoomFactor < MaximumZoomFactor);
            }
        }

        /// <summary>
        /// Zoom in on the current zoomable view.
        /// </summary>
        public void ZoomIn()
        {
            if (_currentView != null)
            {
                _currentView.ZoomIn();
            }
        }

        /// <summary>
        /// Command to zoom out on the current zoomable view.
        /// </summary>
        public ICommand ZoomOutCommand
        {
            get
            {
                return new RelayCommand(
                    o => ZoomOut(),
                    o => IsZoomFeatureEnabled && ZoomFactor > MinimumZoomFactor);
            }
        }

        /// <summary>
        /// Zoom out on the current zoomable view.
        /// </summary>
        public void ZoomOut()
        {
            if (_currentView != null)
            {
                _currentView.ZoomOut();
            }
        }

        /// <summary>
        /// Returns whether or not zooming is enabled.  True if a zoomable view is in context, otherwise false.
        /// </summary>
        public bool IsZoomFeatureEnabled
        {
            get
            {
                return _currentView != null;
            }
        }

        /// <summary>
        /// Returns the minimum zoom factor of the current zoomable view or zero if there is no zoomable view in context.
        /// </summary>
        public double MinimumZoomFactor
        {
            get
            {
                // The view's minimum is a fraction, so it is multiplied by 100 to match
                // ZoomFactor's percent scale.
                return _currentView == null ? 0 : _currentView.GetMinimumZoom() * 100;
            }
        }

        /// <summary>
        /// Returns the maximum zoom factor of the current zoomable view or 200% if there is no zoomable view in context.
        /// </summary>
        public double MaximumZoomFactor
        {
            get
            {
                return _currentView == null ? 200 : _currentView.GetMaximumZoom() * 100;
            }
        } 
    }
}
