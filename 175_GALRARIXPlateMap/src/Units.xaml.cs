using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GALRARIX.PlateMap
{
    public sealed partial class Units : ComboBox
    {
        /// <summary>
        /// Typed unit text is limited to 32 characters.
        /// </summary>
        private const int constMaximumCharacters = 32;

        /// <summary>
        /// Set on each key press, so autocompletion is suppressed only for text changes caused by
        /// Backspace or Delete.
        /// </summary>
        private bool mIsUserDeletingLetters;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the Units class
        /// </summary>
        public Units()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Handles the Loaded event of the ComboBoxUnits control.
        /// </summary>
        /// <param name="sender"> The object on which the event occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs" />.</param>
        private void ComboBoxUnitsLoaded(object sender, RoutedEventArgs e)
        {
            ComboBox comboBoxUnits = sender as ComboBox;
            // The editable text box comes from the template, so handlers can be attached only once
            // the control has loaded.
            TextBox textboxCombobox = comboBoxUnits.Template.FindName("PART_EditableTextBox", comboBoxUnits) as TextBox;
            if (textboxCombobox != null)
            {
                textboxCombobox.MaxLength = constMaximumCharacters;
                textboxCombobox.TextChanged += this.TextBoxTextChanged;
                textboxCombobox.PreviewKeyDown += this.TextBoxPreviewKeyDown;
                textboxCombobox.LostFocus += TextBoxLostFocus;
            }
        }

        /// <summary>
        /// Event handler for Text box lost focus
        /// </summary>
        /// <param name="sender"> The object on which the event occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs" />.</param>
        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;

			// An emptied box falls back to the first unit when focus leaves, so the text is never
			// left blank while units exist.
			if (textBox.Text.Length == 0 && this.Items.Count > 0)
				textBox.Text = this.Items[0].ToString();
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the TextBox control.
        /// </summary>
        /// <param name="sender">The object on which the event occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.Input.KeyEventArgs" />.</param>
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.mIsUserDeletingLetters = e.Key == Key.Back || e.Key == Key.Delete;
        }

        /// <summary>
        /// Callback eventhandler for Text box text change event.
        /// </summary>
        /// <param name="sender"> The object on which the event occurred.</param>
        /// <param name="e">The Event data of type <see cref="T:System.Windows.RoutedEventArgs" />.</param>
        private void TextBoxTextChanged(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;

            // Deletes skip completion; otherwise completion would at once retype the characters
            // the user just removed.
            if (!this.mIsUserDeletingLetters && (textBox.Text.Length > 0))
            {
                // The first unit that starts with the typed text wins, so the order of ItemsSource
                // decides which unit is suggested.
                foreach (string tempItem in this.ItemsSource)
                {
                    if (tempItem.StartsWith(textBox.Text, StringComparison.CurrentCulture))
                    {
                        int tempItemLength = tempItem.Length;
                        int tempTextLength = textBox.Text.Length;
                        this.SelectedItem = tempItem;
                        // The handler is detached while the text is replaced so the change does
                        // not call back into this method.
                        textBox.TextChanged -= this.TextBoxTextChanged;
                        textBox.Text = tempItem;
                        // Only the completed tail is selected, so the next typed character
                        // replaces it, for example typing "mi" against "mins" selects "ns".
                        textBox.Select(tempTextLength, tempItemLength - tempTextLength);
                        textBox.TextChanged += this.TextBoxTextChanged;
                        break;
                    }
                }
            }
			// Clearing the box selects the first unit without changing the text.
			if (textBox.Text.Length == 0 && this.Items.Count > 0)
				this.SelectedItem = this.Items[0];
        }

        /// <summary>
        /// Unsubscribes events.
        /// </summary>
        private void UnSubscribeTextBoxEvents()
        {
            ComboBox comboBoxUnits = this;

            TextBox textboxCombobox = comboBoxUnits.Template.FindName("PART_EditableTextBox", comboBoxUnits) as TextBox;
            if (textboxCombobox != null)
            {
                textboxCombobox.TextChanged -= this.TextBoxTextChanged;
                textboxCombobox.PreviewKeyDown -= this.TextBoxPreviewKeyDown;
                textboxCombobox.LostFocus -= TextBoxLostFocus;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes the instances.
        /// </summary>
        public void Dispose()
        {
            // Units exposes Dispose without implementing IDisposable, so owners must call it to
            // detach the text box handlers.
            this.UnSubscribeTextBoxEvents();
        }
        #endregion

    }
}
