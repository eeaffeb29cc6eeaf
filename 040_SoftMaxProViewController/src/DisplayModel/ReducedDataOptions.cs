/*
 * Holds the display settings for reduced values: a display mode, a low and a high limit (each
 * rounded to two decimals when set), and a formatting name and configuration. Most setters raise
 * change notifications through the base class. ReducedDataColors and
 * IsColorscaleOrGrayscaleSelected are computed from the mode on each read. Equals and GetHashCode
 * look only at IsWithReducedNumberSelected, the mode and the two limits, so options that differ
 * only in formatting compare equal. DeepClone copies those same values and clones the formatting
 * configuration.
 */
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using GALRARIX.Utilities;
using SoftMaxPro.Utilities.NumberFormatting;
using System;

namespace SoftMaxPro.ViewController.DisplayModel
{
    /// <summary>
    /// This class will keep the display settings of the Reduced data.
    /// </summary>
    public class ReducedDataOptions : NotifyPropertyChanged, IDeepCloneable<ReducedDataOptions>, INumberToStringConfigurationContainer
    {
        private double _highLimit;
        private double _lowLimit;
        /// <summary>
        /// With the default Number mode, ReducedDataColors returns an empty list.
        /// </summary>
        private ReducedDisplayMode _selectedDisplayMode = ReducedDisplayMode.Number;
        private string _formatingName;
        private NumberToStringConfiguration _formatingConfiguration;

        public ReducedDataOptions()
        {
            FormatingConfiguration = new NumberToStringConfiguration();
            FormatingName = string.Empty;
        }

        /// <summary>
        /// Gets or sets Formating name
        /// </summary>
        public string FormatingName
        {
            get { return _formatingName; }
            set
            {
                // Assigning the same name again raises no notification.
                if (_formatingName == value)
                    return;
                _formatingName = value;
                OnPropertyChanged(() => FormatingName);
            }
        }

        /// <summary>
        /// Gets or sets Formating Configuration
        /// </summary>
        public NumberToStringConfiguration FormatingConfiguration
        {
            get { return _formatingConfiguration; }
            set
            {
                if (_formatingConfiguration == value)
                    return;
                _formatingConfiguration = value;
                OnPropertyChanged(() => FormatingConfiguration);
            }
        }
        
        /// <summary>
        /// Gets or sets flag whether customized limits are invalidated
        /// </summary>
        public bool IsLimitsInvalidated { get; set; }

        /// <summary>
        /// A plain auto-property, so changing it raises no notification, unlike the mode and
        /// limits.
        /// </summary>
        public bool IsWithReducedNumberSelected { get; set; }

        public ReducedDisplayMode SelectedDisplayMode
        {
            get { return _selectedDisplayMode; }
            set
            {
                // Notifies even when the value is unchanged.
                _selectedDisplayMode = value;
                OnPropertyChanged(() => SelectedDisplayMode);
            }
        }

        public double HighLimit
        {
            get { return _highLimit; }
            set
            {
                // Math.Round with no mode rounds a midpoint to the even digit, so 0.125 is stored
                // as 0.12 and 1.006 as 1.01.
                _highLimit = Math.Round(value, 2);
                OnPropertyChanged(() => HighLimit);
            }
        }

        public double LowLimit
        {
            get { return _lowLimit; }
            set
            {
                _lowLimit = Math.Round(value, 2);
                OnPropertyChanged(() => LowLimit);
            }
        }

        public System.Collections.ObjectModel.Collection<Color> ReducedDataColors
        {
            get
            {
                // A new collection is built on every read, so changes a caller makes to it are not
                // kept.
                var colors = new System.Collections.ObjectModel.Collection<Color>();

                // Grayscale gives LightGray then Black, and ColorMap gives Blue then Red. Any
                // other mode leaves the list empty.
                if (_selectedDisplayMode == ReducedDisplayMode.Grayscale)
                {
                    colors.Add(Colors.LightGray);
                    colors.Add(Colors.Black);
                }
                else if (_selectedDisplayMode == ReducedDisplayMode.ColorMap)
                {
                    colors.Add(Colors.Blue);
                    colors.Add(Colors.Red);
                }

                return colors;
            }
        }

        public bool IsColorscaleOrGrayscaleSelected
        {
            get
            {
                return _selectedDisplayMode == ReducedDisplayMode.ColorMap ||
                    _selectedDisplayMode == ReducedDisplayMode.Grayscale;
            }
        }

        public override int GetHashCode()
        {
            // Uses the same values as Equals, with the limits truncated to int. For example, a
            // false flag (4), a mode whose value is 1, a high limit of 2.75 (2) and a low limit of
            // 0.5 (0) give 4^1^2^0 = 7.
            return (IsWithReducedNumberSelected ? 0 : 4) ^ (int)_selectedDisplayMode ^ (int)HighLimit ^ (int)LowLimit;
        }

        /// <summary>
        /// Create a deep clone of the object.
        /// </summary>
        /// <returns>A deep clone of the object.</returns>
        public ReducedDataOptions DeepClone()
        {
            var result = new ReducedDataOptions();
            result.IsWithReducedNumberSelected = this.IsWithReducedNumberSelected;
            // Writes the field directly, so the clone raises no SelectedDisplayMode notification.
            result._selectedDisplayMode = this._selectedDisplayMode;
            result.HighLimit = this.HighLimit;
            result.LowLimit = this.LowLimit;
            result.FormatingConfiguration = this.FormatingConfiguration.DeepClone();
            result.FormatingName = this.FormatingName;
            return result;
        }

        public override bool Equals(object obj)
        {
            var rdso = obj as ReducedDataOptions;
            if (rdso == null)
                return false;

            // Exact double comparison of the limits; both sides went through the same two-decimal
            // rounding.
            return this.IsWithReducedNumberSelected == rdso.IsWithReducedNumberSelected
                && this._selectedDisplayMode == rdso._selectedDisplayMode
                && this.HighLimit == rdso.HighLimit
                && this.LowLimit == rdso.LowLimit;
        }
    }
}
