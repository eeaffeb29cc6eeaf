/*
 * View model for whether raw data is interpolated and whether the interpolation runs across
 * channels or across wells. It stores every choice directly on a shared DataReductionSettings
 * object. The constructor decides, once, whether the section is visible and whether channel
 * interpolation can apply at all. Channel and well interpolation are two views of one stored flag.
 */
using System;
using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Reduction.ViewModel
{
    public class ReductionInterpolateRawDataOptionsViewModel : NotifyPropertyChanged
    {
        private readonly DataReductionSettings _dataReductionSettings;

        public ReductionInterpolateRawDataOptionsViewModel(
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

            // The section is shown only when there is more than one kinetic read and the settings
            // report that flex transformations apply. With a single read it is hidden whatever
            // that flag says.
            IsInterpolateRawDataVisible = 
                (parameters.NumberOfKineticReads > 1) &&
                _dataReductionSettings.FlexTransformationsApplicable;
            // Across-channel interpolation needs at least two wavelengths. With one wavelength,
            // ChannelInterpolationEnabled stays false even when interpolation is on.
            ChannelInterpolationApplicable = parameters.NumberOfWavelengths > 1;
        }

        public bool IsInterpolateRawDataVisible { get; private set; }

        private bool ChannelInterpolationApplicable 
        { 
            get; 
            set;
        }

        /// <summary>
        /// This property raises no event of its own; its notification comes from the
        /// DoRawDataInterpolation setter, since that is the only changing input.
        /// </summary>
        public bool ChannelInterpolationEnabled 
        { 
            get
            {
                return DoRawDataInterpolation && ChannelInterpolationApplicable;
            }
        }

        public bool DoRawDataInterpolation
        { 
            get
            {
                return _dataReductionSettings.Interpolate;
            }
            set
            {
                // Notifications are raised only on a real change, and include the dependent
                // ChannelInterpolationEnabled.
                if (_dataReductionSettings.Interpolate != value)
                {
                    _dataReductionSettings.Interpolate = value;
                    OnPropertyChanged("DoRawDataInterpolation");
                    OnPropertyChanged("ChannelInterpolationEnabled");
                }
            }
        }

        public bool ChannelInterpolation 
        { 
            get
            {
                return _dataReductionSettings.ChannelInterpolation;
            }
            set
            {
                _dataReductionSettings.ChannelInterpolation = value;
            }
        }

        public bool WellInterpolation 
        { 
            get
            {
                return !ChannelInterpolation;
            }
            // Setting WellInterpolation to true stores ChannelInterpolation as false, and the
            // reverse.
            set
            {
                ChannelInterpolation = !value;
            }
        }
    }
}
