/*
 * View model for one document view as a clickable item. Name and ToolTip come from the view,
 * Command makes the view current, and IsViewed reports whether it is the current view.
 */
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController
{
    public class DocumentViewViewModel : NotifyPropertyChanged
    {
        private readonly IDocumentViews _views;
        private readonly IDocumentView _documentView;
        private ICommand _command;

        internal DocumentViewViewModel(IDocumentViews views, IDocumentView documentView)
        {
            _views = views;
            _documentView = documentView;
            // Each CurrentViewChanged event raises PropertyChanged for IsViewed, so bindings
            // refresh whenever any view becomes current.
            _views.CurrentViewChanged += (sender, args) => OnPropertyChanged(()=>IsViewed);
        }

        public string Name => _documentView.Name;
        public string ToolTip => _documentView.Description;

        public ICommand Command => _command ?? (_command = new RelayCommand(obj => IsViewed = true));

        public bool IsViewed
        {
            get { return _views.CurrentView==_documentView; }
            // Any assigned value, true or false, makes this view the current one.
            set
            {
                _views.CurrentView = _documentView;
            }
        }
    }
}
