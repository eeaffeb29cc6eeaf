/*
 * Hosts the movable pieces of a notes section (rich text boxes, formulas and section images) on a
 * canvas, and connects them to the document's permissions, the formatting toolbar and the context
 * menu. When the data context becomes a notes view model, the editor rebuilds its children through
 * GetChild, restacks them once if the view model asks for it, and starts following permission
 * changes. Formatting requests arrive as NoteEditorEventArgs through ApplyCommands and go to the
 * first focused child that implements IFormatableText. GetSelectionProperties reads that child's
 * state back for the toolbar. Key presses, child resizes and insertions raise the content-modified
 * event that marks the document as changed.
 */
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ContainerBehaviors;
using GALRARIX.MovableControls.ViewModel;
using SoftMaxPro;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
    public class NoteEditor : MovableObjectContainer
    {
        /// <summary>
        /// Built in InitializeNoteEditor and exposed through AddSectionImageBinding; like any WPF
        /// CommandBinding, it only takes effect once it is added to some element's CommandBindings
        /// collection.
        /// </summary>
        CommandBinding addSectionImageCommandBinding = null;
        /// <summary>
        /// Called by UpdateContextMenu with the menu, but only while the view model's
        /// IsAddSectionImageOptionAvailable is true.
        /// </summary>
        public AddSectionImageContextMenuEvent AddSectionImageContextMenuEventHandler = null;
        /// <summary>
        /// Optional callback that UpdateContextMenu calls first with the freshly cleared menu,
        /// ahead of the separator and the image entries.
        /// </summary>
        public AddPasteSummaryContextMenuEvent AddPasteSummaryContextMenuEventHandler = null;

        CommandBinding addImageCommandBinding = null;
        /// <summary>
        /// Called by UpdateContextMenu with the menu when IsAddImageOptionAvailable is true; it is
        /// invoked directly, with no null check of its own.
        /// </summary>
        public AddImageContextMenuEvent AddImageContextMenuEventHandler = null;
        /// <summary>
        /// Each MovableFormula's EditFormula event is given this event's current delegate when the
        /// formula is created, so only handlers that are already subscribed at that moment receive
        /// edit requests from it.
        /// </summary>
        public event System.EventHandler<EditFormulaEventArgs> EditFormulaEventHandler;


        private void InitializeNoteEditor()
        {                   
            // Sets the minimum size (section minimum width, 100 high) before any bindings or
            // handlers are attached.
            Initialize();

            #region add section image command binding

            addSectionImageCommandBinding = new CommandBinding();
            addSectionImageCommandBinding.CanExecute += new CanExecuteRoutedEventHandler(CommandBinding_AddSectionImageExecutedCanExecute);
            addSectionImageCommandBinding.Executed += new ExecutedRoutedEventHandler(CommandBinding_AddSectionImageExecuted);
            addSectionImageCommandBinding.Command = SMPCommands.AddSectionImage;
            #endregion

            #region add Image command binding

            addImageCommandBinding = new CommandBinding();
            addImageCommandBinding.CanExecute += new CanExecuteRoutedEventHandler(CommandBinding_AddImageExecutedCanExecute);
            addImageCommandBinding.Executed += new ExecutedRoutedEventHandler(CommandBinding_AddImageExecuted);
            addImageCommandBinding.Command = NoteEditorCommands.AddImage;
            #endregion


            // PreviewKeyDown only decides whether to raise the content-modified event and never
            // marks the key handled, so typing still reaches the focused child.
            PreviewKeyDown += new KeyEventHandler(NoteEditor_PreviewKeyDown);
            ContextMenuOpening += new ContextMenuEventHandler(NoteEditor_ContextMenuOpening);

            // Resize events bubbling up from any child's ResizeThumb are caught here, so a resized
            // child marks the content as modified.
            this.AddHandler(ResizeThumb.ResizeEvent, new ResizeEventHandler(ResizeOfChildHandler));
        }

        public NoteEditor()
        {            
            // The selection-box behavior is registered before InitializeNoteEditor runs, so it is
            // attached before the editor's own keyboard and context-menu handlers.
            SelectionBoxBehavior selectionBoxBehavior = new SelectionBoxBehavior();
            selectionBoxBehavior.Register(this);
            InitializeNoteEditor();
            DataContextChanged += NoteEditor_DataContextChanged;
            MouseLeftButtonUp += ContainerOnMouseLeftButtonUp;
        }

        private void NoteEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The permission subscription lives only while the data context is a notes view model;
            // any other value, including null, removes it.
            if (e.NewValue is NotesEditorViewModel)
            {
                // During printing or share-format export, the SerializableContent binding is
                // cleared before the contents are rebuilt, so the control's content stops being
                // tied to the view model for the rest of its life.
                if (SoftMaxPro.ApplicationController.ApplicationController.DocumentController.User.IsPrintInProgress || SoftMaxPro.ApplicationController.ApplicationController.DocumentController.SMPSerializer.IsExportingShareFormat)
                {
                    BindingOperations.ClearBinding(this, MovableObjectContainer.SerializableContentProperty);
                }
                // Rebuilds the children from the new view model and then stacks them if the view
                // model requests recalculated positions.
                RefreshContents();
                SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.OnUpdatePermissionChangedEventHandler += CommandController_OnUpdatePermissionChangedEventHandler;
            }
            else
            {
                SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.OnUpdatePermissionChangedEventHandler -= CommandController_OnUpdatePermissionChangedEventHandler;
            }
        }

        private void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
        {
            // The permission is read once and applied to both resize handles and text formatting,
            // so the two always change together.
            bool userHasPermissionToEditText = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermissionToEditNotesText;
            if (this.mMovableObjectContainerViewModel != null)
            {
                foreach (MovableControlViewModel viewModel in this.mMovableObjectContainerViewModel.MovableControls)
                {
                    // Resizing is switched through the view models rather than the controls.
                    viewModel.IsResizeEnabled = userHasPermissionToEditText;                   
                }
            }

            foreach (var child in Children)
            {
                MovableRichTextBox richTextBox = child as MovableRichTextBox;
                if (richTextBox != null)
                {
                    // Only rich text boxes carry a formatting switch; formulas and section images
                    // are not touched here.
                    richTextBox.IsFormattingEnabled = userHasPermissionToEditText;
                }
            }
        }

        
        /// <summary>
        /// Base rebuilds the children first; stacking relies on Children already matching the view
        /// model's MovableControls.
        /// </summary>
        public override void RefreshContents()
        {
            base.RefreshContents();
            StackMovableContentObjects();
        }

        void ResizeOfChildHandler(object sender, ResizeEventArgs e)
        {
            // Marking the event handled stops the resize from bubbling past the editor once it has
            // been recorded as a content change.
            RaiseContentModifiedEvent();
            e.Handled = true;
        }

        /// <summary>
        ///     Stacks the movable objects one below the other when their positions
        ///     have to be recalculated after loading.
        /// </summary>
        private void StackMovableContentObjects()
        {
            // Children[i] is paired with MovableControls[i], so both collections must hold the
            // same items in the same order. The loop places each child directly below the previous
            // one, starting 10 from the top.
            if (mMovableObjectContainerViewModel == null)
            {
                return;
            }

            var noteEditorViewModel = mMovableObjectContainerViewModel as NotesEditorViewModel;
            if (noteEditorViewModel != null && noteEditorViewModel.RecalculatePositionsOnLoad)
            {
                double top = 10;
                for (int i = 0; i < Children.Count; i++)
                {
                    Canvas.SetTop(Children[i], top);
                    // The canvas position is copied back so the view model stores the stacked
                    // position.
                    noteEditorViewModel.MovableControls[i].Top = Canvas.GetTop(Children[i]);
                    MovableFormulaViewModel movableFormulaViewModel = noteEditorViewModel.MovableControls[i] as MovableFormulaViewModel;
                    if (movableFormulaViewModel != null)
                    {                      
                        // Formulas use a text-measurement estimate instead of measuring the
                        // control. For example, a first text box of desired height 40 placed at
                        // top 10 puts the next child at 50, and a formula whose text measures 16
                        // then adds 31.
                        top += GetEstimatedMovableFormulaHeight(movableFormulaViewModel);
                    }
                    else
                    {
                        // Measuring with infinite space gives the child's natural height,
                        // unlimited by the canvas.
                        Children[i].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        top += Children[i].DesiredSize.Height;
                    }
                }
                // Clearing the flag makes stacking a one-time step; later refreshes keep the
                // stored positions.
                noteEditorViewModel.RecalculatePositionsOnLoad = false;
            }
        }

        /// <summary>
        /// Estimates a formula's height by measuring its Value as a single TextBlock in the default
        /// font with no width limit, then adding 15. An empty or single-line value therefore yields
        /// one line height plus 15.
        /// </summary>
        private static double GetEstimatedMovableFormulaHeight(MovableFormulaViewModel movableFormulaViewModel)
        {
            TextBlock textBlock = new TextBlock { Text = movableFormulaViewModel.Value };
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return textBlock.DesiredSize.Height + 15;
        }

        

        /// <summary>
        /// Returns the binding created in InitializeNoteEditor; it is null until the constructor
        /// has run.
        /// </summary>
        public System.Windows.Input.CommandBinding AddImageBinding
        {
            get { return addImageCommandBinding; }
        }

        public System.Windows.Input.CommandBinding AddSectionImageBinding
        {
            get { return addSectionImageCommandBinding; }
        }

        private void Initialize()
        {            
            this.MinWidth = BaseSection.MinimumWidthOfSections;
            this.MinHeight = 100;
        }

        /// <summary>
        /// Any assignment, including null, marks the note section as clicked, because
        /// SetNoteSectionClicked always receives the non-null boxed value true.
        /// </summary>
        public override Point? MouseClickPoint
        {
            get
            {
                return base.MouseClickPoint;
            }
            set
            {
                SetNoteSectionClicked(true);
                base.MouseClickPoint = value;
            }
        }

        /// <summary>
        /// The base container supplies the controls it knows. Formula and section-image controls
        /// are created here only when base returns null, matched by comparing ContentType with the
        /// full type name of the view model. Any other unknown type returns null.
        /// </summary>
        public override IMovableContent GetChild(MovableControlViewModel movableControlViewModel)
        {
            IMovableContent content = null;
            content = base.GetChild(movableControlViewModel);
            if (content == null)
            {
                if (movableControlViewModel.ContentType == typeof(MovableFormulaViewModel).ToString())
                {
                    // Attaching here mirrors CreateMovableFormula, so formulas rebuilt from a
                    // loaded view model also forward edit requests. UnsubscribeEvents detaches the
                    // handler again.
                    content = new MovableFormula(movableControlViewModel as MovableFormulaViewModel);
                    (content as MovableFormula).EditFormula += EditFormulaEventHandler;
                }
                else if (movableControlViewModel.ContentType == typeof(MovableSectionImageViewModel).ToString())
                {
                    content = new MovableSectionImage(movableControlViewModel as MovableSectionImageViewModel);
                }              
            }
            // Applies to any rich text box, whether it came from base or not. It gets the current
            // formatting permission and shares the container view model's TextChanged handler.
            MovableRichTextBox richTextBox = content as MovableRichTextBox;
            if (richTextBox != null)
            {
                richTextBox.IsFormattingEnabled = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermissionToEditNotesText;
                (richTextBox.ViewModel as MovableRichTextControlViewModel).TextChanged = mMovableObjectContainerViewModel.TextChanged;
            }
            return content;
        }

        /// <summary>
        /// Counterpart to the subscription made in GetChild and CreateMovableFormula; base cleanup
        /// runs first.
        /// </summary>
        protected override void UnsubscribeEvents(MovableContentControl movableContentControl)
        {
            base.UnsubscribeEvents(movableContentControl);
            MovableFormula movableFormula = movableContentControl as MovableFormula;
            if (movableFormula != null)
            {
                movableFormula.EditFormula -= EditFormulaEventHandler;
            }
        }

        /// <summary>
        /// Adds a new formula for an interactive insert: its width comes from the editor's current
        /// ActualWidth, it is added to the canvas, and it becomes the only selected control with
        /// keyboard focus. The toolbar is then updated from the new selection with focus set to
        /// true.
        /// </summary>
        public void CreateMovableFormula(MovableFormulaViewModel movableFormulaViewModel, bool setInitialPosition)
        {
            MovableFormula movableFormula = new MovableFormula(movableFormulaViewModel);
            movableFormula.EditFormula += EditFormulaEventHandler;
            movableFormula.Width = movableFormulaViewModel.GetCalculatedWidth(ActualWidth);
            AddToCanvas(movableFormula, double.NaN, true, setInitialPosition);
            DeselectAllControls();
            // Focus goes to the formula's inner control, which must be a Control; otherwise
            // Keyboard.Focus receives null.
            Keyboard.Focus(movableFormula.Content as Control);
            movableFormula.IsSelected = true;
            // Clearing the stored click point keeps a later insert from reusing the point of this
            // one.
            SetMousePointToNull();
            SetSelectionProperties(GetSelectionProperties(), true);
        }

        public void CreateMovableSectionImage(MovableSectionImageViewModel movableSectionImageViewModel)
        {
            // freeze document since previous section might be selected 
            SoftMaxPro.ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
            // With a null view model, only the wait cursor is set and restored, and nothing is
            // added.
            if (movableSectionImageViewModel != null)
            {
                MovableSectionImage movableSectionImage = new MovableSectionImage(movableSectionImageViewModel);
                AddToCanvas(movableSectionImage, double.NaN, true, true);
                DeselectAllControls();
                Keyboard.Focus(movableSectionImage);
                movableSectionImage.IsSelected = true;
                SetMousePointToNull();                
            }
            // Unfreeze document 
            SoftMaxPro.ApplicationController.ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
        }

        /// <summary>
        /// Returns the first focused movable control only if it implements IFormatableText.
        /// Otherwise, or when nothing is focused, the result is null and every formatting method in
        /// this class does nothing.
        /// </summary>
        private IFormatableText GetFormatableTextChild()
        {
            Collection<UIElement> movableControlCollection = GetFocusedMovableControl();
            if (movableControlCollection.Count > 0)
            {
                UIElement movableControl = movableControlCollection[0];
                if (movableControl != null)
                {
                    return movableControl as IFormatableText;
                }
            }
            return null;
        }
                
        /// <summary>
        /// Rebuilds the context menu on each opening: it records the mouse position as the click
        /// point, which also flags the note section as clicked, then clears the items and refills
        /// them from the callbacks in a fixed order.
        /// </summary>
        void UpdateContextMenu()
        {
            if (mMovableObjectContainerViewModel == null)
            {
                return;
            }
            // Setting the click point here lets content added from the menu appear at the mouse
            // position.
            MouseClickPoint = Mouse.GetPosition(this);

            if (this.ContextMenu == null)
            {
                this.ContextMenu = new System.Windows.Controls.ContextMenu();
            }
            System.Windows.Controls.ContextMenu contextMenu = this.ContextMenu;
            contextMenu.Items.Clear();

            if (AddPasteSummaryContextMenuEventHandler != null)
            {
                AddPasteSummaryContextMenuEventHandler(contextMenu);
            }

            contextMenu.Items.Add(new Separator());
            // The cast assumes the container's view model is a NotesEditorViewModel.
            if ((mMovableObjectContainerViewModel as NotesEditorViewModel).IsAddImageOptionAvailable)
            {
                AddImageContextMenuEventHandler(contextMenu);
            }
            if ((mMovableObjectContainerViewModel as NotesEditorViewModel).IsAddSectionImageOptionAvailable)
            {
                AddSectionImageContextMenuEventHandler(contextMenu);
            }
        }

        private void CommandBinding_AddImageExecuted(object sender, ExecutedRoutedEventArgs e)
        {            
             AddImage();         
        }

        private void CommandBinding_AddImageExecutedCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {                     
            e.CanExecute = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission;
        }       

        private void CommandBinding_AddSectionImageExecuted(object sender, ExecutedRoutedEventArgs e)
        {          
            // The command parameter is expected to be the BaseSection to picture; any other
            // parameter becomes null through the as cast. The view model is registered with the
            // notes view model before the control is created, and the change is then reported.
            MovableSectionImageViewModel movableSectionImageViewModel = new MovableSectionImageViewModel(e.Parameter as BaseSection);
            (mMovableObjectContainerViewModel as NotesEditorViewModel).AddMovableControlViewModel(movableSectionImageViewModel);
            CreateMovableSectionImage(movableSectionImageViewModel);
            RaiseContentModifiedEvent();
        }      
       
        private void CommandBinding_AddSectionImageExecutedCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {            
            e.CanExecute = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission;
        }

        /// <summary>
        /// The argument's value is never inspected; only whether it is null decides the flag.
        /// </summary>
        private void SetNoteSectionClicked(object value)
        {
            if (mMovableObjectContainerViewModel == null)
            {
                return;
            }

            (this.mMovableObjectContainerViewModel as NotesEditorViewModel).NoteSectionClicked = value != null;
        }

        /// <summary>
        /// Runs font, alignment and undo/redo handling in that order against the focused text
        /// child, then always raises content modified, even when no formatable child is focused.
        /// </summary>
        public void ApplyCommands(NoteEditorEventArgs e)
        {
            ProcessFontStyleCommands(e);
            ProcessAlignmentCommands(e);
            ProcessUndoRedoCommands(e);
            RaiseContentModifiedEvent();
        }

        /// <summary>
        /// Nullable flags use HasValue, so an explicit false is applied as well. For example, Bold
        /// = false removes bold from the selection, while a null Bold leaves it unchanged.
        /// </summary>
        public void ProcessFontStyleCommands(NoteEditorEventArgs e)
        {
            IFormatableText formatableText = GetFormatableTextChild();
            if (formatableText != null)
            {
                if (e.FontFamily != null)
                {
                    // The family name goes through FontFamily and back to a string before it is
                    // applied.
                    FontFamily selectedFontFamily = new FontFamily(e.FontFamily);
                    if (selectedFontFamily != null)
                    {
                        formatableText.FocusText(); // focus the text if user select clause heading and applies the font.
                        formatableText.FontFamily = selectedFontFamily.ToString();
                    }
                }

                if (e.FontSize.HasValue)
                {
                    // Sizes of zero or below are ignored.
                    if (e.FontSize.Value > 0)
                    {
                        formatableText.FocusText(); // focus the text if user select clause heading and applies the font.
                        formatableText.FontSize = e.FontSize;
                    }
                }

                if (e.Bold.HasValue)
                {
                    formatableText.Bold = e.Bold;
                }

                if (e.Italic.HasValue)
                {
                    formatableText.Italic = e.Italic;
                }

                if (e.Underline.HasValue)
                {
                    formatableText.Underline = e.Underline;
                }

                if (e.Subscript.HasValue)
                {
                    formatableText.Subscript = e.Subscript;
                }

                if (e.Superscript.HasValue)
                {
                    formatableText.Superscript = e.Superscript;
                }

                if (e.Color != null)
                {
                    formatableText.Color = e.Color;
                }

                if (e.Bullets.HasValue)
                {
                    formatableText.Bullets = e.Bullets;
                }

                if (e.Numbering.HasValue)
                {
                    formatableText.Numbering = e.Numbering;
                }
            }
        }

        /// <summary>
        /// Alignment flags are applied only when true, so false leaves the alignment alone. Indent
        /// changes run whenever their flag has a value, including false.
        /// </summary>
        public void ProcessAlignmentCommands(NoteEditorEventArgs e)
        {
            IFormatableText formatableText = GetFormatableTextChild();
            if (formatableText != null)
            {
                // Each set alignment is applied in turn, so if several are true, the last one
                // applied (justify) is the one assigned last.
                if (e.AlignLeft != null)
                {
                    if ((bool)e.AlignLeft)
                    {
                        formatableText.AlignLeft = e.AlignLeft;
                    }
                }

                if (e.AlignRight != null)
                {
                    if ((bool)e.AlignRight)
                    {
                        formatableText.AlignRight = e.AlignRight;
                    }
                }

                if (e.AlignCenter != null)
                {
                    if ((bool)e.AlignCenter)
                    {
                        formatableText.AlignCenter = e.AlignCenter;
                    }
                }

                if (e.AlignJustify != null)
                {
                    if ((bool)e.AlignJustify)
                    {
                        formatableText.AlignJustify = e.AlignJustify;
                    }
                }

                if (e.IncreaseIndent.HasValue)
                {
                    formatableText.IncreaseIndent();
                }

                if (e.DecreaseIndent.HasValue)
                {
                    formatableText.DecreaseIndent();
                }

            }
        }

        /// <summary>
        /// Undo and redo run whenever their flag has any value. If both are set, undo runs before
        /// redo.
        /// </summary>
        private void ProcessUndoRedoCommands(NoteEditorEventArgs e)
        {
            IFormatableText formatableText = GetFormatableTextChild();
            if (formatableText != null)
            {
                if (e.Undo.HasValue)
                {
                    formatableText.Undo();
                }

                if (e.Redo.HasValue)
                {
                    formatableText.Redo();
                }
            }
        }

        /// <summary>
        /// Passes the properties to the command controller first and then sets Focus on the same
        /// object, after the hand-off.
        /// </summary>
        public static void SetSelectionProperties(NoteEditorEventArgs noteEditorEventArgs, bool isNoteToolBarActive)
        {
            SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.SetNewNoteSelectionProperties(noteEditorEventArgs);
            noteEditorEventArgs.Focus = isNoteToolBarActive;
        }

        /// <summary>
        /// Copies the focused text child's formatting into a new args object for the toolbar. With
        /// no formatable child, every property keeps its default.
        /// </summary>
        public NoteEditorEventArgs GetSelectionProperties()
        {
            NoteEditorEventArgs selectionProperties = new NoteEditorEventArgs();
            IFormatableText formatableText = GetFormatableTextChild();
            if (formatableText != null)
            {
                selectionProperties.Bold = formatableText.Bold;
                selectionProperties.Italic = formatableText.Italic;
                selectionProperties.Underline = formatableText.Underline;
                selectionProperties.FontFamily = formatableText.FontFamily;
                selectionProperties.FontSize = formatableText.FontSize;
                selectionProperties.Color = formatableText.Color;
                selectionProperties.Subscript = formatableText.Subscript;
                selectionProperties.Superscript = formatableText.Superscript;
                selectionProperties.AlignLeft = formatableText.AlignLeft;
                selectionProperties.AlignRight = formatableText.AlignRight;
                selectionProperties.AlignCenter = formatableText.AlignCenter;
                selectionProperties.AlignJustify = formatableText.AlignJustify;
                selectionProperties.Bullets = formatableText.Bullets;
                selectionProperties.Numbering = formatableText.Numbering;
                selectionProperties.IsEnabled = formatableText.IsFormattingEnabled;
            }
            return selectionProperties;
        }

        /// <summary>
        /// show/hide context menu if user has no permission to edit note section.
        /// </summary>
        private void NoteEditor_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A locked section or a missing default permission marks the event handled, which
            // stops the menu from showing. The menu contents are still rebuilt below.
            if (SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionLocked || 
                !SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission)
            {
                e.Handled = true;
            }
            UpdateContextMenu();
        }

        private void NoteEditor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var document = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.SelectedDocument;
            // Keys in a read-only, signed or locked document, or from a user without permission to
            // edit note text, are not counted as edits.
            if (document.IsLocked || !document.DocumentState.IsEditable() || document.IsDocumentSigned ||
                !SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermissionToEditNotesText)
            {
                return;
            }

            //ControlKey no need to update doc modified flag.
            if (IsCtrlKeyDown(e.KeyboardDevice))
            {
                // Only Ctrl+C and Ctrl+A return early. Other Ctrl combinations such as Ctrl+B fall
                // through, and the letter check below counts them as edits.
                if (e.Key == Key.C || e.Key == Key.A) // for copying of formula.
                {
                    return;
                }
            }

            //Ignoring AltKey combination with numeric key except with NumberPad. 
            // AltGr + key at the left side i.e. @#$%^ combinations.
            if (IsAltKeyDown(e.KeyboardDevice))
            {
                // With Alt held, WPF reports Key.System and puts the real key in SystemKey. This
                // checks for Alt plus numeric-pad 0.
                if (e.Key == Key.System && e.SystemKey == Key.NumPad0) // ignored wingding character.
                {
                    return;
                }
                // A numeric-pad navigation key under Alt whose toggle state is on is not counted.
                if (IsNumericPadKeyDownWithNumLockOff(e) && e.IsToggled)
                {
                    return;
                }
                // Alt with numeric-pad keys, as used for character-code entry, counts as an edit.
                // Every other Alt combination returns without one.
                if (IsNumericPadKeyDownWithNumLockOn(e.KeyboardDevice) || IsNumericPadKeyDownWithNumLockOff(e))
                {
                    RaiseContentModifiedEvent();
                }
                return;
            }

            //Ignoring Alt+Enter, Alt+Delete & Alt+BackSpcae Key combinations.
            if (IsOnlyEnterDeleteBackSpaceKeyDown(e.KeyboardDevice) && e.SystemKey == Key.None)
            {
                RaiseContentModifiedEvent();
            }

            //Ignoring NumberPad Numeric characters if NumLock is off.            
            if (IsLetterKeyDown(e.KeyboardDevice) || IsNumericKeyDown(e.KeyboardDevice) ||
                IsNumericPadKeyDownWithNumLockOn(e.KeyboardDevice) || IsSeparatorOrPunctuationKeyDown(e.KeyboardDevice))
            {
                RaiseContentModifiedEvent();
            }
        }

        /// <summary>
        /// Returns the lowest bottom edge among the children plus a margin of 10. For example, a
        /// child at top 10 with height 40 and another at top 70 with height 20 give max(50, 90) +
        /// 10 = 100. An empty canvas gives 10.
        /// </summary>
        public double GetNewTop()
        {
            double canvasBottom = 0;
            double formulaBottomMargin = 10;
            foreach (UIElement uie in Children)
            {
                double height;
                // The values are parsed from their string form using the current culture; a value
                // that cannot be parsed counts as 0.
                if (!double.TryParse(uie.GetValue(Canvas.ActualHeightProperty).ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out height))
                {
                    height = 0;
                }
                double top;
                if (!double.TryParse(uie.GetValue(Canvas.TopProperty).ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out top))
                {
                    top = 0;
                }
                canvasBottom = Math.Max(top + height, canvasBottom);
            }
            return canvasBottom + formulaBottomMargin;
        }

        public void SetMovableFormulaWidth(MovableFormulaViewModel movableFormulaFormula)
        {
            double movableFormulaWidth = movableFormulaFormula.Width;
            // A custom width is left untouched, and the method returns without moving anything.
            if (!movableFormulaFormula.IsCustomWidthApplied)
            {
                movableFormulaWidth = movableFormulaFormula.GetCalculatedWidth(ActualWidth);
            }
            else
            {
                return;
            }

            foreach (UIElement movableControl in Children)
            {
                // Matches only controls whose exact type is MovableFormula and whose SummaryName
                // text equals the formula's name. Only the first match is adjusted.
                if (movableControl.GetType().FullName.Equals(typeof(MovableFormula).FullName) &&
                    movableFormulaFormula.FormulaObject.Name.Equals((movableControl as MovableFormula).SummaryName.Text))
                {
                    double formulaLeft;
                    if (!double.TryParse(movableControl.GetValue(Canvas.LeftProperty).ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out formulaLeft))
                    {
                        formulaLeft = 0;
                    }

                    // The left edge is kept if the formula still fits. Otherwise the formula is
                    // shifted so its right edge sits
                    // mTopOffsetToCreateChildControlWhereMouseIsClicked inside ActualWidth. For
                    // example, with ActualWidth 500, left 300 and width 250, the total of 550 does
                    // not fit, so left becomes 250 minus that offset. The result can go negative
                    // when the width exceeds ActualWidth.
                    if (ActualWidth > formulaLeft + movableFormulaWidth)
                    {
                        movableControl.SetValue(Canvas.LeftProperty, formulaLeft);
                    }
                    else
                    {
                        movableControl.SetValue(Canvas.LeftProperty, ActualWidth - movableFormulaWidth - mTopOffsetToCreateChildControlWhereMouseIsClicked);
                    }
                    movableControl.SetValue(Canvas.WidthProperty, movableFormulaWidth);
                    break;
                }
            }
        }

        /// <summary>
        /// The document and command controller are checked for null before unsubscribing. The
        /// editor's own handlers are removed before base disposal runs.
        /// </summary>
        public override void Dispose()
        {
            if (SoftMaxPro.ApplicationController.ApplicationController.DocumentController != null
                && SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController != null)
            {
                SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.OnUpdatePermissionChangedEventHandler -= CommandController_OnUpdatePermissionChangedEventHandler;
            }
            PreviewKeyDown -= NoteEditor_PreviewKeyDown;
            ContextMenuOpening -= NoteEditor_ContextMenuOpening;            

            addSectionImageCommandBinding.Executed -= CommandBinding_AddSectionImageExecuted;
            addSectionImageCommandBinding.CanExecute -= CommandBinding_AddSectionImageExecutedCanExecute;
           
            base.Dispose();
        }

        /// <summary>
        /// Either Ctrl key counts.
        /// </summary>
        private static bool IsCtrlKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftCtrl) || keyBoardDevice.IsKeyDown(Key.RightCtrl);
        }

        private static bool IsAltKeyDown(KeyboardDevice keyBoardDevice)
        {
            return keyBoardDevice.IsKeyDown(Key.LeftAlt) || keyBoardDevice.IsKeyDown(Key.RightAlt);
        }

        /// <summary>
        /// True if any of Enter, Delete or Backspace is held, regardless of modifiers; the caller
        /// excludes Alt through SystemKey.
        /// </summary>
        private static bool IsOnlyEnterDeleteBackSpaceKeyDown(KeyboardDevice keyBoardDevice)
        {
            if (keyBoardDevice.IsKeyDown(Key.Return) ||
                keyBoardDevice.IsKeyDown(Key.Delete) ||
                keyBoardDevice.IsKeyDown(Key.Back))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks only the top-row digits; the numeric pad is handled separately.
        /// </summary>
        private static bool IsNumericKeyDown(KeyboardDevice keybd)
        {
            if (keybd.IsKeyDown(Key.D0) ||
                keybd.IsKeyDown(Key.D1) ||
                keybd.IsKeyDown(Key.D2) ||
                keybd.IsKeyDown(Key.D3) ||
                keybd.IsKeyDown(Key.D4) ||
                keybd.IsKeyDown(Key.D5) ||
                keybd.IsKeyDown(Key.D6) ||
                keybd.IsKeyDown(Key.D7) ||
                keybd.IsKeyDown(Key.D8) ||
                keybd.IsKeyDown(Key.D9))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the key event, not the device, because under Alt the numeric pad with NumLock off
        /// reports navigation keys (Clear for the pad's 5) as SystemKey.
        /// </summary>
        private static bool IsNumericPadKeyDownWithNumLockOff(KeyEventArgs e)
        {
            if (e.Key == Key.System)
            {
                if (e.SystemKey == Key.Home ||
                     e.SystemKey == Key.Up ||
                     e.SystemKey == Key.Prior ||
                     e.SystemKey == Key.Left ||
                     e.SystemKey == Key.Clear ||
                     e.SystemKey == Key.Right ||
                     e.SystemKey == Key.End ||
                     e.SystemKey == Key.Down ||
                     e.SystemKey == Key.Next)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the numeric-pad digit keys, which are reported only while NumLock is on.
        /// </summary>
        private static bool IsNumericPadKeyDownWithNumLockOn(KeyboardDevice keybd)
        {
            if (keybd.IsKeyDown(Key.NumPad0) ||
                keybd.IsKeyDown(Key.NumPad1) ||
                keybd.IsKeyDown(Key.NumPad2) ||
                keybd.IsKeyDown(Key.NumPad3) ||
                keybd.IsKeyDown(Key.NumPad4) ||
                keybd.IsKeyDown(Key.NumPad5) ||
                keybd.IsKeyDown(Key.NumPad6) ||
                keybd.IsKeyDown(Key.NumPad7) ||
                keybd.IsKeyDown(Key.NumPad8) ||
                keybd.IsKeyDown(Key.NumPad9))
            {
                return true;
            }
            return false;
        }

        private static bool IsLetterKeyDown(KeyboardDevice keybd)
        {
            if (keybd.IsKeyDown(Key.A) ||
                keybd.IsKeyDown(Key.B) ||
                keybd.IsKeyDown(Key.C) ||
                keybd.IsKeyDown(Key.D) ||
                keybd.IsKeyDown(Key.E) ||
                keybd.IsKeyDown(Key.F) ||
                keybd.IsKeyDown(Key.G) ||
                keybd.IsKeyDown(Key.H) ||
                keybd.IsKeyDown(Key.I) ||
                keybd.IsKeyDown(Key.J) ||
                keybd.IsKeyDown(Key.K) ||
                keybd.IsKeyDown(Key.L) ||
                keybd.IsKeyDown(Key.M) ||
                keybd.IsKeyDown(Key.N) ||
                keybd.IsKeyDown(Key.O) ||
                keybd.IsKeyDown(Key.P) ||
                keybd.IsKeyDown(Key.Q) ||
                keybd.IsKeyDown(Key.R) ||
                keybd.IsKeyDown(Key.S) ||
                keybd.IsKeyDown(Key.T) ||
                keybd.IsKeyDown(Key.U) ||
                keybd.IsKeyDown(Key.V) ||
                keybd.IsKeyDown(Key.W) ||
                keybd.IsKeyDown(Key.X) ||
                keybd.IsKeyDown(Key.Y) ||
                keybd.IsKeyDown(Key.Z)
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Covers space, tab, the OEM punctuation keys and the numeric-pad operators and decimal
        /// key.
        /// </summary>
        private static bool IsSeparatorOrPunctuationKeyDown(KeyboardDevice keybd)
        {
            if (keybd.IsKeyDown(Key.Space) ||
                keybd.IsKeyDown(Key.Tab) ||
                keybd.IsKeyDown(Key.Oem6) ||
                keybd.IsKeyDown(Key.Oem4) ||
                keybd.IsKeyDown(Key.Oem102) ||
                keybd.IsKeyDown(Key.OemComma) ||
                keybd.IsKeyDown(Key.OemPeriod) ||
                keybd.IsKeyDown(Key.OemMinus) ||
                keybd.IsKeyDown(Key.OemPlus) ||
                keybd.IsKeyDown(Key.Oem5) ||
                keybd.IsKeyDown(Key.Oem2) ||
                keybd.IsKeyDown(Key.Oem7) ||
                keybd.IsKeyDown(Key.Oem3) ||
                keybd.IsKeyDown(Key.Oem1) ||
                keybd.IsKeyDown(Key.Subtract) ||
                keybd.IsKeyDown(Key.Multiply) ||
                keybd.IsKeyDown(Key.Divide) ||
                keybd.IsKeyDown(Key.Decimal) ||
                keybd.IsKeyDown(Key.Separator) ||
                keybd.IsKeyDown(Key.Add)
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A left click on empty canvas area of an editable document, without Ctrl, calls
        /// AddRichTextBox with null. Clicks already handled by a child are ignored.
        /// </summary>
        private void ContainerOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {            
            if (e.Handled)
            {
                return;
            }

            var document = SoftMaxPro.ApplicationController.ApplicationController.DocumentController.SelectedDocument;
            if (document.IsLocked || !document.DocumentState.IsEditable() || document.IsDocumentSigned)
            {
                return;
            }

            if (!e.Handled && !IsCtrlKeyDown(Keyboard.PrimaryDevice) && IsClickedOnMovableObjectContainer(e))
            {
                AddRichTextBox(null);
            }
        }

        /// <summary>
        /// True only when the click's original source is the editor itself, not one of its
        /// children.
        /// </summary>
        private bool IsClickedOnMovableObjectContainer(MouseButtonEventArgs e)
        {            
            return Equals(e.OriginalSource, this);
        }
    }
}
