/*
 * View model for the moving-average smoothing window used in data reduction. It reads and writes
 * the window size directly on a shared DataReductionSettings object. When a baseline applies, the
 * constructor fills the list of allowed odd window sizes and makes sure the stored size is one of
 * them. This class raises no property change notifications, so bindings see only the values
 * present at construction or those written through the setter.
 */
using System;
using System.Collections.ObjectModel;
using DocumentModelWrapper;

namespace SoftMaxPro.Reduction.ViewModel
{
    public class ReductionDataSmoothingOptionsViewModel
    {
        private readonly DataReductionSettings _dataReductionSettings;
        /// <summary>
        /// This list is filled only by the constructor and stays empty when smoothing is hidden.
        /// </summary>
        private readonly Collection<int> _movingAverageDataPointsComboItems = new Collection<int>();

        public ReductionDataSmoothingOptionsViewModel(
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

            // Smoothing is offered only when a baseline option applies; otherwise the combo list
            // stays empty.
            if (_dataReductionSettings.BaselineOption == BaselineOptions.NotApplicable)
            {
                IsDataSmoothingVisible = false;
                return;
            }

            IsDataSmoothingVisible = true;

            // The allowed sizes are the odd numbers from 1 to 9, so each window is centred on one
            // point.
            _movingAverageDataPointsComboItems.Add(1);
            _movingAverageDataPointsComboItems.Add(3);
            _movingAverageDataPointsComboItems.Add(5);
            _movingAverageDataPointsComboItems.Add(7);
            _movingAverageDataPointsComboItems.Add(9);

            // Any stored size not in the list, such as 4 or the unset 0, resets to 1 so that the
            // combo shows a valid choice.
            if (!_movingAverageDataPointsComboItems.Contains(_dataReductionSettings.SmoothingWindowPoints))
            {
                _dataReductionSettings.SmoothingWindowPoints = 1;
            }
        }

        public bool IsDataSmoothingVisible { get; private set; }
        public Collection<int> MovingAverageDataPointsComboItems 
        { 
            get
            {
                return _movingAverageDataPointsComboItems;
            }
        }
        public int NumberOfMovingAverageDataPoints 
        { 
            get
            {
                return _dataReductionSettings.SmoothingWindowPoints;
            }
            // The value is stored as given, cast to ushort, without checking it against the combo
            // list.
            set
            {
                _dataReductionSettings.SmoothingWindowPoints = (ushort)value;
            }
        }
    }
}
