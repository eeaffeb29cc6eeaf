/*
 * Presents one compound transfer's numeric settings as editable text for WPF binding and validates
 * them through IDataErrorInfo. Each field's text is parsed with the invariant culture and checked,
 * either against limits from CompoundTransferSettings (some of which depend on the pipette head
 * count) or against the minimum transfer time. On success, the parsed value is written back into
 * the shared CompoundTransferSettings, raising TransferPropertyChanged when the stored value
 * actually changes and asking the pane view model to refresh its summary. Validation is therefore
 * also the commit path: typed text reaches the model only when a validator runs, through the
 * indexer, Error or SyncValidation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public class TransferSettingViewModel : NotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Indexed by TransferNumber - 1, so transfer 1 gets DarkBlue and transfer 3 DarkGreen; a
        /// number outside 1..3 yields default(Color) through ElementAtOrDefault instead of
        /// throwing.
        /// </summary>
        public static readonly IEnumerable<Color> TransferColors = new[] { Colors.DarkBlue, Colors.DarkRed, Colors.DarkGreen };
        private readonly Flex3SettingsPaneViewModel _viewModel;
        /// <summary>
        /// Maps a bound property name to its validator. The keys must match the names tested in
        /// TryParseNumericField, GetLimitsValidation and SetPropertyValue, and Error runs every
        /// entry on each call.
        /// </summary>
        private readonly Dictionary<string, Func<string>> _fieldValidations = new Dictionary<string, Func<string>>();
        private string _pipetteHeight;
        private string _transferVolume;
        private string _transferRate;
        private string _transferTime;
        private bool _isInError;
        private double _minimumTransferTime;
        /// <summary>
        /// Written only from SetPropertyValue after a valid TransferRate, never from the
        /// constructor, so it stays null until the rate has been validated once.
        /// </summary>
        private string _transferRateValue;

        /// <summary>
        /// Starts with an empty delegate so the class can invoke it without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler TransferPropertyChanged = delegate { };

        public TransferSettingViewModel(CompoundTransferSettings compoundTransferSettings, Flex3SettingsPaneViewModel viewModel)
        {
            _viewModel = viewModel;
            TransferSettings = compoundTransferSettings;
            InitializeValidations();
            TransferNumber = compoundTransferSettings.TransferNumber;
            PipetteHeight = compoundTransferSettings.PipetteHeight.ToString(CultureInfo.InvariantCulture);
            TransferVolume = compoundTransferSettings.TransferVolume.ToString(CultureInfo.InvariantCulture);
            TransferRate = compoundTransferSettings.TransferRate.ToString(CultureInfo.InvariantCulture);
            TransferTime = compoundTransferSettings.TransferTime.ToString(CultureInfo.InvariantCulture);
            MinimumTransferTime = compoundTransferSettings.MinimumDispenseTime;
            // Transfer numbers appear to be 1-based here, hence the -1 when picking the colour.
            TransferColor = TransferColors.ElementAtOrDefault(compoundTransferSettings.TransferNumber - 1);
            // Computing Error runs every validator, so valid fields are also committed back to
            // TransferSettings during construction.
            IsInError = !string.IsNullOrEmpty(Error);
        }

        private void InitializeValidations()
        {
            _fieldValidations.Add("PipetteHeight", ()=> ValidateLimits("PipetteHeight"));
            _fieldValidations.Add("TransferRate", () => ValidateLimits("TransferRate"));
            _fieldValidations.Add("TransferVolume",ValidateTransferVolume);
            _fieldValidations.Add("TransferTime", ValidateTransferTime);
        }

        public int TransferNumber { get; set; }
        internal CompoundTransferSettings TransferSettings { get; }
        public string PipetteHeight
        {
            get { return _pipetteHeight; }
            set
            { 
                _pipetteHeight = value;
                OnPropertyChanged(nameof(PipetteHeight));
            }
        }

        public string TransferVolume
        {
            get { return _transferVolume; }
            set
            {
                _transferVolume = value;
                OnPropertyChanged(nameof(TransferVolume));
            }
        }

        public string TransferRate
        {
            get { return _transferRate; }
            set
            {
                _transferRate = value;
                OnPropertyChanged(nameof(TransferRate));
            }
        }

        public string TransferTime
        {
            get { return _transferTime; }
            set
            {
                _transferTime = value;
                OnPropertyChanged(nameof(TransferTime));
            }
        }

        public double MinimumTransferTime
        {
            get { return _minimumTransferTime; }
            set
            {
                _minimumTransferTime = value; 
                OnPropertyChanged(nameof(MinimumTransferTime));
            }
        }

        public string TransferRateValue
        {
            get { return _transferRateValue; }
            set
            {
                _transferRateValue = value;
                OnPropertyChanged(nameof(TransferRateValue));
            }
        }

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
        /// Returns only the requested field's message, or empty for a name with no validator, but
        /// IsInError is recomputed from all fields, so a single lookup reruns every validator.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string errorMessage = string.Empty;
                if (_fieldValidations.ContainsKey(propertyName))
                {
                    errorMessage = _fieldValidations[propertyName]();
                }
                IsInError = !string.IsNullOrEmpty(Error);
                return errorMessage;
            }
        }

        /// <summary>
        /// Parsing uses the invariant culture, the same culture the constructor formats with, so a
        /// value like "2.5" is parsed the same way it was written.
        /// </summary>
        private bool TryParseNumericField(string propertyName, out double value)
        {
            if (propertyName.Equals("PipetteHeight"))
            {
                return double.TryParse(PipetteHeight, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            if (propertyName.Equals("TransferVolume"))
            {
                return double.TryParse(TransferVolume, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            if (propertyName.Equals("TransferRate"))
            {
                return double.TryParse(TransferRate, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            if (propertyName.Equals("TransferTime"))
            {
                return double.TryParse(TransferTime, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }

            value = double.NaN;
            return false;
        }

        /// <summary>
        /// The overflow check only runs once the limit check has passed and already committed the
        /// parsed volume to TransferSettings; an out-of-range volume reports only the limit
        /// message.
        /// </summary>
        private string ValidateTransferVolume()
        {
            var errorMessage = ValidateLimits("TransferVolume");
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = _viewModel.FlexSettings.FluidicSettings.CheckForOverflowOnAssayWells() ?  Resources.FluidOverflowError_Text : string.Empty;
            }
            return errorMessage;
        }

        /// <summary>
        /// There is no upper bound, only the minimum. For example, with MinimumTransferTime 3, the
        /// text "2" or "abc" yields the error formatted with 3, while "3.7" passes and is stored as
        /// 3 after the int cast.
        /// </summary>
        private string ValidateTransferTime()
        {
            double value;
            if (!TryParseNumericField("TransferTime", out value) || value < MinimumTransferTime)
            {
                return string.Format(Resources.TransferTimeError_TemplateString, MinimumTransferTime);
            }
            SetPropertyValue("TransferTime", value);
            return string.Empty;
        }

        /// <summary>
        /// A parse failure and an out-of-range value produce the same message, showing Min and Max.
        /// The check is inclusive, so a value equal to Min or Max passes.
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
        /// TransferTime has no entry here and throws NotSupportedException, so it must be validated
        /// only through ValidateTransferTime.
        /// </summary>
        private LimitsValidation GetLimitsValidation(string propertyName)
        { 
            var headCount = _viewModel.FlexSettings.FluidicSettings.PipetteHeadCount;
            if (propertyName.Equals("PipetteHeight"))
            {
                return CompoundTransferSettings.PipetteHeightValidity(headCount);
            }
            if (propertyName.Equals("TransferVolume"))
            {
                return CompoundTransferSettings.TransferVolumeValidity(headCount);
            }
            if (propertyName.Equals("TransferRate"))
            {
                return CompoundTransferSettings.TransferRateValidity();
            }
            throw new NotSupportedException("Validation not supported");
        }

        private void SetPropertyValue(string propertyName, double value)
        {
            // Writing and raising the event only when the value differs keeps repeated validation
            // of unchanged text, which happens on every Error read, from firing
            // TransferPropertyChanged.
            if (propertyName.Equals("PipetteHeight") && Math.Abs(value - TransferSettings.PipetteHeight) > 0)
            {
                TransferSettings.PipetteHeight = value;
                TransferPropertyChanged(this, null);
            } 
                
            if (propertyName.Equals("TransferVolume") && Math.Abs(value - TransferSettings.TransferVolume) > 0)
            {
                TransferSettings.TransferVolume = value;
                TransferPropertyChanged(this, null);
            }

            // Rate and time are compared after truncation to int. For example, with stored rate 5,
            // the text "5.9" casts to 5, so nothing is written and no event is raised.
            if (propertyName.Equals("TransferRate") && Math.Abs((int)value - TransferSettings.TransferRate) > 0)
            {
                TransferSettings.TransferRate = (int)value;
                TransferPropertyChanged(this, null);
            }

            // Recomputed on every successful rate validation, even when the stored rate did not
            // change.
            if (propertyName.Equals("TransferRate"))
            {
                // The displayed rate value is derived from the stored rate and the head count, so
                // it is recomputed on every valid rate check.
                TransferRateValue = Flex3TransferIntervalModel.GetDispenseRateValue(TransferSettings, _viewModel.FlexSettings.FluidicSettings.PipetteHeadCount).ToString(CultureInfo.InvariantCulture);
            }

            if (propertyName.Equals("TransferTime") && Math.Abs((int)value - TransferSettings.TransferTime) > 0)
            {
                TransferSettings.TransferTime = (int)value;
                TransferPropertyChanged(this, null);
            }

            // Runs on every successful validation of any field, whether or not anything was
            // written.
            _viewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// Joins every field's message with newlines and trims the ends, so it is empty only when
        /// all validators return empty; blank entries between two errors leave empty lines inside
        /// the text.
        /// </summary>
        public string Error
        {
            get
            {
                return _fieldValidations.Values.Select(validation => validation()).Aggregate((allError, eachError) => allError + "\n" + eachError).Trim();
            }
        }

        /// <summary>
        /// Order matters here. The minimum read time is recalculated on the shared FlexSettings
        /// first, and MinimumDispenseTime is copied afterwards. Raising PropertyChanged with an
        /// empty name then tells WPF that every property changed, so bindings query the indexer
        /// again for each field, and finally IsInError is refreshed.
        /// </summary>
        public void SyncValidation()
        {
            _viewModel.FlexSettings.CalculateMinimumReadTime();
            MinimumTransferTime = TransferSettings.MinimumDispenseTime;
            OnPropertyChanged(string.Empty);
            IsInError = !string.IsNullOrEmpty(Error);
        }
    }
}
