namespace GALRARIX.MovableControls.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;   

    using GALRARIX.MovableControls.Properties;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    /// <summary>
    ///   The Base MovableControl View Model
    /// </summary>
    public class MovableControlViewModel : NotifyPropertyChanged
    {
        /// <summary>
        ///  Anything under 0.00001 is considered insignificant
        /// </summary>
        private const double PositionTolerance = 0.00001;

        /// <summary>
        ///   Gets or sets the movable control type.
        /// </summary>
        /// <value>
        ///   The control type.
        /// </value>
        public string ContentType
        {
            get
            {
                // The full type name identifies the view model kind when controls are saved or
                // restored; renaming or moving the class changes it.
                return this.GetType().ToString();
            }
        }

        /// <summary>
        ///   Gets or sets the left position of the movable control.
        /// </summary>
        /// <value>
        ///   The topleft.
        /// </value>
        public double Left
        {
            get
            {
                return this._left;
            }

            set
            {
                // Changes below the tolerance are ignored to avoid a property-changed loop from
                // floating-point jitter while dragging.
                if (Math.Abs(this._left - value) < PositionTolerance)
                {
                    return;
                }

                _left = value;
                // Raises "Left", so bindings to Left itself are refreshed by
                // this setter.
                this.OnPropertyChanged("Left");
            }
        }

        /// <summary>
        ///   Gets or sets Top position of the movable control.
        /// </summary>
        /// <value>
        ///   The topleft.
        /// </value>
        public double Top
        {
            get
            {
                return _top;
            }

            set
            {
                if (Math.Abs(this._top - value) < PositionTolerance)
                {
                    return;
                }

                _top = value;
                this.OnPropertyChanged("Top");
            }
        }

        /// <summary>
        ///   Gets or sets the Width of movable control.
        /// </summary>
        /// <value> The width. </value>
        public double Width
        {
            get
            {
                return this._width;
            }

            set
            {
                if (Math.Abs(this._width - value) < PositionTolerance)
                {
                    return;
                }

                _width = value;
                this.OnPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Height has no tolerance check and raises no change notification, unlike Width.
        /// </summary>
        public double Height { get; set; }         

        /// <summary>
        ///   Gets or sets the content of the movable control.
        /// </summary>
        /// <value>
        ///   The content.
        /// </value>
        public virtual string Content { get; set; }  

        /// <summary>
        ///   Gets or sets a value indicating whether [IsSelected] is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is selected]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                _isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [IsEnabled] is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is selected]; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                this._isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        private bool _isResizeEnabled = true;

        private bool _isEnabled = true;

        /// <summary>
        ///   Gets or sets a value indicating whether [is showing resize decorator always].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is showing resize decorator always]; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowResizeDecoratorAlways
        {
            get
            {
                return this._isShowResizeDecoratorAlways;
            }
            set
            {
                this._isShowResizeDecoratorAlways = value;
                this.OnPropertyChanged("IsShowResizeDecoratorAlways");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is resize enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is resize enabled; otherwise, <c>false</c>.</value>
        public bool IsResizeEnabled
        {
            get
            {
                return this._isResizeEnabled;
            }

            set
            {
                this._isResizeEnabled = value;
                OnPropertyChanged("IsResizeEnabled");
            }
        }

        /// <summary>
        /// Gets the movable control context menu items.
        /// </summary>
        /// <value>
        ///   The context menu items.
        /// </value>
        public IEnumerable<ContextMenuItemViewModel> ContextMenuItems { get; protected set; }

        /// <summary>
        /// Gets the context menu visibility.
        /// </summary>
        /// <value>
        /// The context menu visibility.
        /// </value>
        public Visibility ContextMenuVisibility
        {
            get
            {
                // ContextMenuItems must not be null here; derived classes replacing it via the
                // protected setter need to supply at least an empty sequence.
                if (this.ContextMenuItems.Any())
                {
                    return System.Windows.Visibility.Visible;
                }

                return System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        ///   Called when [delete].
        /// </summary>
        public virtual void OnDelete()
        {
            //when a control commits delete routine it fires this callback
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is width applied.
        /// </summary>
        /// <value><c>true</c> if this instance is width applied; otherwise, <c>false</c>.</value>
        public bool IsCustomWidthApplied
        {
            get
            {
               return this._isCustomWidthApplied;
            }

            set
            {
                this._isCustomWidthApplied = value;
            }
        }

        /// <summary>
        /// Converts contentControl to Content Control Info
        /// </summary>        
        public void SetContentInfo(ContentControlInfo controlInfo)
        {
            // Setters run in order and each raises its own notification; Height and
            // IsCustomWidthApplied raise none.
            this.Top = controlInfo.Top;
            this.Left = controlInfo.Left;
            this.Width = controlInfo.Width;
            this.Height = controlInfo.Height;
            this.Content = controlInfo.Content;
            this.IsCustomWidthApplied = controlInfo.IsCustomWidthApplied;
        }

        /// <summary>
        /// Calculates the width as per font size.
        /// </summary>
        /// <param name="typeface">The typeface.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="left">The left.</param>
        /// <param name="defaultWidth">Width of the default.</param>
        /// <param name="text">The text.</param>
        /// <param name="actualWidth">The actual width.</param>
        /// <returns></returns>
        public static double CalculateWidthAsPerFontSize(Typeface typeface, double fontSize, double left, double defaultWidth, string text, double actualWidth)
        {
            var singleLineWidthForText = MeasureTextWidthInPoints(typeface, fontSize, text); //Calculating the width that a single line of text will occupy in the wakko.

            //adding 15 as a padding. Note: TextBlock's FixPad disables the left and right padding and a 
            //padding of 7.5 need be added in order to match the text layout and editable control layout
            singleLineWidthForText += 15;

            // The width only grows past defaultWidth when the padded text needs it; shorter text
            // keeps the default.
            if (singleLineWidthForText + left > 0 && singleLineWidthForText >= defaultWidth)
            {
                // For example, actualWidth 500 and left 400 gives a 85-point cap even if the text
                // needs more; a cap can go negative if left exceeds actualWidth.
                var maximumAvailableWidth = (actualWidth - left - 15); //15 is the padding from right, left.
                return Math.Min(singleLineWidthForText + 15, maximumAvailableWidth);
            }

            return defaultWidth;
        }

        public static double CalculateWidth(double left, double defaultWidth, double currentTextWidth, double actualWidth)
        {
            var singleLineWidthForText = currentTextWidth; //Calculating the width that a single line of text will occupy in the wakko.

            //adding 10 as a padding.
            singleLineWidthForText += 10;

            if (singleLineWidthForText + left > 0 && singleLineWidthForText >= defaultWidth)
            {

                // A non-positive actualWidth, as before layout, falls back to defaultWidth for the
                // cap.
                actualWidth = actualWidth > 0 ? actualWidth : defaultWidth;

                var maximumAvailableWidth = (actualWidth - left - 10); //10 is the padding from right, left.

                // For example, text 120 wide becomes 130 here and 140 returned, capped at
                // actualWidth - left - 10.
                return Math.Min(singleLineWidthForText + 10, maximumAvailableWidth);
            }

            return defaultWidth;
        }

        /// <summary>
        /// Calculates the width occupied by a given text with the given font, font size and font style
        /// </summary>
        /// <param name="typeface">The typeface.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static double MeasureTextWidthInPoints(Typeface typeface, double fontSize, string text)
        {
            var t = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black);
            // Trailing spaces are counted so a line ending in spaces still widens the box as it is
            // typed.
            return t.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// The _width
        /// </summary>
        private double _width;

        /// <summary>
        ///   The _is selected
        /// </summary>
        private bool _isSelected;


        /// <summary>
        ///   Default context menu items  
        /// </summary>
        private static List<ContextMenuItemViewModel> _defaultContextMenuItems;

        /// <summary>
        ///   Instantiates MovableControlViewModel.
        /// </summary>
        public MovableControlViewModel()
        {
            // All instances share the same cached list and item objects, so changing an item
            // alters every control's menu.
            this.ContextMenuItems = GetDefaultMenuItems();
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "GALRARIX.MovableControls.ViewModel.ContextMenuItemViewModel.set_DisplayText(System.String)", Justification = "Rule cannot handle implicit property getter calls")]
        protected static IEnumerable<ContextMenuItemViewModel> GetDefaultMenuItems()
        {
            // The list is built once on first use and reused; initialization is not thread-safe
            // and resource strings are fixed at the culture current then.
            return _defaultContextMenuItems
                ?? (_defaultContextMenuItems = new List<ContextMenuItemViewModel>
                                                   {
                                                       new ContextMenuItemViewModel
                                                           {
                                                               DisplayText = Resources.Delete,
                                                               Command = NoteSectionCommands.DeleteMovableControl
                                                           },
                                                       new ContextMenuItemViewModel
                                                           {
                                                               DisplayText = Resources.LeftAlign,
                                                               Command = NoteSectionCommands.LeftAlign
                                                           },
                                                       new ContextMenuItemViewModel
                                                           {
                                                               DisplayText = Resources.TopAlign,
                                                               Command = NoteSectionCommands.TopAlign
                                                           },
                                                       new ContextMenuItemViewModel
                                                           {
                                                               DisplayText = Resources.RightAlign,
                                                               Command = NoteSectionCommands.RightAlign
                                                           },
                                                       new ContextMenuItemViewModel
                                                           {
                                                               DisplayText = Resources.BottomAlign,
                                                               Command = NoteSectionCommands.BottomAlign
                                                           },
                                                   });
        }
        /// <summary>
        /// Is the Control disposed
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this._isDisposed;
            }
        }

        private bool _isShowResizeDecoratorAlways;
        
        /// <summary>
        /// Is overflow applied
        /// </summary>
        private bool _isCustomWidthApplied;
        /// <summary>
        /// Flag to indicate the Disposed state
        /// </summary>
        private bool _isDisposed;
        private double _top;
        private double _left;
        /// <summary>
        /// Disposes the Views
        /// </summary>
        public virtual void Dispose()
        {
            // Repeat calls are ignored; the flag is the only state this base class releases.
            if (this._isDisposed)
            {
                return;
            }

            this._isDisposed = true;
        }
    }
}
