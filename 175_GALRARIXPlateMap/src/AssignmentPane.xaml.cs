using System.Windows;
using System.Windows.Controls;
using GALRARIX.PlateMap.ViewModel;

namespace GALRARIX.PlateMap
{
    public sealed partial class AssignmentPane : UserControl
    {
        /// <summary>
        /// Stays null until LoadAssignmentPane runs, and the TextChanged handler dereferences it,
        /// so the pane must be loaded first.
        /// </summary>
        private AssignmentPanelViewModel mAssignmentPanelViewModel;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the AssignmentPane class
        /// </summary>
        public AssignmentPane()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Loaded plate viewer with necessary data.
        /// </summary>
        /// <param name="templateEditorViewModel">viewmodel instance.</param>
        public void LoadAssignmentPane(ITemplateEditorViewModel templateEditorViewModel)
        {
            this.mAssignmentPanelViewModel = templateEditorViewModel.AssignmentPanelViewModel;
            this.DataContext = this.mAssignmentPanelViewModel;
            // The editable box exists only after the template is applied, so its length limit is
            // set in Loaded rather than here.
            this.Loaded += new RoutedEventHandler(this.AssignmentPane_Loaded);
        }
        #endregion

        #region Private Methods

        private void AssignmentPane_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textbox = this.sampleComboBox.Template.FindName("PART_EditableTextBox", this.sampleComboBox) as TextBox;
            if (textbox != null)
            { 
                // Sample names typed into the combo box are limited to 28 characters.
                textbox.MaxLength = 28;
            }
        }

        /// <summary>
        /// Event handler for Descriptorxvalue textbox change
        /// </summary>
        /// <param name="sender"> The object on which the event has occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs"/>.</param>
        private void DescriptorValueText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Get the validation error state
            this.mAssignmentPanelViewModel.HasErrorInAssignmentPane = (Validation.GetHasError(this.mDescriptor1ValueText)
                                                                       || Validation.GetHasError(this.mDescriptor2ValueText));
        }

        // clears the descriptors text boxes
        internal void ClearDescriptorData()
        {
            this.mDescriptor1ValueText.Text = string.Empty;
            this.mDescriptor2ValueText.Text = string.Empty;
        }

        public void Dispose()
        {
            this.Loaded -= new RoutedEventHandler(this.AssignmentPane_Loaded);
        }
        #endregion

    }
}
