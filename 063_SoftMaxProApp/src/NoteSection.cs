/*
 * Hosts a NoteEditor inside an AdornerDecorator as the body of a summary-container section, draws
 * dashed page-break lines over it, and adds header bar buttons for formulas, images, section
 * images, showing formulas and refreshing section images. The constructor builds the editor,
 * adorner and buttons. When a BaseSection data context arrives, SetBinding ties two dependency
 * properties to the controller summary container, and their change callbacks drive editor focus
 * and button enablement. The AddImage command's CanExecute handler also re-evaluates the header
 * buttons each time WPF queries it. Dispose detaches the handlers wired at construction and
 * disposes the editor.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GALRARIX.PlateControl;
using GALRARIX.PlateMap;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ViewController;
using System;
using System.Windows;
using SoftMaxPro.ApplicationController;
using System.Windows.Media.Imaging;
using System.Timers;
using System.Windows.Data;
using System.Windows.Media;
using Timer = System.Timers.Timer;

namespace SoftMaxProApp
{
	public class NoteSection : SummaryContainerSectionUI
	{
		public NoteSection()
		{
			InitializeNoteSection();
			DataContextChanged += NoteSection_DataContextChanged;
		}

		private void NoteSection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var oldContext = (e.OldValue as BaseSection);
			var newContext = (e.NewValue as BaseSection);

			// Only a non-null BaseSection context triggers binding; clearing the context or
			// setting one of another type leaves any existing bindings in place.
			if (newContext != null)
			{
				//important! do not override the data context
				SetBinding();				
			}
		}

		private static LineAdorner CreatePaginationLineAdorner(UIElement element)
		{
			// LineLocations stays unset here and is filled by ConfigurePaginationLineAdorner once
			// the editor has a real height.
			return new LineAdorner(element)
					{
						LineThickness = 1
						,
						LineStyle = DashStyles.Dash
						,
						LineColor = Colors.LightBlue						
					};
		}

		private void ConfigurePaginationLineAdorner()
		{
			// The adorner is null when no adorner layer was found during initialization, and
			// pagination lines are then skipped entirely.
			if (mPaginationLineAdorner == null)
				return;

			// Page-break positions come from the editor's current rendered height and the
			// section's print metrics, so they are recomputed on every size change.
			mPaginationLineAdorner.LineLocations =
				SoftMaxProPrintManager.GetPageBreaksFromPrintMetrics(mNoteEditor.ActualHeight, DataContext as ISection);
		}

		private void InitializeNoteSection()
		{
			// The editor calls back into this section to build its image, section-image and
			// paste-summary context menus.
			mNoteEditor = new NoteEditor
						  	{
						  		AddImageContextMenuEventHandler = AddImageContextMenu,
						  		AddSectionImageContextMenuEventHandler = AddSectionImageContextMenu,
						  		AddPasteSummaryContextMenuEventHandler = AddPasteSummaryContextMenu
						  	};

			mNoteEditor.DeleteSelectedControlsEvent += mNoteEditor_DeleteSelected;
			mNoteEditor.ContentModifiedEvent += mNoteEditor_ContentModified;
			mNoteEditor.EditFormulaEventHandler += NoteEditor_EditFormula;
			mNoteEditor.Background = Brushes.White;
			mNoteEditor.LayoutUpdated += Editor_LayoutUpdated;
			mNoteEditor.GotFocus += mNoteEditor_GotFocus;


			// NOTE: we need to wrap canvas in AdornerDecorator in order to
			// guarantee that created adorner (pagination line) will be created
			// above whole canvas (otherwise some controls can hide adorner)
			AdornerDecorator decorator = new AdornerDecorator
			{
				Child = mNoteEditor
			};

			// The editor is already the decorator's child, so this lookup walks up to the
			// decorator's own layer even before the decorator joins the visual tree; a null result
			// leaves no adorner and ShowPaginationLines reads false.
			var layer = AdornerLayer.GetAdornerLayer(mNoteEditor);
			if (layer != null)
			{
				mPaginationLineAdorner = CreatePaginationLineAdorner(mNoteEditor);
				layer.Add(mPaginationLineAdorner);
			}

			AddToBody(decorator);

			mNoteEditor.SizeChanged += Editor_SizeChanged;

			// This must run before the Click subscription below, because
			// mRefreshSectionImagesButton is created inside AddRefreshSectionImageButton.
			AddHeaderBarButtons();

			SubscribeNoteEditorEvents(true);

			// The AddImage button issues NoteEditorCommands.AddImage, so this binding on the
			// section is what decides its enablement and runs AddImage.
			CommandBinding addImageCommandBinding = new CommandBinding()
			{
				Command = NoteEditorCommands.AddImage
			};
			addImageCommandBinding.CanExecute += addImageCommandBinding_CanExecute;
			addImageCommandBinding.Executed += addImageCommandBinding_Executed;

			CommandBindings.Add(addImageCommandBinding);

			mRefreshSectionImagesButton.Click += mRefreshSectionImagesButton_Click;
		}

		private void SetBinding()
		{
			// Without a controller container no bindings are made, and both dependency properties
			// keep their default of false.
			if (mControllerSummaryContainer == null)
				return;

			var isSelectedBinding = new Binding("IsSelected")
			{
				Source = mControllerSummaryContainer,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};

			var isExpandedBinding = new Binding("IsExpanded")
			{
				Source = mControllerSummaryContainer,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};

			var isTheOnlySectionSelectedBinding = new Binding("IsTheOnlySectionSelected")
			{
				Source = mControllerSummaryContainer,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};

			var noteSectionClicked = new Binding("NoteSectionClicked")
			{
				Source = mControllerSummaryContainer.NotesEditorViewModel,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};

			// The three container flags are combined by the converter, with the container itself
			// as parameter, into the focus property; each change of the result runs
			// OnNotesSectionFocused.
			MultiBinding mb = new MultiBinding();
			mb.Bindings.Add(isSelectedBinding);
			mb.Bindings.Add(isExpandedBinding);
			mb.Bindings.Add(isTheOnlySectionSelectedBinding);

			mb.ConverterParameter = mControllerSummaryContainer;
			mb.Converter = new NotesEditorSelectionAndEnabledToFocusConverterConverter();

			SetBinding(NotesEditorFocusedProperty, mb);
			// FormulaButtonEnabled follows the view model's NoteSectionClicked, and each change
			// feeds OnButtonsEnabledChangedHandler.
			SetBinding(FormulaButtonEnabledProperty, noteSectionClicked);
		}

		/// <summary>
		/// Invoked without arguments whenever the editor receives focus, if a handler is set.
		/// </summary>
		internal OnGotFocusFromNote OnGotFocus;

		private Button mRefreshSectionImagesButton;
		private Button mAddImage;
		private Button mAddSectionImage;
		
		#region dispose

		/// <summary>
		/// Guards Dispose so the handlers are detached and the editor disposed at most once.
		/// </summary>
		private bool disposed = false;
		private LineAdorner mPaginationLineAdorner;

		/// <summary>
		/// The formula, image and section-image buttons follow doEnable directly. Refresh is
		/// disabled whenever the user lacks default permission or the selected section is locked.
		/// Show/hide formulas is disabled only when doEnable is false and guest permission is off;
		/// for example, doEnable false with guest permission on leaves it enabled.
		/// </summary>
		public void EnableHeaderBarButtons(bool doEnable)
		{
			mAddNewFormulaButton.IsEnabled = doEnable;

			if ((ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission == false) ||
				ApplicationController.DocumentController.CommandController.IsSelectedSectionLocked
			  )
			{
				mRefreshSectionImagesButton.IsEnabled = false;
			}
			else
			{
				mRefreshSectionImagesButton.IsEnabled = doEnable;
			}

			mAddSectionImage.IsEnabled = doEnable;
			mAddImage.IsEnabled = doEnable;

			if (!doEnable && !ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled)
			{
				// Fix for SMPDEV-3191. If HasDefaultPermission is false but IsGuestPermissionEnabled is true 
				// then no need to disable ShowHideFormulas button. Otherwise, formulas cannot be shown/hidden.
				mShowHideFormulas.IsEnabled = false;
			}
			else
			{
				mShowHideFormulas.IsEnabled = true;
			}
		}

		protected override void AddHeaderBarButtons()
		{
			AddNewFormulaButton();
			AddImageButton();
			AddSectionImageButton();
			AddSpaceAfterLastHeaderBarItem(10);
			AddShowFormulaButton();
			AddRefreshSectionImageButton();

		}

		public void AddRefreshSectionImageButton()
		{
			BitmapImage bmi = new BitmapImage(new Uri("pack://application:,,,/Resources/plRefreshSectionImages.png"));
			mRefreshSectionImagesButton = AddCompositeHeaderButton(bmi);
			mRefreshSectionImagesButton.ToolTip = SoftMaxProApp.Properties.Resources.RefreshSectionImages;
			// Visibility uses the same header-button binding as the other buttons.
			mRefreshSectionImagesButton.SetBinding(Button.VisibilityProperty, GetHeaderButtonVisibilityBinding());
		}

		void AddImageButton()
		{
			BitmapImage bmi = new BitmapImage(new Uri("pack://application:,,,/Resources/NoteImages/addimg.png"));
			mAddImage = AddCompositeHeaderButton(bmi);
			mAddImage.ToolTip = SoftMaxProApp.Properties.Resources.AddImage;
			mAddImage.SetBinding(Button.VisibilityProperty, GetHeaderButtonVisibilityBinding());
			mAddImage.Command = NoteEditorCommands.AddImage;
		}

		/// <summary>
		/// WPF calls this on every command requery, so it also refreshes all header buttons as a
		/// side effect. Without default permission everything is disabled. Otherwise the buttons
		/// follow NoteSectionClicked, while the command itself follows
		/// IsAddSectionImageButtonEnabled.
		/// </summary>
		void addImageCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission == false)
			{
				EnableHeaderBarButtons(false);
				e.CanExecute = false;
				return;
			}

			if (mControllerSummaryContainer != null && mControllerSummaryContainer.NotesEditorViewModel != null)
			{
				EnableHeaderBarButtons(mControllerSummaryContainer.NotesEditorViewModel.NoteSectionClicked);
			}

			e.CanExecute = ApplicationController.DocumentController.CommandController.IsAddSectionImageButtonEnabled;
		}

		void addImageCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			AddImage();
		}


		void AddSectionImageButton()
		{
			BitmapImage bmi = new BitmapImage(new Uri("pack://application:,,,/Resources/NoteImages/addsectionImage.png"));
			mAddSectionImage = AddCompositeHeaderButton(bmi);
			mAddSectionImage.ToolTip = SoftMaxProApp.Properties.Resources.AddSectionImage;
			mAddSectionImage.SetBinding(Button.VisibilityProperty, GetHeaderButtonVisibilityBinding());
			mAddSectionImage.Command = SMPCommands.AddSectionImage;
		}

		private void mRefreshSectionImagesButton_Click(object sender, RoutedEventArgs e)
		{
			RefreshSectionImages();
		}

		private void RefreshSectionImages()
		{
			// The wait visual covers the whole refresh loop and is restored to Normal afterward.
			ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);

			foreach (var control in mNoteEditor.Children)
			{
				// An exact type comparison is used, so only instances of MovableSectionImage
				// itself are refreshed and subclasses are skipped.
				if (control.GetType() == typeof(MovableSectionImage))
				{
					(control as MovableSectionImage).RefreshSectionImage();
				}
			}

			ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
		}

		public override FrameworkElement GetFrameworkElementForPrinting()
		{
			// Printing uses the base section's body element rather than the editor alone.
			return mBody;
		}

		/// <summary>
		/// This and the following toolbar actions are deliberately empty for a note section.
		/// </summary>
		public override void Print()
		{
		}

		public override void PrintPreview()
		{
		}

		public override void Settings()
		{
		}

		public override void TemplateEditor()
		{
		}

		public override void AcquiredDataDisplay()
		{
		}

		public override void GraphSettings()
		{
		}

		public override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The base is disposed first, then the handlers are detached and the editor disposed; the
		/// flag is set even when disposing is false.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed)
				if (disposing)
				{
					base.Dispose();
					UnsubscribeEvents();

					SubscribeNoteEditorEvents(false);
					mNoteEditor.Dispose();
				}

			disposed = true;
		}

		private void UnsubscribeEvents()
		{
			mNoteEditor.AddSectionImageContextMenuEventHandler -= AddSectionImageContextMenu;
			mNoteEditor.DeleteSelectedControlsEvent -= mNoteEditor_DeleteSelected;
			mNoteEditor.ContentModifiedEvent -= mNoteEditor_ContentModified;
			mNoteEditor.EditFormulaEventHandler -= NoteEditor_EditFormula;
			mNoteEditor.LayoutUpdated -= Editor_LayoutUpdated;
			mNoteEditor.GotFocus -= mNoteEditor_GotFocus;
			mNoteEditor.SizeChanged -= Editor_SizeChanged;

			mRefreshSectionImagesButton.Click -= mRefreshSectionImagesButton_Click;

			// Detaching this prevents a later context change from re-running SetBinding on a
			// disposed section.
			DataContextChanged -= NoteSection_DataContextChanged;
		}

		#endregion

		/// <summary>
		/// Returns true unconditionally, so the base class's activation step is suppressed for this
		/// section.
		/// </summary>
		protected override bool SuppressActivate()
		{
			return true;
		}

		/// <summary>
		/// Enable/disable header bar button, notebook group cut, paste copy,
		/// notebook toolbar buttons enabled/disabled, etc.
		/// </summary>
		/// <param name="isFocused"></param>
		private void FocusNotesEditor(bool isFocused)
		{
			// The editor can take keyboard focus only while the focused state is true, and the
			// toolbar flag mirrors it before UpdateToolStrip refreshes the tool strip.
			if (isFocused)
			{
				mNoteEditor.Focusable = true;
				mNoteToolBarIsActive = true;
			}
			else
			{
				mNoteEditor.Focusable = false;
				mNoteToolBarIsActive = false;
			}

			UpdateToolStrip();
		}

		/// <summary>
		/// selectionMade mirrors IsEnabled, while redo and undo are reported as available
		/// regardless of the editor's state.
		/// </summary>
		public void GetStatus(out bool selectionMade, out bool canRedo, out bool canUndo)
		{
			selectionMade = IsEnabled;

			canRedo = true;
			canUndo = true;
		}

		#region Event handlers

		private void mNoteEditor_GotFocus(object sender, RoutedEventArgs e)
		{
			if (OnGotFocus != null)
			{
				OnGotFocus();
			}
		}

		private void Editor_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The editor grabs focus on resize only while the section is both selected and
			// expanded.
			if (IsSelected && IsExpanded)
			{			
				mNoteEditor.Focus();
			}

			// Pagination lines are recomputed on every resize, whether or not the section is
			// focused.
			ConfigurePaginationLineAdorner();
		}
		#endregion

		#region Dependency properties

		///<summary>
		/// Link between NoteSection and ControllerSummaryContainer 
		///</summary>
		public static readonly DependencyProperty NotesEditorFocusedProperty = DependencyProperty.Register("NotesEditorFocusedProperty",
																										   typeof(bool),
																										   typeof(NoteSection),
																										   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnNotesSectionFocused));

		/// <summary>
		/// Defers FocusNotesEditor through the dispatcher at Send priority, so it runs after the
		/// current property change completes but ahead of lower-priority queued work.
		/// </summary>
		private static void OnNotesSectionFocused(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var sectionUI = sender as NoteSection;

			sectionUI.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new EventHandler(delegate
			{
				sectionUI.FocusNotesEditor((bool)e.NewValue);
			}), null, null);
		}

		///<summary>
		/// Enable/disable header bar button
		///</summary>
		public static readonly DependencyProperty FormulaButtonEnabledProperty = DependencyProperty.Register("FormulaButtonEnabled",
																										   typeof(bool),
																										   typeof(NoteSection),
																										   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnButtonsEnabledChangedHandler));
		/// <summary>
		/// The new boolean value is passed straight to EnableHeaderBarButtons.
		/// </summary>
		private static void OnButtonsEnabledChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			NoteSection mainWindow = sender as NoteSection;

			if ((bool)e.NewValue)
			{
				mainWindow.EnableHeaderBarButtons(true);
			}
			else
			{
				mainWindow.EnableHeaderBarButtons(false);
			}
		}

		#endregion

		/// <summary>
		/// Reads false when no adorner exists, and the setter is then ignored. Hiding uses Hidden
		/// rather than Collapsed.
		/// </summary>
		public bool ShowPaginationLines
		{
			get
			{
				return mPaginationLineAdorner != null &&
					   mPaginationLineAdorner.Visibility == Visibility.Visible;
			}
			set
			{
				if (mPaginationLineAdorner != null)
					mPaginationLineAdorner.Visibility = value ? Visibility.Visible : Visibility.Hidden;
			}
		}
	}
}
