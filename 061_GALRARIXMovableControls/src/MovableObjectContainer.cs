/*
 * Hosts movable rich-text and image controls on a canvas and keeps them in step with a
 * MovableObjectContainerViewModel taken from the DataContext. A change to the bound
 * SerializableContent rebuilds every child from the view model's MovableControls list through
 * RefreshContents and GetChild. Mouse and key handlers track a pending click point, the current
 * selection and an alignment source element; the add-image, align and delete commands act on that
 * shared state. Routed resize and size-change events move or resize children and grow or shrink
 * the canvas within the view model's allow flags. PushMovableConrolsData writes positions and
 * content back to the view models, and GetChildControlsByteArray serializes the children to UTF-8
 * XML.
 */
namespace GALRARIX.MovableControls {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using GALRARIX.MovableControls.ViewModel;
    using GALRARIX.PluginManager;
    using GALRARIX.SoftMaxProGxPInterface;

    public class MovableObjectContainer : Canvas {
        /// <summary>
        /// Registered with an empty byte array as default and AffectsRender; any change runs
        /// OnSerializableContentChanged, which rebuilds the children through RefreshContents.
        /// InitializeMovableObjectContainer binds it to the DataContext's SerializableContent, so a
        /// new value from the view model refreshes the canvas.
        /// </summary>
        public static readonly DependencyProperty SerializableContentProperty =
            DependencyProperty.Register("SerializableContent",
                                        typeof(byte[]),
                                        typeof(MovableObjectContainer),
                                        new FrameworkPropertyMetadata(new byte[0],
                                                                      FrameworkPropertyMetadataOptions.AffectsRender,
                                                                      OnSerializableContentChanged));

        /// <summary>
        /// Extra vertical space kept below the lowest child when the canvas grows in
        /// MovableContentControl_SizeChanged or computes its required height.
        /// </summary>
        private const double mBottomMargin = 2;
        /// <summary>
        /// Canvas-relative point of the last left click on the canvas, or null when none is
        /// pending; AddImage_CanExecute enables the add-image command only while it has a value,
        /// and AddToCanvas places new children from it.
        /// </summary>
        private Point? mMouseClickPoint;
        protected MovableObjectContainerViewModel mMovableObjectContainerViewModel = null;
        private const double mOffsetToCreateChildControlWhereMouseIsClicked = 5.0;
        /// <summary>
        /// Minimum X for a newly placed child; it also serves as the minimum top in
        /// ResizeOfChildHandler and as the right-hand margin in the width calculations.
        /// </summary>
        private const double mLeftOffsetToCreateChildControlWhereMouseIsClicked = 10.0;
        /// <summary>
        /// Left position used when exactly one control is left-aligned, and the smallest left
        /// allowed when several are right-aligned.
        /// </summary>
        private const double mOffsetToAlignChildControl = 5;

        public event EventHandler DeleteSelectedControlsEvent;

        public event EventHandler ContentModifiedEvent;

        public byte[] SerializableContent {
            get => (byte[])GetValue(SerializableContentProperty);
            set => SetValue(SerializableContentProperty, value);
        }

        /// <summary>
        /// Static callback required by the dependency property system; it passes the old value and
        /// the current property value on to the virtual instance overload so subclasses can
        /// override the reaction.
        /// </summary>
        private static void OnSerializableContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var movableObjectContainer = ((MovableObjectContainer)d);
            var oldImage = (byte[])e.OldValue;
            var newImage = movableObjectContainer.SerializableContent;
            movableObjectContainer.OnSerializableContentChanged(oldImage, newImage);
        }

        protected virtual void OnSerializableContentChanged(byte[] oldSerializableContent, byte[] newSerializableContent) {
            RefreshContents();
        }

        /// <summary>
        /// Smallest Y a newly placed child can receive in
        /// AdjustPositionToCreateChildControlWhereMouseIsClicked; protected so subclasses can
        /// change it.
        /// </summary>
        protected double mTopOffsetToCreateChildControlWhereMouseIsClicked = 15.0;

        /// <summary>
        /// Top used when exactly one control is top-aligned, and the smallest top allowed when
        /// several are bottom-aligned.
        /// </summary>
        protected double mTopOffsetToAlignChildControl = 10;


        /// <summary>
        /// Guards every read and write of mMouseClickPoint through the MouseClickPoint property.
        /// </summary>
        private object mMouseClickPointLocker = new object();

        /// <summary>
        /// Bindings, input handlers and command bindings are set up before the DataContext handler,
        /// so the first DataContext assignment already finds the SerializableContent binding in
        /// place.
        /// </summary>
        public MovableObjectContainer() {
            InitializeMovableObjectContainer();
            DataContextChanged += MovableObjectContainer_DataContextChanged;
        }

        public bool FocusedForDeleteContent { get; set; }

        /// <summary>
        /// Swapping view models detaches the old one and clears the canvas; children for the new
        /// view model appear only when RefreshContents runs after the bound SerializableContent
        /// changes.
        /// </summary>
        private void MovableObjectContainer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (e.OldValue is MovableObjectContainerViewModel oldMovableObjectContainerViewModel) {
                Children.Clear();
                // Runs while the old view model is still assigned, because
                // ReduceCanvasHeightAndWidth shrinks the canvas only when a view model exists and
                // its reduce flags allow it.
                ReduceCanvasHeightAndWidth();
                mMovableObjectContainerViewModel = null;
                oldMovableObjectContainerViewModel.MovableControlRemovedEvent -= MovableObjectContainerViewModel_MovableControlRemovedEvent;
            }

            if (e.NewValue is MovableObjectContainerViewModel newMovableObjectContainerViewModel) {
                mMovableObjectContainerViewModel = newMovableObjectContainerViewModel;
                mMovableObjectContainerViewModel.MovableControlRemovedEvent += MovableObjectContainerViewModel_MovableControlRemovedEvent;
                // The context menu depends on the new view model's IsAddImageOptionAvailable, so
                // it is rebuilt for each view model.
                RefreshContextMenu();
            }
        }

        private void InitializeMovableObjectContainer() {
            // The binding path is resolved against the DataContext, so it starts to work once a
            // view model is assigned.
            SetBinding(SerializableContentProperty, new Binding("SerializableContent"));
            MouseLeftButtonDown += MovableObjectContainer_MouseLeftButtonDown;
            MouseLeftButtonUp += MovableObjectContainer_MouseLeftButtonUp;
            PreviewMouseLeftButtonDown += MovableObjectContainer_PreviewMouseLeftButtonDown;
            PreviewKeyDown += MovableObjectContainer_PreviewKeyDown;
            // A transparent brush, unlike a null background, makes the blank parts of the canvas
            // hit-testable, so clicks on empty space reach the mouse handlers.
            Background = Brushes.Transparent;
            // ResizeThumb events from the children bubble up to these handlers, which move or
            // resize the child and track whether a border was clicked for Delete.
            AddHandler(ResizeThumb.ResizeEvent, new ResizeEventHandler(ResizeOfChildHandler));
            AddHandler(ResizeThumb.BorderMouseButtonDownEvent, new RoutedEventHandler(BorderMouseDown));
            // Each command binding pairs a NoteSectionCommands command with its Execute and
            // CanExecute handlers on this canvas, so menu items and key gestures inside the canvas
            // route here.
            CommandBinding addImage = new CommandBinding(NoteSectionCommands.AddImage, AddImage_Click, AddImage_CanExecute);
            CommandBindings.Add(addImage);
            CommandBinding alignTop = new CommandBinding(NoteSectionCommands.TopAlign, TopAlign_Click, MovableControlsAlignment_CanExecute);
            CommandBindings.Add(alignTop);
            CommandBinding alignLeft = new CommandBinding(NoteSectionCommands.LeftAlign, LeftAlign_Click, MovableControlsAlignment_CanExecute);
            CommandBindings.Add(alignLeft);
            CommandBinding alignRight = new CommandBinding(NoteSectionCommands.RightAlign, RightAlign_Click, MovableControlsAlignment_CanExecute);
            CommandBindings.Add(alignRight);
            CommandBinding alignBottom = new CommandBinding(NoteSectionCommands.BottomAlign, BottomAlign_Click, MovableControlsAlignment_CanExecute);
            CommandBindings.Add(alignBottom);
            CommandBinding deleteControlCommand = new CommandBinding(NoteSectionCommands.DeleteMovableControl, Execute_DeleteMovableControl, CanExecute_DeleteMovableControl);
            CommandBindings.Add(deleteControlCommand);
        }

        /// <summary>
        /// The PreviewMouseLeftButtonDown handler runs first on the tunnel route and may clear the
        /// point; this bubbling handler then records the position in canvas coordinates for a later
        /// AddImage.
        /// </summary>
        private void MovableObjectContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            MouseClickPoint = e.GetPosition(this);
        }

        /// <summary>
        /// A delete started from inside a rich text box depends only on the view model's edit flag;
        /// any other source also needs a selection and the save-data-files permission from the GxP
        /// plugin.
        /// </summary>
        private void CanExecute_DeleteMovableControl(object sender, CanExecuteRoutedEventArgs e) {
            if (e.OriginalSource is MovableRichTextBox) {
                e.CanExecute = mMovableObjectContainerViewModel.IsNotesEditTextPossible;
            } else {
                // The plugin is looked up again on every CanExecute query, so a permission change
                // is seen the next time commands are re-evaluated.
                var isPermissionForSaveRecord = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission);
                e.CanExecute = mMovableObjectContainerViewModel.IsControlsSelectedWithRichTextBox() && isPermissionForSaveRecord;
            }
        }

        private void Execute_DeleteMovableControl(object sender, ExecutedRoutedEventArgs e) {
            DeleteSelectedControls();
        }

        /// <summary>
        /// All four alignment commands share this rule: they are enabled only while the view model
        /// reports selected controls.
        /// </summary>
        private void MovableControlsAlignment_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = mMovableObjectContainerViewModel.IsControlsSelectedWithRichTextBox();
        }

        /// <summary>
        /// Reacts to removals reported by the view model, unless this canvas raised the
        /// notification itself. Only the first child whose ViewModel matches is removed, because
        /// the loop stops at the first hit. Matches are gathered before removal so that Children is
        /// not changed while it is being enumerated. The removed child is unsubscribed and
        /// disposed, and then the canvas may shrink.
        /// </summary>
        private void MovableObjectContainerViewModel_MovableControlRemovedEvent(object sender, MovableControlRemovedEventArgs e) {
            if (sender != this) {
                var controlsToRemove = new Collection<MovableContentControl>();
                foreach (MovableContentControl childControl in Children.OfType<MovableContentControl>()) {
                    if (childControl.ViewModel == e.RemovedControlViewModel) {
                        controlsToRemove.Add(childControl);
                        break;
                    }
                }

                foreach (var controlToRemove in controlsToRemove) {
                    UnsubscribeEvents(controlToRemove);
                    controlToRemove.Dispose();
                    Children.Remove(controlToRemove);
                }

                ReduceCanvasHeightAndWidth();
            }
        }

        /// <summary>
        /// The getter returns a Point built from the stored coordinates under the lock, and null
        /// when no click is pending; it is virtual so subclasses can change how the point is stored
        /// or supplied.
        /// </summary>
        public virtual Point? MouseClickPoint {
            get {
                Point? mouseClickPoint;
                lock (mMouseClickPointLocker) {
                    if (!mMouseClickPoint.HasValue) {
                        mouseClickPoint = null;
                        return mouseClickPoint;
                    }
                    mouseClickPoint = new Point(mMouseClickPoint.Value.X, mMouseClickPoint.Value.Y);
                }

                return mouseClickPoint;
            }
            set {
                lock (mMouseClickPointLocker) {
                    mMouseClickPoint = value;
                }
            }
        }

        /// <summary>
        /// Reference element for the align commands. It is set to the first child pressed or typed
        /// into while empty and to a newly added rich text box, and DeselectAllControls resets it
        /// to null.
        /// </summary>
        protected UIElement SourceElementForAlignment {
            get;
            set;
        }

        /// <summary>
        /// Return the bytes of the xml string which have the values of all the child controls
        /// </summary>
        /// <returns> Control property values as UTF-8 encoded xml </returns>
        public byte[] GetChildControlsByteArray() {
            // Each child's record holds its runtime type's full name, its Canvas.Left and
            // Canvas.Top, its rendered ActualWidth and ActualHeight, its content as Base64 and its
            // custom-width flag; MovableObjectContainerXmlGenerator turns the list into an XML
            // string.
            ContentControlInfo contentControlInfo;
            var contentControlInfos = new Collection<ContentControlInfo>();
            foreach (MovableContentControl childControl in Children.OfType<MovableContentControl>()) {
                double left = Canvas.GetLeft(childControl);
                double top = Canvas.GetTop(childControl);
                double actualWidth = (double)childControl.GetValue(FrameworkElement.ActualWidthProperty);
                double actualHeight = (double)childControl.GetValue(FrameworkElement.ActualHeightProperty);
                var content = string.Empty;
                content = Convert.ToBase64String(childControl.MovableObjectsContent);
                var isCustomWidthApplied = childControl.ViewModel.IsCustomWidthApplied;
                contentControlInfo = new ContentControlInfo(childControl.GetType().FullName, left, top, actualWidth,
                                                            actualHeight, content, isCustomWidthApplied);
                contentControlInfos.Add(contentControlInfo);
            }

            var data = MovableObjectContainerXmlGenerator.GenerateXmlString(contentControlInfos);
            return Encoding.UTF8.GetBytes(data);
        }

        /// <summary>
        /// Copies each child's current state into its view model, raising ContentModifiedEvent for
        /// each child whose content changed, and then signals the view model that a push has
        /// finished.
        /// </summary>
        public void PushMovableConrolsData() {
            foreach (MovableContentControl childControl in Children.OfType<MovableContentControl>()) {
                SetMovableControlData(childControl);
            }

            if (mMovableObjectContainerViewModel != null)
                mMovableObjectContainerViewModel.RaiseContentPushedEvent();
        }

        /// <summary>
        /// Writes the layout Width and Height properties, not the rendered size, so a child without
        /// an explicit size stores NaN. Null content is compared as an empty string.
        /// </summary>
        private void SetMovableControlData(MovableContentControl child) {
            var movableContentControl = child;
            movableContentControl.ViewModel.Left = Canvas.GetLeft(child);
            movableContentControl.ViewModel.Top = Canvas.GetTop(child);
            movableContentControl.ViewModel.Width = (double)child.GetValue(FrameworkElement.WidthProperty);
            movableContentControl.ViewModel.Height = (double)child.GetValue(FrameworkElement.HeightProperty);
            var content = string.Empty;

            if (child.MovableObjectsContent != null) {
                content = Convert.ToBase64String(child.MovableObjectsContent);
            }

            // Only a content change marks the document modified; a child that was only moved or
            // resized updates its view model silently.
            if (movableContentControl.ViewModel.Content != content) {
                // For rich text, the plain text is also pushed into the view model through
                // ChangeText before the Base64 content is stored.
                if (movableContentControl is MovableRichTextBox richTextBox) {
                    ((movableContentControl.ViewModel) as MovableRichTextControlViewModel).ChangeText(richTextBox.GetText());
                }

                movableContentControl.ViewModel.Content = content;
                movableContentControl.ViewModel.IsCustomWidthApplied = child.ViewModel.IsCustomWidthApplied;
                RaiseContentModifiedEvent();
            }
        }

        /// <summary>
        /// Rebuilds the canvas from the view model. Old children are disposed before Children is
        /// cleared, and with no view model the canvas is left empty.
        /// </summary>
        public virtual void RefreshContents() {
            DisposeMovableContentControls();
            Children.Clear();

            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            var controlsToBeDeleted = new List<MovableControlViewModel>();
            foreach (MovableControlViewModel movableControlViewModel in mMovableObjectContainerViewModel.MovableControls) {
                var movableRichTextControlViewModel = movableControlViewModel as MovableRichTextControlViewModel;
                // Rich-text entries with empty content are not recreated but collected and removed
                // from the view model after the loop, so the list being enumerated is not changed
                // during the foreach.
                if (movableRichTextControlViewModel != null && string.IsNullOrEmpty(movableRichTextControlViewModel.Content)) {
                    controlsToBeDeleted.Add(movableControlViewModel);
                    continue;
                }

                // GetChild returns null for an unknown content type; such an entry adds nothing to
                // the canvas.
                var controlToBeAdded = (UIElement)GetChild(movableControlViewModel);
                var point = new Point(movableControlViewModel.Left, movableControlViewModel.Top);

                if (controlToBeAdded != null) {
                    // The stored Left and Top are fed through MouseClickPoint so that AddToCanvas
                    // places the child at that point without the 5-unit shift, still clamped to X
                    // at least 10 and Y at least 15; for example a stored (3, 40) becomes (10,
                    // 40). The point is cleared right after so it does not affect a later
                    // AddImage.
                    MouseClickPoint = point;
                    AddToCanvas((MovableContentControl)controlToBeAdded, movableControlViewModel.Width, false);
                    SetMousePointToNull();
                    
                }
                // Compares full type names, so only exactly MovableRichTextControlViewModel
                // matches and a derived view model type does not.
                if (typeof(MovableRichTextControlViewModel).FullName.Equals(movableControlViewModel.GetType().FullName, StringComparison.CurrentCulture)) {                 
                    var movableTextBox = (MovableRichTextBox)controlToBeAdded;
                    // The width is recomputed from the text only when the stored width is larger
                    // than the box's default width.
                    if (movableRichTextControlViewModel.Width > movableTextBox.DefaultWidth) {
                        SetWidth(movableTextBox);
                    }
                    // Removing the handlers before adding them keeps a box from being subscribed
                    // twice if the same instance passes through here again.
                    movableTextBox.MovableControlTextChangeEvent -= movableRichTextBox_MovableControlTextChangeEvent;
                    movableTextBox.LostKeyboardFocus -= movableRichTextBox_MovableControlFocusLost;
                    movableTextBox.MovableControlTextChangeEvent += movableRichTextBox_MovableControlTextChangeEvent;
                    movableTextBox.LostKeyboardFocus += movableRichTextBox_MovableControlFocusLost;
                }

            }

            foreach (MovableControlViewModel movableControlViewModel in controlsToBeDeleted) {
                mMovableObjectContainerViewModel.MovableControls.Remove(movableControlViewModel);
            }
        }

        /// <summary>
        /// Unsubscribes and disposes each child but leaves it in Children; callers clear the
        /// collection afterwards.
        /// </summary>
        private void DisposeMovableContentControls() {
            foreach (MovableContentControl movableContentControl in Children.OfType<MovableContentControl>()) {
                UnsubscribeEvents(movableContentControl);
                movableContentControl.Dispose();
            }
        }

        /// <summary>
        /// Retrive the list of childcontrols which are having keybord focus or which are selected.
        /// </summary>
        public Collection<UIElement> GetFocusedMovableControl() {
            // A child counts when it is selected or keyboard focus is anywhere inside it; results
            // follow the order of Children.
            var focusedMovableControls = new Collection<UIElement>();
            foreach (MovableContentControl contentControl in Children.OfType<MovableContentControl>()) {
                if (contentControl.IsKeyboardFocusWithin || contentControl.IsSelected) {
                    focusedMovableControls.Add(contentControl);
                }
            }

            return focusedMovableControls;
        }

        /// <summary>
        /// Create the child control which matches the content type of the view model
        /// </summary>
        public virtual IMovableContent GetChild(MovableControlViewModel movableControlViewModel) {
            // Picks the control class by comparing the view model's ContentType string with each
            // view model type's full name; any other value returns null. Virtual, so subclasses
            // can support more content types.
            IMovableContent Control = null;
            if (movableControlViewModel.ContentType == typeof(MovableRichTextControlViewModel).ToString()) {
                Control = new MovableRichTextBox(movableControlViewModel as MovableRichTextControlViewModel);
            } else if (movableControlViewModel.ContentType == typeof(MovableImageControlViewModel).ToString()) {
                Control = new MovableImage(movableControlViewModel as MovableImageControlViewModel);
            }

            return Control;
        }

        /// <summary>
        /// The menu is created only when the view model offers the add-image option; otherwise any
        /// existing ContextMenu is left unchanged. Its single item raises the AddImage command,
        /// which the command binding on this canvas handles.
        /// </summary>
        protected void RefreshContextMenu() {
            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            if (mMovableObjectContainerViewModel.IsAddImageOptionAvailable) {
                ContextMenu contextMenu = new ContextMenu();
                ContextMenu = contextMenu;
                var addImageMenuItem = AddContextMenuItem(Properties.Resources.AddImage, contextMenu);
                addImageMenuItem.Command = NoteSectionCommands.AddImage;
            }
        }

        private void AddImage_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Add image is offered only while a click point is pending, which is where the image
            // will be placed.
            e.CanExecute = MouseClickPoint.HasValue;
        }

        /// <summary>
        /// Raised with this canvas as sender and null arguments; the rich-text focus handler raises
        /// the same event with the text box as sender instead.
        /// </summary>
        protected void RaiseContentModifiedEvent() {
            if (ContentModifiedEvent != null) {
                ContentModifiedEvent.Invoke(this, null);
            }
        }

        #region AlignmentActions

        /// <summary>
        /// Aligns bottom edges to the source element. A single focused control is moved to the
        /// bottom of the canvas using the source's height: canvas 300 high and source 40 high give
        /// a top of 255. With several controls, each one's bottom goes to the source's bottom, but
        /// its top never goes below mTopOffsetToAlignChildControl: source top 50 and height 40 give
        /// a bottom of 90, so a control 100 high gets max(-10, 10) = 10.
        /// </summary>
        private void BottomAlign_Click(object sender, RoutedEventArgs e) {
            if (SourceElementForAlignment != null) {
                var sourceElementTop = (double)SourceElementForAlignment.GetValue(Canvas.TopProperty);
                var sourceElementHeight = (double)SourceElementForAlignment.GetValue(FrameworkElement.ActualHeightProperty);
                var sourceElementBottom = sourceElementTop + sourceElementHeight;

                var focusedMovableControls = GetFocusedMovableControl();
                if (focusedMovableControls.Count == 1) {
                    focusedMovableControls[0].SetValue(Canvas.TopProperty, ActualHeight - sourceElementHeight - 5);
                } else {
                    foreach (var movableControl in focusedMovableControls) {
                        var actualHeight = (double)movableControl.GetValue(FrameworkElement.ActualHeightProperty);
                        double top = Math.Max(sourceElementBottom - actualHeight, mTopOffsetToAlignChildControl);
                        movableControl.SetValue(Canvas.TopProperty, top);
                    }
                }

                // Modified is reported only when at least one control was moved.
                if (focusedMovableControls.Count > 0) {
                    RaiseContentModifiedEvent();
                }
            }
        }

        /// <summary>
        /// Same scheme as bottom alignment on the horizontal axis. A single focused control is
        /// placed 5 units from the canvas's right edge using the source's width. With several, each
        /// control except the source gets its right edge on the source's right edge and a left of
        /// at least mOffsetToAlignChildControl.
        /// </summary>
        private void RightAlign_Click(object sender, RoutedEventArgs e) {
            if (SourceElementForAlignment != null) {
                var sourceElementLeft = (double)SourceElementForAlignment.GetValue(Canvas.LeftProperty);
                var sourceElementWidth = (double)SourceElementForAlignment.GetValue(FrameworkElement.ActualWidthProperty);
                var sourceElementRight = sourceElementLeft + sourceElementWidth;
                var focusedMovableControls = GetFocusedMovableControl();
                if (focusedMovableControls.Count == 1) {
                    focusedMovableControls[0].SetValue(Canvas.LeftProperty, ActualWidth - sourceElementWidth - 5);
                } else {
                    foreach (var movableControl in focusedMovableControls) {
                        if (movableControl != SourceElementForAlignment) {
                            var actualWidth = (double)movableControl.GetValue(FrameworkElement.ActualWidthProperty);
                            double left = Math.Max(sourceElementRight - actualWidth, mOffsetToAlignChildControl);
                            movableControl.SetValue(Canvas.LeftProperty, left);
                        }
                    }
                }

                if (focusedMovableControls.Count > 0) {
                    RaiseContentModifiedEvent();
                }
            }
        }

        /// <summary>
        /// After aligning tops the canvas may have spare space at the bottom, so it is allowed to
        /// shrink; left alignment does not do this.
        /// </summary>
        private void TopAlign_Click(object sender, RoutedEventArgs e) {
            if (SourceElementForAlignment != null) {
                AlignAllFocusedChildrenWithElement(Canvas.TopProperty, mTopOffsetToAlignChildControl, Alignment.Top);
                ReduceCanvasHeightAndWidth();
            }
        }

        private void LeftAlign_Click(object sender, RoutedEventArgs e) {
            if (SourceElementForAlignment != null) {
                AlignAllFocusedChildrenWithElement(Canvas.LeftProperty, mOffsetToAlignChildControl, Alignment.Left);
            }
        }

        /// <summary>
        /// Reads the source's Canvas.Top or Canvas.Left. One focused control goes to the fixed
        /// offset, not to the source. Several are each moved to the source's position, pulled back
        /// so they stay inside the rendered canvas: source top 200, canvas height 250 and control
        /// height 80 give 250 - 80 = 170.
        /// </summary>
        private void AlignAllFocusedChildrenWithElement(DependencyProperty dependencyProperty, double offset, Alignment alignment) {
            var position = (double)SourceElementForAlignment.GetValue(dependencyProperty);
            var focusedMovableControls = GetFocusedMovableControl();

            if (focusedMovableControls.Count == 1) {
                focusedMovableControls[0].SetValue(dependencyProperty, offset);
            } else {
                foreach (var movableControl in focusedMovableControls) {
                    var position2 = 0.0;
                    switch (alignment) {
                    case Alignment.Top:
                        var movableControlActualHeight = (double)movableControl.GetValue(FrameworkElement.ActualHeightProperty);
                        position2 = position;
                        if (position + movableControlActualHeight > ActualHeight) {
                            position2 = ActualHeight - movableControlActualHeight;
                        }
                        break;

                    case Alignment.Left:
                        var movableControlActualWidth = (double)movableControl.GetValue(FrameworkElement.ActualWidthProperty);
                        position2 = position;
                        if (position + movableControlActualWidth > ActualWidth) {
                            position2 = ActualWidth - movableControlActualWidth;
                        }
                        break;
                    }

                    movableControl.SetValue(dependencyProperty, position2);
                }
            }

            if (focusedMovableControls.Count > 0) {
                RaiseContentModifiedEvent();
            }
        }

        /// <summary>
        /// Adds a plain item with the given header to the menu and returns it so the caller can
        /// attach a command.
        /// </summary>
        private MenuItem AddContextMenuItem(string menuName, ContextMenu mainMenu) {
            var item = new MenuItem();
            item.Header = menuName;
            mainMenu.Items.Add(item);
            return item;
        }

        /// <summary>
        /// An empty filename from the dialog means nothing was chosen and nothing happens. The view
        /// model creates the image's view model first and the control wraps it; AddToCanvas reads
        /// the pending click point before it is cleared on the following line.
        /// </summary>
        public void AddImage() {
            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            string filename = global::SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, string.Empty, string.Empty, "Image Files|*.jpg;*.gif;*.bmp;*.png;*.jpeg", false, string.Empty);
            if (!String.IsNullOrEmpty(filename)) {
                MovableImage movableImage = new MovableImage(mMovableObjectContainerViewModel.AddMovableImageControl(filename));
                AddToCanvas(movableImage, Double.NaN, true);
                SetMousePointToNull();
                Keyboard.Focus(movableImage);
                movableImage.IsSelected = true;
                RaiseContentModifiedEvent();
            }
        }

        /// <summary>
        /// add a rich text box to the canvas as a child
        /// </summary>
        public void AddRichTextBox(string text = null) {
            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            if (this.GetType().IsSubclassOf(typeof(MovableObjectContainer))) {
                RemoveEmptyRichTextBox();
                var movableRichTextControlViewModel = mMovableObjectContainerViewModel.AddMovableRichTextControl();
                var richTextBox = new MovableRichTextBox(movableRichTextControlViewModel);
                richTextBox.MovableControlTextChangeEvent += movableRichTextBox_MovableControlTextChangeEvent;
                richTextBox.LostKeyboardFocus += movableRichTextBox_MovableControlFocusLost;
                AddToCanvas(richTextBox, Double.NaN, true);
                richTextBox.IsSelected = true;
                movableRichTextControlViewModel.IsSelected = true;
                SourceElementForAlignment = richTextBox;
                richTextBox.FocusText();

                // Optional initial text goes through the view model, and UpdateLayout forces a
                // layout pass right away so the box's size reflects the text.
                if (text != null) {
                    movableRichTextControlViewModel.ChangeText(text);
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Losing focus counts as a possible edit: the modified event is raised with the text box
        /// as sender, and then the width is refitted and the box's state is pushed to its view
        /// model.
        /// </summary>
        private void movableRichTextBox_MovableControlFocusLost(object sender, RoutedEventArgs e) {
            ContentModifiedEvent?.Invoke(sender, e);
            var richTextBox = (MovableRichTextBox)sender;

            if (richTextBox.ViewModel == null) {
                return;
            }

            SetWidth(richTextBox);
            SetMovableControlData(richTextBox);
        }

        /// <summary>
        /// Each text change refits the box width to its longest line.
        /// </summary>
        private void movableRichTextBox_MovableControlTextChangeEvent(object sender, TextChangedEventArgs e) {
            var richTextBox = (MovableRichTextBox)sender;
            SetWidth(richTextBox);
        }

        /// <summary>
        /// Auto-sizing is skipped once the user has applied a custom width. The container width
        /// passed on is ActualWidth, or MinWidth before the first layout when ActualWidth is still
        /// 0.
        /// </summary>
        private void SetWidth(MovableRichTextBox richTextBox) {
            var minWidth = richTextBox.DefaultWidth;            
            var left = Canvas.GetLeft(richTextBox);
            if (richTextBox.ViewModel != null && !richTextBox.ViewModel.IsCustomWidthApplied) {
                var maxWidthAmongLines = GetMaxLineWidth(richTextBox);
                richTextBox.Width = MovableControlViewModel.CalculateWidth(left, minWidth, maxWidthAmongLines, (ActualWidth == 0) ? MinWidth : ActualWidth);

            }
        }

        /// <summary>
        /// Find maximum width among all the lines, in rich text box. 
        /// </summary>
        /// <param name="richTextBox">rich text box control</param>
        /// <returns>width from the longest line</returns>
        private double GetMaxLineWidth(MovableRichTextBox richTextBox) {
            var maxWidthFromAllLines = 0.0;
            var incrementWidth = 25;
            foreach (var block in richTextBox.mRichTextBox.Document.Blocks) {
                var currentLine = 0.0;
                if (block is Paragraph paragraph) {
                    GetMaxWidthFromParagraph(paragraph, ref currentLine, ref maxWidthFromAllLines);
                }
                else if(block is BlockUIContainer) {
                    currentLine = currentLine + (((BlockUIContainer)block).Child as FrameworkElement).Width;
                    maxWidthFromAllLines = Math.Max(currentLine, maxWidthFromAllLines);
                }else if (block is System.Windows.Documents.List) {
                    // GetMaxWidthFromDocumentList returns the overall running maximum, so with an
                    // earlier paragraph of 200 and list items of 100 this line becomes 20 + 200 =
                    // 220.
                    currentLine = 20;
                    currentLine = currentLine + GetMaxWidthFromDocumentList(block as System.Windows.Documents.List, ref maxWidthFromAllLines);
                    maxWidthFromAllLines = Math.Max(currentLine, maxWidthFromAllLines);
                }
            }


            return maxWidthFromAllLines + incrementWidth;
        }

        /// <summary>
        /// retrieve the maximum width, among all the list items in rich text control.
        /// </summary>
        /// <param name="list"> the list object in which inline are present, some list may contain item in list within
        ///like ul li ul li </param>
        /// <param name="maxWidthFromAllLines">maxiumum width from previous list which may get change, if list is present inside the list </param>
        private double GetMaxWidthFromDocumentList(System.Windows.Documents.List list, ref double maxWidthFromAllLines) {
            if (list != null) {
                foreach(var listitem in list.ListItems) {
                    GetMaxWidthFromBlockCollection(listitem.Blocks, ref maxWidthFromAllLines);
                }  
            }
            return maxWidthFromAllLines;
        }
        /// <summary>
        /// retrive the maximum width among all the block collection. 
        /// </summary>
        /// <param name="blockCollection">block collection inside list item, if list is inside list i.e. ul li ul li, we will get block collection
        /// in block collection. </param>
        /// <param name="maxWidthFromAllLines">previous max width from rich text box line</param>
        private void GetMaxWidthFromBlockCollection(BlockCollection blockCollection,ref double maxWidthFromAllLines) {
            if(blockCollection != null) {
                foreach (var block in blockCollection) {
                    GetMaxWidthFromBlock(block, ref maxWidthFromAllLines);
                }
            }          
        }
        /// <summary>
        /// Retrive the max width among all the block object. If list is inside list like ul li ul li so it call it self to get. 
        /// </summary>
        /// <param name="block">block containing multiple blocks</param>
        /// <param name="maxWidthFromAllLines">current width from rich text box line. </param>
        private void GetMaxWidthFromBlock(Block block,ref double maxWidthFromAllLines) {
            var currentLine = 0.0;
            if(block != null && block is Paragraph) {
                GetMaxWidthFromParagraph((Paragraph)block, ref currentLine, ref maxWidthFromAllLines);
                maxWidthFromAllLines = Math.Max(maxWidthFromAllLines, currentLine);
            }else if (block is BlockUIContainer) {
                currentLine = currentLine + (((BlockUIContainer)block).Child as FrameworkElement).Width;
                maxWidthFromAllLines = Math.Max(currentLine, maxWidthFromAllLines);
            }else if(block is System.Windows.Documents.List) {
                currentLine = GetMaxWidthFromDocumentList((System.Windows.Documents.List)block, ref maxWidthFromAllLines);
                maxWidthFromAllLines = Math.Max(currentLine, maxWidthFromAllLines);
            }
        }

        /// <summary>
        /// Find max width among all paragaph. It could be calculated as sum of all the child inlines of text or max width of any inlineUIContainer, like an image.
        /// </summary>
        /// <param name="paragraph">paragaph object to retrive width from</param>
        /// <param name="currentLine">calculated with so far</param>
        /// <param name="maxWidthFromAllLines">cumulative width from all the list, tables, paragaph in rich text control</param>
        private static void GetMaxWidthFromParagraph(Paragraph paragraph, ref double currentLine, ref double maxWidthFromAllLines) {
            if (paragraph != null) {
                foreach (var inline in paragraph.Inlines) {
                    GetMaxWidthFromInline(inline, ref currentLine, ref maxWidthFromAllLines);
                }

                maxWidthFromAllLines = Math.Max(currentLine, maxWidthFromAllLines);
            }
        }

        /// <summary>
        /// Measures the width of inline object from rich text box.
        /// </summary>
        /// <param name="inline">inline to be measured</param>
        /// <param name="currentLine">width till now from all inline and previous inline</param>
        /// <param name="maxWidthFromAllLines"> cumulative maxmimum width from all the line, all list and table in rich text box</param>
        private static void GetMaxWidthFromInline(Inline inline, ref double currentLine, ref double maxWidthFromAllLines) {
            if (inline != null) {
                string[] lineSplitters = { "\n", "\r\n" };

                if (inline is Run run) {
                    var splittedText = run.Text.Split(lineSplitters, StringSplitOptions.None);
                    for (int index = 0; index < splittedText.Length; index++) {
                        // The typeface is built from the run's own font settings so each piece is
                        // measured at its displayed size.
                        Typeface typeface = new Typeface(inline.FontFamily, inline.FontStyle, inline.FontWeight, inline.FontStretch);
                        if (index == 0) {
                            currentLine += MovableControlViewModel.MeasureTextWidthInPoints(typeface, inline.FontSize, splittedText[index]);
                        } else {
                            currentLine = MovableControlViewModel.MeasureTextWidthInPoints(typeface, inline.FontSize, splittedText[index]);
                        }

                        maxWidthFromAllLines = Math.Max(currentLine, maxWidthFromAllLines);
                    }
                } else if (inline is InlineUIContainer inlineUIContainer) {
                    currentLine += ((FrameworkElement)inlineUIContainer.Child).Width;
                }
            }
        }

        /// <summary>
        /// With setInitialPosition true the start point is the pending click point, or (0, 0) when
        /// none. It is clamped so the child's right edge fits, raised to at least (10, 15), and
        /// shifted up-left by 5 when isUseMouseClickPosition is true: a click at (3, 4) becomes
        /// (10, 15) and then (5, 10). With setInitialPosition false the child's current Canvas
        /// position is clamped and shifted by 5 without the minimums.
        /// </summary>
        public void AddToCanvas(MovableContentControl childOfCanvas, double width, bool isUseMouseClickPosition, bool setInitialPosition = true) {
            double top;
            double left;
            if (setInitialPosition) {
                Point positionOnCanvas = MouseClickPoint ?? new Point(0, 0);
                AdjustPositionToFitWithinContainerBoundaries(ref positionOnCanvas, childOfCanvas.Width);
                AdjustPositionToCreateChildControlWhereMouseIsClicked(ref positionOnCanvas);
                if (isUseMouseClickPosition) {
                    GetTopAndLeftOfChild(positionOnCanvas, out top, out left);
                } else {
                    top = positionOnCanvas.Y;
                    left = positionOnCanvas.X;
                }
            } else {
                var currentPosition = new Point((double)childOfCanvas.GetValue(Canvas.LeftProperty), (double)childOfCanvas.GetValue(Canvas.TopProperty));
                AdjustPositionToFitWithinContainerBoundaries(ref currentPosition, childOfCanvas.Width);
                GetTopAndLeftOfChild(currentPosition, out top, out left);
            }

            childOfCanvas.SetValue(Canvas.LeftProperty, left);
            childOfCanvas.SetValue(Canvas.TopProperty, top);

            // A NaN width leaves the child's own Width untouched.
            if (!double.IsNaN(width)) {
                childOfCanvas.SetValue(FrameworkElement.WidthProperty, width);
            }

            // Handlers are attached before the child joins Children so that no size-change event
            // from its first layout is missed.
            SubscribeEvents(childOfCanvas);
            Children.Add(childOfCanvas);
        }

        /// <summary>
        /// ActualWidth is still 0 before the canvas is loaded, so clamping is skipped until then. A
        /// child whose Width is NaN makes the comparison false and is not clamped.
        /// </summary>
        private void AdjustPositionToFitWithinContainerBoundaries(ref Point positionOnCanvas, double childWidth) {
            if (!IsLoaded) {
                return;
            }

            if (positionOnCanvas.X > ActualWidth - childWidth) {
                positionOnCanvas.X = ActualWidth - childWidth;
            }
        }

        private void AdjustPositionToCreateChildControlWhereMouseIsClicked(ref Point positionOnCanvas) {
            if (positionOnCanvas.X < mLeftOffsetToCreateChildControlWhereMouseIsClicked) {
                positionOnCanvas.X = mLeftOffsetToCreateChildControlWhereMouseIsClicked;
            }
            if (positionOnCanvas.Y < mTopOffsetToCreateChildControlWhereMouseIsClicked) {
                positionOnCanvas.Y = mTopOffsetToCreateChildControlWhereMouseIsClicked;
            }
        }

        /// <summary>
        /// Moves the point 5 units up and 5 units left.
        /// </summary>
        private static void GetTopAndLeftOfChild(Point positionOnCanvas, out double top, out double left) {
            top = positionOnCanvas.Y - 5;
            left = positionOnCanvas.X - 5;
        }

        /// <summary>
        /// Handles ResizeThumb events bubbled from children. Top and bottom thumbs move the child,
        /// left and right thumbs change its width, and the canvas may shrink afterwards.
        /// </summary>
        private void ResizeOfChildHandler(object sender, ResizeEventArgs e) {
            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            var resizeThumb = (ResizeThumb)e.OriginalSource;
            var childControl = (UIElement)e.Source;
            var viewModel = (childControl as MovableContentControl).ViewModel;
            // When resizing is disabled, a rich text box ignores every thumb, and any other
            // control still reacts to the top thumb, which moves rather than resizes.
            if (!viewModel.IsResizeEnabled) {
                if (viewModel is MovableRichTextControlViewModel) {
                    // Rich Text Box Control never be resized
                    return;
                }

                if (resizeThumb.ThumbPosition != Position.Top) {
                    // In case of other controls, only thumbposition top is responding.
                    return;
                }
            }

            if (resizeThumb != null) {
                double delta;
                var oldChildWidth = (double)childControl.GetValue(FrameworkElement.ActualWidthProperty);
                var oldWidth = (double)childControl.GetValue(FrameworkElement.ActualWidthProperty);
                var currentChildHeight = (double)childControl.GetValue(FrameworkElement.ActualHeightProperty);
                Position position = resizeThumb.ThumbPosition;
                switch (position) {
                case Position.Top:
                case Position.Bottom: {
                        var changePosition = new Point(e.HorizontalChange, e.VerticalChange);
                        var currentChildLeft = Canvas.GetLeft(childControl);
                        currentChildLeft = double.IsNaN(currentChildLeft) ? 0 : currentChildLeft;
                        // The new left is at least 4: left 2 with a drag of -10 gives max(-8, 0) =
                        // 0 and then 4. If the child's right edge plus 5 would pass the canvas
                        // width, the move happens only when the view model allows the canvas to
                        // widen, and then the canvas Width grows.
                        delta = Math.Max(currentChildLeft + changePosition.X, 0);
                        if (delta < 4) {
                            delta = 4;
                        }
                        var estimatedWidth = delta + oldWidth + 5;
                        if (estimatedWidth > ActualWidth) {
                            if (mMovableObjectContainerViewModel.IsAllowToIncreaseWidthBasedOnContent) {
                                Width = estimatedWidth;
                                viewModel.Left = delta;
                                Canvas.SetLeft(childControl, delta);
                            }
                        } else {
                            viewModel.Left = delta;
                            Canvas.SetLeft(childControl, delta);
                        }
                        var currentChildTop = Canvas.GetTop(childControl);
                        currentChildTop = double.IsNaN(currentChildTop) ? 0 : currentChildTop;
                        // The new top is at least 10. Past the canvas bottom the move needs the
                        // height-growth flag, and the canvas Height grows to top plus the child's
                        // height.
                        var top = Math.Max(currentChildTop + changePosition.Y, 0);
                        if (top < mLeftOffsetToCreateChildControlWhereMouseIsClicked) {
                            top = mLeftOffsetToCreateChildControlWhereMouseIsClicked;
                        }
                        var height = top + currentChildHeight;
                        if (height > ActualHeight) {
                            if (mMovableObjectContainerViewModel.IsAllowToIncreaseHeightBasedOnContent) {
                                Height = height;
                                viewModel.Top = top;
                                Canvas.SetTop(childControl, top);
                            }
                        } else {
                            viewModel.Top = top;
                            Canvas.SetTop(childControl, top);
                        }

                    }
                    break;

                // Dragging the left edge moves the left side and changes the width by the opposite
                // amount: left 50, width 200 and a drag of 10 give left 60 and width 190, applied
                // only while the new width stays above MinWidth. A drag that would put the left at
                // 4 or less pins the left at 4 and widens the child by its old left minus 4.
                case Position.Left: {
                        var parameter = e.HorizontalChange;
                        delta = Canvas.GetLeft(childControl) + parameter;

                        if (delta > 4) {
                            oldChildWidth = oldWidth - parameter;
                            var minWidth = (double)childControl.GetValue(FrameworkElement.MinWidthProperty);
                            if (oldChildWidth > minWidth) {
                                Canvas.SetLeft(childControl, delta);
                                viewModel.Left = delta;
                                childControl.SetValue(FrameworkElement.WidthProperty, oldChildWidth);
                            }
                        } else {
                            oldChildWidth = Canvas.GetLeft(childControl) - 4 + oldWidth;
                            childControl.SetValue(FrameworkElement.WidthProperty, oldChildWidth);
                            Canvas.SetLeft(childControl, 4);
                        }
                    }

                    break;
                // The right edge follows the drag but stops 5 units inside the canvas's rendered
                // width; a result of zero or less is ignored.
                case Position.Right:
                    var parameter2 = e.HorizontalChange;
                    double newContainerWidth;

                    if ((Canvas.GetLeft(childControl) + (oldWidth + parameter2)) <= ActualWidth - 5) {
                        newContainerWidth = oldWidth + parameter2;
                    } else {
                        newContainerWidth = ActualWidth - 5 - Canvas.GetLeft(childControl);
                    }

                    if (newContainerWidth > 0) {
                        childControl.SetValue(FrameworkElement.WidthProperty, newContainerWidth);
                    }

                    break;
                }

                // Compares the rendered width from before the drag with the Width property
                // afterwards; a difference marks the width as user-set so SetWidth stops
                // auto-fitting it.
                if (oldWidth != (double)childControl.GetValue(FrameworkElement.WidthProperty)) {
                    viewModel.IsCustomWidthApplied = true;
                }

                ReduceCanvasHeightAndWidth();
            }
        }

        /// <summary>
        /// Removal is requested from the view model; this method does not take the control out of
        /// Children itself.
        /// </summary>
        public void RemoveEmptyRichTextBox() {
            var markForDeletion = FindAllEmptyRichTextBoxes();
            RemoveControls(markForDeletion);
        }

        public void RemoveControls(Collection<MovableContentControl> markForDeletion) {
            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            // Produces the view model of each marked control, in order, for a single removal call
            // on the container view model.
            IEnumerable<MovableControlViewModel> movableControlViewModels = markForDeletion.SelectMany(movableContentControl => new Collection<MovableControlViewModel> {
                movableContentControl.ViewModel
            });
            mMovableObjectContainerViewModel.Remove(movableControlViewModels);
        }

        /// <summary>
        /// Registered with handledEventsToo set to true so these handlers also run when the child
        /// or its content has already marked the event handled.
        /// </summary>
        private void SubscribeEvents(MovableContentControl movableContentControl) {
            movableContentControl.AddHandler(PreviewMouseDownEvent, new MouseButtonEventHandler(MovableContentControl_PreviewMouseDown), true);
            movableContentControl.AddHandler(PreviewKeyDownEvent, new KeyEventHandler(MovableContentControl_PreviewKeyDown), true);
            movableContentControl.AddHandler(SizeChangedEvent, new SizeChangedEventHandler(MovableContentControl_SizeChanged), true);
        }

        /// <summary>
        /// Grows the canvas to fit the resized child when the view model allows it: Canvas top 100
        /// and new height 60 need 100 + 60 + 2 = 162. The width check uses the child's right edge
        /// plus 10, and the canvas may then shrink elsewhere.
        /// </summary>
        private void MovableContentControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            var childControl = (UIElement)sender;
            if (childControl != null) {
                var height = Canvas.GetTop(childControl) + e.NewSize.Height + mBottomMargin;
                if (height > ActualHeight && mMovableObjectContainerViewModel.IsAllowToIncreaseHeightBasedOnContent) {
                    Height = height;
                }

                var width = Canvas.GetLeft(childControl) + e.NewSize.Width + mLeftOffsetToCreateChildControlWhereMouseIsClicked;
                if (width > ActualWidth && mMovableObjectContainerViewModel.IsAllowToIncreaseWidthBasedOnContent) {
                    Width = width;
                }
            }
            ReduceCanvasHeightAndWidth();
            e.Handled = true;
        }

        /// <summary>
        /// Removes the three handlers that SubscribeEvents added; virtual so subclasses that attach
        /// more handlers can detach them too.
        /// </summary>
        protected virtual void UnsubscribeEvents(MovableContentControl movableContentControl) {
            movableContentControl.PreviewKeyDown -= MovableContentControl_PreviewKeyDown;
            movableContentControl.PreviewMouseDown -= MovableContentControl_PreviewMouseDown;
            movableContentControl.SizeChanged -= MovableContentControl_SizeChanged;
        }

        /// <summary>
        /// Find all the empty rich text box and returns in collection
        /// </summary>
        private Collection<MovableContentControl> FindAllEmptyRichTextBoxes() {
            var emptyRichTextBoxes = new Collection<MovableContentControl>();
            foreach (MovableContentControl child in Children.OfType<MovableContentControl>()) {
                if (child.GetType() == typeof(MovableRichTextBox) && child.Content.GetType() == typeof(RichTextBox)) {
                    var richTextBox = (MovableRichTextBox)child;
                    if (richTextBox.mRichTextBox != null && IsRichTextBoxEmpty(richTextBox.mRichTextBox) && string.IsNullOrEmpty(richTextBox.GetViewModelText())) {
                        emptyRichTextBoxes.Add(child);
                    }
                }
            }

            return emptyRichTextBoxes;
        }

        /// <summary>
        /// Shrinks each dimension to what the children need, only when the matching Min value is
        /// non-zero, the canvas is larger than both the needed size and that minimum, and the view
        /// model's reduce flag allows it. MinHeight 100, ActualHeight 300 and a need of 150 set
        /// Height to 150.
        /// </summary>
        public void ReduceCanvasHeightAndWidth() {
            var requiredHeight = VerticalSpaceRequireForBottomMostChild();
            if (MinHeight != 0 && ActualHeight > requiredHeight && ActualHeight > MinHeight && mMovableObjectContainerViewModel != null && mMovableObjectContainerViewModel.IsAllowToReduceHeightBasedOnContent) {
                Height = requiredHeight;
            }

            var requiredWidth = HorizontalSpaceRequireForBottomMostChild();
            if (MinWidth != 0 && ActualWidth > requiredWidth && ActualWidth > MinWidth && mMovableObjectContainerViewModel != null && mMovableObjectContainerViewModel.IsAllowToReduceWidthBasedOnContent) {
                Width = requiredWidth;
            }
        }

        /// <summary>
        /// Retrive Maximum height from all children.
        /// </summary>
        public double VerticalSpaceRequireForBottomMostChild() {
            var maximumTop = 0.0;
            foreach (MovableContentControl contentControl in Children.OfType<MovableContentControl>()) {
                var requiredCanvasHeight = Canvas.GetTop(contentControl) + contentControl.ActualHeight + mBottomMargin;
                if (maximumTop < requiredCanvasHeight) {
                    maximumTop = requiredCanvasHeight;
                }
            }

            return maximumTop;
        }

        /// <summary>
        /// Right edge of the rightmost child plus the 10-unit offset, used for width in the same
        /// way as the vertical version is used for height.
        /// </summary>
        private double HorizontalSpaceRequireForBottomMostChild() {
            var maximumLeft = 0.0;
            foreach (MovableContentControl contentControl in Children.OfType<MovableContentControl>()) {
                var requiredCanvasHeight = Canvas.GetLeft(contentControl) + contentControl.ActualWidth + mLeftOffsetToCreateChildControlWhereMouseIsClicked;
                if (maximumLeft < requiredCanvasHeight) {
                    maximumLeft = requiredCanvasHeight;
                }
            }
            return maximumLeft;
        }

        /// <summary>
        /// Any block that is not exactly a Paragraph makes the document non-empty; a document with
        /// no blocks counts as empty.
        /// </summary>
        private static bool IsRichTextBoxEmpty(RichTextBox rtb) {
            foreach (Block block in rtb.Document.Blocks) {
                if (block.GetType() != typeof(Paragraph)) {
                    return false;
                }

                if (!IsParagraphEmptyOrWhiteSpace(block as Paragraph)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An inline whose ContentStart and ContentEnd are at different positions has content, so
        /// any text at all, whitespace included, makes the paragraph non-empty.
        /// </summary>
        private static bool IsParagraphEmptyOrWhiteSpace(Paragraph paragraph) {
            foreach (var inline in paragraph.Inlines) {
                if (inline.ContentEnd.CompareTo(inline.ContentStart) != 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletion itself is left to subscribers of DeleteSelectedControlsEvent, which receive
        /// null for both sender and arguments.
        /// </summary>
        private void DeleteSelectedControls() {
            if (DeleteSelectedControlsEvent != null) {
                DeleteSelectedControlsEvent.Invoke(null, null);
            }
        }

        /// <summary>
        /// Keeps selected only those children that hold keyboard focus, narrowing a multi-selection
        /// to the focused control.
        /// </summary>
        public void DeselectControlsNotWithinKeyboardFocus() {
            foreach (MovableContentControl child in Children.OfType<MovableContentControl>()) {
                if (!child.IsKeyboardFocusWithin) {
                    child.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Also drops the alignment source, so the next child that is pressed or typed into becomes
        /// the new source.
        /// </summary>
        protected void DeselectAllControls() {
            foreach (MovableContentControl child in Children.OfType<MovableContentControl>()) {
                child.IsSelected = false;
            }

            SourceElementForAlignment = null;
        }

        /// <summary>
        /// Disarms the Delete key until a child's border is clicked again.
        /// </summary>
        private void MouseIsClickedOutsideTheResizeThumb() {
            FocusedForDeleteContent = false;
        }

        /// <summary>
        /// A click on a child's border arms the Delete key for removing whole controls, as
        /// MovableObjectContainer_PreviewKeyDown requires.
        /// </summary>
        private void BorderMouseDown(object sender, RoutedEventArgs e) {
            FocusedForDeleteContent = true;
        }

        /// <summary>
        /// Existing selections are cleared first so only the new image ends up selected.
        /// </summary>
        private void AddImage_Click(object sender, RoutedEventArgs e) {
            DeselectAllControls();
            AddImage();
        }

        /// <summary>
        /// Tunnels through the canvas before any child sees the press. Without Ctrl, the pending
        /// point and the whole selection are cleared, and with Ctrl the multi-selection is kept.
        /// The delete flag is always reset, and a border click later in the same press sets it
        /// again.
        /// </summary>
        private void MovableObjectContainer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (!KeyboardUtilities.IsCtrlKeyPressed()) {
                SetMousePointToNull();
                DeselectAllControls();
            }
            MouseIsClickedOutsideTheResizeThumb();
        }

        /// <summary>
        /// Pressing a child first removes empty rich text boxes that are not under the mouse, then
        /// clears the pending click point. Without Ctrl, pressing an unselected child drops the
        /// other selections. The first child pressed becomes the alignment source, and the pressed
        /// child is brought to the front and selected.
        /// </summary>
        private void MovableContentControl_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            var markForDeletion = FindAllEmptyRichTextBoxsNotOverMouse();
            RemoveControls(markForDeletion);

            if (sender != null) {
                var movableContentControl = sender as MovableContentControl;
                SetMousePointToNull();

                if (!KeyboardUtilities.IsCtrlKeyPressed()) {
                    if (movableContentControl != null && !movableContentControl.IsSelected) {
                        DeselectAllControls();
                    }
                }

                if (SourceElementForAlignment == null) {
                    SourceElementForAlignment = sender as UIElement;
                }

                SetZIndexToMovableElement(movableContentControl);
            }
        }

        /// <summary>
        /// Same test as FindAllEmptyRichTextBoxes plus the condition that the mouse is not over the
        /// box, so the box being clicked is never removed.
        /// </summary>
        private Collection<MovableContentControl> FindAllEmptyRichTextBoxsNotOverMouse() {
            var emptyRichTextBoxes = new Collection<MovableContentControl>();
            foreach (MovableContentControl child in Children.OfType<MovableContentControl>()) {
                if (child.GetType() == typeof(MovableRichTextBox) && child.Content.GetType() == typeof(RichTextBox)) {
                    var richTextBox = (MovableRichTextBox)child;
                    if (richTextBox.mRichTextBox != null && IsRichTextBoxEmpty(richTextBox.mRichTextBox) && (!child.IsMouseOver) && string.IsNullOrEmpty(richTextBox.GetViewModelText())) {
                        emptyRichTextBoxes.Add(child);
                    }
                }
            }

            return emptyRichTextBoxes;
        }

        /// <summary>
        /// Sets the element's Z-index to one above the highest among the movable children and
        /// selects it: with Z-indices 0 and 3 the element gets 4.
        /// </summary>
        public void SetZIndexToMovableElement(MovableContentControl movableUIElement) {
            var value = int.MinValue;
            foreach (MovableContentControl child in Children.OfType<MovableContentControl>()) {
                value = Math.Max(value, Panel.GetZIndex(child));
            }

            Panel.SetZIndex(movableUIElement, value + 1);
            movableUIElement.IsSelected = true;
        }

        /// <summary>
        /// Does nothing without a view model or while Ctrl is held. Delete removes controls only
        /// when a border was clicked, the view model enables the Delete key and controls are
        /// selected. Every other non-Ctrl key still deselects children without focus and disarms
        /// Delete, so only the first key press after a border click can delete.
        /// </summary>
        private void MovableObjectContainer_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (mMovableObjectContainerViewModel == null) {
                return;
            }

            if (!KeyboardUtilities.IsCtrlKeyPressed()) {
                base.OnPreviewKeyDown(e);

                if (e.Key == Key.Delete && FocusedForDeleteContent && mMovableObjectContainerViewModel.IsDeleteKeyEnabledForDeleteAction && mMovableObjectContainerViewModel.IsControlsSelectedWithRichTextBox()) {
                    DeleteSelectedControls();
                    e.Handled = true;
                }

                DeselectControlsNotWithinKeyboardFocus();
                MouseIsClickedOutsideTheResizeThumb();
            }
        }

        /// <summary>
        /// Typing in a child selects it, clears the pending click point unless Alt is held, makes
        /// it the alignment source if none is set, and without Ctrl deselects children that lack
        /// keyboard focus.
        /// </summary>
        private void MovableContentControl_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (sender != null) {
                (sender as MovableContentControl).IsSelected = true;
                if (!Keyboard.IsKeyDown(Key.RightAlt) && !Keyboard.IsKeyDown(Key.LeftAlt)) {
                    SetMousePointToNull();
                }

                if (SourceElementForAlignment == null) {
                    SourceElementForAlignment = sender as UIElement;
                }

                if (!KeyboardUtilities.IsCtrlKeyPressed()) {
                    DeselectControlsNotWithinKeyboardFocus();
                }
            }
        }

        /// <summary>
        /// A release whose source is a FlowDocument or Paragraph moves keyboard focus to the
        /// content of the last child in Children.
        /// </summary>
        private void MovableObjectContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if (e.Source.GetType() == typeof(FlowDocument) || e.Source.GetType() == typeof(Paragraph)) {
                if (Children.Count > 0 && Children[Children.Count - 1] != null) {
                    Keyboard.Focus(((MovableContentControl)Children[Children.Count - 1]).Content as Control);
                }
            }
        }

        /// <summary>
        /// Clears the pending click point, which disables the add-image command until the canvas is
        /// clicked again.
        /// </summary>
        public void SetMousePointToNull() {
            MouseClickPoint = null;
        }

        /// <summary>
        /// Detaches from the view model, disposes and removes all children, and removes the
        /// canvas's own input handlers; the container must not be used after this call.
        /// </summary>
        public virtual void Dispose() {
            if (mMovableObjectContainerViewModel != null) {
                mMovableObjectContainerViewModel.MovableControlRemovedEvent -= MovableObjectContainerViewModel_MovableControlRemovedEvent;
            }
            DisposeMovableContentControls();
            Children.Clear();
            DataContextChanged -= MovableObjectContainer_DataContextChanged;
            MouseLeftButtonUp -= MovableObjectContainer_MouseLeftButtonUp;
            PreviewMouseLeftButtonDown -= MovableObjectContainer_PreviewMouseLeftButtonDown;
            PreviewKeyDown -= MovableObjectContainer_PreviewKeyDown;
        }
        #endregion AligningActions
    }
}
