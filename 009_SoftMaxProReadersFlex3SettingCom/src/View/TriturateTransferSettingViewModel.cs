/*
 * Presents one transfer's trituration options for binding and validates them through
 * IDataErrorInfo. The two flags, TriturateCompound and TriturateAssay, write straight through to
 * the shared CompoundTransferSettings. Each of the five numeric text fields is validated only
 * while its flag is set. A valid field is parsed with the invariant culture, checked against
 * limits from CompoundTransferSettings, and written back to the model, raising
 * TrituratePropertyChanged when the stored value changes, which TriturateSettingsViewModel
 * subscribes to. Because of this, reading Error or the indexer can change the model and notify the
 * parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public class TriturateTransferSettingViewModel : NotifyPropertyChanged, IDataErrorInfo
    {
        private readonly CompoundTransferSettings _compoundTransferSettings;
        private readonly Flex3SettingsPaneViewModel _viewModel;
        /// <summary>
        /// The validators are split by the flag that gates them; the indexer and Error combine the
        /// two dictionaries with Union, and since the keys are distinct nothing is dropped.
        /// </summary>
        private readonly Dictionary<string, Func<string>> _compoundFieldValidations = new Dictionary<string, Func<string>>();
        private readonly Dictionary<string, Func<string>> _assayFieldValidations = new Dictionary<string, Func<string>>();
        private string _triturateCompoundVolume;
        private string _triturateCompoundCycles;
        private string _triturateAssayVolume;
        private string _triturateAssayCycles;
        private string _triturateAssayHeight;
        private bool _isInError;

        public event EventHandler<EventArgs> TrituratePropertyChanged = delegate { };

        public TriturateTransferSettingViewModel(CompoundTransferSettings compoundTransferSettings, Flex3SettingsPaneViewModel viewModel)
        {
            // When the flag is off, the validator returns empty without parsing, so invalid text
            // in a disabled field neither blocks the form nor reaches the model.
            _compoundFieldValidations.Add("TriturateCompoundVolume", () => TriturateCompound ? ValidateLimits("TriturateCompoundVolume") : string.Empty);
            _compoundFieldValidations.Add("TriturateCompoundCycles", () => TriturateCompound ? ValidateLimits("TriturateCompoundCycles") : string.Empty);
            _assayFieldValidations.Add("TriturateAssayVolume", () => TriturateAssay ? ValidateLimits("TriturateAssayVolume") : string.Empty);
            _assayFieldValidations.Add("TriturateAssayCycles", () => TriturateAssay ? ValidateLimits("TriturateAssayCycles") : string.Empty);
            _assayFieldValidations.Add("TriturateAssayHeight", () => TriturateAssay ? ValidateLimits("TriturateAssayHeight") : string.Empty);

            // The validators registered above are closures and read _viewModel only when invoked,
            // so assigning it here is early enough as long as it happens before Error at the end
            // of the constructor.
            _viewModel = viewModel;
            _compoundTransferSettings = compoundTransferSettings;

            TransferNumber = compoundTransferSettings.TransferNumber;
            // Uses the same colour table as TransferSettingViewModel, so transfer 2 is DarkRed on
            // both tabs.
            TransferColor = TransferSettingViewModel.TransferColors.ElementAtOrDefault(compoundTransferSettings.TransferNumber - 1);
            TriturateCompoundVolume = compoundTransferSettings.TriturateCompoundVolume.ToString(CultureInfo.InvariantCulture);
            TriturateCompoundCycles = compoundTransferSettings.TriturateCompoundCycles.ToString(CultureInfo.InvariantCulture);
            TriturateAssayVolume = compoundTransferSettings.TriturateAssayVolume.ToString(CultureInfo.InvariantCulture);
            TriturateAssayCycles = compoundTransferSettings.TriturateAssayCycles.ToString(CultureInfo.InvariantCulture);
            TriturateAssayHeight = compoundTransferSettings.TriturateAssayHeight.ToString(CultureInfo.InvariantCulture);
            // Running Error here executes every enabled validator, which also commits valid values
            // to the model.
            IsInError = !string.IsNullOrEmpty(Error);
        }

        public int TransferNumber { get; set; }
        public Color TransferColor { get; set; }
        public bool IsInError
        {
            get { return _isInError; }
            set
            {
                _isInError = value;
                OnPropertyChanged(nameof(IsInError));
            }
        }

        /// <summary>
        /// The flag is written to the model without validation. The dependent fields are
        /// re-notified so bindings fetch their error state again, since turning the flag off clears
        /// their errors and turning it on re-enables them.
        /// </summary>
        public bool TriturateCompound
        {
            get { return _compoundTransferSettings.TriturateCompound; }
            set
            {
                _compoundTransferSettings.TriturateCompound = value;
                OnPropertyChanged(nameof(TriturateCompound));
                OnPropertyChanged(nameof(TriturateCompoundVolume));
                OnPropertyChanged(nameof(TriturateCompoundCycles));
                TrituratePropertyChanged(this, null);
            }
        }

        public string TriturateCompoundVolume
        {
            get { return _triturateCompoundVolume; }
            set
            {
                _triturateCompoundVolume = value;
                OnPropertyChanged(nameof(TriturateCompoundVolume));
            }
        }

        public string TriturateCompoundCycles
        {
            get { return _triturateCompoundCycles; }
            set
            {
                _triturateCompoundCycles = value;
                OnPropertyChanged(nameof(TriturateCompoundCycles));
            }
        }

        /// <summary>
        /// Same pattern as TriturateCompound, for the assay-side fields.
        /// </summary>
        public bool TriturateAssay
        {
            get { return _compoundTransferSettings.TriturateAssay; }
            set
            {
                _compoundTransferSettings.TriturateAssay = value;
                OnPropertyChanged(nameof(TriturateAssay));
                OnPropertyChanged(nameof(TriturateAssayVolume));
                OnPropertyChanged(nameof(TriturateAssayCycles));
                OnPropertyChanged(nameof(TriturateAssayVolume));
                TrituratePropertyChanged(this, null);
            }
        }

        public string TriturateAssayVolume
        {
            get { return _triturateAssayVolume; }
            set
            {
                _triturateAssayVolume = value;
                OnPropertyChanged(nameof(TriturateAssayVolume));
            }
        }
        public string TriturateAssayCycles
        {
            get { return _triturateAssayCycles; }
            set
            {
                _triturateAssayCycles = value;
                OnPropertyChanged(nameof(TriturateAssayCycles));
            }
        }

        public string TriturateAssayHeight
        {
            get { return _triturateAssayHeight; }
            set
            {
                _triturateAssayHeight = value;
                OnPropertyChanged(nameof(TriturateAssayHeight));
            }
        }

        /// <summary>
        /// A parse failure and an out-of-range value give the same message with Min and Max. The
        /// check is inclusive, and only a passing value is written back.
        /// </summary>
        private string ValidateLimits(string propertyName)
        {
            var limit = GetLimitsValidation(propertyName);
            double value;
            if (!TryParseNumericField(propertyName, out value) || !limit.WithinLimitsInclusive(value))
            {
                return string.Format(Resources.LimitValidityErrorMessage_TemplateText, limit.Min, limit.Max);
            }
            SetPropertyValue(propertyName, value);

            return string.Empty;
        }
        
        /// <summary>
        /// Volume and height limits depend on the pipette head count; both cycle fields share one
        /// head-count-independent range.
        /// </summary>
        private LimitsValidation GetLimitsValidation(string propertyName)
        {
            var headCount = _viewModel.FlexSettings.FluidicSettings.PipetteHeadCount;
            if (propertyName.Equals("TriturateAssayVolume"))
            {
                return CompoundTransferSettings.TriturateAssayVolumeValidity(headCount);
            }
            if (propertyName.Equals("TriturateAssayCycles"))
            {
                return CompoundTransferSettings.TriturateCyclesValidity();
            }
            if (propertyName.Equals("TriturateAssayHeight"))
            {
                return CompoundTransferSettings.TriturateAssayHeightValidity(headCount);
            }
            if (propertyName.Equals("TriturateCompoundVolume"))
            {
                return CompoundTransferSettings.TriturateCompoundVolumeValidity(headCount);
            }
            if (propertyName.Equals("TriturateCompoundCycles"))
            {
                return CompoundTransferSettings.TriturateCyclesValidity();
            }

            throw new NotSupportedException("Validation not supported");
        }

        /// <summary>
        /// An unrecognised name returns false with NaN, so ValidateLimits reports it as a limit
        /// error.
        /// </summary>
        private bool TryParseNumericField(string propertyName, out double value)
        {
            if (propertyName.Equals("TriturateCompoundCycles"))
            {
                return double.TryParse(TriturateCompoundCycles, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            if (propertyName.Equals("TriturateCompoundVolume"))
            {
                return double.TryParse(TriturateCompoundVolume, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            if (propertyName.Equals("TriturateAssayCycles"))
            {
                return double.TryParse(TriturateAssayCycles, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            if (propertyName.Equals("TriturateAssayVolume"))
            {
                return double.TryParse(TriturateAssayVolume, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            if (propertyName.Equals("TriturateAssayHeight"))
            {
                return double.TryParse(TriturateAssayHeight, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            value = double.NaN;
            return false;
        }

        private void SetPropertyValue(string propertyName, double value)
        {
            if (propertyName.Equals("TriturateAssayVolume") && Math.Abs(value - _compoundTransferSettings.TriturateAssayVolume) > 0)
            {
                _compoundTransferSettings.TriturateAssayVolume = value;
                TrituratePropertyChanged(this, null);
            }
            
            if (propertyName.Equals("TriturateAssayCycles") && Math.Abs(value - _compoundTransferSettings.TriturateAssayCycles) > 0)
            {
                _compoundTransferSettings.TriturateAssayCycles = (int)value;
                TrituratePropertyChanged(this, null);
            }

            if (propertyName.Equals("TriturateAssayHeight") && Math.Abs(value - _compoundTransferSettings.TriturateAssayHeight) > 0)
            {
                _compoundTransferSettings.TriturateAssayHeight = value;
                TrituratePropertyChanged(this, null);
            }

            // The cycle text is truncated before comparing. For example, with 4 stored cycles, the
            // text "4.8" casts to 4, so nothing is written and no event is raised.
            if (propertyName.Equals("TriturateCompoundCycles") && Math.Abs((int)value - _compoundTransferSettings.TriturateCompoundCycles) > 0)
            {
                _compoundTransferSettings.TriturateCompoundCycles = (int) value;
                TrituratePropertyChanged(this, null);
            }

            if (propertyName.Equals("TriturateCompoundVolume") && Math.Abs(value - _compoundTransferSettings.TriturateCompoundVolume) > 0)
            {
                _compoundTransferSettings.TriturateCompoundVolume = value;
                TrituratePropertyChanged(this, null);
            }

            // Runs after every successful validation, whether or not a value changed.
            _viewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Returns only the requested field's message, or empty for an unknown name, while
        /// IsInError is recomputed from every field, which reruns all enabled validators.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string errorMessage = string.Empty;
                var allValidations = _compoundFieldValidations.Union(_assayFieldValidations).ToArray();
                if (allValidations.Any(obj => obj.Key.Equals(propertyName)))
                {
                    errorMessage = allValidations.FirstOrDefault(obj => obj.Key.Equals(propertyName)).Value();
                }
                IsInError = !string.IsNullOrEmpty(Error);
                return errorMessage;
            }
        }

        /// <summary>
        /// Fields whose flag is off contribute empty strings, so with both flags off this is always
        /// empty.
        /// </summary>
        public string Error
        {
            get
            {
                return _compoundFieldValidations.Union(_assayFieldValidations).Select(validation => validation.Value()).Aggregate((allError, eachError) => allError + "\n" + eachError).Trim();
            }
        }

        /// <summary>
        /// Raising PropertyChanged with an empty name makes WPF re-query every property, including
        /// the indexer for each field; unlike TransferSettingViewModel, this does not recompute any
        /// minimum before revalidating.
        /// </summary>
        public void SyncValidation()
        {
            OnPropertyChanged(string.Empty);
            IsInError = !string.IsNullOrEmpty(Error);
        }
    }
}
