/*
 * Represents a note entry of an experiment, keeping its name in the wrapped model note section and
 * enabling image and section-image insertion in the note editor. On construction it subscribes to
 * the document's experiment list and to every experiment's section list. Sections removed anywhere
 * in the document, and all sections of removed experiments, are passed to RemoveSectionImages.
 * Experiments added later get the section-list handler as they arrive, and Dispose detaches every
 * handler that is still attached. Copy and paste are reported as disabled and throw if called.
 */
using System;
using System.Collections.Specialized;
using DocumentModelWrapper;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController
{
    public class NoteSection : SummaryContainerSection, IDisposable, INoteSection, IExperimentsChildSection, ISection, ISectionPublic
    {
        /// <summary>
        /// A fixed estimate of 100, whatever the note contains.
        /// </summary>
        public override double ApproximateHeight { get { return 100; } }

        private bool _modifiedSubscribed = false;
        private bool disposed = false;
        private DocumentModelWrapper.NoteSection mModelNoteSection;
        /// <summary>
        /// Captured at construction and returned by GetExperimentName, so it does not follow a
        /// later rename of the experiment.
        /// </summary>
        string parentExperimentName;

        public NoteSection(ExperimentSection parentExperiment, DocumentModelWrapper.NoteSection modelNoteSection, IDocumentController documentController)
            : base(parentExperiment, modelNoteSection, documentController, parentExperiment.ParentDocument)
        {
            this.mModelNoteSection = modelNoteSection;
            InitializeNoteEditorViewModel();
            SubscribeToSectionModifiedEvent();
            parentExperimentName = parentExperiment.Name;
        }

        /// <summary>
        /// Builds a copy around a new model section. It takes the original's name only when the
        /// parent experiment has no section with that name, and otherwise keeps the model's own
        /// name. The expanded, print and lock flags are copied.
        /// </summary>
        public NoteSection(ExperimentSection parentExperiment, DocumentModelWrapper.NoteSection modelNoteSection, NoteSection originalNoteSection, IDocumentController documentController)
            : base(parentExperiment, modelNoteSection, documentController, parentExperiment.ParentDocument)
        {
            this.mModelNoteSection = modelNoteSection;
            InitializeNoteEditorViewModel();
            SubscribeToSectionModifiedEvent();

            if (!parentExperiment.ContainsSection(originalNoteSection.Name))
            {
                this.Name = originalNoteSection.Name;
            }

            this.IsExpanded = originalNoteSection.IsExpanded;
            this.IsSelectedSectionToBePrinted = originalNoteSection.IsSelectedSectionToBePrinted;
            this.IsSelectedSectionLocked = originalNoteSection.IsSelectedSectionLocked;
            parentExperimentName = parentExperiment.Name;
        }

        /// <summary>
        /// Creates an instance with no model section and no subscriptions, so reading Name on it
        /// throws NullReferenceException.
        /// </summary>
        internal NoteSection()
        { }

        public override string GetExperimentName()
        {
            return parentExperimentName;
        }

        public override string Name
        {
            get
            {
                return mModelNoteSection.Name;
            }
            // Raises SectionModified before PropertyChanged.
            set
            {
                mModelNoteSection.Name = value;
                RaiseSectionModifiedEvent(this, EventArgs.Empty);
                OnPropertyChanged("Name");
            }
        }

        public override string IconPath
        {
            get
            {
                return "/SoftMaxProApp;component/Resources/newnote.png";
            }
        }

        public override void OpenNode()
        {
        }

        public override void SubscribeToItemsCollectionChanged()
        {
        }

        /// <summary>
        /// True when the parent experiment does not report more than one selected section. This
        /// raises no notification of its own, so RaiseOnPropertyChangedOfIsTheOnlySectionSelected
        /// must be called when the selection changes.
        /// </summary>
        public bool IsTheOnlySectionSelected
        {
            get
            {
                return !ParentExperiment.IsMoreThanOneSectionSelected;
            }
        }

        internal void RaiseOnPropertyChangedOfIsTheOnlySectionSelected()
        {
            OnPropertyChanged("IsTheOnlySectionSelected");
        }

        private void Document_ExperimentListModified(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move is ignored because it changes no membership. A change without item lists passes
            // through the null checks in HandleExperimentListModification and does nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    HandleExperimentListModification(e);
                    break;
            }
        }
        private void Experiment_SectionListModified(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only changes that can drop sections pass their old items to RemoveSectionImages;
            // additions and moves are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    RemoveSectionImages(e.OldItems);
                    break;
            }
        }

        private void HandleExperimentListModification(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // A removed experiment first loses the handler, and then all of its sections are
                // passed together to RemoveSectionImages.
                foreach (ExperimentSection experimentSection in e.OldItems)
                {
                    experimentSection.SectionList.CollectionChanged -= Experiment_SectionListModified;
                    RemoveSectionImages(experimentSection.SectionList);
                }
            }

            if (e.NewItems != null)
            {
                foreach (ExperimentSection experimentSection in e.NewItems)
                {
                    // A newly added experiment gets the handler so that sections removed from it
                    // later are also caught.
                    experimentSection.SectionList.CollectionChanged += Experiment_SectionListModified;
                }
            }
        }

        private void InitializeNoteEditorViewModel()
        {
            mNotesEditorViewModel.IsAddImageOptionAvailable = true;
            mNotesEditorViewModel.IsAddSectionImageOptionAvailable = true;
        }

        /// <summary>
        /// Runs from both public constructors and relies on ParentExperiment having been set by the
        /// base constructor.
        /// </summary>
        private void SubscribeToSectionModifiedEvent()
        {
            var document = ParentExperiment.ParentDocument;
            document.ExperimentListModified += Document_ExperimentListModified;
            // The flag stops UnsubscribeToSectionModifiedEvent from detaching handlers that were
            // never attached, as with the parameterless constructor.
            _modifiedSubscribed = true;

            foreach (ExperimentSection experiment in document.ExperimentList)
            {
                experiment.SectionList.CollectionChanged += Experiment_SectionListModified;
            }
        }
        /// <summary>
        /// Detaches only from the experiments still in the list, because experiments removed
        /// earlier were already detached when they left.
        /// </summary>
        private void UnsubscribeToSectionModifiedEvent()
        {
            if (this.ParentExperiment == null) return;
            var document = this.ParentExperiment.ParentDocument;

            if (document == null) return;

            if (_modifiedSubscribed)
            {
                foreach (ExperimentSection experiment in document.ExperimentList)
                {
                    if (experiment.SectionList != null) experiment.SectionList.CollectionChanged -= Experiment_SectionListModified;
                }
                document.ExperimentListModified -= Document_ExperimentListModified;
            }
        }

        #region Printing

        public bool IsSelectedSectionNameToBePrinted
        {
            get
            {
                // A note's name is always printed.
                return true;
            }
        }

        #endregion Printing

        #region IDisposable Members

        public override void Dispose()
        {
            // Base cleanup runs first, then this class detaches its document and section-list
            // handlers.
            base.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region ISection

        public override bool IsCopyEnabled()
        {
            return false;
        }

        public override bool IsPasteEnabled()
        {
            return false;
        }

        /// <summary>
        /// Throws NotSupportedException with a resource message. IsCopyEnabled and IsPasteEnabled
        /// return false so that callers can check before calling.
        /// </summary>
        public override void Copy()
        {
            throw new NotSupportedException(Properties.Resources.CopyNotAvailableExceptionMessage);
        }

        public override bool Paste()
        {
            throw new NotSupportedException(Properties.Resources.PasteNotAvailableExceptionMessage);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    UnsubscribeToSectionModifiedEvent();
                }
            }
            disposed = true;
        }

        #endregion ISection
    }
}
