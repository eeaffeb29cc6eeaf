namespace GALRARIX.MovableControls
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    using global::GALRARIX.MovableControls.ViewModel;

    /// <summary>
    /// Interaction logic for MovableRichTextBox.xaml
    /// </summary>
    public partial class MovableRichTextBox : MovableContentControl, IFormatableText
    {
        #region Property

        /// <summary>
        /// Gets or sets the movable objects content in byte array.
        /// </summary>
        /// <value>The byte array.</value>
        public override byte[] MovableObjectsContent
        {
            get
            {
                // The whole document is saved as a XAML package, so formatting and embedded images
                // travel with the text, not just the plain characters.
                return RichTextBoxByteConverter.ToByteArray(this.mRichTextBox);
            }
            set
            {
                // A zero-length array leaves the current document as it is rather than clearing
                // it.
                RichTextBoxByteConverter.SetByteArrayToRichTextBox(this.mRichTextBox, value);
            }
        }      

        #endregion

        #region Events        

        /// <summary>
        /// The movable control text change event.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> MovableControlTextChangeEvent = delegate { };
        #endregion

        /// <summary>
        ///   The movable rich text control view model
        /// </summary>
        private MovableRichTextControlViewModel mMovableRichTextControlViewModel;


        /// <summary>
        /// Instantiates a Movable Rich Text Box
        /// </summary>
        /// <param name="movableRichTextControlViewModel"></param>
        public MovableRichTextBox(MovableRichTextControlViewModel movableRichTextControlViewModel) : base(movableRichTextControlViewModel, 110)
        {
            // The view model is stored before InitializeComponent because the constructor reads it
            // again below and the key and mouse handlers consult it on every event.
            this.mMovableRichTextControlViewModel = movableRichTextControlViewModel;
            this.InitializeComponent();
            (this.mRichTextBox.Document.Blocks.FirstBlock as Paragraph).LineHeight = 1;
            if (this.mMovableRichTextControlViewModel.Content != null)
            {
                // The view model keeps the content as Base64 text; a string that is not valid
                // Base64 throws FormatException here and the box is never built.
                this.MovableObjectsContent = Convert.FromBase64String(this.mMovableRichTextControlViewModel.Content);
            }

            // Read-only and caret visibility are set together: when editing is not possible the
            // box still shows a caret, so text can be selected and copied but not changed.
            this.mRichTextBox.IsReadOnlyCaretVisible = !this.mMovableRichTextControlViewModel.IsNoteEditTextPossible;
            this.mRichTextBox.IsReadOnly = !this.mMovableRichTextControlViewModel.IsNoteEditTextPossible;

            // Subscribed in code rather than in XAML; the handler can refuse a focus change, so
            // formatting toolbars and menus act on the current selection instead of an empty one.
            this.mRichTextBox.PreviewLostKeyboardFocus += this.mRichTextBox_PreviewLostKeyboardFocus;
        }

        /// <summary>
        /// Handles the PreviewLostKeyboardFocus event of the mRichTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
        private void mRichTextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // NewFocus can be null or a non-Control element such as a hyperlink; both are let
            // through without a check.
            if (e.NewFocus != null && e.NewFocus is Control)
            {
                // Handling the event cancels the focus move, so the selection stays live while a
                // toolbar button or menu item applies its format.
                if (IsControlUsedForFormattingText(e.NewFocus as Control))
                {
                    //setting the focus to rich text box.
                    Keyboard.Focus(this.mRichTextBox);
                    // Setting Handled is what actually keeps focus here; Keyboard.Focus alone
                    // would be overridden by the pending focus change.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Determines whether [is control used for formatting text] [the specified source control].
        /// </summary>
        /// <param name="sourceControl">The source control.</param>
        /// <returns></returns>
        private bool IsControlUsedForFormattingText(Control sourceControl)
        {
            if (sourceControl == null)
            {
                return false;
            }

            // Only the nearest UserControl ancestor is examined, so a "Formatting" tag on an outer
            // container further up is not seen.
            var formattingControl = FindVisualParent<UserControl>(sourceControl);
            // The flag is a field; it is cleared first so that with no UserControl ancestor the
            // value left by the previous call is not reused.
            this.mIsFormatting = false;
            if (formattingControl != null)
            {
                this.mIsFormatting = formattingControl.Tag != null && formattingControl.Tag.ToString() == "Formatting";
            }

            // Only direct subclasses of ContextMenu or MenuItem match, because BaseType is
            // compared exactly; MenuItem itself or a deeper subclass does not.
            return this.mIsFormatting || (sourceControl.GetType().BaseType == typeof(ContextMenu) || sourceControl.GetType().BaseType == typeof(MenuItem));
        }

        /// <summary>
        /// Searches for a parent control in the ancestor tree from a given control.
        /// </summary>
        /// <typeparam name="T">Expected parent control type</typeparam>
        /// <param name="child">Child control</param>
        /// <returns>First parent control by expected type or null</returns>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = System.Windows.Media.VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
            {
                // Null is returned both when the chain ends and when child has no visual parent at
                // all, such as an element not yet in a visual tree.
                return null;
            }

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            //use recursion to proceed with next level
            return FindVisualParent<T>(parentObject);
        }

        #region Methods

        /// <summary>
        /// Sets whether the text in text box is subscript or superscript.
        /// </summary>
        /// <param name="isSubscriptSuperscript">if set to <c>true</c> [is subscript superscript].</param>
        private void SetSubscriptSuperscriptFont(bool isSubscriptSuperscript)
        {
            if (isSubscriptSuperscript)
            {
                // Size is reduced only when the text is neither sub- nor superscript already, so
                // switching between the two does not shrink it twice.
                if (!this.IsTextSuperscript().Value && !this.IsTextSubscript().Value)
                {
                    // The floor stops repeated toggles from shrinking text below 8; for example 9
                    // becomes 7, but 8 stays 8.
                    if (this.FontSize > 8)
                    {
                        // this.FontSize is the selection's size through this class's own property,
                        // so the change applies to the selected text, not to the control.
                        this.FontSize -= 2;
                    }
                }

                // Turning the script on returns here without growing, so only the off path below
                // adds the 2 points back.
                return;
            }

            // Turning the script off adds 2 only when the text is currently sub- or superscript,
            // so size returns from 12 to 14 only if it was shrunk from 14 earlier.
            if (this.IsTextSuperscript().Value || this.IsTextSubscript().Value)
            {
                this.FontSize += 2;
            }
        }

        /// <summary>
        /// Determines whether selected text is Numbered.
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is numbers]; otherwise, <c>false</c>.
        /// </returns>
        private bool? IsNumbers()
        {
            // Only the paragraph at the start of the selection is examined, so a selection
            // spanning several lists reports the first one's kind.
            Paragraph selectedText = mRichTextBox.Selection.Start.Paragraph;
            if (selectedText != null)
            {
                if (selectedText.Parent is ListItem)
                {
                    // Roman, Latin and decimal markers all count as numbering; the bullet styles
                    // are checked by IsBullets.
                    switch (((ListItem)selectedText.Parent).List.MarkerStyle)
                    {
                        case TextMarkerStyle.LowerRoman:
                        case TextMarkerStyle.UpperRoman:
                        case TextMarkerStyle.LowerLatin:
                        case TextMarkerStyle.UpperLatin:
                        case TextMarkerStyle.Decimal:
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether selected text is Bulleted.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is bullets; otherwise, <c>false</c>.
        /// </returns>
        private bool? IsBullets()
        {
            Paragraph selectedText = mRichTextBox.Selection.Start.Paragraph;
            if (selectedText != null)
            {
                if (selectedText.Parent is ListItem)
                {
                    switch (((ListItem)selectedText.Parent).List.MarkerStyle)
                    {
                        case TextMarkerStyle.Disc:
                        case TextMarkerStyle.Circle:
                        case TextMarkerStyle.Square:
                        case TextMarkerStyle.Box:
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether text selection is bold.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if text is bold; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTextBold()
        {
            // A mixed selection returns UnsetValue, which must be excluded before the cast; mixed
            // text therefore reads as not bold.
            if (this.mRichTextBox.Selection.GetPropertyValue(Run.FontWeightProperty) != DependencyProperty.UnsetValue
                && (FontWeight)this.mRichTextBox.Selection.GetPropertyValue(Run.FontWeightProperty) == FontWeights.Bold)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether text selection is italic.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if text is italic; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTextItalic()
        {
            if (this.mRichTextBox.Selection.GetPropertyValue(Run.FontStyleProperty) != DependencyProperty.UnsetValue
                && (FontStyle)this.mRichTextBox.Selection.GetPropertyValue(Run.FontStyleProperty) == FontStyles.Italic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether selecte text is underlined.
        /// </summary>
        /// <returns><c>true</c> if text is underlined; otherwise, <c>false</c>.</returns>
        private bool? IsTextUnderline()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(Inline.TextDecorationsProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            // Any non-empty decoration collection counts, so strikethrough or overline is also
            // reported as underline.
            if (value != null && (value == TextDecorations.Underline || ((TextDecorationCollection)value).Count > 0))
            {
                return true;
            }

            return false;
        }

        private bool? IsTextSuperscript()
        {
            // A selection mixing baseline and superscript returns UnsetValue and is reported as
            // not superscript.
            var value = this.mRichTextBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            if ((BaselineAlignment)value == BaselineAlignment.Superscript)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether text is subscript.
        /// </summary>
        /// <returns></returns>
        private bool? IsTextSubscript()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            if ((BaselineAlignment)value == BaselineAlignment.Subscript)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the font family of text.
        /// </summary>
        /// <returns>string font family.</returns>
        private string GetFontFamilyOfText()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(FlowDocument.FontFamilyProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return null;
            }

            // The family is returned as its source name, which the FontFamily setter can parse
            // back.
            return value.ToString();
        }

        /// <summary>
        /// Gets the size of the font.
        /// </summary>
        /// <returns>double font size value.</returns>
        private double GetFontSizeOfText()
        {
            // 14 is reported when the selection mixes several sizes.
            double fontSize = 14;
            var value = this.mRichTextBox.Selection.GetPropertyValue(Run.FontSizeProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return fontSize;
            }

            return Convert.ToDouble(value);
        }

        /// <summary>
        /// Gets the SolidColorBrush color of text.
        /// </summary>
        /// <returns>SolidColorBrush color.</returns>
        private SolidColorBrush GetColorOfText()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(TextElement.ForegroundProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                // A mixed-colour selection is shown as black rather than no colour.
                return new SolidColorBrush(Colors.Black);
            }

            // Assumes every run uses a SolidColorBrush; a gradient brush here would make the cast
            // throw.
            return (SolidColorBrush)value;
        }

        /// <summary>
        /// Determines whether text is LeftAligned.
        /// </summary>
        /// <returns><c>true</c> if this text is LeftAligned; otherwise, <c>false</c>.</returns>
        private bool? IsTextLeftAlign()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(Block.TextAlignmentProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                // Mixed alignment across the selected paragraphs reads as none of the four
                // options.
                return false;
            }

            if ((TextAlignment)value == TextAlignment.Left)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether text is RightAligned.
        /// </summary>
        /// <returns><c>true</c> if this text is RightAligned; otherwise, <c>false</c>.</returns>
        private bool? IsTextRightAlign()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(Block.TextAlignmentProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            if ((TextAlignment)value == TextAlignment.Right)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether text is CenterAligned.
        /// </summary>
        /// <returns><c>true</c> if this text is CenterAligned; otherwise, <c>false</c>.</returns>
        private bool? IsTextCenterAlign()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(Block.TextAlignmentProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            if ((TextAlignment)value == TextAlignment.Center)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether text is JustifyAligned.
        /// </summary>
        /// <returns><c>true</c> if this text is JustifyAligned; otherwise, <c>false</c>.</returns>
        private bool? IsTextJustifyAlign()
        {
            var value = this.mRichTextBox.Selection.GetPropertyValue(Block.TextAlignmentProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            if ((TextAlignment)value == TextAlignment.Justify)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region IFormatableText Members

        /// <summary>
        /// Increases the indent.
        /// </summary>
        void IFormatableText.IncreaseIndent()
        {
            // The command targets this control and reaches the inner RichTextBox by routing, where
            // the box keeps focus during formatting.
            EditingCommands.IncreaseIndentation.Execute(null, this);
        }

        /// <summary>
        /// Decreases the indent.
        /// </summary>
        void IFormatableText.DecreaseIndent()
        {
            EditingCommands.DecreaseIndentation.Execute(null, this);
        }

        bool? IFormatableText.Undo()
        {
            return this.mRichTextBox.Undo();
        }

        bool? IFormatableText.Redo()
        {
            return this.mRichTextBox.Redo();
        }

        #endregion

        /// <summary>
        /// Focus for text.
        /// </summary>
        public void FocusText()
        {
            Action action = new Action(() =>
            {
                if (this.mRichTextBox != null)
                {
                    this.mRichTextBox.Focus();
                }
            });
            // ContextIdle runs after layout and input settle, so focus set during a pending layout
            // or click is not immediately lost again.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, action);
        }

      
        public string GetText()
        {
            TextRange textRange = new TextRange(this.mRichTextBox.Document.ContentStart, this.mRichTextBox.Document.ContentEnd);
            return textRange.Text;
        }


        /// <summary>
        /// Handles TextChanged event of RichTextBox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void RichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (MovableControlTextChangeEvent != null)
            {
                MovableControlTextChangeEvent(sender, e);
            }
        }
             

        private void mRichTextBox_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Swallowing the right-button release suppresses the editing context menu when the
            // note cannot be edited.
            e.Handled = !mMovableRichTextControlViewModel.IsNoteEditTextPossible;
        }

        private void mRichTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is swallowed when editing is off or the box is disabled, including
            // navigation and copy shortcuts.
            e.Handled = !mMovableRichTextControlViewModel.IsEnabled || !mMovableRichTextControlViewModel.IsNoteEditTextPossible;
        }

        private void MovableRichTextBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Passes null args, so subscribers must accept a null TextChangedEventArgs from the
            // focus-loss path.
            MovableControlTextChangeEvent(sender, null);
        }

        #region Formattable text control Properties

        /// <summary>
        /// Setter and getter functions for Boldness of the text selected
        /// </summary>
        public bool? Bold
        {
            get
            {
                return IsTextBold();
            }

            set
            {
                // value.Value throws if null is assigned; callers must pass true or false.
                mRichTextBox.Selection.ApplyPropertyValue(TextElement.FontWeightProperty,
                                                          value.Value
                                                              ? FontWeights.Bold
                                                              : FontWeights.Normal);
            }
        }

        /// <summary>
        /// Setter and getter functions for Italicizing of the text selected
        /// </summary>
        public bool? Italic
        {
            get
            {
                return IsTextItalic();
            }

            set
            {
                mRichTextBox.Selection.ApplyPropertyValue(TextElement.FontStyleProperty,
                                                          value.Value
                                                              ? FontStyles.Italic
                                                              : FontStyles.Normal);
            }
        }

        /// <summary>
        /// Setter and getter function for Underlining of the text selected
        /// </summary>
        public bool? Underline
        {
            get
            {
                return IsTextUnderline();
            }

            set
            {
                // Null removes all decorations, not only an underline.
                mRichTextBox.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty,
                                                          value.Value ? TextDecorations.Underline : null);
            }
        }

        /// <summary>
        /// Setter and getter function for the FontFamily of the text selected
        /// </summary>
        public string FontFamily
        {
            get
            {
                return GetFontFamilyOfText();
            }

            set
            {
                // FontFamily's constructor throws on a null name; an object created with new is
                // never null, so the check after it always passes.
                var fontFamily = new FontFamily(value);
                if (fontFamily != null)
                {
                    mRichTextBox.Selection.ApplyPropertyValue(FlowDocument.FontFamilyProperty, fontFamily);
                }
            }
        }

        /// <summary>
        /// Setter and getter function for the FontSize of the text selected
        /// </summary>
        public double? FontSize
        {
            get
            {
                return GetFontSizeOfText();
            }

            set
            {
                // A null value is applied as-is rather than leaving the size unchanged.
                mRichTextBox.Selection.ApplyPropertyValue(Run.FontSizeProperty, value);
            }
        }

        /// <summary>
        /// Setter and getter function for the LeftAlignment of the text in TextBox
        /// </summary>
        public bool? AlignLeft
        {
            get
            {
                return IsTextLeftAlign();
            }

            set
            {
                // Assigning false does nothing; alignment is cleared only by choosing another
                // alignment.
                if (value.Value)
                {
                    EditingCommands.AlignLeft.Execute(null, this);
                }
            }
        }

        /// <summary>
        /// Setter and getter function for the RightAlignment of the text in TextBox
        /// </summary>
        public bool? AlignRight
        {
            get
            {
                return IsTextRightAlign();
            }

            set
            {
                if (value.Value)
                {
                    EditingCommands.AlignRight.Execute(null, this);
                }
            }
        }

        /// <summary>
        /// Setter and getter function for the CenterAlignment of the text in TextBox
        /// </summary>
        public bool? AlignCenter
        {
            get
            {
                return IsTextCenterAlign();
            }

            set
            {
                if (value.Value)
                {
                    EditingCommands.AlignCenter.Execute(null, this);
                }
            }
        }

        /// <summary>
        /// Setter and getter function for the Justified Alignment of the text in TextBox
        /// </summary>
        public bool? AlignJustify
        {
            get
            {
                return IsTextJustifyAlign();
            }

            set
            {
                if (value.Value)
                {
                    EditingCommands.AlignJustify.Execute(null, this);
                }
            }
        }

        /// <summary>
        /// Setter and getter function for the Subscripting of the text in TextBox
        /// </summary>
        public bool? Subscript
        {
            get 
            {
                return IsTextSubscript();
            }

            set
            {
                // The size is adjusted before the baseline changes because
                // SetSubscriptSuperscriptFont reads the current sub/superscript state to decide
                // whether to shrink.
                SetSubscriptSuperscriptFont(value.Value);
                mRichTextBox.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty,
                                                          value.Value ? BaselineAlignment.Subscript : BaselineAlignment.Baseline);
            }
        }

        /// <summary>
        /// Setter and getter function for the Superscripting of the text in TextBox
        /// </summary>
        public bool? Superscript
        {
            get
            {
                return IsTextSuperscript();
            }

            set
            {
                SetSubscriptSuperscriptFont(value.Value);
                mRichTextBox.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty,
                                                          value.Value
                                                              ? BaselineAlignment.Superscript
                                                              : BaselineAlignment.Baseline);
            }
        }

        /// <summary>
        /// Setter and getter function for the Bulleting of the text in TextBox
        /// </summary>
        public bool? Bullets
        {
            get
            {
                return IsBullets();
            }

            set
            {
                // The assigned value is ignored; each assignment toggles bullets, so setting true
                // twice turns them off again.
                EditingCommands.ToggleBullets.Execute(null, this);
            }
        }

        /// <summary>
        /// Setter and getter function for the Numbering of the text in TextBox
        /// </summary>
        public bool? Numbering
        {
            get
            {
                return IsNumbers();
            }

            set
            {
                // The assigned value is ignored; each assignment toggles numbering.
                EditingCommands.ToggleNumbering.Execute(null, this);
            }
        }

        private bool? mIsEnabled = true;
        private bool mIsFormatting;

        /// <summary>
        /// Setter and getter function for the Enabling of the text in TextBox
        /// </summary>
        public bool? IsFormattingEnabled
        {
            get
            {
                return mIsEnabled;
            }

            set
            {
                this.mIsEnabled = value;
                // Null counts as disabled, making the box read-only just as false does.
                this.mRichTextBox.IsReadOnly = !(this.mIsEnabled.HasValue && this.mIsEnabled == true);
                this.mRichTextBox.IsReadOnlyCaretVisible = !(this.mIsEnabled.HasValue && this.mIsEnabled == true);
            }
        }

        /// <summary>
        /// Setter and getter function for the Coloring of the text in TextBox
        /// </summary>
        public SolidColorBrush Color
        {
            get
            {
                return GetColorOfText();
            }

            set
            {
               mRichTextBox.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, value);
            }
        }
        #endregion

        public override void Dispose()
        {
            // The view model reference is dropped before base cleanup so it is not held after the
            // control is released.
            this.ViewModel = null;
            base.Dispose();
        }

        #region Methods

        /// <summary>
        /// Gets the ViewModel text.
        /// </summary>
        /// <returns></returns>
        public string GetViewModelText()
        {
            return this.mMovableRichTextControlViewModel.GetText();
        }

        #endregion
    }

    /// <summary>
    /// Converts the ByteArray content into RichTextBox document and vice versa.
    /// </summary>
    public class RichTextBoxByteConverter
    {
        /// <summary>
        /// Converts the specified rich text box's document (RichTextBox xaml content) to byte array.
        /// </summary>
        /// <param name="richTextBox">The RichTextBox.</param>
        /// <returns>RichtextBox content in byte array</returns>
        public static byte[] ToByteArray(RichTextBox richTextBox)
        {
            TextRange textRange = GetContentRange(richTextBox);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                textRange.Save(memoryStream, DataFormats.XamlPackage);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Sets the byte array to rich text box.
        /// </summary>
        /// <param name="richTextbox">The RichTextbox content</param>
        /// <param name="byteArray">The byte array.</param>
        public static void SetByteArrayToRichTextBox(RichTextBox richTextbox, byte[] byteArray)
        {
            TextRange textRange = GetContentRange(richTextbox);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The stream is not rewound after writing, so Load starts at the end position.
                memoryStream.Write(byteArray, 0, byteArray.Length);
                if (byteArray.Length != 0)
                {
                    textRange.Load(memoryStream, DataFormats.XamlPackage);
                }                
            }
        }

        /// <summary>
        /// Strings to rich text box.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static RichTextBox StringToRichTextBox(string content)
        {
            RichTextBox richTextBox = new RichTextBox();
            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            // Plain text only; any formatting or markup in content is not interpreted.
            textRange.Text = content;
            return richTextBox;
        }

        /// <summary>
        /// Gets the text range from richtextbox document.
        /// </summary>
        /// <param name="richTextBox">The RichTextBox.</param>
        /// <returns>TextRange from content start to content end.</returns>
        private static TextRange GetContentRange(RichTextBox richTextBox)
        {
            if (richTextBox != null)
            {
                return new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            }

            // A null box yields a null range, so ToByteArray and SetByteArrayToRichTextBox then
            // throw on their first use of it.
            return null;
        }
    }
}
