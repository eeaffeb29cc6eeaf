/*
 * Holds the editable state of one formula dialog: name, formula text, description, comments,
 * number format and syntax-check feedback. The constructor fixes the original name and formula,
 * the required result kind and the number converters. Permissions are read live from the loaded
 * GxP plugin. CheckSyntax evaluates through Referable, which must be set first, then disables
 * itself until FormulaChanged re-enables it after an edit.
 */
using System.Collections.Generic;
using System.Linq;

using global::SoftMaxPro.FormulaEditor.Properties;

using DocumentModelWrapper;
using DocumentModelInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Utilities.NumberFormatting;

using PluginManagerEx = GALRARIX.PluginManager.PluginManager;

namespace SoftMaxPro.FormulaEditor.ViewModel
{
    public class FormulaEditorViewModel : BaseViewModel
    {
        private readonly bool mIsNewFormula;

        /// <summary>
        /// Kept from construction, while FormulaName can change through its setter.
        /// </summary>
        private readonly string mOriginalName;

        private readonly ValueKind mRequiredKind;

        public IsNameAlreadyExist IsFormulaNameExistHandler;

        // class variables with properties and changed event
        private bool mIsHideNameVisible;

        private bool mHideName;

        private string mDescription;
        private string mComments;

        private string mParseMessage;
        private string mParseMessageColor;

        private bool mCheckSyntaxEnabled;

        private readonly IDocumentModelNumberToStringConverterFactory _convertersFactory;
        private readonly List<IDocumentModelNumberToStringConverter> _converters;
        private IDocumentModelNumberToStringConverter _selectedConverter;

        private bool mConsolidate;

        /// <summary>
        /// Editing and display flags start enabled, the hide-name option starts hidden, and
        /// consolidation stays on until SetConsolidate changes it.
        /// </summary>
        public FormulaEditorViewModel(string formulaName, string formula, bool isNew, ValueKind valueKind, IDocumentModelNumberToStringConverterFactory converters = null)
        {
            IsNameEditable = true;
            IsDescriptionEditable = true;
            IsCommentsEditable = true;
            IsFormulaEditable = true;
            IsDataDisplayVisible = true;

            mIsNewFormula = isNew;
            FormulaName = formulaName;
            Formula = formula;
            mComments = string.Empty;
            OriginalFormula = formula;
            mOriginalName = formulaName;
            mRequiredKind = valueKind;
            IsHideNameVisible = false;
            mCheckSyntaxEnabled = true;
            EnableIntellisense = true;
            mConsolidate = true;

            this._convertersFactory = converters;
            // With a factory, the list holds all of its converters and the first becomes selected;
            // IsConverterAvailable is true only if that list is non-empty.
            if (this._convertersFactory != null)
            {
                this._converters = new List<IDocumentModelNumberToStringConverter>(this._convertersFactory.GetAllDocumentModelConverters());
                this._selectedConverter = this._converters.FirstOrDefault();
                this.IsConverterAvailable = SelectedConverter != null;
                // The early return skips the decimal fallback. Without a factory, the converter
                // list stays null, so Converters returns null and IsConverterAvailable stays
                // false.
                return;
            }

            this._selectedConverter = new DecimalNumberToStringConverter(null);
        }

        /// <summary>
        /// Delegates with no required value kind.
        /// </summary>
        public FormulaEditorViewModel(string formulaName, string formula, bool isNew, IDocumentModelNumberToStringConverterFactory converters = null)
            : this(formulaName, formula, isNew, ValueKind.kNoKind, converters)
        {
        }

        #region Public Accessors
        public ValueKind RequiredValueKind
        {
            get { return mRequiredKind; }
        }

        public bool HasPermissionToEditName
        {
            get
            {
                // Queried on every read rather than cached. The name, hide-name, description and
                // comments checks all use this same permission.
                return PluginManagerEx.GetLoadedPlugin<ISoftMaxProGxP>(PluginManagerEx.GxPPlugin).HasUserPermission(SMPAdminPermissions.ChangeGroupTableANdTmplatePermission);
            }
        }

        public bool HasPermissionToEditHideName
        {
            get
            {
                return PluginManagerEx.GetLoadedPlugin<ISoftMaxProGxP>(PluginManagerEx.GxPPlugin).HasUserPermission(SMPAdminPermissions.ChangeGroupTableANdTmplatePermission);
            }
        }

        public bool HasPermissionToEditDescription
        {
            get
            {
                return PluginManagerEx.GetLoadedPlugin<ISoftMaxProGxP>(PluginManagerEx.GxPPlugin).HasUserPermission(SMPAdminPermissions.ChangeGroupTableANdTmplatePermission);
            }
        }

        public bool HasPermissionToEditComments
        {
            get
            {
                return PluginManagerEx.GetLoadedPlugin<ISoftMaxProGxP>(PluginManagerEx.GxPPlugin).HasUserPermission(SMPAdminPermissions.ChangeGroupTableANdTmplatePermission);
            }
        }

        public bool HasPermissionToEditFormula
        {
            get
            {
                // Formula text uses a separate edit permission.
                return PluginManagerEx.GetLoadedPlugin<ISoftMaxProGxP>(PluginManagerEx.GxPPlugin).HasUserPermission(SMPAdminPermissions.EditFormulaPermission);
            }
        }

        public bool IsNameEditable { get; set; }
        public bool IsDescriptionEditable { get; set; }
        public bool IsCommentsEditable { get; set; }
        public bool IsFormulaEditable { get; set; }
        public bool IsDataDisplayVisible { get; set; }
        public bool IsWatermarkVisible { get; set; }

        public string FormulaName { get; set; }

        public string Description
        {
            get { return mDescription; }
            set
            {
                // Stored trimmed; a null value throws here, unlike Comments, which maps null to
                // empty.
                mDescription = value.Trim(); 
                OnPropertyChanged( "Description" ); 
            }
        }

        public string Comments
        {
            get { return mComments; }
            set
            {
                // The comparison happens before trimming, so a value that differs only in outer
                // white space still passes and is stored trimmed.
                if (mComments == value)
                    return;

                mComments = (value ?? string.Empty).Trim();

                OnPropertyChanged( "Comments" );
            }
        }

        public string Formula { get; set; }

        public bool IsConverterAvailable { get; private set; }

        public IEnumerable<INumberToStringConverter> Converters
        {
            get { return this._converters; }
        }

        public INumberToStringConverter SelectedConverter
        {
            get { return this._selectedConverter; }
            set
            {
                // Values that are not document-model converters, including null, are ignored, so a
                // selection can be replaced but never cleared.
                var converter = value as IDocumentModelNumberToStringConverter;
                if (converter != null)
                    this._selectedConverter = converter;
            }
        }
        
        public string OriginalName { get { return mOriginalName; } }
        public string OriginalFormula { get; private set; }

        public bool IsNew { get { return mIsNewFormula; } }

        public bool EnableIntellisense { get; set; }

        /// <summary>
        /// CheckSyntax passes this flag as the consolidate argument of UpdateAndEvaluateFormula.
        /// </summary>
        public void SetConsolidate(bool value)
        {
            mConsolidate = value;
        }

        public IReferable Referable { get; set; }

        #endregion

        public bool IsOk { get; set; }

        public bool IsHideNameVisible 
        { 
            get
            {
                return mIsHideNameVisible;
            }

            set
            {
                mIsHideNameVisible = value;
                OnPropertyChanged("IsHideNameVisible");
            }
        }

        public bool HideName
        {
            get
            {
                return mHideName;
            }

            set
            {
                mHideName = value;
                OnPropertyChanged("HideName");
            }
        }

        public bool IsNameVisible
        {
            get
            {
                // True when the name can be edited or the hide-name option is shown; it raises no
                // change event of its own.
                return ( IsNameEditable || IsHideNameVisible );
            }
        }

        public bool FormulaResultMatchesRequiredValueKind()
        {
            // Requires Referable; the required kind is passed as its integer value.
            return Referable.CheckFormulaResultKind((int)RequiredValueKind);
        }

        public static string GetErrorMessage( EvalErr error )
        {
            // Maps each evaluator error to a localized message; any code not listed falls to the
            // generic unknown-error text.
            switch ( error )
            {
                case EvalErr.kOK:
                    return Resources.SyntaxValid;

                case EvalErr.kSyntax:
                    return Resources.TokenizerFailed;

                case EvalErr.kNoSourceFound:
                    return Resources.NothingToParse;

                case EvalErr.kIllegalCharacter:
                    return Resources.IllegalCharacter;

                case EvalErr.kUnexpectedOp:
                    return Resources.UnexpectedOp;

                case EvalErr.kIsNotOp:
                    return Resources.NoOp;

                case EvalErr.kUnknownOp:
                    return Resources.UnknownOp;

                case EvalErr.kUnknownName:
                    return Resources.UnknownName;

                case EvalErr.kBadNumber:
                    return Resources.BadNumber;

                case EvalErr.kUnexpectedEnd:
                    return Resources.Incomplete;

                case EvalErr.kNotEnoughParams:
                    return Resources.InsufficientParams;

                case EvalErr.kTooManyParams:
                    return Resources.ExcessParams;

                case EvalErr.kTypeMismatch:
                    return Resources.TypeMismatch;

                case EvalErr.kMissingLParen:
                    return Resources.MissingLParen;

                case EvalErr.kMissingRParen:
                    return Resources.MissingRParen;

                case EvalErr.kUnexpectedLParen:
                    return Resources.BadLParen;

                case EvalErr.kMismatchedParen:
                    return Resources.BadRParen;

                case EvalErr.kUnfinishedQuote:
                    return Resources.UnclosedQuote;

                default:
                    return Resources.UnknownError;
            }
        }

        public void CheckSyntax( string formula )
        {
            var rVal = EvalErr.kOK;
            
            // Evaluates only when Referable holds no stored errors. Otherwise the first stored
            // error is reported and the formula is not evaluated. Either numeric result is read as
            // an EvalErr.
            if ( Referable.GetNumberOfErrors() == 0 )
                rVal = (EvalErr)Referable.UpdateAndEvaluateFormula(formula, mConsolidate);
            else
                rVal = (EvalErr)Referable.GetError(0).error;

            // The ParseMessage setter raises no event, so the change is announced explicitly here.
            ParseMessage = GetErrorMessage( rVal );
            OnPropertyChanged( "ParseMessage" );

            mParseMessageColor = ( rVal == EvalErr.kOK ) ?
                Resources.SyntaxGoodColor : Resources.SyntaxBadColor;
            OnPropertyChanged( "ParseMessageColor" );

            // Stays disabled until FormulaChanged, so unchanged text is not checked twice.
            mCheckSyntaxEnabled = false;
            OnPropertyChanged( "CheckSyntaxEnabled" );
        }

        public string ParseMessage
        {
            get { return mParseMessage; }
            // Raises no change notification; callers must raise ParseMessage themselves.
            set { mParseMessage = value; }
        }

        public string ParseMessageColor
        {
            get { return mParseMessageColor; }
        }

        public bool CheckSyntaxEnabled
        {
            get { return mCheckSyntaxEnabled; }
        }

        public NumberFormatBase NumberFormat
        {
            get
            {
                // Falls back to a default format only when no converter is selected, which happens
                // when the factory returned none.
                if (this._selectedConverter != null)
                {
                    return this._selectedConverter.GetRepresentativeNumberFormat();
                }
                return new NumberFormatBase();
            }
            set
            {
                // Without a factory there is nothing to look up, so the assignment is ignored. A
                // result that the SelectedConverter setter rejects also leaves the selection
                // unchanged, and no change event is raised.
                if (this._convertersFactory == null)
                    return;

                this.SelectedConverter = this._convertersFactory.GetConverter(value);
            }
        }

        public void FormulaChanged()
        {
            // Clears the message but leaves ParseMessageColor as it was.
            ParseMessage = "";
            OnPropertyChanged( "ParseMessage" );

            mCheckSyntaxEnabled = true;
            OnPropertyChanged( "CheckSyntaxEnabled" );
        }
    }
}
