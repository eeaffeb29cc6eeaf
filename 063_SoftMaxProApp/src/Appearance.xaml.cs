using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp
{
	/// <summary>
	/// Interaction logic for AppearanceDialog.xaml
	/// </summary>
	public sealed partial class AppearanceDialog : CustomizableWindow
	{
		private readonly GraphOptions mGraphOptions;

		// ReSharper disable UnusedMember.Global
		// ReSharper disable MemberCanBePrivate.Global
		/// <summary>
		/// Help command for this window
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		public static RoutedCommand AppearanceDialogHelp = new RoutedCommand();
		// ReSharper restore MemberCanBePrivate.Global
		// ReSharper restore UnusedMember.Global
		/// <summary>
		/// Initializes a new instance of the AppearanceDialog class.
		/// </summary>
		/// <param name="graphOptions">Graph Options view model</param>
		public AppearanceDialog(GraphOptions graphOptions)
		{
			InitializeComponent();
			mGraphOptions = graphOptions;
			DataContext = mGraphOptions;
		}

		#region Command Handlers

		/// <summary>
		/// Handles the CanExecute event for the OK command. 
		/// </summary>
		/// <param name="sender">The object from which this event was raised.</param>
		/// <param name="e">Event arguments.</param>
		private void CommandBindingCanExecuteOk(object sender, CanExecuteRoutedEventArgs e)
		{
			if (mGraphOptions != null)
			{
				// OK stays disabled until the view model accepts the X and Y min/max pair, so an
				// invalid axis range cannot be committed.
				e.CanExecute = mGraphOptions.ValidateXYMinMaxValues();
			}
			else
			{
				// With no view model there is nothing to validate, so OK is always allowed.
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// Handles the Execute event for the OK command. 
		/// </summary>
		/// <param name="sender">The object from which this event was raised.</param>
		/// <param name="e">Event arguments.</param>
		private void CommandBindingOk(object sender, ExecutedRoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// Handles the Execute event for the Dialog Help command. 
		/// </summary>
		/// <param name="sender">The object from which this event was raised.</param>
		/// <param name="e">Event arguments.</param>
		// ReSharper disable UnusedParameter.Local
		private void AppearanceDialogHelpExecute(object sender, ExecutedRoutedEventArgs e)
		// ReSharper restore UnusedParameter.Local
		{
			NavigateToTopicIdInHelpFile();
		}
		#endregion

		#region Validation
		/// <summary>
		/// Text event handler to prevent no digit characters from being entered or pasted into the textbox when the numeric validator is used
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="e">Event arguments for the event</param>
		private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Rejects any typed or pasted text that is not a plain numeric character, and any
			// input once the box already holds 10 characters, which caps range entries at 10
			// characters.
			if (!NumericValidator.AreAllValidNumericChars(e.Text, false, false, false) || (((TextBox)sender).Text.Length >= 10))
			{
				e.Handled = true;
			}
		}

		#endregion
		#region Font Buttons for Title and Axis

		/// <summary>
		/// Button Click event to edit Font Style for Title
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="e">Event arguments for the event</param>
		private void titleSetFontButton_Click(object sender, RoutedEventArgs e)
		{
			// The property is reassigned even on cancel, in which case it receives the same
			// instance it already held.
			mGraphOptions.GraphTitleFontType = EditFontStyleDialog(mGraphOptions.GraphTitleFontType);
		}

		/// <summary>
		/// Common function to edit the fontviewmodel via the fontstyledialog
		/// </summary>
		/// <param name="fontViewModel">Argument passed to dilog to edit... could be title or axis.</param>
		private static FontViewModel EditFontStyleDialog(FontViewModel fontViewModel)
		{
			// The dialog edits a copy, so cancelling leaves the caller's font untouched; only an
			// OK result hands back the edited copy.
			var fontStyleDialogViewModel = new FontViewModel(fontViewModel);
			var dlg = new FontStyleDialog
			{
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				DataContext = fontStyleDialogViewModel
			};
			if (dlg.ShowDialog() == true)
			{
				// On OK the dialog is returned from without being disposed; only the cancel path
				// disposes it.
				return fontStyleDialogViewModel;
			}
			dlg.Dispose();
			return fontViewModel;
		}

		/// <summary>
		/// Button Click event to edit Font Style for Axis
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="e">Event arguments for the event</param>
		private void axisSetFontButton_Click(object sender, RoutedEventArgs e)
		{
			mGraphOptions.GraphAxisFontType = EditFontStyleDialog(mGraphOptions.GraphAxisFontType);
		}
		#endregion

	    private void CustomizableWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1 opens the same help topic as the Help command, so both paths stay in step.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile();
            }
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(System.Windows.Input.Key.F1);
        }

        private static void NavigateToTopicIdInHelpFile()
	    {
            string topicId = Properties.Resources.TopicIdGraphAppearanceDialog;
            // A null control is passed because this is a WPF window, not a Windows Forms control.
            DynamicHelp.ShowHelpTopic(null, topicId);
	    }
    }
}
