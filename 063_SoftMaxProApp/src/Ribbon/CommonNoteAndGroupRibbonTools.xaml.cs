/*
 * Ribbon tools shared by notes and groups. The show/hide formulas control is enabled by the
 * command controller's new-formula flag. Each time that command's enable state is queried, the
 * control is first rebound to the notes editor view model of the single selected summary container
 * section, or to null when there is none.
 */
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for CommonNoteAndGroupRibbonTools.xaml
    /// </summary>
    public partial
        class CommonNoteAndGroupRibbonTools : UserControl
    {
        #region constructor

        public CommonNoteAndGroupRibbonTools()
        {
            this.InitializeComponent();
        }

        #endregion

        #region private methods

        private void CanExecuteShowHideFormulas(object sender, CanExecuteRoutedEventArgs e)
        {
            // Rebinding runs on every CanExecute query, so the DataContext follows whichever
            // section is selected at the moment of the query.
            this.SetShowHideFormulaDataContext();

            e.CanExecute = ApplicationController.DocumentController.CommandController.IsNewFormulaEnabled;
        }

        private void SetShowHideFormulaDataContext()
        {
            // Both the outer and inner branches fall back to null, so the control never stays
            // bound to the editor of a previously selected section.
            if (ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                var section = ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;
                if (section != null)
                {
                    this.mShowHideFormulas.DataContext = section.NotesEditorViewModel;
                }
                else
                {
                    this.mShowHideFormulas.DataContext = null;
                }
            }
            else
            {
                this.mShowHideFormulas.DataContext = null;
            }
        }
        #endregion
    }
}
