/*
 * Asks the user for a required note under a given message and caption, and exposes the trimmed
 * text as Notes after OK.
 */
using System.ComponentModel;
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for SimpleNotes.xaml
    /// </summary>
    public partial class  SimpleNotes : CustomizableWindow
    {
        public string Notes { get; private set; }
     
        public SimpleNotes(string message, string caption)
        {
            InitializeComponent();
            ModifyWindow(SystemMenuMode.CloseButtonOnly);

            NotesTextBox.Text = string.Empty;
            MessageLabel.Text = message;
            
            Title = caption;

            // OK starts disabled because the notes box is empty; NotesTextChanged enables it once
            // any non-whitespace text is typed.
            OkButton.IsEnabled = false;
        }

        private void NotesTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            OkButton.IsEnabled = !(string.IsNullOrWhiteSpace(NotesTextBox.Text));
        }

        private void ClickOkButton(object sender, RoutedEventArgs e)
        {
            Notes = NotesTextBox.Text.Trim();
            
            DialogResult = true;
            Close();
        }

        private void OnWindowClosing(object send, CancelEventArgs e)
        {
            // Closing is cancelled unless DialogResult is true, so the close button cannot dismiss
            // the window. Only OK, which sets the result first, lets it close.
            if (DialogResult == null || DialogResult == false)
                e.Cancel = true;
        }
    }
}
