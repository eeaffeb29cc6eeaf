/*
 * Modal dialog for renaming a section. It opens showing the old name fully selected, and OK starts
 * disabled. On each text change, OK is enabled only when the trimmed text differs from the
 * original name and mNameValidator accepts the untrimmed text. OK and Cancel set Result to true or
 * false. SectionName is a dependency property that the text box binding can use, and DoesNameExist
 * lets callers check for duplicate names through the section.
 */
using System.Windows.Data;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController;
using System.Windows;
using System.Windows.Controls;


namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for EditSectionNameDialog.xaml
    /// </summary>
    public sealed partial class EditSectionNameDialog : CustomizableWindow
    {
        #region Private Member Variables

        private string mOriginalName;

        private BaseSection mSection;
        private const double mult = 10;
        private const int constMaxStringLength = 100;

        #endregion

        public EditSectionNameDialog(string oldName, BaseSection section)
        {
            InitializeComponent();
            mOriginalName = oldName;
            mSection = section;
            // Seeds the dependency property with the old name so the dialog opens showing it.
            SectionName = oldName;
            Loaded += EditSectionNameDialog_Loaded;
        }

        private void EditSectionNameDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Pushes the text box's current value through its binding to the source once loaded,
            // so the source and any rules on the binding see the initial text.
            BindingExpression be = textBoxSectionName.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            {
                be.UpdateSource();
            }
        }

        public bool DoesNameExist(string name)
        {
            // Duplicate detection is delegated to the section, which is passed itself and the
            // candidate name.
            return mSection.IsSectionAlreadyExist(mSection, name);
        }

        private void textBoxSectionName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Comparison ignores surrounding whitespace. Example: with original "Plate1", the text
            // " Plate1 " keeps OK disabled.
            if (textBoxSectionName.Text.Trim().Equals(mOriginalName))
            {
                buttonOK.IsEnabled = false;
            }
            else
            {
                buttonOK.IsEnabled = mNameValidator.Validate(textBoxSectionName.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
        }

        #region Properties
        /// <summary>
        /// Identified the <see cref="SectionName"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SectionNameProperty =
            DependencyProperty.Register("SectionName", typeof(string), typeof(EditSectionNameDialog),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// This is the name of the section that is required
        /// </summary>
        public string SectionName
        {
            get { return (string)GetValue(SectionNameProperty); }
            set { SetValue(SectionNameProperty, value); }
        }
        #endregion

        /// <summary>
        /// This was added to make the text in the box highlighted upon load.
        /// </summary>

        private void textBox_IsLoaded(object sender, RoutedEventArgs e)
        {
            textBoxSectionName.CaretIndex = textBoxSectionName.Text.Length;
            textBoxSectionName.SelectAll();
            // At load the text still equals the original name, so OK stays disabled until it is
            // edited.
            buttonOK.IsEnabled = false;
        }
    }
}
