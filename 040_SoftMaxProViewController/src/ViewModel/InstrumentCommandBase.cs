/*
 * Base for instrument toolbar commands that combine WPF command behaviour with text, icon and
 * tooltip properties. It captures the document and read controllers at construction and offers
 * helpers that cast the selected experiment's single selected section to plate, cuvette or
 * reader-data interfaces. It also tracks whether a start or stop was just requested.
 * CanExecuteChanged is tied to CommandManager.RequerySuggested, so WPF re-queries CanExecute by
 * itself, while Invalidate refreshes the display properties.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows.Input;

namespace SoftMaxPro.ViewController.ViewModel
{
    public abstract class InstrumentCommandBase : NotifyPropertyChanged, ICommand
    {
        #region Interface
        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);
        
        public abstract string Text { get; }
        public abstract object Image { get; }
        public abstract string ToolTipHeader { get; }
        public abstract string ToolTipContent { get; }
        #endregion

        protected InstrumentCommandBase(IDocumentController documentController)
        {
            ReadController = documentController.ReadController;
            DocumentController = documentController;
        }

        protected IReadController ReadController { get; }
        protected IDocumentController DocumentController { get; }
        
        /// <summary>
        /// True only while a request was flagged through the setter and the reader reports Starting
        /// or Stopping. The first read of this property after that state ends clears the flag, so
        /// the getter both reports and resets.
        /// </summary>
        internal bool ReaderTransitioning
        {
            get
            {
                if (_startOrStopReadInitiated && (ReadController.ReaderStatusEnum == ReaderStatus.Starting || ReadController.ReaderStatusEnum == ReaderStatus.Stopping))
                    return true;
                else
                {
                    if (_startOrStopReadInitiated)
                        _startOrStopReadInitiated = false;
                    return false;
                }
            }
            set
            {
                _startOrStopReadInitiated = value;
            }
        }

        /// <summary>
        /// An external lock on the read controller disables both starting and stopping.
        /// </summary>
        protected bool CanStartRead()
        {
            return (DocumentController.ReadController).ExternalLockOnReadControler ? false : DocumentController.ApplicationServiceProvider.Instrument.IsReadPossible(GetCurrentPlateSectionPublic());
        }

        protected bool CanStopRead()
        {
            return (DocumentController.ReadController).ExternalLockOnReadControler ? false : DocumentController.ReadController.ReadIsInProgress();
        }

        IPlateSectionPublic GetCurrentPlateSectionPublic()
        {
            // Returns null when no document is selected or when the section does not implement the
            // requested interface; the other section helpers below work the same way.
            return DocumentController.SelectedDocument?.SelectedExperiment.SingleSelectedSection as IPlateSectionPublic;
        }

        internal IReaderDataSectionInfo GetCurrentReaderDataSection()
        {
            return DocumentController.SelectedDocument?.SelectedExperiment.SingleSelectedSection as IReaderDataSectionInfo;
        }
        
        internal IPlateSection GetCurrentPlateSection()
        {
            return DocumentController.SelectedDocument?.SelectedExperiment.SingleSelectedSection as IPlateSection;
        }

        internal ICuvetteSection GetCurrentCuvetteSection()
        {
            return DocumentController.SelectedDocument?.SelectedExperiment.SingleSelectedSection as ICuvetteSection;
        }

        private bool _startOrStopReadInitiated;

        /// <summary>
        /// Makes the display to update itself.
        /// </summary>
        internal virtual void Invalidate()
        {
            OnPropertyChanged("ToolTipHeader");
            OnPropertyChanged("Text");
            OnPropertyChanged("Image");
            OnPropertyChanged("ToolTipContent");
        }

        /// <summary>
        /// Forwarding to RequerySuggested means CanExecute is re-evaluated on the command manager's
        /// requery events, not through explicit raises from this class.
        /// </summary>
        public event System.EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
