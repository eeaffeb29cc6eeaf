/*
 * Hosts an editable notes surface for a SummaryContainerSection and formats chart axis labels.
 * Giving a control a SummaryContainerSection as its DataContext links the section and the note
 * editor both ways, and clearing it undoes the link. Edits, pasted formulas and section images go
 * first to the section's model and then into the editor's visuals. A dirty flag decides when
 * PushNotesContentToViewModel copies the editor's movable controls back to the model, always on
 * the dispatcher thread. Mouse and key events on the editor refresh the formatting tool strip, and
 * the two label renderers turn chart data values into axis text.
 */
namespace SoftMaxProApp
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using SoftMaxPro.FormulaEditor;
    using SoftMaxPro.FormulaEditor.ViewModel;
    using SoftMaxPro.ViewController;
    using SoftMaxPro.ViewController.ViewModel;
    using SoftMaxProApp.Converters;
    using System.Threading;
    using System.Windows.Threading;
    using ApplicationController = SoftMaxPro.ApplicationController;

    /// <summary>
    /// Abstract base whose subclasses create mNoteEditor and the header buttons, then call the
    /// protected helpers to wire menus and editor events; formula, image and clipboard actions go
    /// through the attached SummaryContainerSection, which may be null while no DataContext is set.
    /// </summary>
    public abstract class SummaryContainerSectionUI : SubsectionBase, INotesUI, IDisposable
    {
        protected SummaryContainerSection mControllerSummaryContainer;
        protected NoteEditor mNoteEditor;
        /// <summary>
        /// Passed unchanged to NoteEditor.SetSelectionProperties each time the tool strip is
        /// refreshed.
        /// </summary>
        protected bool mNoteToolBarIsActive;
        /// <summary>
        /// True when the editor may hold content the view model lacks; attaching a new container
        /// clears it, while detaching, PasteText and SetNotesAsDirty set it, and a successful push
        /// clears it.
        /// </summary>
        private bool mIsNotesUIDirty = true;
        protected Button mShowHideFormulas;
        protected Button mAddNewFormulaButton;

        /// <summary>
        /// Set by Dispose and checked by PushNotesContentToViewModel so a disposed control never
        /// touches the editor again.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Set when a mouse-down has already refreshed the tool strip, so the matching mouse-up can
        /// skip a second refresh; a drag with the left button held clears it.
        /// </summary>
        protected bool UpdateOnMouseDown { get; set; }

        protected SummaryContainerSectionUI()
        {
            // Removed again in UnsubscribeEvents, so the control stops reacting to DataContext
            // changes once disposed.
            DataContextChanged += SummaryContainerSectionUI_DataContextChanged;
        }

        /// <summary>
        /// Detaches the old container before attaching the new one; mNoteEditor, and for a new
        /// container also mShowHideFormulas, must already exist or this handler throws on the first
        /// SummaryContainerSection it receives.
        /// </summary>
        private void SummaryContainerSectionUI_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            SummaryContainerSection oldSummaryContainer = e.OldValue as SummaryContainerSection;
            SummaryContainerSection newSummaryContainer = e.NewValue as SummaryContainerSection;

            if (oldSummaryContainer != null)
            {
                mControllerSummaryContainer = null;
                // Clears the back-reference so the old section no longer routes notes calls to
                // this control.
                oldSummaryContainer.NotesUI = null;
                mNoteEditor.DataContext = null;
                mIsNotesUIDirty = true;
            }

            if (newSummaryContainer != null)
            {
                mControllerSummaryContainer = newSummaryContainer;
                mControllerSummaryContainer.NotesUI = this;
                mNoteEditor.DataContext = mControllerSummaryContainer.NotesEditorViewModel;
                mShowHideFormulas.DataContext = mControllerSummaryContainer.NotesEditorViewModel;
                SetBindingForShowHideFormulas();
                // The editor now shows exactly what the new view model holds, so there is nothing
                // to push back yet.
                mIsNotesUIDirty = false;
            }
        }

        /// <summary>
        /// Sets each binding's Source explicitly, so the button reads the notes view model even if
        /// its DataContext changes later; the image path string becomes button content through
        /// StringToImageConverter.
        /// </summary>
        private void SetBindingForShowHideFormulas()
        {
            Binding imageBinding = new Binding("ShowHideImage");
            imageBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            imageBinding.Converter = new StringToImageConverter();
            imageBinding.Source = mControllerSummaryContainer.NotesEditorViewModel;

            Binding toolTipBinding = new Binding("ShowHideString");
            toolTipBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            toolTipBinding.Source = mControllerSummaryContainer.NotesEditorViewModel;

            mShowHideFormulas.SetBinding(Button.ContentProperty, imageBinding);
            mShowHideFormulas.SetBinding(Button.ToolTipProperty, toolTipBinding);
        }

        /// <summary>
        /// Disposes the base first and then releases this class's own event subscriptions.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }

            // Marked after the check, so a second Dispose call skips UnsubscribeEvents.
            disposed = true;
        }

        /// <summary>
        /// Detaches the same editor handlers SubscribeNoteEditorEvents(true) adds; removing a
        /// handler that was never added leaves a .NET event unchanged.
        /// </summary>
        private void UnsubscribeEvents()
        {
            DataContextChanged -= SummaryContainerSectionUI_DataContextChanged;
            mNoteEditor.PreviewMouseMove -= NoteEditor_PreviewMouseMove;
            mNoteEditor.PreviewMouseLeftButtonDown -= NoteEditor_PreviewMouseLeftButtonDown;
            mNoteEditor.PreviewMouseLeftButtonUp -= NoteEditor_PreviewMouseLeftButtonUp;
            mNoteEditor.PreviewKeyUp -= NoteEditor_PreviewKeyUp;
            mNoteEditor.PreviewKeyDown -= NoteEditor_PreviewKeyDown;
        }

        public override void SetUIOnViewController()
        {
            // Re-registers this control on its container after the base has done its own wiring.
            base.SetUIOnViewController();

            if (mControllerSummaryContainer != null)
            {
                mControllerSummaryContainer.NotesUI = this;
            }
        }

        /// <summary>
        /// Builds a formula editor view model from the container, opens it as a modal dialog over
        /// the main window and, only on OK, adds the formula to the model before creating its
        /// visual in the editor.
        /// </summary>
        public override void NewFormula()
        {
            if (mControllerSummaryContainer == null)
            {
                return;
            }

            FormulaEditorViewModel formulaEditorViewModel = mControllerSummaryContainer.CreateNewFormulaEditorViewModel();
            formulaEditorViewModel.EnableIntellisense = true;
            formulaEditorViewModel.IsNameEditable = true;
            formulaEditorViewModel.IsHideNameVisible = true;

            FormulaEditorDialog formulaEditor = new FormulaEditorDialog(formulaEditorViewModel)
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            formulaEditor.ShowDialog();

            if (formulaEditor.DialogResult == true)
            {
                // If a new formula is being added when there is no current mouse position or previously saved position, set the position to top left.
                if (!mNoteEditor.MouseClickPoint.HasValue)
                {
                    // With no click point yet, the formula lands at the left edge just below
                    // existing content: if GetNewTop returns 100, the point is (0, 105).
                    mNoteEditor.MouseClickPoint = new Point(0, mNoteEditor.GetNewTop() + 5);
                }

                MovableFormulaViewModel movableFormulaViewModel = mControllerSummaryContainer.AddNewMovableFormula(formulaEditorViewModel, true, false);
                mNoteEditor.CreateMovableFormula(movableFormulaViewModel, true);
            }

            // Reached on OK and on cancel, so the dialog is disposed either way.
            formulaEditor.Dispose();
        }

        /// <summary>
        /// The parameters shadow the fields of the same names, so this works on the container
        /// passed in rather than the attached one; cancelling leaves the formula unchanged.
        /// </summary>
        public void EditFormula(MovableFormulaViewModel mMovableFormulaViewModel, SummaryContainerSection mControllerSummaryContainer)
        {
            FormulaEditorViewModel formulaEditorViewModel = mControllerSummaryContainer.EditMovableFormula(mMovableFormulaViewModel);
            FormulaEditorDialog formulaEditor = new FormulaEditorDialog(formulaEditorViewModel)
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            bool? dialogResult = formulaEditor.ShowDialog();
            if (dialogResult == true)
            {
                mControllerSummaryContainer.CommitMovableFormulaEdit(formulaEditorViewModel, mMovableFormulaViewModel);
                // The committed text may change the formula's size, so the visual's width is
                // recomputed from the updated view model.
                mNoteEditor.SetMovableFormulaWidth(mMovableFormulaViewModel);
            }

            formulaEditor.Dispose();
        }

        /// <summary>
        /// Lets the user pick a section of the selected document; on acceptance the image is added
        /// to the model, drawn in the editor and the container is flagged modified, and then the
        /// dialog and its view model are disposed, in that order.
        /// </summary>
        public void AddSectionImage()
        {
            SectionImageViewModel mSectionImageViewModel = new SectionImageViewModel(ApplicationController.ApplicationController.DocumentController.SelectedDocument);
            SectionImageDialog mSectionImageDialog = new SectionImageDialog(mSectionImageViewModel);
            mSectionImageDialog.ShowDialog();
            if ((bool)mSectionImageDialog.DialogResult)
            {
                MovableSectionImageViewModel movableSectionImageViewModel = mControllerSummaryContainer.AddMovableSectionImage(mSectionImageViewModel.SelectedSection);
                mNoteEditor.CreateMovableSectionImage(movableSectionImageViewModel);
                mControllerSummaryContainer.Modified();
            }

            mSectionImageDialog.Dispose();
            mSectionImageViewModel.Dispose();
        }

        public void PasteText(string text)
        {
            // Marked dirty first so the next PushNotesContentToViewModel includes the new text
            // box.
            SetNotesAsDirty(true);
            mNoteEditor.AddRichTextBox(text);
        }

        public void AddImage()
        {
            mNoteEditor.AddImage();
        }

        public void SetNotesAsDirty(bool isDirty)
        {
            mIsNotesUIDirty = isDirty;
        }

        /// <summary>
        /// Builds one submenu per experiment of the owning document, each holding an entry for
        /// every section in it whose exact type is not NoteSection; an experiment with no such
        /// sections still gets an empty submenu.
        /// </summary>
        protected void AddSectionImageContextMenu(System.Windows.Controls.ContextMenu mainMenu)
        {
            if (mControllerSummaryContainer == null)
            {
                return;
            }

            IDocument document = mControllerSummaryContainer.ParentExperiment.ParentDocument;
            MenuItem addImageMenu = MenuUtilities.AddContextMenuItem(Properties.Resources.AddSectionImage, mainMenu);

            foreach (ExperimentSection expSection in document.ExperimentList)
            {
                MenuItem subMenu = MenuUtilities.AddContextSubmenuItem(expSection.Name, addImageMenu);

                foreach (BaseSection section in expSection.SectionList)
                {
                    if (section.GetType() != typeof(NoteSection))
                    {
                        // The section name is put into the resource's format pattern with the
                        // invariant culture.
                        MenuItem addImageItem = MenuUtilities.AddContextSubmenuItem(string.Format(CultureInfo.InvariantCulture,
                                                                Properties.Resources.AddSectionImageName, section.Name), subMenu);
                        addImageItem.Command = SMPCommands.AddSectionImage;
                        addImageItem.CommandBindings.Add(mNoteEditor.AddSectionImageBinding);
                        // The section travels as the command parameter, and the binding taken from
                        // mNoteEditor handles the command on this item.
                        addImageItem.CommandParameter = section;
                    }
                }
            }
        }

        protected void AddImageContextMenu(System.Windows.Controls.ContextMenu mainMenu)
        {
            MenuItem addImage = MenuUtilities.AddContextMenuItem(Properties.Resources.AddImage, mainMenu);
            addImage.Command = NoteEditorCommands.AddImage;
            // Attaches the editor's own binding so the command reaches mNoteEditor from this menu
            // item.
            addImage.CommandBindings.Add(mNoteEditor.AddImageBinding);
        }

        protected void AddPasteSummaryContextMenu(System.Windows.Controls.ContextMenu mainMenu)
        {
            MenuItem pasteSummary = MenuUtilities.AddContextMenuItem(Properties.Resources.PasteSummary, mainMenu);
            // Only the command is set; no command binding is added on this item.
            pasteSummary.Command = SMPCommands.PasteSummary;
        }
        /// <summary>
        /// Forwards editor changes to the container's modified state and ignores them while no
        /// container is attached.
        /// </summary>
        protected void mNoteEditor_ContentModified(object sender, EventArgs e)
        {
            if (mControllerSummaryContainer == null)
            {
                return;
            }

            mControllerSummaryContainer.Modified();
        }

        protected void NoteEditor_EditFormula(object sender, EditFormulaEventArgs e)
        {
            if (mControllerSummaryContainer == null)
            {
                return;
            }

            EditFormula(e.FormulaViewModel, mControllerSummaryContainer);
        }

        /// <summary>
        /// Deletes the selected items only while the command controller enables note-section item
        /// deletion.
        /// </summary>
        protected void mNoteEditor_DeleteSelected(object sender, EventArgs e)
        {
            if (mControllerSummaryContainer == null)
            {
                return;
            }
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDeleteNoteSectionItemEnabled)
            {
                return;
            }
            mControllerSummaryContainer.DeleteSelectedSections();
        }

        /// <summary>
        /// Applies the toolbar action to the editor and then refreshes the tool strip so it matches
        /// the new selection formatting.
        /// </summary>
        public void ApplyToolBarCommand(NoteEditorEventArgs noteEditorEventArgs)
        {
            mNoteEditor.ApplyCommands(noteEditorEventArgs);
            UpdateToolStrip();
        }

        /// <summary>
        /// Gets a value to tell caller if the note editor has a mouse click point
        /// </summary>
        /// <value>
        /// If NoteEditor has a mouse click point then <c>true</c>; otherwise, <c>false</c>.
        /// </value>
        public bool IsMouseClickPointAvailable
        {
            get
            {
                return mNoteEditor.MouseClickPoint.HasValue;
            }
        }

        /// <summary>
        /// Copies the editor's movable controls into the view model only when the control is live,
        /// its container still belongs to an experiment that belongs to its document, and the notes
        /// are dirty; otherwise it returns and the flag is left as is.
        /// </summary>
        public void PushNotesContentToViewModel()
        {
            if (disposed || mControllerSummaryContainer == null || mControllerSummaryContainer.IsDisposed)
            {
                return;
            }
            ExperimentSection parentExperimentSection = mControllerSummaryContainer.ParentExperiment;

            // A section removed from its experiment, or an experiment removed from its document,
            // is skipped even though the objects still exist.
            if (parentExperimentSection == null || !parentExperimentSection.SectionList.Contains(mControllerSummaryContainer) ||
                !parentExperimentSection.ParentDocument.ExperimentList.Contains(parentExperimentSection))
            {
                return;
            }

            if (!mIsNotesUIDirty)
            {
                return;
            }

            // Check if current thread has access to Dispatcher thread or not.
            if (Dispatcher.CheckAccess())
            {
                // If current thread have access then call PushNotesContentToViewModelThread.
                this.PushNotesContentToViewModelThread();
            }
            else
            {
                // Get the Dispatcher thread and call PushNotesContentToViewModelThread.
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(PushNotesContentToViewModelThread));
            }

            // Dispatcher.Invoke is synchronous, so the flag is cleared only after the push has
            // finished on the UI thread.
            mIsNotesUIDirty = false;
        }

        /// <summary>
        /// Push NotesEditor Content to ViewModel
        /// </summary>
        private void PushNotesContentToViewModelThread()
        {
            // Runs on the dispatcher thread, because the editor's controls may only be read there.
            mNoteEditor.PushMovableConrolsData();
        }

        /// <summary>
        /// Refreshes the tool strip only when the container's grandparent node is the selected
        /// Document; a grandparent that is not a Document casts to null and then matches only a
        /// null selected document.
        /// </summary>
        protected void UpdateToolStrip()
        {
            if (mControllerSummaryContainer == null)
            {
                return;
            }

            if (mControllerSummaryContainer.ParentNode == null || mControllerSummaryContainer.ParentNode.ParentNode == null)
            {
                return;
            }

            if (ApplicationController.ApplicationController.DocumentController != null &&
                mControllerSummaryContainer.ParentNode.ParentNode as Document == ApplicationController.ApplicationController.DocumentController.SelectedDocument)
            {
                SetEditorSelectionProperties();
            }
        }

        private void SetEditorSelectionProperties()
        {
            // Feeds the editor's current selection formatting and the toolbar flag to the static
            // NoteEditor.SetSelectionProperties.
            NoteEditor.SetSelectionProperties(mNoteEditor.GetSelectionProperties(), mNoteToolBarIsActive);
        }

        /// <summary>
        /// Draws the pasted formula in this editor, then audits the paste on whichever summary
        /// section is singly selected.
        /// </summary>
        private void PasteFormula(MovableFormulaViewModel newMovableFormulaViewModel)
        {
            mNoteEditor.CreateMovableFormula(newMovableFormulaViewModel, false);

            SummaryContainerSection summarySection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;
            if (summarySection != null)
            {
                summarySection.AuditPasteFormula(newMovableFormulaViewModel);
            }
        }

        /// <summary>
        /// Pastes the clipboard formulas as a group: copies are moved so the topmost one lands at
        /// the click point, keeping their relative offsets, then the whole group is shifted
        /// sideways to fit the control's width.
        /// </summary>
        public void PasteMovableFormula()
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            SummaryContainerSection summarySection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection
                as SummaryContainerSection;

            if (summarySection != null)
            {
                // The name collection is rebuilt from the target section before any copy is
                // created, so the copies are made against the names already in that section.
                MovableObjectClipboard.Instance.MovableFormulaNameCollection.Clear();
                summarySection.SetMovableFormulaNameCollection();

                // Falls back to the left edge below existing content; unlike NewFormula, no 5-unit
                // gap is added.
                Point mousePoint = mNoteEditor.MouseClickPoint ?? new Point(0, mNoteEditor.GetNewTop());

                // The anchor is the formula with the smallest Top and, on a tie, the first one in
                // the clipboard; its Left is used as the X anchor even if another formula sits
                // further left.
                Point topmostFormulaPoint = MovableObjectClipboard.Instance.MovableFormulaViewModelCollection
                .Select(model => new Point(model.Left, model.Top))
                .OrderBy(p => p.Y)
                .First();

                // ToArray creates each copy exactly once, so the later shifts move the same
                // objects that get pasted. With formulas at (50,200) and (120,260) and a click at
                // (10,40), the copies land at (10,40) and (80,100).
                MovableFormulaViewModel[] newModels = MovableObjectClipboard.Instance.MovableFormulaViewModelCollection
                .Select(model =>
                {
                    var copiedModel = summarySection.CreateCopyOfMoveableFormulaForPaste(model);
                    copiedModel.Top = copiedModel.Top - topmostFormulaPoint.Y + mousePoint.Y;
                    copiedModel.Left = copiedModel.Left - topmostFormulaPoint.X + mousePoint.X;
                    return copiedModel;
                })
                .ToArray();

                double leftmostPosition = newModels.Min(model => model.Left);
                if (leftmostPosition < 0)
                {
                    // Shifts every copy right so the leftmost starts at 0: lefts of -30 and 40
                    // become 0 and 70.
                    Array.ForEach(newModels, f => f.Left -= leftmostPosition);
                }
                double rightmostPosition = newModels.Max(model => model.Left + model.Width);
                if (rightmostPosition > Width)
                {
                    // Shifts every copy left by the overflow: with Width 500 and a rightmost edge
                    // at 560, every Left drops by 60.
                    Array.ForEach(newModels, f => f.Left -= rightmostPosition - Width);
                }

                foreach (MovableFormulaViewModel newMovableFormulaViewModel in newModels)
                {
                    PasteFormula(newMovableFormulaViewModel);
                }

                // Marked modified once for the whole group rather than once per formula.
                summarySection.Modified();
            }
        }

        /// <summary>
        /// Static because it only needs the selected document; the clipboard is cleared before the
        /// section check, so a non-summary selection still empties it.
        /// </summary>
        public static void CopyMovableFormula()
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            MovableObjectClipboard.Instance.ClearClipboard();
            SummaryContainerSection summarySection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;
            if (summarySection != null)
            {
                summarySection.CopySelectedMovableFormulaOnClipboard();
            }
        }

        /// <summary>
        /// Adds or removes the whole set of preview handlers together so they stay paired with
        /// UnsubscribeEvents.
        /// </summary>
        protected void SubscribeNoteEditorEvents(bool isSubscribe)
        {
            if (isSubscribe)
            {
                mNoteEditor.PreviewMouseMove += NoteEditor_PreviewMouseMove;
                mNoteEditor.PreviewMouseLeftButtonDown += NoteEditor_PreviewMouseLeftButtonDown;
                mNoteEditor.PreviewMouseLeftButtonUp += NoteEditor_PreviewMouseLeftButtonUp;
                mNoteEditor.PreviewKeyUp += NoteEditor_PreviewKeyUp;
                mNoteEditor.PreviewKeyDown += NoteEditor_PreviewKeyDown;
            }
            else
            {
                mNoteEditor.PreviewMouseMove -= NoteEditor_PreviewMouseMove;
                mNoteEditor.PreviewMouseLeftButtonDown -= NoteEditor_PreviewMouseLeftButtonDown;
                mNoteEditor.PreviewMouseLeftButtonUp -= NoteEditor_PreviewMouseLeftButtonUp;
                mNoteEditor.PreviewKeyUp -= NoteEditor_PreviewKeyUp;
                mNoteEditor.PreviewKeyDown -= NoteEditor_PreviewKeyDown;
            }
        }

        /// <summary>
        /// Refreshes the tool strip after layout passes only while this section is selected,
        /// expanded and its editor has focus.
        /// </summary>
        protected void Editor_LayoutUpdated(object sender, EventArgs e)
        {
            if (IsSelected && IsExpanded && mNoteEditor.IsFocused)
            {
                UpdateToolStrip();
            }
        }

        /// <summary>
        /// Marking the preview event handled keeps the click from reaching the editor when the
        /// section is locked or the user lacks default permission.
        /// </summary>
        protected void NoteEditor_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionLocked 
                || !ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission)
            {
                e.Handled = true;
                return;
            }
            if (IsSelected && IsExpanded)
            {
                UpdateToolStrip();
                UpdateOnMouseDown = true;
            }
        }

        /// <summary>
        /// Only the lock is checked here; a mouse-down that already refreshed the tool strip makes
        /// this release skip its own refresh.
        /// </summary>
        protected void NoteEditor_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionLocked)
            {
                e.Handled = true;
                return;
            }

            if (UpdateOnMouseDown)
            {
                UpdateOnMouseDown = false;
                return;
            }

            UpdateToolStrip();
        }

        /// <summary>
        /// A drag with the left button held clears the flag, so the release after a drag selection
        /// refreshes the tool strip again.
        /// </summary>
        protected void NoteEditor_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (IsSelected && IsExpanded && e.LeftButton == MouseButtonState.Pressed)
            {
                UpdateOnMouseDown = false;
            }
        }

        /// <summary>
        /// No refresh happens when IsShiftKey reports true; every other key release refreshes the
        /// tool strip.
        /// </summary>
        protected void NoteEditor_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (!IsShiftKey())
            {
                UpdateToolStrip();
            }
        }

        protected void NoteEditor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UpdateToolStrip();
        }

        /// <summary>
        /// Implemented by subclasses to create their header buttons, which may use
        /// AddNewFormulaButton and AddShowFormulaButton.
        /// </summary>
        protected abstract void AddHeaderBarButtons();

        /// <summary>
        /// Add new formula button on summary container
        /// </summary>
        protected void AddNewFormulaButton()
        {
            // Loads the button image from the application's resources through a WPF pack URI.
            BitmapImage mBitmapImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/Group/new_summary.png"));
            mAddNewFormulaButton = AddCompositeHeaderButton(mBitmapImage);
            mAddNewFormulaButton.ToolTip = SoftMaxProApp.Properties.Resources.NewFormula;
            mAddNewFormulaButton.SetBinding(Button.VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mAddNewFormulaButton.Command = SMPCommands.NewFormula;
        }

        /// <summary>
        /// Add show and hide formula button on summary container
        /// </summary>
        protected void AddShowFormulaButton()
        {
            // Must run before a SummaryContainerSection arrives as DataContext, because that
            // handler sets this button's DataContext and bindings; its content and tooltip come
            // only from those bindings.
            mShowHideFormulas = new Button();
            mShowHideFormulas.Height = 22;
            mShowHideFormulas.Width = 30;
            mShowHideFormulas.Style = (Style)FindResource("HeaderButtonStyle");
            AddHeaderItem(mShowHideFormulas);
            mShowHideFormulas.SetBinding(Button.VisibilityProperty, GetHeaderButtonVisibilityBinding());
            mShowHideFormulas.Command = SMPCommands.ShowHideFormulas;
        }
    }

    /// <summary>
    /// Values of one million or more are shown in scientific notation with at most two mantissa
    /// decimals; smaller values, negatives included, use at most one decimal, so 12.34 shows as
    /// 12.3 and 0.04 as 0.
    /// </summary>
    public class XAxisLabelRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        /// <summary>
        /// Calls to render the label text into XAxis
        /// </summary>
        public string ToString(System.Collections.Hashtable context)
        {
            double val = (double)context["DATA_VALUE"];
            if (val >= 1000000)
            {
                return val.ToString("0.##e0#", CultureInfo.CurrentCulture);
            }
            else
            {
                return val.ToString("#####0.#", CultureInfo.CurrentCulture);
            }
        }
    }
    /// <summary>
    /// Uses the general format with six significant digits in the current culture, so 0.5 shows as
    /// 0.5 and 1234567 as 1.23457E+06.
    /// </summary>
    public class XAxisLabelRendererForGraphSection : Infragistics.UltraChart.Resources.IRenderLabel
    {
        /// <summary>
        /// Calls to render the label text into XAxis
        /// </summary>
        public string ToString(System.Collections.Hashtable context)
        {
            double val = (double)context["DATA_VALUE"];
            return val.ToString("G6", CultureInfo.CurrentCulture);
        }
    }
}
