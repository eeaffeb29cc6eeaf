using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
	/// <summary>
	///   Interaction logic for SettingsWindow.xaml
	/// </summary>
	public partial class SettingsWindow : CustomizableWindow, ISettingsEditor, ISettingsUI
	{
		/// <summary>
		///   Member variable for the view model
		/// </summary>
		private readonly SoftMaxPro.ParadigmPlugIn.SettingsViewController.SettingsWindowViewModel mViewModel;

		/// <summary>
		///   Help command.
		/// </summary>
		public static RoutedCommand SettingsHelp = new RoutedCommand();

		/// <summary>
		/// Has the object been disposed
		/// </summary>
		private bool mDisposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingsWindow"/> class.
		/// </summary>
		public SettingsWindow():base(IntPtr.Zero)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingsWindow"/> class.
		/// </summary>
		/// <param name="settings">
		/// Instance of the settings object <see cref="IParadigmSettings"/>.
		/// </param>
		/// <param name="readerModel">
		/// Instance of the reader model <see cref="IParadigmReaderModel"/>.
		/// </param>
		/// <param name="viewFactory">
		/// Instance of the view factory.
		/// </param>
		public SettingsWindow(IParadigmSettings settings, IParadigmReaderModel readerModel, SoftMaxPro.ParadigmPlugIn.SettingsViewController.ISettingsViewFactory viewFactory):this()
		{
			Title = ReadersCommonResourceHelper.GetString("Settings");
			// The title bar close button is disabled so the dialog ends only through OK or Cancel.
			ModifyWindow(SystemMenuMode.NoButtons);
			// Application.Current can be null when hosted outside a WPF application; the window
			// then has no owner and CenterOwner has nothing to center on.
			if (Application.Current != null)
			{
				this.Owner = Application.Current.MainWindow;
			}
			this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			// The window passes itself to the view model, which can then call back into it for
			// progress dialogs and prompts.
			DataContext = mViewModel = new SoftMaxPro.ParadigmPlugIn.SettingsViewController.SettingsWindowViewModel(settings, this, viewFactory);
		}

		#region ISettingsEditor implementation

		/// <summary>
		/// Gets the reader settings object as edited by the user.
		/// </summary>
		/// <remarks>
		/// Calling this should be the last thing that happens on a user OK after all associated SettingsUI's have been committed.
		/// A deep clone of the settings object might be appropriate as the result.
		/// </remarks>
		public ReaderSettingsBase GetEditedSettings()
		{
			var editUserSettings = mViewModel.GetEditedSettings();
			return editUserSettings;
		}

		#endregion

		/// <summary>
		/// Custmizable Window Keydown event handler
		/// </summary>
		/// <param name="sender">
		/// custmizable window Sender <see cref="object"/>the sender.
		/// </param>
		/// <param name="e">
		/// Key Down Event Args <see cref="KeyEventArgs"/>.
		/// </param>
		private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
		{
			// Any key press while F1 is held opens help, not only the F1 press itself.
			if (e.KeyboardDevice.IsKeyDown(Key.F1))
			{
				NavigateToTopicIdInHelpFile();
			}
		}

		/// <summary>
		/// Navigate to the help file corresponding to the current topic.
		/// </summary>
		private void NavigateToTopicIdInHelpFile()
		{
			string topicId = mViewModel.GetTopicIdForSelectedReadMode();
			// No owner control is passed to the help viewer.
			DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
		}

		/// <summary>
		/// Settings help Execute method
		/// </summary>
		/// <param name="sender">
		/// Setting Help Sender <see cref="object"/>the sender.
		/// </param>
		/// <param name="e">
		/// Executed Event Arguments <see cref="ExecutedRoutedEventArgs"/>.
		/// </param>
		private void SettingsHelpExecute(object sender, ExecutedRoutedEventArgs e)
		{
			NavigateToTopicIdInHelpFile();
		}

		/// <summary>
		/// Implements Dispose Method
		/// </summary>
		public override void Dispose()
		{
			// The view model is disposed before the base window is disposed.
			Dispose(true);
			base.Dispose();
			GC.SuppressFinalize(this);
		}

		/// <summary>Disposes the specified <paramref name="disposing"/> instance.</summary>
		/// <param name="disposing">if set to <c>true</c>[disposing].</param>
		private void Dispose(bool disposing)
		{
			// The guard makes repeated Dispose calls release the view model only once; Cancel
			// disposes before closing.
			if (disposing && !mDisposed)
			{
				if(mViewModel != null)
					mViewModel.Dispose();
			}

			mDisposed = true;
		}

		/// <summary>
		/// Settings dialog cancel event handler
		/// </summary>
		/// <param name="sender">
		/// Cancel Button <see cref="object"/>the sender.
		/// </param>
		/// <param name="e">
		/// Click Event args <see cref="RoutedEventArgs"/>.
		/// </param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		[SuppressMessage("Microsoft.Maintainability", "CA1720:IdentifiersShouldNotContainTypeNames")]
		private void Button_ClickCancel(object sender, RoutedEventArgs e)
		{
			// Cancel disposes the view model first and does not set DialogResult, so the caller
			// sees a non-true result.
			Dispose();
			Close();
		}

		/// <summary>
		/// Settings Dialog OK event handler
		/// </summary>
		/// <param name="sender">
		/// OK Button <see cref="object"/>sender to object.
		/// </param>
		/// <param name="e">
		/// Click Event Args <see cref="RoutedEventArgs"/>e to args.
		/// </param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		[SuppressMessage("Microsoft.Maintainability", "CA1720:IdentifiersShouldNotContainTypeNames")]
		private void Button_ClickOK(object sender, RoutedEventArgs e)
		{
			// OK stays open while the view model reports the settings cannot be accepted.
			if (!mViewModel.CheckCanOkExecute())
				return;
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// Invokes method with progress dialog
		/// </summary>
		/// <param name="message">
		/// Message to be written in a dialog.
		/// </param>
		/// <param name="method">
		/// Specified method.
		/// </param>
		/// <param name="onUserCancel">
		/// Cancel to be done by user.
		/// </param>
		public void InvokeActionWithProgressDialog(string message, Action method, Action onUserCancel)
		{
			// On the UI thread the dialog is shown directly; from another thread it is marshalled
			// to the dispatcher.
			if (Dispatcher.CheckAccess())
			{
				ProgressDialogUtility.ShowNotificationDialog(message, method, onUserCancel, this);
			}
			else
			{
				// The two-element array supplies the sender and args the EventHandler delegate
				// expects; both are null.
				var op = Dispatcher.BeginInvoke(
					new EventHandler((d, e) => ProgressDialogUtility.ShowNotificationDialog(message, method, onUserCancel, this)), new object[2]);

				// Blocks the calling thread until the dialog call finishes on the UI thread, so
				// the caller sees the method done on return.
				op.Wait();
			}
		}

		/// <summary>
		///    Checks error state of settings user interface.
		/// </summary>
		/// <param name="errorMessage">
		///   Error string.
		/// </param>
		/// <returns>
		///  True if the viewmodel is in error state, false otherwise.
		/// </returns>
		public bool IsSettingInErrorState(out string errorMessage)
		{
			if (!mViewModel.CheckCanOkExecute())
			{
				errorMessage = ReadersCommonResourceHelper.GetString("InvalidAcquisitionSettings");
				return true;
			}
			errorMessage = string.Empty;
			return false;
		}

		/// <summary>
		///   Implements Is user interface in error state.
		/// </summary>
		/// <param name="errorMessage">Error message string.</param>
		/// <param name="navigationObject">Valid navigation objects.</param>
		/// <returns>
		///   True if user interface is in erroe state, flase otherwise.
		/// </returns>
		public bool IsUserInterfaceInErrorState(NavigationObject navigationObject, out string errorMessage)
		{
			return mViewModel.IsUserInterfaceInErrorState(navigationObject, out errorMessage);
		}

        /// <summary>
        /// Prompt with a message for OK or Cancel
        /// </summary>
        /// <param name="message">Text to prompt the user</param>
        /// <param name="caption">Caption for the messsage box</param>
        /// <returns>true is returned if "OK" button on the message box is pressed.
        /// Otherwise false is returned when the "Cancel" button is pressed.</returns>
        public bool PromptWithResult(string message, string caption)
        {
            var result = MessageBox.Show(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Information);
            return (result == MessageBoxResult.OK);            
        }

		private void CustomizableWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			SaveLocation();
		}

		private void CustomizableWindow_LocationChanged(object sender, EventArgs e)
		{
			SaveLocation();
		}

		private void SaveLocation()
		{
			// Size and location events also fire while the window is still being laid out; saving
			// only after load avoids storing those initial values.
			if (IsLoaded)
			{
				SettingsWindowHelper.SaveWindowLocationAndSize(mViewModel.SettingsPane, mViewModel.IsStandardViewSelected);
			}
		}
	}
}
