/*
 * Presents one indexed parameter of a curve-fit model container for data binding. Formula, role
 * and confidence-interval flag are read and written through the container by index, and each write
 * is also copied into an optional settings object found by parameter name, then announced with a
 * property-change notification. The result properties (value, standard error, confidence limits,
 * dependency) query the container's result array on every read and fall back to placeholder or
 * empty text when there is no entry for this index. Once disposed, most accessors return defaults
 * and setters do nothing. UpdateParameterResults makes bound views re-read the results after a
 * fit.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GraphPlotVM = SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController
{
    public class CurveFitParameter : NotifyPropertyChanged, ICurveFitParameterValue, System.IDisposable
    {
        #region Disposable
        /// <summary>
        /// Gets whether this instance has been disposed.
        /// </summary>
        /// <value><c>true</c> if this instance has been disposed; otherwise,
        /// <c>false</c>.</value>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes this instance. Although the <see cref="CurveFitParameter" /> is not meant to be
        /// disposable, there seems to be an unexpected exception being caught by Fody. This has the
        /// side effect of loudly indicating when this object has been disposed of incorrectly.
        /// </summary>
        public void Dispose()
        {
            // Once set, the guarded getters return defaults and the guarded setters do nothing;
            // the container itself is left untouched.
            this.IsDisposed = true;
            // Tells the runtime not to run a finalizer for this instance.
            System.GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Every model read and write goes through this container, always keyed by mParameterIndex.
        /// </summary>
        private readonly DocumentModelWrapper.ICurveFitParameterContainer mModelParameterContainer;
        /// <summary>
        /// The position of this parameter both in the container and in the array from
        /// GetParameterResults; it is checked against that array's length before indexing.
        /// </summary>
        private readonly uint mParameterIndex;

        /// <summary>
        /// Also the key for the settings-dictionary lookups in the constructor and SetSettings.
        /// </summary>
        private string mParameterName = string.Empty;
        /// <summary>
        /// Cached copy read once from the container; the FormulaRole getter returns this cache
        /// rather than asking the container again.
        /// </summary>
        private DocumentModelWrapper.ParameterFormulaRole mFormulaRole; // Fix or Share role in the parameters panel
        /// <summary>
        /// Null when no settings entry matched the name, so every mirrored write checks for null
        /// first.
        /// </summary>
        private GraphPlotVM.ParameterSettings mSettings;

        /// <summary>
        /// Both constants are passed to NumericFormatter.FormatNumber for every numeric result
        /// string.
        /// </summary>
        private const int ConstNumberOfSignificantFigures = 4;
        private const int ConstSigFiguresForScientificDisplay = 3;

        public CurveFitParameter( DocumentModelWrapper.ICurveFitParameterContainer modelParameterContainer, uint parameterIndex,
            Dictionary<string, GraphPlotVM.ParameterSettings> settingsDictionary = null )
        {
            this.mModelParameterContainer = modelParameterContainer;
            this.mParameterIndex = parameterIndex;
            this.mParameterName = this.mModelParameterContainer.GetFunctionParameterName( this.mParameterIndex );
            this.mFormulaRole = this.mModelParameterContainer.GetParameterFormulaRole( this.mParameterIndex );
            // TryGetValue sets mSettings to its default when the name is missing, so the settings
            // stay unset rather than failing.
            if (settingsDictionary != null) settingsDictionary.TryGetValue( this.mParameterName, out this.mSettings );
        }

        /// <summary>
        /// Rebinds the settings by the current name; a null dictionary keeps the existing settings,
        /// but a dictionary without the name resets them to the default.
        /// </summary>
        public void SetSettings(Dictionary<string, GraphPlotVM.ParameterSettings> settingsDictionary)
        {
            if (settingsDictionary != null) settingsDictionary.TryGetValue( this.mParameterName, out this.mSettings );
        }

        public string ParameterName
        {
            get
            {
                return this.mParameterName;
            }
            set
            {
                // Only the local name changes, not the container; later SetSettings lookups use
                // the new name.
                this.mParameterName = value;
                this.OnPropertyChanged( "ParameterName" );
            }
        }

        public string ParameterInputFormula
        {
            get
            {
                if (this.IsDisposed) return string.Empty;
                // Not cached: each read asks the container, so bindings see the model's current
                // formula.
                return this.mModelParameterContainer.GetParameterInputValueFormula( this.mParameterIndex );
            }
            set
            {
                if (this.IsDisposed) return;
                this.mModelParameterContainer.SetParameterInputValueFormula( this.mParameterIndex, value );
                // Keeps the settings object in step with the model, so both hold the same formula.
                if (this.mSettings != null) this.mSettings.Formula = value;
                this.OnPropertyChanged( "ParameterInputFormula" );
            }
        }

        public DocumentModelWrapper.ParameterFormulaRole FormulaRole
        {
            get
            {
                // A disposed parameter reports Compute, which also makes IsFormulaEnabled and
                // IsValid treat it as having no formula.
                if (this.IsDisposed) return DocumentModelWrapper.ParameterFormulaRole.Compute;
                return this.mFormulaRole;
            }
            set
            {
                if (this.IsDisposed) return;
                this.mFormulaRole = value;
                // The cache is updated before the container, so notifications raised below see the
                // new role.
                this.mModelParameterContainer.SetParameterFormulaRole( this.mParameterIndex, value );
                if (this.mSettings != null) this.mSettings.Role = value;
                this.OnPropertyChanged( "FormulaRole" );
                // IsFormulaEnabled is derived from the role, so it has to be announced here as
                // well.
                this.OnPropertyChanged( "IsFormulaEnabled" );
            }
        }

        public ObservableCollection<DocumentModelWrapper.ParameterFormulaRole> FormulaRoleEnumValues
        {
            get
            {
                // A fresh collection holding every enum value is built on each read, then narrowed
                // by what the container allows.
                DocumentModelWrapper.ParameterFormulaRole[] lRolesArray = (DocumentModelWrapper.ParameterFormulaRole[])System.Enum.GetValues( typeof( DocumentModelWrapper.ParameterFormulaRole ) );
                ObservableCollection<DocumentModelWrapper.ParameterFormulaRole> lretVal = new ObservableCollection<DocumentModelWrapper.ParameterFormulaRole>(lRolesArray);
                // After disposal the full, unfiltered list is returned without asking the
                // container.
                if (this.IsDisposed) return lretVal;
                // This getter has side effects: if Shared is no longer allowed but is the current
                // role, the role is reset to Compute and the formula cleared, which writes to the
                // container and settings and raises notifications.
                if (!this.mModelParameterContainer.FitParameterRoleApplicable( DocumentModelWrapper.ParameterFormulaRole.Shared ))
                {
                    lretVal.Remove( DocumentModelWrapper.ParameterFormulaRole.Shared );
                    if (this.mFormulaRole == DocumentModelWrapper.ParameterFormulaRole.Shared)
                    {
                        this.FormulaRole = DocumentModelWrapper.ParameterFormulaRole.Compute;
                        this.ParameterInputFormula = string.Empty;
                    }
                }

                if (!this.mModelParameterContainer.FitParameterRoleApplicable( DocumentModelWrapper.ParameterFormulaRole.Fixed ))
                {
                    // Same rule for Fixed: for example, a Fixed parameter whose container rejects
                    // Fixed becomes Compute with an empty formula the next time the list is read.
                    lretVal.Remove( DocumentModelWrapper.ParameterFormulaRole.Fixed );
                    if (this.mFormulaRole == DocumentModelWrapper.ParameterFormulaRole.Fixed)
                    {
                        this.FormulaRole = DocumentModelWrapper.ParameterFormulaRole.Compute;
                        this.ParameterInputFormula = string.Empty;
                    }
                }

                return lretVal;
            }
        }

        public bool IsFormulaEnabled
        {
            get
            {
                // Only Fixed and Shared roles take a formula; Compute and any other role leave it
                // disabled.
                bool lRetVal = this.FormulaRole == DocumentModelWrapper.ParameterFormulaRole.Fixed || this.FormulaRole == DocumentModelWrapper.ParameterFormulaRole.Shared;
                return lRetVal;
            }
        }

        public bool IsConfidenceInterval
        {
            get
            {
                if (this.IsDisposed) return false;
                return this.mModelParameterContainer.GetCalculateConfidenceInterval( this.mParameterIndex );
            }
            set
            {
                if (this.IsDisposed) return;
                this.mModelParameterContainer.SetCalculateConfidenceInterval( this.mParameterIndex, value );
                if (this.mSettings != null) this.mSettings.CalculateConfidenceInterval = value;
                this.OnPropertyChanged( "IsConfidenceInterval" );
            }
        }

        /// <summary>
        /// Values pass through this instance's setters, so they land at this instance's index in
        /// its own container and in its current settings before mSettings is replaced by the
        /// original's. The role is set before the formula, and the name is copied without a
        /// settings lookup.
        /// </summary>
        public void CopyFrom(CurveFitParameter originalCurveFitParameter)
        {
            this.ParameterName = originalCurveFitParameter.ParameterName;
            this.FormulaRole = originalCurveFitParameter.FormulaRole;
            this.ParameterInputFormula = originalCurveFitParameter.ParameterInputFormula;
            this.IsConfidenceInterval = originalCurveFitParameter.IsConfidenceInterval;
            this.mSettings = originalCurveFitParameter.mSettings;
        }

        public static string GetFormattedConfidenceIntervalString(string lowerLimit, string upperLimit)
        {
            // For example, "1.2" and "3.4" give "[1.2, 3.4]" in the current culture.
            return string.Format( System.Globalization.CultureInfo.CurrentCulture, "[{0}, {1}]", lowerLimit, upperLimit );
        }

        public bool IsValid()
        {
            // Valid unless the role needs a formula and the formula is blank: Fixed with "  "
            // trims to empty and fails, while Compute is valid with any formula.
            bool lretVal = !(this.FormulaRole == DocumentModelWrapper.ParameterFormulaRole.Fixed ||
                         this.FormulaRole == DocumentModelWrapper.ParameterFormulaRole.Shared) ||
                        !string.IsNullOrEmpty( this.ParameterInputFormula.Trim() );
            return lretVal;
        }

#region ICurveFitParameterValue Members

        private bool IsFixed
        {
            get
            {
                // Reads through FormulaRole, so a disposed parameter is never Fixed.
                return this.FormulaRole == DocumentModelWrapper.ParameterFormulaRole.Fixed;
            }
        }

        public string ParameterValue
        {
            get
            {
                if (this.IsDisposed) return string.Empty;
                DocumentModelWrapper.ParameterData[] lResultArray = this.mModelParameterContainer.GetParameterResults();
                // With no fit results, or too few for this index, the resource text for "no fit"
                // is shown instead of a number.
                if (null == lResultArray || this.mParameterIndex >= lResultArray.Length) return Properties.Resources.NoFitComboItem;
                double lParamValue = lResultArray[this.mParameterIndex].mValue;
                var lFormattedParamValue = SoftMaxPro.Utilities.NumericFormatter.FormatNumber( lParamValue, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay );
                // A formatter result that is null or empty falls back to the same "no fit" text.
                return string.IsNullOrEmpty( lFormattedParamValue ) ? Properties.Resources.NoFitComboItem : lFormattedParamValue;
            }
        }

        public string ConfidenceInterval
        {
            get
            {
                // Empty only when both limits are empty; if just one is missing the brackets still
                // appear, as in "[, 3.4]".
                if (string.IsNullOrEmpty( this.LowerConfidenceLimit ) &&
                     string.IsNullOrEmpty( this.UpperConfidenceLimit ))
                    return string.Empty;

                return GetFormattedConfidenceIntervalString( this.LowerConfidenceLimit, this.UpperConfidenceLimit );
            }
        }

        public string StandardError
        {
            get
            {
                // Fixed parameters show the resource text for fixed instead of a standard error;
                // this check comes before disposal, which FormulaRole already covers by reporting
                // Compute.
                if (this.IsFixed)
                {
                    return Properties.Resources.Fixed;
                }
                else if (this.IsDisposed) return string.Empty;
                DocumentModelWrapper.ParameterData[] lResultArray = this.mModelParameterContainer.GetParameterResults();
                // Unlike ParameterValue, a missing result gives an empty string rather than the
                // "no fit" text.
                if (null == lResultArray || this.mParameterIndex >= lResultArray.Length) return string.Empty;
                double lStdErr = lResultArray[this.mParameterIndex].mStandardError;
                return SoftMaxPro.Utilities.NumericFormatter.FormatNumber( lStdErr, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay );
            }
        }

        public string LowerConfidenceLimit
        {
            get
            {
                if (this.IsDisposed) return string.Empty;
                DocumentModelWrapper.ParameterData[] lResultArray = this.mModelParameterContainer.GetParameterResults();
                // Same bounds guard as the other result getters; an empty limit feeds the
                // both-empty check in ConfidenceInterval.
                if (null == lResultArray || this.mParameterIndex >= lResultArray.Length) return string.Empty;
                double lLowerCI = lResultArray[this.mParameterIndex].mCILower;
                return SoftMaxPro.Utilities.NumericFormatter.FormatNumber( lLowerCI, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay );
            }
        }

        public string UpperConfidenceLimit
        {
            get
            {
                if (this.IsDisposed) return string.Empty;
                DocumentModelWrapper.ParameterData[] lResultArray = this.mModelParameterContainer.GetParameterResults();
                if (null == lResultArray || this.mParameterIndex >= lResultArray.Length) return string.Empty;
                double lUpperCI = lResultArray[this.mParameterIndex].mCIUpper;
                return SoftMaxPro.Utilities.NumericFormatter.FormatNumber( lUpperCI, ConstNumberOfSignificantFigures, ConstSigFiguresForScientificDisplay );
            }
        }

        public double Dependency
        {
            get
            {
                // Zero stands for "no value" both after disposal and when no result exists for
                // this index.
                if (this.IsDisposed) return 0;
                DocumentModelWrapper.ParameterData[] lResultArray = this.mModelParameterContainer.GetParameterResults();
                if (null == lResultArray || this.mParameterIndex >= lResultArray.Length) return 0;
                // Returns the mIndependence field of this parameter's result entry, fetched from
                // the container again after the bounds check.
                return this.mModelParameterContainer.GetParameterResults()[this.mParameterIndex].mIndependence;
            }
        }

        /// <summary>
        /// The result getters read the container live with no cache, so raising these names is what
        /// prompts bound views to fetch the new fit values.
        /// </summary>
        public void UpdateParameterResults()
        {
            this.OnPropertyChanged( "ParameterValue" );
            this.OnPropertyChanged( "ConfidenceInterval" );
            this.OnPropertyChanged( "StandardError" );
            this.OnPropertyChanged( "Dependency" );
        }
#endregion ICurveFitParameterValue Members
    }
}
