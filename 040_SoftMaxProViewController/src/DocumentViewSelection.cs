/*
 * Wraps one document view for a selection list, exposing its name, its description and whether it
 * is the current view. Setting IsCurrentView to true makes the matching view current. The
 * constructor subscribes to the views' CurrentViewChanged event, and each change raises
 * PropertyChanged for IsCurrentView.
 */
using System.ComponentModel;
using System.Linq;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController
{
    public class DocumentViewSelection : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        private IDocumentView _docView;
        private IDocumentViews _views;

        public DocumentViewSelection(IDocumentViews views, IDocumentView docView)
        {
            this.Name = docView.Name;
            this.Description = docView.Description;
            this._docView = docView;
            this.Initialize(views);
        }
        public string Name
        {
            get;
            private set;
        }

        public bool IsCurrentView
        {
            get
            {
                return this._views.CurrentView == _docView;   
            }
            set
            {
                if (this.IsCurrentView == value) return;
                // Setting false is ignored. The new current view is found by matching Id in
                // AllViews, so if no view matches, CurrentView is set to null.
                if (!value) return;
                this._views.CurrentView = _views.AllViews.FirstOrDefault(view => view.Id == this._docView.Id);
            }
        }
        public string Description
        {
            get;
            private set;
        }
        private void Initialize(IDocumentViews views)
        {
            this._views = views;
            this._views.CurrentViewChanged += ViewsOnCurrentViewChanged;
        }

        private void ViewsOnCurrentViewChanged(object sender, System.EventArgs eventArgs)
        {
            this.OnPropertyChanged(() => this.IsCurrentView);
        }
    }
}
