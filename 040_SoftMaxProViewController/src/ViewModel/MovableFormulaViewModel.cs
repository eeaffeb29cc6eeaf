/*
 * Presents one formula note as a movable, styled text block on a notes panel, backed by a
 * NoteSectionFormula that supplies name, description, comments, formula text and computed value.
 * Most display properties read through to that object, so they raise no change events of their
 * own; UpdateView and UpdateFormula raise them after the model changes. The Content setter decodes
 * a Base64, UTF-8 XML payload and caches the parsed element. The values are copied into the
 * formula object either at once, if one is attached, or later in SetFormulaObject, so the two
 * calls may come in either order. The Content getter serializes the same fields plus the font
 * settings back into a string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using DocumentModelWrapper;
using System.Xml.Linq;
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using SoftMaxPro.FormulaEditor.ViewModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Every formula property getter except FormulaObject and GetFormulaObject assumes
    /// SetFormulaObject has supplied a non-null formula object. Only Content and GetFormulaObject
    /// test for null; the others would throw a NullReferenceException on an unattached instance
    /// unless IsDisposed is already true.
    /// </summary>
    public class MovableFormulaViewModel : MovableControlViewModel
    {
        #region Constants

        /// <summary>
        /// Names of the attributes and child elements read from the deserialized formula XML; they
        /// must match the payload produced for Content.
        /// </summary>
        private const string FormulaName = "name";
        private const string DescriptionText = "description";
        private const string CommentsText = "comments";
        private const string HideName = "false";
        private const string FormulaString = "formulastring";
        private const string UseSignificantDigits = "UseSigFigs";
        private const string NumberOfSignificatnDigits = "NumSigFigs";
        private const string UseDecimalPlaces = "UseDecimalPlaces";
        private const string NumbeOfDecimalPlaces = "NumDecimalPlaces";
        private const string UseScientificNotation = "UseScientificNotation";
        private const string UseIntellisense = "UseIntellisense";

        #endregion Constants

         
        #region Public class methods

        /// <summary>
        /// Returns the namespace-qualified type name, the form Type.GetType resolves when
        /// NotesEditorViewModel.GetChild picks which child view model to create.
        /// </summary>
        public static string TypeString
        {
            get
            {
                return typeof(MovableFormulaViewModel).ToString();
            }
        }
        #endregion Public class methods

        #region Private instance variables

        /// <summary>
        /// Flag which stores whether the formula is to be preceded. False by default, 'Show Formulas' button toggles it.
        /// </summary>
        bool mIsShowFormula = false;
        /// <summary>
        /// Parsed XML from the last non-empty Content assignment, kept so SetFormulaObject can
        /// apply it if Content was set first.
        /// </summary>
        XElement mDeserializedFormulaXMLElement;
        NoteSectionFormula mNoteSectionFormula;
        #endregion Private instance variables

        #region Constructor

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="isShowFormula"></param>
        public MovableFormulaViewModel(bool isShowFormula)
        {
            mIsShowFormula = isShowFormula;
            // NaN leaves the width unset so the layout sizes the control to its text.
            Width = double.NaN;
            this.TextBlockFontSize = 11;
            this.TextBlockFontFamily = new FontFamily("Calibri");
            this.TextBlockFontWeight = FontWeights.Normal;
            this.TextBlockFontColor = new SolidColorBrush(System.Windows.Media.Colors.Black);
            this.TextBlockFontStyle = FontStyles.Normal;
            TextBlockDecoration = null;
            // Built after the font defaults; the menu does not depend on them, but
            // ContextMenuItems must be set before the control is shown.
            ContextMenuItems = GetMenuItems();
           
        }

        private IEnumerable<ContextMenuItemViewModel> GetMenuItems()
       {
           // Order matters for display: Copy and Edit Formula come first, then a separator, then
           // the base class's default items.
           var menuList = new List<ContextMenuItemViewModel>();
            //ADD new menu items at the top as we dont create main item.
           menuList.Add(new ContextMenuItemViewModel { DisplayText = Properties.Resources.CopyContextMenuText, Command = SMPViewModelCommands.CopySummary });
           menuList.Add(new ContextMenuItemViewModel { DisplayText = Properties.Resources.EditFormula, Command = SMPViewModelCommands.EditFormula });

           menuList.Add(new SeparatorMenuItemViewModel());
           //Add default menu items        
           menuList.AddRange(GetDefaultMenuItems());
           
           return menuList;
       }

        /// <summary>
        /// Object associated with this formula control
        /// </summary>
        public NoteSectionFormula FormulaObject
        {
            get
            {
                return mNoteSectionFormula;
            }
        }

        /// <summary>
        /// Name of the Formula.
        /// </summary>
        public string Name
        {
            get
            {
                // Returns an empty string once disposed, so bindings still read a value after the
                // formula object is gone.
                if (IsDisposed)
                    return string.Empty;
                return mNoteSectionFormula.Name;
            }
            set
            {
                mNoteSectionFormula.Name = value;
            }
        }

        /// <summary>
        /// User defined formula text.
        /// </summary>
        public string Formula
        {
            get
            {
                if (IsDisposed)
                    return string.Empty;
                return mNoteSectionFormula.Formula;
            }
        }

        /// <summary>
        /// Formula decimal precision.
        /// </summary>
        public int NumDecimalPlaces
        {
            get
            {
                // Has no IsDisposed guard, unlike the string properties, and needs an attached
                // formula object.
                return FormulaObject.NumDecimalPlaces;
            }
        }

        /// <summary>
        /// Formula significant number place.
        /// </summary>
        public int NumSignificantFigure
        {
            get
            {
                return FormulaObject.NumSignificantFigure;
            }
        }

        /// <summary>
        /// If true, this property sets the name as hidden i.e instructs the user interface tier not to show the name part of the control. False by default.
        /// </summary>
        /// 
        public Visibility NameVisibility
        {
            get
            {
                if (IsDisposed)
                    return Visibility.Collapsed;
                // The name hides only when HideName is set; an empty name still counts as visible
                // here.
                return mNoteSectionFormula.HideName ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Visibility of string '=' sign symbol
        /// </summary>
        public Visibility EqualsStringVisibility
        {
            get
            {
                if (IsDisposed)
                    return Visibility.Collapsed;
                // The '=' separator is dropped when the name is hidden or empty, or already ends
                // in '='. For example, "Conc =" gives Collapsed and "Conc" gives Visible.
                if (mNoteSectionFormula.HideName || string.IsNullOrEmpty(mNoteSectionFormula.Name) ||
                    IsFormulaNameEndsWithEqualToSign(mNoteSectionFormula.Name))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        

        /// <summary>
        /// Visibility of colon symbol.
        /// </summary>
        public Visibility ColonStringVisibility
        {
            get
            {
                if (IsDisposed)
                    return Visibility.Collapsed;
                // Visible only when both a value and a description exist, so the separator never
                // stands next to a missing part.
                if (string.IsNullOrEmpty(mNoteSectionFormula.Value))
                {
                    return Visibility.Collapsed;
                }
                if (string.IsNullOrEmpty(mNoteSectionFormula.Description))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns true if the formula text contains more than whitespace, or if no formula text is set.
        /// </summary>
        public bool IsFormulaEmpty
        {
            get
            {
                if (IsDisposed)
                    return false;
                // Returns true when the formula is null or holds any character other than spaces,
                // '\n' and '\r'. For example, "A+1" gives true and " \r\n" gives false. Tabs count
                // as content, and a disposed instance gives false.
                if (Formula != null)
                    return !string.IsNullOrEmpty(Formula.Replace(" ", "").Replace("\n", "").Replace("\r", ""));
                return true;
            }
        }

        /// <summary>
        /// User defined formula.
        /// </summary>         
        public string Value
        {
            get
            {
                if (IsDisposed)
                    return string.Empty;
                // With formulas shown, the formula text and value are joined by ColonSign (two
                // spaces). For example, "A+B" and "5" give "A+B  5"; otherwise only "5".
                return mIsShowFormula ? Formula + ColonSign + mNoteSectionFormula.Value : mNoteSectionFormula.Value;
            }
        }

        /// <summary>
        /// Description of the formula.
        /// </summary> 
        public string Description
        {
            get
            {
                if (IsDisposed || string.IsNullOrEmpty(mNoteSectionFormula.Description))
                {
                    return string.Empty;
                }
                return mNoteSectionFormula.Description;
            }
        }

        public Visibility DescriptionVisibility
        {
            get
            {
                if (IsDisposed)
                    return Visibility.Collapsed;
                return string.IsNullOrEmpty(mNoteSectionFormula.Description) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Formula note.
        /// </summary>
        public string Comments
        {
            get
            {
                if (IsDisposed || string.IsNullOrEmpty(mNoteSectionFormula.Comments))
                {
                    return string.Empty;
                }
                return mNoteSectionFormula.Comments;
            }
        }

        /// <summary>
        /// Content (serializable)
        /// </summary>
        public override string Content
        {
            get
            {
                // Null signals that there is nothing to serialize when disposed or no formula is
                // attached.
                if (IsDisposed || mNoteSectionFormula == null)
                    return null;
                var textDecoration = string.Empty;
                var textColor = Colors.Black.ToString();
                // Only the first decoration is checked, and only Underline is recorded; any other
                // decoration serializes as an empty string.
                if (TextBlockDecoration != null && TextBlockDecoration.Count > 0)
                {
                    if (TextBlockDecoration[0].Location == TextDecorationLocation.Underline)
                        textDecoration = TextDecorationLocation.Underline.ToString();
                }
                // colorBrushName follows each assignment to TextBlockFontColor, so the serialized
                // color is the current brush color, with black as the fallback.
                if (!string.IsNullOrEmpty(colorBrushName))
                {
                    textColor = colorBrushName;
                }
                return GALRARIX.MovableControls.SerializableFormulaDataGenerator.GetFormulaAsSerializableContent(
                            mNoteSectionFormula.Name,
                            mNoteSectionFormula.Description,
                            mNoteSectionFormula.Comments, mNoteSectionFormula.HideName, mNoteSectionFormula.Formula,
                            mNoteSectionFormula.IsSignificantFigures, mNoteSectionFormula.NumSignificantFigure, mNoteSectionFormula.IsDecimalPlaces,
                            mNoteSectionFormula.NumDecimalPlaces, mNoteSectionFormula.IsScientificNotation, mNoteSectionFormula.EnableIntellisense,
                        mNoteSectionFormula.Value, TextBlockFontWeight.ToString(), TextBlockFontStyle.ToString(),
                        TextBlockFontFamily.ToString(), textColor, textDecoration, TextBlockFontSize);
            }
            set
            {
                // This is required when this instance is being deserialized, as the stored content
                // needs to be assigned to the associated NoteSectionFormula instance.
                if (!string.IsNullOrEmpty(value))
                {
                    // The payload is decoded Base64 and then UTF-8 text parsed as XML. Malformed
                    // Base64 or XML throws here, before any state changes.
                    var mDeserializedFormulaContent = Encoding.GetEncoding("utf-8").GetString(Convert.FromBase64String(value));
                    mDeserializedFormulaXMLElement = XElement.Parse(mDeserializedFormulaContent);
                    // If no formula object is attached yet, the parsed element waits in
                    // mDeserializedFormulaXMLElement for SetFormulaObject.
                    if (mNoteSectionFormula != null && mDeserializedFormulaXMLElement != null)
                    {
                        CopyValuesFromDeserializedContent();
                    }
                }
            }
        }

        /// <summary>
        /// Backing fields for the style and weight properties; their setters raise the change
        /// events.
        /// </summary>
        protected FontStyle mFontStyle;
        protected FontWeight mFontWeight;

        /// <summary>
        /// User visible text font style. 
        /// </summary>
        public FontStyle TextBlockFontStyle
        {
            get
            {
                return mFontStyle;
            }

            set
            {
                mFontStyle = value;
                OnPropertyChanged("TextBlockFontStyle");
                // NameFontStyle falls back to this style, so its binding must refresh too.
                OnPropertyChanged("NameFontStyle");
            }
        }

        /// <summary>
        /// User visible text weight.
        /// </summary>
        public FontWeight TextBlockFontWeight
        {
            get
            {
                return mFontWeight;
            }
            set
            {
                mFontWeight = value;
                OnPropertyChanged("TextBlockFontWeight");
            }
        }
        /// <summary>
        /// Color of the current brush as a string, refreshed by the TextBlockFontColor setter and
        /// read by the Content getter.
        /// </summary>
        string colorBrushName;
        TextDecorationCollection mTextDecorationCollection;
        SolidColorBrush mSolidColorBrush;
        FontFamily mFontFamily;
        double mFontSize;

        /// <summary>
        /// User visible text font decoration.
        /// </summary>
        public TextDecorationCollection TextBlockDecoration
        {
            get
            {
                return mTextDecorationCollection;
            }

            set
            {
                mTextDecorationCollection = value;
                OnPropertyChanged("TextBlockDecoration");
            }
        }

        /// <summary>
        /// User visible text font name.
        /// </summary>
        public FontFamily TextBlockFontFamily
        {
            get
            {
                return mFontFamily;
            }

            set
            {
                mFontFamily = value;
                OnPropertyChanged("TextBlockFontFamily");
            }
        }

        /// <summary>
        /// User visible text font size.
        /// </summary>
        public double TextBlockFontSize
        {
            get
            {
                return mFontSize; 
            }

            set
            {
                var fontSize = value;
                // Clamps to the range 1 to 1638. For example, 0.5 becomes 1 and 2000 becomes 1638;
                // values in range pass through unchanged.
                if (value < 1)
                    fontSize = 1;
                if (value > 1638)
                    fontSize = 1638;
                mFontSize = fontSize;
                OnPropertyChanged("TextBlockFontSize");
            }
        }

        /// <summary>
        /// User visible text color.
        /// </summary>
        public SolidColorBrush TextBlockFontColor
        {
            get
            {
                return mSolidColorBrush;
            }
            set
            {
                mSolidColorBrush = value;
                // Dereferences the new brush, so assigning null throws; the color string is taken
                // here so Content never has to read the brush.
                colorBrushName = mSolidColorBrush.Color.ToString();
                OnPropertyChanged("TextBlockFontColor");
            }
        }

        /// <summary>
        /// The font style of the formula name.
        /// </summary>
        /// 
        public FontStyle NameFontStyle
        {
            get
            {
                // The name is italic only when both the name and the description are shown;
                // otherwise it follows the general text style.
                if (NameVisibility == Visibility.Visible && DescriptionVisibility == Visibility.Visible)
                {
                    return FontStyles.Italic;
                }
                else
                    return TextBlockFontStyle;
            }

        }

        /// <summary>
        /// Attaches the interpretable model object that this UI will use for display. Subclasses
        /// will call this to set the specific subtype (ie NoteSectionFormula for MovableFormulaViewModel). This is called as an
        /// initial setting of this object reference, and subsequent to this can be used to alter
        /// the object this UI is backed by.
        /// </summary>
        /// <param name="noteSectionFormula"></param>
        public void SetFormulaObject(NoteSectionFormula noteSectionFormula)
        {
            // Replaces any earlier formula object. If Content was set before this call, its cached
            // XML is applied now so the new object receives the stored values.
            mNoteSectionFormula = noteSectionFormula;
            if (mNoteSectionFormula != null && mDeserializedFormulaXMLElement != null)
            {
                CopyValuesFromDeserializedContent();
            }
        }

        private void CopyValuesFromDeserializedContent()
        {
            // The name, description and formulastring attributes are read with .Value and must be
            // present; a missing one throws a NullReferenceException partway through the copy.
            mNoteSectionFormula.Name = mDeserializedFormulaXMLElement.Attribute(FormulaName).Value;
            var hideNameAttribute = mDeserializedFormulaXMLElement.Attribute(HideName);
            if (hideNameAttribute != null)
            {
                // The hide-name attribute is optional; when present it must parse as "true" or
                // "false" in any casing.
                mNoteSectionFormula.HideName = bool.Parse(hideNameAttribute.Value);
            }
            mNoteSectionFormula.Description = mDeserializedFormulaXMLElement.Attribute(DescriptionText).Value;
            // Comments are optional; the cast to string yields null when the attribute is absent,
            // leaving existing comments untouched.
            if ((string)mDeserializedFormulaXMLElement.Attribute(CommentsText) != null)
            {
                mNoteSectionFormula.Comments = mDeserializedFormulaXMLElement.Attribute(CommentsText).Value;
            }
            mNoteSectionFormula.Formula = mDeserializedFormulaXMLElement.Attribute(FormulaString).Value;
            // The number-format child elements are required; the two counts are parsed as byte, so
            // values outside 0 to 255 throw an OverflowException.
            mNoteSectionFormula.IsSignificantFigures =
                bool.Parse(mDeserializedFormulaXMLElement.Element(UseSignificantDigits).Value);
            mNoteSectionFormula.NumSignificantFigure =
                byte.Parse(mDeserializedFormulaXMLElement.Element(NumberOfSignificatnDigits).Value);
            mNoteSectionFormula.IsDecimalPlaces =
                bool.Parse(mDeserializedFormulaXMLElement.Element(UseDecimalPlaces).Value);
            mNoteSectionFormula.NumDecimalPlaces =
                byte.Parse(mDeserializedFormulaXMLElement.Element(NumbeOfDecimalPlaces).Value);
            mNoteSectionFormula.IsScientificNotation =
                bool.Parse(mDeserializedFormulaXMLElement.Element(UseScientificNotation).Value);
            mNoteSectionFormula.EnableIntellisense =
                bool.Parse(mDeserializedFormulaXMLElement.Element(UseIntellisense).Value);

            //Font Style
            if (mDeserializedFormulaXMLElement.Element(FontWeight) != null && mDeserializedFormulaXMLElement.Element(FontWeight).Value == Bold)
                this.TextBlockFontWeight = FontWeights.Bold;

            // The weight and style are only ever set to Bold or Italic here; any other value, or a
            // missing element, keeps the current setting (Normal from the constructor).
            if (mDeserializedFormulaXMLElement.Element(FontStyle) != null && mDeserializedFormulaXMLElement.Element(FontStyle).Value == Italic)
                this.TextBlockFontStyle = FontStyles.Italic;

            //Text Decoration
            if (mDeserializedFormulaXMLElement.Element(TextDecoration) != null && mDeserializedFormulaXMLElement.Element(TextDecoration).Value == Underline)
                TextBlockDecoration = TextDecorations.Underline;

            //Font size
            if (mDeserializedFormulaXMLElement.Element(FontSize) != null)
            {
                // Parsed with the current culture, so "10.5" may fail under a locale that uses a
                // comma decimal separator; the setter then clamps the value.
                TextBlockFontSize = double.Parse(mDeserializedFormulaXMLElement.Element(FontSize).Value, CultureInfo.CurrentCulture);
            }

            //font family
            if (mDeserializedFormulaXMLElement.Element(FontFamily) != null)
            {
                TextBlockFontFamily = new FontFamily(mDeserializedFormulaXMLElement.Element(FontFamily).Value);
            }

            //Foreground text color
            if (mDeserializedFormulaXMLElement.Element(Foreground) != null)
            {
                var colorBrush = new SolidColorBrush();
                // ColorConverter accepts named colors and hex forms such as "#FF000000"; an
                // unrecognised string throws.
                colorBrush.Color = (Color)ColorConverter.ConvertFromString(mDeserializedFormulaXMLElement.Element(Foreground).Value);
                TextBlockFontColor = colorBrush;
            }
            else
            {
                // A missing Foreground element resets the color to black rather than keeping the
                // previous brush.
                TextBlockFontColor = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }

        }

        /// <summary>
        /// Gets Calculator object
        /// </summary>
        public ICalculator GetFormulaObject
        {
            get
            {
                // Gives null when no formula object is attached, instead of throwing like the
                // other pass-through properties.
                return mNoteSectionFormula != null ? mNoteSectionFormula.GetFormulaObject : null;
            }
        }

        /// <summary>
        /// Re-raises change events for every property derived from the formula object, since those
        /// getters read through and cannot notify themselves. Call it after the model changes, for
        /// example after CommitFormulaEdit.
        /// </summary>
        internal void UpdateView()
        {
            OnPropertyChanged("Name");
            OnPropertyChanged("NameVisibility");
            OnPropertyChanged("EqualsStringVisibility");
            OnPropertyChanged("Description");
            OnPropertyChanged("DescriptionVisibility");
            OnPropertyChanged("ColonStringVisibility");
            OnPropertyChanged("NameFontStyle");
            OnPropertyChanged("Value");
            OnPropertyChanged("Formula");
            OnPropertyChanged("Width");
            OnPropertyChanged("IsFormulaEmpty");
            OnPropertyChanged("Comments");
        }

        /// <summary>
        /// Notify that the formula in the movable control has been changed.
        /// </summary>
        public void UpdateFormula()
        {
            // Refreshes only the Formula binding; Value and IsFormulaEmpty also derive from the
            // formula and are refreshed by UpdateView.
            OnPropertyChanged("Formula");
        }

        /// <summary>
        /// Sets externally if the formulas will be prepended on the notes panel.
        /// </summary>
        public void ShowFormula(bool isShowFormula)
        {
            // Only Value depends on this flag, so only Value is notified; GetCalculatedWidth also
            // reads Value and picks up the new text on its next call.
            mIsShowFormula = isShowFormula;
            OnPropertyChanged("Value");
        }

        /// <summary>
        /// Copies the edited fields into the formula object but raises no change events;
        /// NumberFormat is set as one value, not through the separate significant-figure and
        /// decimal-place fields.
        /// </summary>
        internal void CommitFormulaEdit(FormulaEditorViewModel viewModel)
        {
            mNoteSectionFormula.Name = viewModel.FormulaName;
            mNoteSectionFormula.Description = viewModel.Description;
            mNoteSectionFormula.Comments = viewModel.Comments;
            mNoteSectionFormula.Formula = viewModel.Formula;
            mNoteSectionFormula.HideName = viewModel.HideName;
            mNoteSectionFormula.NumberFormat = viewModel.NumberFormat;
            mNoteSectionFormula.EnableIntellisense = viewModel.EnableIntellisense;
        }

        /// <summary>
        /// The argument only decides whether the check runs at all; the trailing '=' test, after
        /// trimming, always reads the formula object's Name.
        /// </summary>
        private bool IsFormulaNameEndsWithEqualToSign(string description)
        {
            bool isFormulaNameEmpty = false;

            if (!string.IsNullOrEmpty(description))
            {
                if (mNoteSectionFormula.Name.Trim().EndsWith("=", StringComparison.CurrentCulture))
                    isFormulaNameEmpty = true;
            }
            return isFormulaNameEmpty;
        }

        /// <summary>
        /// Element names and values matched during deserialization; the comparisons are ordinal and
        /// case-sensitive, so "bold" does not match Bold.
        /// </summary>
        const string FontWeight ="FontWeight";
        const string FontStyle ="FontStyle";
        const string FontFamily ="FontFamily";
        const string Foreground ="Foreground";
        const string TextDecoration ="TextDecoration";
        const string FontSize = "FontSize";

        const string Bold = "Bold";
        const string Italic = "Italic";
        const string Underline = "Underline";

        /// <summary>
        ///  Calculate the width of the content depending on the size of the text
        ///  </summary>
        /// <param name="actualWidth"> actualwidth is the width of the control </param>
        public double GetCalculatedWidth(double actualWidth)
        {
            // Stays 0 when Value is null, so the method then returns 0.
            double requiredNewWidth = 0.0;
            const double max_fontSize = 50;
            const double min_fontSize = 5;
            const double minWidthReduced = 15;
            var formulaValue = Value;

            if (formulaValue != null)
            {
                // Measures the longest form the text can take, with the name, " = ", the
                // description, two spaces and the value, even when some of these parts are hidden.
                string widthOfTextToFit = FormulaObject.Name + EqualToSign + FormulaObject.Description + ColonSign + formulaValue;
                var typeFace = new Typeface(TextBlockFontFamily, TextBlockFontStyle, TextBlockFontWeight, FontStretches.Normal);
                // Font sizes between 5 and 50 are passed as bounds together with the current
                // typeface, size and available width.
                requiredNewWidth = CalculateWidthAsPerFontSize(typeFace, TextBlockFontSize, min_fontSize, max_fontSize, 
                    widthOfTextToFit, actualWidth);
            }
            
            // A width wider than the control is capped 15 below it. For example, with actualWidth
            // 300 a required 320 becomes 285.
            if (requiredNewWidth > actualWidth)
            {
                requiredNewWidth = actualWidth - minWidthReduced;
            }

            return requiredNewWidth;
        }
        const string EqualToSign = " = ";
        /// <summary>
        /// Despite its name, this holds two spaces, the separator used both in Value and in the
        /// width text.
        /// </summary>
        const string ColonSign = "  ";
        #endregion Private methods
    }
}
