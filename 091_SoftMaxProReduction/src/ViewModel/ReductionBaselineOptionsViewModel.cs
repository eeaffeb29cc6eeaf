/*
 * View model for choosing how a baseline is applied to reduced data: absolute, zero or percentage.
 * It reads and writes its state straight through to a shared DataReductionSettings object and
 * keeps no copy of its own. The constructor sets the ranges the baseline values may take and
 * clamps the value for the option already selected. Each later switch of option clamps the value
 * for the new option first, then records the option and raises change notifications. Those
 * notifications go only to the selection properties whose value can differ after the switch.
 */
using System;
using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Reduction.ViewModel
{
    public class ReductionBaselineOptionsViewModel : NotifyPropertyChanged
    {
        private readonly DataReductionSettings _dataReductionSettings;
        private readonly ReductionBaselineMinMaxPoints _reductionBaselineMinMaxPoints;

        public ReductionBaselineOptionsViewModel(
            ReductionViewModelInitializationParameters parameters, 
            DataReductionSettings dataReductionSettings)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (dataReductionSettings == null)
            {
                throw new ArgumentNullException("dataReductionSettings");
            }

            _dataReductionSettings = dataReductionSettings;
            // If no baseline applies, or there are fewer than two kinetic reads, the options are
            // hidden. On this path the limits object is never created, so the value setters and
            // the Zero and Percent selection setters below depend on the visible path having been
            // taken.
            if (_dataReductionSettings.BaselineOption == BaselineOptions.NotApplicable ||
                parameters.NumberOfKineticReads < 2)
            {
                IsBaselineOptionsVisible = false;
                return;
            }

            IsBaselineOptionsVisible = true;

            // Points may range from 1 to the number of kinetic reads. With 5 kinetic reads, a
            // stored BaselinePoints of 0 becomes 1 and a stored 8 becomes 5.
            _reductionBaselineMinMaxPoints = new ReductionBaselineMinMaxPoints(1, parameters.NumberOfKineticReads, 0.001, 9999.0);

            // Only the value for the option selected now is clamped here. The other value is
            // clamped when the user selects that option, in the setters further down.
            if (IsZeroBaselineSelected)
            {
                _reductionBaselineMinMaxPoints.AdjustBaselinePoints(_dataReductionSettings);
            }

            if (IsPercentBaselineSelected)
            {
                _reductionBaselineMinMaxPoints.AdjustBaselineMultiplier(_dataReductionSettings);
            }
        }

        public bool IsBaselineOptionsVisible { get; private set; }
        public int NumberZeroBaselinePoints
        {
            get
            {
                return _dataReductionSettings.BaselinePoints;
            }
            set
            {
                // An out-of-range value throws with a localized message, and the stored value
                // stays as it was. With 5 kinetic reads, 0 and 6 are rejected and 1 to 5 are
                // accepted.
                if (value < _reductionBaselineMinMaxPoints.MinBaselinePoints || 
                    value > _reductionBaselineMinMaxPoints.MaxBaselinePoints)
                {
                    throw new ArgumentException(Properties.Resources.ZeroBaselineInvalidToolTipContent);
                }
                // The cast to ushort follows the range check, so the value is at least
                // MinBaselinePoints when it is cast.
                _dataReductionSettings.BaselinePoints = (ushort)value;
                OnPropertyChanged("NumberZeroBaselinePoints");
            }
        }

        public double PercentBaselineMultiplier
        {
            get
            {
                return _dataReductionSettings.BaselineMultiplier;
            }
            set
            {
                // This uses the same check as the points setter. With the limits set in the
                // constructor, 0.0005 is rejected and 0.001 is accepted.
                if (value < _reductionBaselineMinMaxPoints.MinBaselineMultiplier || 
                    value > _reductionBaselineMinMaxPoints.MaxBaselineMultiplier)
                {
                    throw new ArgumentException(Properties.Resources.PercentBaselineInvalidToolTipContent);
                }
                _dataReductionSettings.BaselineMultiplier = value;
                OnPropertyChanged("PercentBaselineMultiplier");
            }
        }

        /// <summary>
        /// No notification is ever raised for this property, because SetBaselineType is never
        /// called with NotApplicable.
        /// </summary>
        public bool IsBaselineNotApplicable 
        { 
            get
            {
                return _dataReductionSettings.BaselineOption == BaselineOptions.NotApplicable;
            }
        }

        public bool IsAbsoluteBaselineSelected 
        { 
            get
            {
                return _dataReductionSettings.BaselineOption == BaselineOptions.Absolute;
            }
            set
            {
                // Assigning false does nothing. The option changes only when another selection
                // property is set to true, as a radio-button group would.
                if (value)
                {
                    SetBaselineType(BaselineOptions.Absolute);
                }
            }
        }

        public bool IsZeroOrPercentBaselineSelected
        {
            get
            {
                // The non-short-circuit OR evaluates both sides, which gives the same result as ||
                // here.
                return IsZeroBaselineSelected | IsPercentBaselineSelected;
            }
        }

        public bool IsZeroBaselineSelected 
        {
            get
            {
                return _dataReductionSettings.BaselineOption == BaselineOptions.Zero;
            }
            set
            {
                if (!value)
                {
                    return;
                }
                // The point count is clamped before the option switches, so it is within range
                // once Zero is recorded.
                _reductionBaselineMinMaxPoints.AdjustBaselinePoints(_dataReductionSettings);

                SetBaselineType(BaselineOptions.Zero);
            }
        }

        public bool IsPercentBaselineSelected 
        { 
            get
            {
                return _dataReductionSettings.BaselineOption == BaselineOptions.Percentage;
            }
            set
            {
                if (value)
                {
                    _reductionBaselineMinMaxPoints.AdjustBaselineMultiplier(_dataReductionSettings);
                    SetBaselineType(BaselineOptions.Percentage);
                }
            }
        }

        /// <summary>
        /// Returns without raising anything when the option is unchanged. Otherwise it raises
        /// events only for the properties whose value can change. Going from Zero to Percentage
        /// raises IsZeroBaselineSelected and IsPercentBaselineSelected but not the Absolute pair.
        /// Going from Absolute to Zero raises IsAbsoluteBaselineSelected,
        /// IsZeroOrPercentBaselineSelected and IsZeroBaselineSelected.
        /// </summary>
        private void SetBaselineType(BaselineOptions newBaselineOption)
        {
            if (_dataReductionSettings.BaselineOption == newBaselineOption)
            {
                return;
            }

            var oldBaselineOption = _dataReductionSettings.BaselineOption;
            _dataReductionSettings.BaselineOption = newBaselineOption;

            // These relationships must be considered below:
            //     IsAbsoluteBaselineSelected <==> IsZeroOrPercentBaselineSelected
            //     IsZeroBaselineSelected <==> !IsPercentBaselineSelected
            // In other words, Absolute and Zero/Percent are mutually exclusive although the dependent
            //  properties are not mutually exclusive with each other.
            if (oldBaselineOption == BaselineOptions.Absolute || 
                newBaselineOption == BaselineOptions.Absolute)
            {
                OnPropertyChanged("IsAbsoluteBaselineSelected");
                OnPropertyChanged("IsZeroOrPercentBaselineSelected");
            }

            if (oldBaselineOption == BaselineOptions.Zero ||
                newBaselineOption == BaselineOptions.Zero)
            {
                OnPropertyChanged("IsZeroBaselineSelected");
            }

            if (oldBaselineOption == BaselineOptions.Percentage ||
                newBaselineOption == BaselineOptions.Percentage)
            {
                OnPropertyChanged("IsPercentBaselineSelected");
            }
        }
    }
}
