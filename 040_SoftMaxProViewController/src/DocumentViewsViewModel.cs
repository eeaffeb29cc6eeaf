/*
 * Keeps one navigation entry per view of the current document, plus a flag telling whether a
 * document is open. SetApplicationService must be called first; until a provider is stored,
 * SetCurrentDocument is ignored.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Services;
using System;
using System.Collections.ObjectModel;

namespace SoftMaxPro.ViewController
{
    public class DocumentViewsViewModel : NotifyPropertyChanged
    {
        private IApplicationServiceProvider _serviceProvider;

        internal DocumentViewsViewModel()
        {
            NavigationItems = new ObservableCollection<DocumentViewViewModel>();
        }

        public ObservableCollection<DocumentViewViewModel> NavigationItems { get; private set; }

        internal void SetCurrentDocument(IDocumentPublic document)
        {
            // Without a provider the document's views can't be looked up, so the call returns
            // without changing IsDocument or raising a change notice.
            if (_serviceProvider == null) return;

            // A null document only clears the flag; the previous navigation items stay in the
            // list.
            if (document == null)
            {
                IsDocument = false;
            }
            else
            {
                IsDocument = true;

                NavigationItems.Clear();

                var documentServices = _serviceProvider.GetDocumentServices(document);
                foreach (var documentView in documentServices.Views.AllViews)
                {
                    NavigationItems.Add(new DocumentViewViewModel(documentServices.Views, documentView));
                }
            }

            OnPropertyChanged(nameof(IsDocument));
        }

        internal void SetApplicationService(IApplicationServiceProvider serviceProvider)
        {
            if (serviceProvider == null) throw new ArgumentNullException(nameof(serviceProvider));

            _serviceProvider = serviceProvider;
        }

        public bool IsDocument { get; private set; }
    }
}
