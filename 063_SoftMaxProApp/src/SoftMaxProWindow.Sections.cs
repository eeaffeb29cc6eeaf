/*
 * Handles section-level actions for the main window: renaming a section through a dialog placed at
 * the mouse, taking a section snapshot, opening section settings, routing ribbon graph and read
 * commands, and teardown. Rename and the graph commands act on the document controller's selected
 * document and its selected experiment, while read commands are passed to the instrument
 * read-status control. Dispose removes the window's handlers from the document controller, dock
 * manager, browser pane and recent-file buttons, then disposes the panes and ribbon groups the
 * window holds.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Infragistics.Windows.Controls;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using SoftMaxPro.ApplicationController;
using SoftMaxPro.AutomationServer;
using SoftMaxPro.Logger;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;

using SoftMaxProApp.Instrument;
using SoftMaxProApp.Ribbon;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderInterface;
using GALRARIX.GuiAccessorInterface;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
	public sealed partial class SoftMaxProWindow : IUser
	{
		public void Rename(BaseSection baseSection)
		{
			string oldName = baseSection.Name;
			// When the section requires a save before a data operation, an unsaved document needs
			// the user's Yes and a successful save; otherwise Rename returns before any dialog
			// appears.
			bool isSavedBeforeDataOperation = baseSection.IsSaveBeforeDataOperation();
			if (isSavedBeforeDataOperation)
			{
				if (!ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsSaved)
				{
					String caption = Properties.Resources.SoftMaxPro;
					string message = Properties.Resources.SaveDocumentBeforePerfromingOperation;
					ConfirmResponse confirmResponse = NotifyOrConfirm(new NotificationParameters(caption, message, ConfirmationOption.YesNo));
					if (confirmResponse != ConfirmResponse.Confirmed)

						return;
				}

				// This save runs even when the document was already saved, and a false result
				// cancels the rename.
				if (!ApplicationController.ApplicationController.DocumentController.SaveDocument(ApplicationController.ApplicationController.DocumentController.SelectedDocument, false))
				{
					return;
				}
			}

			// PointToScreen gives device pixels but Left and Top are device-independent units, so
			// both are divided by the scale. At 150% scaling M11 is 1.5, and a mouse at screen
			// (300, 600) puts the dialog at Left 200, Top (600 + 15) / 1.5 = 410.
			double scaleFactor = GetWindowsDisplayScale();
			var position = PointToScreen(Mouse.GetPosition(this));
			EditSectionNameDialog renameWindow = new EditSectionNameDialog(oldName, baseSection);
			renameWindow.Left = position.X;
			renameWindow.Top = position.Y + 15;
			renameWindow.Left /= scaleFactor;
			renameWindow.Top /= scaleFactor;
			renameWindow.ShowDialog();
			renameWindow.Dispose();
			// A cancelled dialog, or one that returns the old name unchanged, leaves the section
			// untouched.
			bool performCommit = renameWindow.Result == true && renameWindow.SectionName != oldName;
			if (performCommit)
			{
				try
				{
					baseSection.CommitRename(renameWindow.SectionName);
					// The document is saved again after the commit only if it was saved before, so
					// the stored file carries the new name.
					if (isSavedBeforeDataOperation)
					{
						ApplicationController.ApplicationController.DocumentController.SaveDocument(false);
					}
				}
				catch (Exception e)
				{
					// An exception from CommitRename or from this save is shown to the user with
					// its message instead of being passed to the caller.
					MessageBox.Show(Properties.Resources.RenameFailedDialogText + e.Message, Properties.Resources.RenameFailedDialogTitle, MessageBoxButton.OK);
				}
			}
		}

		/// <summary>
		/// Returns the horizontal device scale from the composition target's transform, or 1.0
		/// while the window has no presentation source or composition target.
		/// </summary>
		private double GetWindowsDisplayScale()
		{
			PresentationSource source = PresentationSource.FromVisual(this);
			if (source?.CompositionTarget == null)
			{
				return 1.0; // Fallback scale factor
			}

			return source.CompositionTarget.TransformToDevice.M11;
		}

		public void UnsubscribeRecentButtonClickEvent()
		{
			// Each recent item is cast to RecentFileButton, so an item of any other type would
			// throw InvalidCastException here.
			foreach (var item in mApplicationMenu.RecentItems)
			{
				((RecentFileButton)item).Click -= recentFileButton_Click;
			}
		}

		/// <summary>
		/// Retrieves localized resource strings based on the specified resource ID.
		/// </summary>
		/// <param name="id">The unique identifier of the resource string to retrieve.</param>
		/// <returns>
		/// The localized resource string associated with the provided resource ID.
		/// </returns>
		public string GetResource(string id)
		{
			return ResourceHelper.GetString(id);
		}

		public RenderTargetBitmap GetSectionImage(BaseSection section, int? targetDpi = null)
		{
			// A collapsed section is expanded before the snapshot is taken, and it stays expanded
			// afterwards.
			if (!section.IsExpanded)
			{
				section.IsExpanded = true;
			}

			return SoftMaxProPrintManager.GetSnapshot(section, targetDpi);
		}

		public bool IsPrintInProgress => mSMPPrintManager.PrintingInProgress;

		/// <summary>
		/// Method to open Edit Settings UI for the given section
		/// </summary>
		/// <param name="baseSection">BaseSection object</param>
		public void OpenEditSettingsUI(BaseSection baseSection)
		{
			// The section's own UI is used when it has one; otherwise a temporary UI is created,
			// bound to the section for the Settings call, then unbound and disposed. If no UI can
			// be created, nothing happens.
			if(baseSection.SectionBaseUi != null)
				baseSection.SectionBaseUi.Settings();
			else
			{
				SectionBase sectionUI = SectionUICreator.GetSectionUI(baseSection);
				if (sectionUI != null)
				{
					sectionUI.DataContext = baseSection;
					sectionUI.Settings();
					sectionUI.DataContext = null;
					sectionUI.Dispose();
				}
			
			}
		}
			

		#region IDisposable Members
		public void Dispose()
		{
			mBrowserPane.BrowserPageClosed -= BrowserPane_Closing;
			mBrowserPane.Dispose();
			mBrowserPane = null;

			// Removing these handlers from the long-lived document controller and dock manager
			// stops them from keeping a reference to this window.
			dataRecoveryDispatcherOperation.Completed -= dataRecoveryDispatcherOperation_Completed;
			ApplicationController.ApplicationController.DocumentController.RecentDocuments.DocumentList.CollectionChanged -= RecentDocuments_CollectionChanged;
			ApplicationController.ApplicationController.DocumentController.NewDocumentCreated -= OnNewDocumentCreated;
			ApplicationController.ApplicationController.DocumentController.DocumentSelectionChanged -= OnDocumentSelectionChanged;
			mDockManager.ActivePaneChanged -= mDockManager_ActivePaneChanged;

			UnsubscribeRecentButtonClickEvent();
			mShowMessage.Dispose();
			mDataGrid.Dispose();
			mDataGrid = null;
			ProtocolsRibbonGroup.Dispose();
			mHomeFormattingToolsRibbonGroup.Dispose();
			instrumentControlReadStatus.Dispose();
			mControlsRibbonGroup.Dispose();
			chatPanelConsole.Dispose();
			instrumentStatusRibbonGroup.Dispose();
			mPlateOrCuvetteAdvanceControlsRibbonGroup.Dispose();
			mSMPPrintManager.Dispose();
			GC.SuppressFinalize(this);
		}
		#endregion

		#region RibbonButtonClickEvents

		private void GraphSettings_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			// Execute checks again that a document and exactly one section are selected, because
			// the CanExecute handlers depend on separate, button-specific flags.
			if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
				return;
			ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.Settings();
		}

		private void GraphSettings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsGraphSettingsButtonEnabled;
		}

		private void EditGraph_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
				return;
			ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.GraphSettings();
		}

		private void EditGraph_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsEditGraphButtonEnabled;
		}

		private void GraphAppearance_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
				return;
			ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.GraphAppearance();
		}

		private void GraphAppearance_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsGraphAppearanceButtonEnabled;
		}
		public void ReadPlateOrCuvette_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The read commands only forward to the read-status control, and their enabled state
			// comes from that control's view model.
			instrumentControlReadStatus.ReadPlateOrCuvette_Executed(sender, e);
		}

		private void ReadPlateOrCuvette_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = instrumentControlReadStatus.ViewModel.ReadStopCommand.IsReadButtonEnabled;
		}

		public void ReadCuvetteRef_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			instrumentControlReadStatus.ReadCuvetteRef_Executed(sender, e);
		}

		private void ReadCuvetteRef_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = instrumentControlReadStatus.ViewModel.IsRefReadButtonEnabled;
		}
		#endregion
	}
}
