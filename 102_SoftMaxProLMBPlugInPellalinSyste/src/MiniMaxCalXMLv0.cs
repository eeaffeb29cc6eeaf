/*
 * Describes the MiniMax.cal calibration data as an XML-serializable object: stage offsets, maximum
 * transmitted-light exposure, excitation LEDs, emission filters, dark image file name and
 * well-bottom focus offset. Static factory methods build it from built-in defaults for an
 * instrument model or from an older-version calibration object. Each construction path goes
 * through the private model constructor, which first sets common defaults and a transmitted-light
 * entry and then adds model-specific hardware. Equality and hashing compare the lists element by
 * element through the LED and filter classes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    /// <summary>
    /// This class deserializes a MiniMax.cal XML file.
    /// </summary>
    public class MiniMaxCalXMLv0
    {
        /// <summary>
        /// Every constructor path writes this into Version, so newly built objects carry this
        /// value. A deserialized object ends up with the file's Version element if the file has
        /// one.
        /// </summary>
        internal const string VERSION = "1.0";

        /// <summary>
        /// Instrument models that have a default calibration.
        /// SMM200 - TL and one excitation LED, one emission filter
        /// SMM300 - TL and two excitation LEDs, one dual-band emission filter
        /// SMM500 - no default calibration
        /// </summary>
        private enum SMMModel
        {
            None,
            SMM200,
            SMM300,
            SMM500,
        }

        public string Version { get; set; }

        public double A1XOffsetUM { get; set; }

        public double A1YOffsetUM { get; set; }

        public int MaximumTLExposureMS { get; set; }

        /// <summary>
        /// The list fields are readonly but are still reassigned inside the constructor, which C#
        /// allows; every non-throwing constructor path replaces these initializer values.
        /// </summary>
        [XmlArrayItem("ExcitationLED")]
        public readonly List<ExcitationLEDXMLv0> ExcitationLEDs = new List<ExcitationLEDXMLv0>();

        [XmlArrayItem("EmissionFilter")]
        public readonly List<EmissionFilterXMLv0> EmissionFilters = new List<EmissionFilterXMLv0>();

        public string DarkImageFileName { get; set; }

        public double FocusOffsetWellBottomThicknessUM { get; set; }

        /// <summary>
        /// The numeric form of the transmitted-light wavelength; the TL entry stores it as the text
        /// "0" in CenterWavelengthNM.
        /// </summary>
        internal const double TLWavelengthNm = 0;

        /// <summary>
        /// Starts from the SMM200 defaults and overlays the values that the older calibration
        /// holds, through the private constructor that takes SmmCalibrationV00.
        /// </summary>
        internal static MiniMaxCalXMLv0 CreateFromPreviousVersion(SmmCalibrationV00 calV00)
        {
            return new MiniMaxCalXMLv0(calV00);
        }

        internal static MiniMaxCalXMLv0 CreateDefaultSMM200()
        {
            return new MiniMaxCalXMLv0(SMMModel.SMM200);
        }

        internal static MiniMaxCalXMLv0 CreateDefaultSMM300()
        {
            return new MiniMaxCalXMLv0(SMMModel.SMM300);
        }

        internal static MiniMaxCalXMLv0 CreateDefaultSMM500()
        {
            return new MiniMaxCalXMLv0(SMMModel.SMM500);
        }

        /// <summary>
        /// Gives a calibration with no LEDs and no filters, not even the transmitted-light entry,
        /// because the None case clears both lists.
        /// </summary>
        internal static MiniMaxCalXMLv0 CreateDefaultEmpty()
        {
            return new MiniMaxCalXMLv0(SMMModel.None);
        }

        /// <summary>
        /// The parameterless constructor gives the same empty result as CreateDefaultEmpty: no LEDs
        /// and no filters.
        /// </summary>
        private MiniMaxCalXMLv0() : this(SMMModel.None) {}

        /// <summary>
        /// The transmitted-light pseudo-LED uses CenterWavelengthNM "0", which is what
        /// HasTransmittedLightLED and ExcitationChannel.GetChannel look for. Its power and filter
        /// values are zero, and ShadingCorrectionFileName is left null.
        /// </summary>
        internal static ExcitationLEDXMLv0 CreateExcitationLEDForTL()
        {
            return new ExcitationLEDXMLv0
                       {
                           PartNumber = "TL-Cartridge",
                           CenterWavelengthNM = "0",
                           Power = 0,
                           FilterCenterWavelengthNM = 0.0,
                           FilterPassbandNM = 0.0
                       };
        }

        /// <summary>
        /// Sets the defaults shared by all models first: the version, zero A1 offsets, 10 for
        /// MaximumTLExposureMS and 500 for FocusOffsetWellBottomThicknessUM. These values stay in
        /// place for the None case too.
        /// </summary>
        private MiniMaxCalXMLv0(SMMModel model)
        {
            Version = VERSION;
            A1XOffsetUM = 0;
            A1YOffsetUM = 0;
            MaximumTLExposureMS = 10;
            FocusOffsetWellBottomThicknessUM = 500;

            // Every model starts with the transmitted-light entry at index 0, so model LEDs added
            // below sit at index 1 and after.
            ExcitationLEDs = new List<ExcitationLEDXMLv0> {CreateExcitationLEDForTL()};
            EmissionFilters = new List<EmissionFilterXMLv0>();

            switch (model)
            {
                // The SMM200 result has two LEDs (TL, then "460") and one filter at position "1"
                // with a single passband.
                case SMMModel.SMM200:
                    ExcitationLEDs.Add(new ExcitationLEDXMLv0
                                           {
                                               PartNumber = "5020676",
                                               CenterWavelengthNM = "460",
                                               Power = 500,
                                               FilterCenterWavelengthNM = 460,
                                               FilterPassbandNM = 34
                                           });
                    EmissionFilters.Add(new EmissionFilterXMLv0
                                            {
                                                Position = FilterPosition.Position1.Value,
                                                PartNumber = "5019004",
                                                PixelShiftX = 0,
                                                PixelShiftY = 0,
                                                Passbands = new List<EmissionPassbandXMLv0>
                                                                    {
                                                                        new EmissionPassbandXMLv0
                                                                            {
                                                                                CenterWavelengthNM = 535.0,
                                                                                PassbandNM = 600.0,
                                                                                FocusOffsetUM = 0.0,
                                                                                FocusOffsetTemperatureC = 0.0
                                                                            }
                                                                    }
                                            });
                    break;
                // The SMM300 result has three LEDs (TL, "456", "625") and one filter at position
                // "1" with two passbands, centred at 541.0 and 713.5.
                case SMMModel.SMM300:
                    ExcitationLEDs.Add(new ExcitationLEDXMLv0
                                           {
                                               PartNumber = "5020676",
                                               CenterWavelengthNM = "456",
                                               Power = 500,
                                               FilterCenterWavelengthNM = 460,
                                               FilterPassbandNM = 34
                                           });
                    ExcitationLEDs.Add(new ExcitationLEDXMLv0
                                           {
                                               PartNumber = "5027539",
                                               CenterWavelengthNM = "625",
                                               Power = 500,
                                               FilterCenterWavelengthNM = 623,
                                               FilterPassbandNM = 32
                                           });


                    EmissionFilters.Add(new EmissionFilterXMLv0
                                            {
                                                Position = FilterPosition.Position1.Value,
                                                PartNumber = "5019005",
                                                PixelShiftX = 0,
                                                PixelShiftY = 0,
                                                Passbands = new List<EmissionPassbandXMLv0>
                                                                    {
                                                                        new EmissionPassbandXMLv0
                                                                            {
                                                                                CenterWavelengthNM = 541.0,
                                                                                PassbandNM = 108.0,
                                                                                FocusOffsetUM = 0.0,
                                                                                FocusOffsetTemperatureC = 0.0
                                                                            },
                                                                        new EmissionPassbandXMLv0
                                                                            {
                                                                                CenterWavelengthNM = 713.5,
                                                                                PassbandNM = 123.0,
                                                                                FocusOffsetUM = 0.0,
                                                                                FocusOffsetTemperatureC = 0.0
                                                                            }
                                                                    }
                                            });
                    break;
                case SMMModel.SMM500:
                    throw new NotImplementedException();
                case SMMModel.None:
                    // Replaces the lists built above, so the TL entry added at the start is
                    // dropped and both lists end empty.
                    ExcitationLEDs = new List<ExcitationLEDXMLv0>();
                    EmissionFilters = new List<EmissionFilterXMLv0>();
                    break;
                default:
                    // Reached only for a value outside the enum, such as one cast from an integer.
                    throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Chaining to the SMM200 constructor first guarantees that the indexes used below exist.
        /// ExcitationLEDs[1] is the "460" LED after TL at index 0, and
        /// EmissionFilters[0].Passbands[0] is the filter's only passband. For example, a V00
        /// calibration with IlluminationPower 300 gives that LED a Power of 300, while the TL entry
        /// keeps Power 0.
        /// </summary>
        private MiniMaxCalXMLv0(SmmCalibrationV00 calV00) : this(SMMModel.SMM200)
        {
            A1XOffsetUM = calV00.A1XOffsetUM;
            A1YOffsetUM = calV00.A1YOffsetUM;
            MaximumTLExposureMS = calV00.MaximumTLExposureMS;
            ExcitationLEDs[1].Power = calV00.IlluminationPower;
            EmissionFilters[0].Passbands[0].FocusOffsetUM = calV00.FocusOffsetBlueLightUM;
        }

        /// <summary>
        /// Searches the LED list for the text "0" written by CreateExcitationLEDForTL; an empty
        /// list, as from CreateDefaultEmpty, gives false. Each LED's CenterWavelengthNM must be
        /// non-null, since Equals is called on it.
        /// </summary>
        internal bool HasTransmittedLightLED()
        {
            if (ExcitationLEDs.Count < 1)
            {
                return false;
            }

            foreach (ExcitationLEDXMLv0 led in ExcitationLEDs)
            {
                if (led.CenterWavelengthNM.Equals("0"))
                {
                    return true;
                }
            }
            return false;
        }

        #region IEquatable
        /// <summary>
        /// Version and DarkImageFileName go through the static Equals, so null on both sides counts
        /// as equal; the doubles must match exactly.
        /// </summary>
        public bool Equals(MiniMaxCalXMLv0 other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Lists compare element by element; FocusOffsetWellBottomThicknessUM is left out here
            // although the hash uses it.
            return other.ExcitationLEDs.SequenceEqual(ExcitationLEDs) &&
                   other.EmissionFilters.SequenceEqual(EmissionFilters) &&
                   Equals(other.Version, Version) &&
                   other.A1XOffsetUM.Equals(A1XOffsetUM) &&
                   other.A1YOffsetUM.Equals(A1YOffsetUM) &&
                   other.MaximumTLExposureMS == MaximumTLExposureMS &&
                   Equals(other.DarkImageFileName, DarkImageFileName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof (MiniMaxCalXMLv0))
            {
                return false;
            }
            return Equals((MiniMaxCalXMLv0) obj);
        }

        public override int GetHashCode()
        {
            unchecked // allows arithmetic operations and conversions to overflow without errors
            {
                // Each list is folded into one number element by element, with null entries
                // counting as 0. An empty list and a list holding one null entry therefore both
                // contribute 0.
                int result = ExcitationLEDs.Aggregate(0, (h, l) => (h*397) ^ (l != null ? l.GetHashCode() : 0));
                result = (result*397) ^ EmissionFilters.Aggregate(0, (h, f) => (h*397) ^ (f != null ? f.GetHashCode() : 0));
                result = (result*397) ^ (Version != null ? Version.GetHashCode() : 0);
                result = (result*397) ^ A1XOffsetUM.GetHashCode();
                result = (result*397) ^ A1YOffsetUM.GetHashCode();
                result = (result*397) ^ MaximumTLExposureMS;
                result = (result*397) ^ FocusOffsetWellBottomThicknessUM.GetHashCode();
                result = (result*397) ^ (DarkImageFileName != null ? DarkImageFileName.GetHashCode() : 0);
                return result;
            }
        }
        #endregion
    }
}
