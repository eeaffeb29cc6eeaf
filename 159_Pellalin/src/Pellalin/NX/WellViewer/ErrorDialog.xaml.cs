/*
 * Shows an error in a modal window. ReportErrorToUser takes the title from the user strings, puts
 * the message and the exception's full text into two text boxes, and then blocks in ShowDialog
 * until the close button shuts the window.
 */
namespace Pellalin.NX.WellViewer
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    internal partial class ErrorDialog : Window
    {
        #region Constructors

        public ErrorDialog()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void _HandleCloseButtonClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void _LocalReportErrorToUser(string title, Exception exception, string message)
        {
            Title = title;
            _cMessageToDisplayTextBox.Text = message;
            // A null exception leaves the box empty instead of throwing.
            _cExceptionToDisplayTextBox.Text = exception == null ? string.Empty : exception.ToString();

            // ShowDialog blocks the caller until Close runs, so ReportErrorToUser returns only
            // after the user dismisses the window.
            ShowDialog();
        }

        #endregion Methods

        #region IErrorDisplay Members

        public void ReportErrorToUser(Exception exception, string message)
        {
            _LocalReportErrorToUser(UserStrings.ErrorDialogTitle, exception, message);
        }

        #endregion
    }
}
