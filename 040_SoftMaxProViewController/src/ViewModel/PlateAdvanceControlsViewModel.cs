namespace SoftMaxPro.ViewController.ViewModel
{
    #region Namespaces
    using System;
    #endregion

    /// <summary>
    /// ViewModel class to be used by the PlateAdvancedControls
    /// </summary>
    public sealed class PlateAdvanceControlsViewModel : ViewModelControllerBase
    {
        #region Private Instance Variables

        /// <summary>
        /// Holds the boolean value for Auto Read
        /// </summary>
        private bool mIsAutoReadTurnedOn;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for PlateAdvanceControlsViewModel
        /// </summary>
        /// <param name="documentController">The DocumentViewModel for the document</param>
        public PlateAdvanceControlsViewModel(DocumentController documentController)
            : base(documentController)
        {
            if (DocumentController.SelectedDocument != null)
            {
                // This subscribes to the document that is selected now. Later document switches
                // are handled in Instance_DocumentSelectionChanged, which moves the handler over.
                DocumentController.SelectedDocument.SectionSelectionModified += this.VisibleTabs_SectionSelectionModified;
            }
            DocumentController.DocumentSelectionChanged += this.Instance_DocumentSelectionChanged;
        }

        /// <summary>
        /// This is a handler for VisibleTabs_SectionSelectionModified event. Fires when the section selection is modified.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The Click On Event Arguments of the selection event</param>
        private void VisibleTabs_SectionSelectionModified(object sender, ClickedOnEventArgs e)
        {
            var section = this.GetSelectedPlate();
            if (section != null)
            {
                this.IsAutoReadTurnedOn = section.AutoRead;
            }
        }

        /// <summary>
        /// This is a handler for the Instance_DocumentSelectionChanged event. 
        /// Fires when the document selection changes.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The DocumentSelectedEvenArgs of the document selection event</param>
        private void Instance_DocumentSelectionChanged(object sender, DocumentSelectedEventArgs e)
        {
            if (e.LastSelectedDocument != null)
            {
                // The handler is removed from the previous document before being added to the new
                // one. This keeps at most one subscription, to the active document only.
                e.LastSelectedDocument.SectionSelectionModified -= this.VisibleTabs_SectionSelectionModified;
            }
            if (e.SelectedDocument != null)
            {
                e.SelectedDocument.SectionSelectionModified += this.VisibleTabs_SectionSelectionModified;
            }
            var section = this.GetSelectedPlate();
            if (section != null)
            {
                // Setting the property also writes the value back to the same plate. That write is
                // harmless, because the value is the one just read from it.
                this.IsAutoReadTurnedOn = section.AutoRead;
            }
        }

        /// <summary>
        /// Gets the selected plate in the current document's selected Experiment
        /// </summary>
        /// <returns>The PlateSection which is selected in the current document</returns>
        private PlateSection GetSelectedPlate()
        {
            if (DocumentController.SelectedDocument != null)
            {
                // This returns null unless exactly one plate section is selected. It assumes the
                // selected document always has a selected experiment.
                return DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateSection;
            }
            return null;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Boolean value to be returned and used when 
        /// AutoRead button is set to be turned on or off
        /// </summary>
        public bool IsAutoReadTurnedOn
        {
            get
            {
                return this.mIsAutoReadTurnedOn;
            }
            set
            {
                this.mIsAutoReadTurnedOn = value;
                var section = this.GetSelectedPlate();
                if (section != null)
                {
                    // When no single plate is selected, the flag changes in the UI only and no
                    // section is updated.
                    section.AutoRead = this.mIsAutoReadTurnedOn;
                }
                this.OnPropertyChanged("IsAutoReadTurnedOn");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Triggers the event in the DocumentController to Invoke Plate Stacker
        /// </summary>
        public void InvokePlateStacker()
        {
            this.DocumentController.StartMessagingProxy(false);
        }

        /// <summary>
        /// Triggers the event in the DocumentController to Invoke/Start Automation Mode
        /// </summary>
        public void StartAutomationMode()
        {
            this.DocumentController.StartMessagingProxy(true);
        }

        /// <summary>
        /// Disposes the current instance of the class
        /// </summary>
        public void Dispose()
        {
            // Unhooks both events. Without this, the document controller would keep this instance
            // alive and keep calling it.
            if (this.DocumentController.SelectedDocument != null)
            {
                this.DocumentController.SelectedDocument.SectionSelectionModified -= this.VisibleTabs_SectionSelectionModified;
            }
            this.DocumentController.DocumentSelectionChanged -= this.Instance_DocumentSelectionChanged;
        }
       
        #endregion
    }
}
