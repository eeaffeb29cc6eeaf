namespace SoftMaxProApp
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using GALRARIX.MovableControls;
    using SoftMaxPro.ViewController.ViewModel;

    /// <summary>
    /// Interaction logic for MovableFormula.xaml
    /// </summary>
    public partial class MovableFormula : MovableContentControl, IFormatableText, IDisposable
    {
        #region [  Class Fields  ]
        /// <summary>
        /// view Model for the movable formula
        /// </summary>
        private MovableFormulaViewModel mMovableFormulaViewModel;

        /// <summary>
        /// field to track whether the object has been disposed or not
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// holds value indicating whether formula is enabled or not
        /// </summary>
        private bool? mIsEnabled = false;

        #endregion [  Class Fields  ]

        #region [  constructor  ]

        /// <summary>
        /// Initializes a new instance of the MovableFormula class
        /// </summary>
        /// <param name="movableFormulaViewModel">view Model for the movable formula</param>
        public MovableFormula(MovableFormulaViewModel movableFormulaViewModel)
            : base(movableFormulaViewModel, 110)
        {
            this.mMovableFormulaViewModel = movableFormulaViewModel;

            this.InitializeComponent();

            // set the data context for the control to view Model
            this.DataContext = this.mMovableFormulaViewModel;
            // Two-way bindings write size and canvas position back to the view model, so dragging
            // or resizing the box updates its stored layout.
            this.SetBinding(MovableFormula.WidthProperty, new Binding("Width") { Mode = BindingMode.TwoWay });
            this.SetBinding(Canvas.TopProperty, new Binding("Top") { Mode = BindingMode.TwoWay });
            this.SetBinding(Canvas.LeftProperty, new Binding("Left") { Mode = BindingMode.TwoWay });
        }

        #endregion [  constructor  ]

        #region [  properties  ]

        /// <summary>
        /// Gets or sets the content for the movable formula
        /// </summary>
        public override byte[] MovableObjectsContent
        {
            get
            {
                string base64String = this.ViewModel.Content;

                // An empty or null content string gives an empty array instead of a decode error;
                // a non-empty string that is not valid Base64 throws FormatException.
                return string.IsNullOrEmpty(base64String) ? new byte[0] : Convert.FromBase64String(base64String);
            }

            // The setter ignores its value; content is always read from the view model.
            set
            {
            }
        }
        #endregion [  properties  ]

        #region [  implementation of IFormattable  ]

        /// <summary>
        /// Gets or sets a value indicating whether text is bold or not.
        /// </summary>
        public bool? Bold
        {
            get
            {
                return this.mMovableFormulaViewModel.TextBlockFontWeight == FontWeights.Bold ? true : false;
            }

            set
            {
                // A null value throws InvalidOperationException on Value; the Underline setter, by
                // contrast, ignores null.
                this.mMovableFormulaViewModel.TextBlockFontWeight = value.Value == true ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is italic or not.
        /// </summary>
        public bool? Italic
        {
            get
            {
                return this.mMovableFormulaViewModel.TextBlockFontStyle == FontStyles.Italic ? true : false;
            }

            set
            {
                // A null value throws InvalidOperationException on Value, as in Bold.
                this.mMovableFormulaViewModel.TextBlockFontStyle = value.Value == true ? FontStyles.Italic : FontStyles.Normal;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is underline or not.
        /// </summary>
        public bool? Underline
        {
            get
            {
                // Underline is reported only when the decoration equals the Underline collection;
                // any other decoration reads as false.
                return this.mMovableFormulaViewModel.TextBlockDecoration != null && this.mMovableFormulaViewModel.TextBlockDecoration.Equals(TextDecorations.Underline) ? true : false;
            }

            set
            {
                if (value != null)
                {
                    // False clears all decorations by setting null, not just the underline.
                    this.mMovableFormulaViewModel.TextBlockDecoration = value.Value == true ? TextDecorations.Underline : null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for font family.
        /// </summary>
        public string FontFamily
        {
            get
            {
                return this.mMovableFormulaViewModel.TextBlockFontFamily.ToString();
            }

            set
            {
                // The string is used as a WPF font family source, which may name several fonts
                // separated by commas.
                FontFamily fontFamily = new FontFamily(value);
                this.mMovableFormulaViewModel.TextBlockFontFamily = fontFamily;
            }
        }

        /// <summary>
        /// Gets or sets the value for the font size.
        /// </summary>
        public double? FontSize
        {
            get
            {
                return this.mMovableFormulaViewModel.TextBlockFontSize;
            }

            set
            {
                // A null size throws InvalidOperationException on Value.
                this.mMovableFormulaViewModel.TextBlockFontSize = value.Value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is left-aligned or not.
        /// </summary>
        public bool? AlignLeft
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is right aligned or not.
        /// </summary>
        public bool? AlignRight
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is center aligned or not.
        /// </summary>
        public bool? AlignCenter
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is  justified or not.
        /// </summary>
        public bool? AlignJustify
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Formatting is enabled for the Control or not.
        /// </summary>
        public bool? IsFormattingEnabled
        {
            get
            {
                // This flag only stores what callers set; double-click editing checks the view
                // model's IsEnabled instead.
                return this.mIsEnabled;
            }
            set
            {
                this.mIsEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is subscript or not.
        /// </summary>
        public bool? Subscript
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is superscript or not.
        /// </summary>
        public bool? Superscript
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bullets are applied to the text.
        /// </summary>
        public bool? Bullets
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether numbering is applied to the text.
        /// </summary>
        public bool? Numbering
        {
            get
            {
                //// this control does not support this feature
                return false;
            }

            set
            {
                //// this control does not support this feature
            }
        }

        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        public SolidColorBrush Color
        {
            get
            {
                return this.mMovableFormulaViewModel.TextBlockFontColor;
            }

            set
            {
                this.mMovableFormulaViewModel.TextBlockFontColor = value;
            }
        }

        /// <summary>
        /// Focuses the content of the formula
        /// </summary>
        public void FocusText()
        {
            // If the content is not a Control the cast yields null and no element gets keyboard
            // focus.
            Keyboard.Focus(this.Content as Control);
        }

        /// <summary>
        /// increase the indent for selected text
        /// </summary>
        public void IncreaseIndent()
        {
            // not supported.
        }

        /// <summary>
        /// decrease the indent for the selected text
        /// </summary>
        public void DecreaseIndent()
        {
            // not supported.
        }

        /// <summary>
        /// Invokes the undo operation
        /// </summary>
        public bool? Undo()
        {
            //// this control does not support this feature
            return false;
        }

        /// <summary>
        /// Invokes the redo operation
        /// </summary>
        public bool? Redo()
        {
            //// this control does not support this feature
            return false;
        }
        #endregion[implementation of IFormattable ]

        #region [ Event ]

        public event EventHandler<EditFormulaEventArgs> EditFormula;

        #endregion [ Event ]

        #region [ Event handlers ]

        /// <summary>
        /// Raises the same event as a double-click but without the enabled or mouse button checks.
        /// </summary>
        private void editFormula_Click(object sender, RoutedEventArgs e)
        {
            if (this.EditFormula != null)
            {
                this.EditFormula(sender, new EditFormulaEventArgs() { FormulaViewModel = this.mMovableFormulaViewModel });
            }
        }

        private void formula_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement).Focus();

            // Every click focuses the grid; only a second or later click in a sequence can open
            // the editor.
            if (e.ClickCount > 1)
            {
                // A disabled formula, a non-left button or no subscriber means the double-click
                // just focuses the box.
                if (this.mMovableFormulaViewModel.IsEnabled && e.ChangedButton == MouseButton.Left && this.EditFormula != null)
                {
                    this.EditFormula(sender, new EditFormulaEventArgs() { FormulaViewModel = this.mMovableFormulaViewModel }); 
                }
            }
        }

        private void FormulaGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every mouse move over the formula, so the view model refreshes the formula
            // often while the pointer is over it.
            this.mMovableFormulaViewModel.UpdateFormula();
        }

        #endregion [ Event handlers ]

        #region [ IDisposable ]

        /// <summary>
        /// Disposes objects in MovableFormula
        /// </summary>
        public override void Dispose()
        {
            // call the base class's dispose.
            base.Dispose();

            // Dispose of the object
            this.Dispose(true);

            // Suppress finalization (destructor)
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing">boolean flag</param>
        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing after the first.
            if (!this.disposed)
            {
                if (disposing)
                {
                    MovableFormula.UnsubscribeEvents();
                } 
            }

            this.disposed = true;
        }

        /// <summary>
        /// Unsubscribes events
        /// </summary>
        private static void UnsubscribeEvents()
        {
        }

        #endregion [ IDisposable ]       
    }   

    /// <summary>
    /// Edit Formula Event Args
    /// </summary>
    public class EditFormulaEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the FormulaViewModel.
        /// </summary>
        public MovableFormulaViewModel FormulaViewModel { get; set; }
    }  
}
