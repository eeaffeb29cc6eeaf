namespace SoftMaxPro.ViewController.ViewModel
{
    #region Namespaces
    #endregion

    /// <summary>
    /// A simple data store for the state of the ribbon group.
    /// </summary>
    public sealed class PlateCuvetteNotesRibbonGroupViewModel : ViewModelControllerBase
    {
        #region Constructor

        /// <summary>
        /// Constructor for PlateCuvetteNotesRibbonGroupViewModel
        /// </summary> 
        /// <param name="documentController">The DocumentViewModel for the document</param>
        public PlateCuvetteNotesRibbonGroupViewModel(DocumentController documentController)
            : base(documentController)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Zooms to current selected well
        /// </summary>
        public void ZoomSelectedWell()
        {
            // Does nothing unless exactly one plate or cuvette set section is selected. It assumes
            // a selected document and a selected experiment exist.
            var plateOrCuvetteSetSection = this.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
            if (plateOrCuvetteSetSection != null) plateOrCuvetteSetSection.ZoomSelectedWell();
        }
        #endregion
    }
}
