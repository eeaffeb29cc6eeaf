using System;
using BelleRo.DeviceWrapper;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Provides information about which camera parameters 
    /// are changed when other parameters are changed
    /// and about camera parameter behaviors that are specific to certain cameras.
    /// </summary>
    internal static class CameraDeviceParameterDependencyInfo
    {
        /// <summary>
        /// These IDs must match the device's CameraParameter numbering; they are kept as constants
        /// so that case labels can use them.
        /// </summary>
        private const CameraParameter BitsPerPixel = (CameraParameter)142787072;
        private const CameraParameter Exposure = (CameraParameter)142787596;
        private const CameraParameter Gain = (CameraParameter)142788621;
        private const CameraParameter Temperature = (CameraParameter)140165381;
        private const CameraParameter TargetTemperature = (CameraParameter)140166150;
        private const CameraParameter RadiometryMode = (CameraParameter)945471744;
        private const CameraParameter SoftwareRoi = (CameraParameter)1073859840;
        private const CameraParameter WhiteBalanceRedGain = (CameraParameter)1080967425;
        private const CameraParameter WhiteBalanceBlueGain = (CameraParameter)1081000963;
        private const CameraParameter PixelCorrectionEnable = (CameraParameter)134332688;
        private const CameraParameter TargetFrameRate = (CameraParameter)144753155;
        private const CameraParameter BinningVertical = (CameraParameter)140165633;
        private const CameraParameter BinningHorizontal = (CameraParameter)140165635;
        private const CameraParameter RoiHeight = (CameraParameter)134332933;
        private const CameraParameter ReadoutPort = (CameraParameter)141804034;
        private const CameraParameter ReadoutSpeed = (CameraParameter)141805568;
        /// <summary>
        /// A VInputOption value, used only by the option overload of
        /// GetParametersWithValuesAffectedBy.
        /// </summary>
        private const VInputOption VInputFormatOption = (VInputOption)1200;

        /// <summary>
        /// Gets an array of IDs for parameters whose <em>availability</em> is 
        /// (potentially) changed whenever this camera parameter is changed.
        /// </summary>
        /// <param name="parameter">ID of the camera parameter to examine.</param>
        /// <returns>
        /// Array of IDs of camera parameters that may have availability changes
        /// whenever a camera parameter is changed, or null if there are none.
        /// </returns>
        public static CameraParameter[] GetParametersWithAvailabilityAffectedBy(CameraParameter parameter)
        {
            // Null, not an empty array, means no dependents, so callers must check for null.
            CameraParameter[] result = null;

            // Each call builds a new array, so callers may change the result freely.
            switch (parameter) 
            {
            case BitsPerPixel:
                {
                result = new CameraParameter[] 
                {
                    Exposure,
                    Gain
                };
                break;
                }

            // The same dependent may be reached from several triggers; callers must allow for it
            // being refreshed twice.
            case Temperature:
                {
                result = new CameraParameter[] 
                {
                    TargetTemperature
                };
                break;
                }

            case RadiometryMode:
                {
                result = new CameraParameter[] 
                {
                    TargetTemperature
                };
                break;
                }

            case SoftwareRoi:
                {
                result = new CameraParameter[] 
                {
                    WhiteBalanceRedGain,
                    WhiteBalanceBlueGain
                };
                break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets an array of IDs for parameters whose <em>range</em> is 
        /// (potentially) changed whenever this camera parameter is changed.
        /// </summary>
        /// <param name="parameter">ID of the camera parameter to examine.</param>
        /// <returns>
        /// Array of IDs of camera parameters that may have range changes
        /// whenever a camera parameter is changed, or null if there are none.
        /// </returns>
        public static CameraParameter[] GetParametersWithRangeAffectedBy(
            CameraParameter parameter)
        {
            // Null means no range dependents for this parameter.
            CameraParameter[] result = null;
            
            switch (parameter)
            {
            case BitsPerPixel:
                {
                result = new CameraParameter[] 
                {
                    Exposure
                };

                break;
                }

            case PixelCorrectionEnable:
                {
                result = new CameraParameter[] 
                {
                    BitsPerPixel
                };

                break;
                }

            // Changes chain: frame rate affects vertical binning, which in turn affects horizontal
            // binning; callers must follow the chain to catch every change.
            case TargetFrameRate:
                {
                result = new CameraParameter[] 
                {
                    BinningVertical
                };

                break;
                }

            // Changing vertical binning alters horizontal binning, which ties the two axes
            // together.
            case BinningVertical:
                {
                result = new CameraParameter[] 
                {
                    BinningHorizontal
                };

                break;
                }

            case TargetTemperature:
                {
                result = new CameraParameter[] 
                {
                    BitsPerPixel
                };

                break;
                }

            case Temperature:
                {
                result = new CameraParameter[] 
                {
                    BitsPerPixel
                };

                break;
                }

            case RoiHeight:
                {
                result = new CameraParameter[] 
                {
                    BinningHorizontal
                };

                break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets an array of IDs for parameters whose <em>value</em> is 
        /// (potentially) changed whenever this camera parameter is changed.
        /// </summary>
        /// <param name="parameter">ID of the camera parameter to examine.</param>
        /// <returns>
        /// Array of IDs of camera parameters that may have value changes
        /// whenever a camera parameter is changed, or null if there are none.
        /// </returns>
        public static CameraParameter[] GetParametersWithValuesAffectedBy(
            CameraParameter parameter)
        {
            // Null means no value dependents for this parameter.
            CameraParameter[] result = null;
            
            switch (parameter)
            {
            // Only red gain is listed here, though the availability table lists blue gain as well.
            case SoftwareRoi:
                {
                result = new CameraParameter[] 
                {
                    WhiteBalanceRedGain
                };

                break;
                }

            case PixelCorrectionEnable:
                {
                result = new CameraParameter[] 
                {
                    BitsPerPixel
                };

                break;
                }

            case TargetFrameRate:
                {
                result = new CameraParameter[] 
                {
                    BinningVertical
                };

                break;
                }

            case BinningVertical:
                {
                result = new CameraParameter[] 
                {
                    BinningHorizontal
                };

                break;
                }

            case TargetTemperature:
                {
                result = new CameraParameter[] 
                {
                    BitsPerPixel
                };

                break;
                }

            case Temperature:
                {
                result = new CameraParameter[] 
                {
                    BitsPerPixel
                };

                break;
                }

            // Readout speed options depend on the chosen port, so its value may change whenever
            // the port is set.
            case ReadoutPort:
                {
                result = new CameraParameter[] 
                {
                    ReadoutSpeed
                };

                break;
                }

            case RoiHeight:
                {
                result = new CameraParameter[] 
                {
                    BinningHorizontal
                };
                break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets an array of IDs for parameters whose <em>value</em> is 
        /// (potentially) changed whenever this formatted input option is changed.
        /// </summary>
        /// <remarks>
        /// Expected only to return something other than null
        /// for certain formatted input options.
        /// </remarks>
        /// <param name="option">ID of the formatted input option to examine.</param>
        /// <returns>
        /// Array of IDs of camera parameters that may have value changes
        /// whenever the formatted input option is changed, or null if there are none.
        /// </returns>
        public static CameraParameter[] GetParametersWithValuesAffectedBy(
            VInputOption option)
        {
            // Null is returned for every option except the format option.
            CameraParameter[] result = null;
            
            switch (option)
            {
            case VInputFormatOption:
                {
                result = new CameraParameter[] 
                {
                    WhiteBalanceRedGain
                };

                break;
                }
            }

            return result;
        }
    }
}
