/*
 * A base view model that keeps the IDocumentController supplied at construction and exposes it
 * read-only to subclasses, such as the protocol manager view model.
 */
namespace SoftMaxPro.ViewController.ViewModel
{
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    public class ViewModelControllerBase : NotifyPropertyChanged
    {

        /// <summary>
        /// Assigned once in the constructor and never replaced; it is stored without any null
        /// check.
        /// </summary>
        private readonly IDocumentController mDocumentController;
        protected IDocumentController DocumentController
        {
            get { return mDocumentController; }
        }

        public ViewModelControllerBase(IDocumentController documentController)
        {
            mDocumentController = documentController;
        }
    }
}
