/*
 * Copies legacy 5X reader settings into the SpectraMax L settings model. The Convert…From5X
 * methods fill target objects in place. The small switch methods map 5X enum values to their
 * SpectraMax L counterparts and send any value they do not list to a fixed default. Plate
 * conversion sets settings.Plate and rebuilds the read-area map, and the injection conversion
 * builds its maps from that plate and its dimensions. Wells are addressed by the row-major index
 * row * columns + column that the 5X getters take.
 */
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.ReaderSettings5XConverter;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLSettings.Interface;

namespace SoftMaxPro.ReadersSpecLSettings
{
    public class SpectraMaxLSettingsHelper
    {
        /// <summary>
        /// NO_MWL maps to Absorbance; MWL and every other value map to FL.
        /// </summary>
        public static ReadModeSpecL ConvertFromPothosReadType(PothosReadType pothosReadType)
        {
            switch (pothosReadType)
            {
                case PothosReadType.NO_MWL:
                    return ReadModeSpecL.Absorbance;
                case PothosReadType.MWL:
                    return ReadModeSpecL.FL;
                default:
                    return ReadModeSpecL.FL;
            }
        }

        /// <summary>
        /// Values not listed fall back to DualRead.
        /// </summary>
        public static ReadTypeSpecL ConvertFromReadType5X(ReadType5X readType5X)
        {
            switch (readType5X)
            {
                case ReadType5X.STANDARD:
                    return ReadTypeSpecL.Endpoint;
                case ReadType5X.MULTIREAD:
                    return ReadTypeSpecL.DualRead;
                case ReadType5X.KINETIC:
                    return ReadTypeSpecL.Kinetic;
                case ReadType5X.FAST_KINETIC:
                    return ReadTypeSpecL.FastKinetic;
                default:
                    return ReadTypeSpecL.DualRead;
            }
        }

        public static void ConvertPlateSettingsFrom5X(Legacy5XReaderSettings settings5X, SpectraMaxLSettings settings)
        {
            // The plate is rebuilt from the 5X well count and then loaded by microplate name and
            // group; the column and row counts read below are taken from the settings after this
            // step.
            settings.Plate = new PlateDescriptor(settings5X.Plate.NumberOfWells);
            settings.Plate.LoadPlateDescriptor(settings5X.Plate.Microplate.MicroplateName, settings5X.Plate.Microplate.MicroplateGroup);

            var numberOfColumns = settings.PlateNumberOfColumns;
            var wellPlate = WellHelper.GetWellPlate(numberOfColumns, settings.PlateNumberOfRows);
            settings.ReadAreaSettings = new SpectraMaxLWellSelections(settings.Plate);
            // Cleared so that the map holds only the wells the 5X data marks as read.
            settings.ReadAreaSettings.SelectedRowColumns.Clear();
            for (var i = 0; i < settings.PlateNumberOfRows; i++)
            {
                for (var j = 0; j < numberOfColumns; j++)
                {
                    // Row-major index: on a 12-column plate, row 1, column 3 gives 15, which is
                    // cast to short for the 5X getter.
                    var well = i *  numberOfColumns + j;
                    if (settings5X.GetWellRead((short)well))
                    {
                        settings.ReadAreaSettings.SelectedRowColumns.Add(wellPlate.GetWell(i, j));
                    }
                }
            }

        }

        /// <summary>
        /// The settings object must be the subclass that matches readType; otherwise the as-cast
        /// yields null and the assignment throws NullReferenceException. The default branch treats
        /// FastKinetic and every unlisted read type as fast kinetic.
        /// </summary>
        public static void Convert5XTimeBasedSettings(Legacy5XReaderSettings settings5X, ReadTypeSpecL readType, TimeBasedSettings settings)
        {
            switch (readType)
            {
                case ReadTypeSpecL.Endpoint:
                    (settings as SpectraMaxLSingleTimePointSettings).IntegrateTimeInSeconds = settings5X.MainMeasureTime;
                    break;
                // UseDifferentPreIntegrationTime becomes true only when the 5X pre and main
                // measure times differ.
                case ReadTypeSpecL.DualRead:
                    (settings as SpectraMaxLDualReadSettings).IntegrateTimeInSeconds = settings5X.MainMeasureTime;
                    (settings as SpectraMaxLDualReadSettings).PreIntegrateTimeInSeconds = settings5X.PreMeasureTime;
                    (settings as SpectraMaxLDualReadSettings).UseDifferentPreIntegrationTime = settings5X.MainMeasureTime != settings5X.PreMeasureTime;
                    break;
                case ReadTypeSpecL.Kinetic:
                    (settings as SpectraMaxLKineticSettings).RunTimeInSeconds = settings5X.TotalReadTime;
                    (settings as SpectraMaxLKineticSettings).TimeIntervalInSeconds = settings5X.InterReadInterval;
                    (settings as SpectraMaxLKineticSettings).IntegrateTimeInSeconds = settings5X.MainMeasureTime;
                    break;
                default:
                    (settings as SpectraMaxLFastKineticSettings).NumberOfReadsPerWell = settings5X.FastRepeatCount;
                    (settings as SpectraMaxLFastKineticSettings).IntegrateTimeInSeconds = settings5X.FastMeasureTime;
                    break;
            }

        }


        /// <summary>
        /// Manual, Default and unlisted voltage types copy the calibration wavelength index.
        /// Combined maps to Custom and reads the photon correction bits instead, leaving
        /// RluCalWaveIndex unchanged.
        /// </summary>
        public static void ConvertSensitivitySettingsFrom5X(Legacy5XReaderSettings settings5X, SpectraMaxLSensitivitySettings settings)
        {
            var vType = settings5X.PMTVoltageType;
            switch (vType)
            {
                case PothosVolType.PothosPMTManual:
                    settings.PmtMode = PmtModes.Manual;
                    settings.RluCalWaveIndex = ConvertCalibrationWavelength(settings5X.CalibrateWave);
                    break;
                case PothosVolType.PothosPMTDefault:
                    settings.PmtMode = PmtModes.Fixed;
                    settings.RluCalWaveIndex = ConvertCalibrationWavelength(settings5X.CalibrateWave);
                    break;
                case PothosVolType.PothosPMTCombined:
                    settings.PmtMode = PmtModes.Custom;
                    var customCorrection = settings5X.PhotonCorrectionOption;
                    // A nonzero high byte turns custom correction on and the low byte selects the
                    // calibration; for example, 0x0103 gives true and 3.
                    var useCustomCorrection = (customCorrection & 0xff00/*CUSTOM_CORRECTION_FLAG*/) != 0;
                    settings.UseCustomCorrection = useCustomCorrection;
                    settings.CustomCalibrationToUse = (short)(customCorrection & 0xff/*CUSTOM_CORRECTION_MASK*/);
                    break;
                default:
                    settings.PmtMode = PmtModes.Automatic;
                    settings.RluCalWaveIndex = ConvertCalibrationWavelength(settings5X.CalibrateWave);
                    break;
            }
        }

        /// <summary>
        /// Index order is 620, 665, 740; any other wavelength gives 3.
        /// </summary>
        private static int ConvertCalibrationWavelength(PothosCalWave calWave)
        {
            switch (calWave)
            {
                case PothosCalWave.PothosCalWave620:
                    return 0;
                case PothosCalWave.PothosCalWave665:
                    return 1;
                case PothosCalWave.PothosCalWave740:
                    return 2;
                default:
                    return 3;

            }
        }

        /// <summary>
        /// Replaces both collections and fills exactly six entries, indices 0 to 5, from the 5X
        /// getters.
        /// </summary>
        public static void ConvertPmtSelectionSettingsFrom5X(Legacy5XReaderSettings settings5X, SpectraMaxLPmtSelectionSettings settings)
        {
            settings.PmtSelectAuto = settings5X.PMTAutoSelect;
            settings.PmtRuns = new Collection<int>();
            settings.PmtSelections = new Collection<PothosPMTtype>();
            const int maxPmts = 6;
            for (var i = 0; i < maxPmts; i++)
            {
                settings.PmtRuns.Add(settings5X.GetPmtRun(i));
                settings.PmtSelections.Add(settings5X.GetPmtSelection(i));
            }
        }

        public static void ConvertAutomixSettingsFrom5X(Legacy5XReaderSettings settings5X, SpectraMaxLAutomixSettings settings)
        {
            settings.MixType = ConvertMixType(settings5X.PothosShakeType);
            settings.MixDuration = settings5X.ShakeDuration;
            settings.MixSpeed = settings5X.ShakeSpeed;
            settings.MixDiameter = settings5X.ShakeDiameter;

            settings.ShakeBeforeRead = settings5X.DoShake;
            // DoShakeBetween becomes ShakeBeforeKineticReads, which makes the minimum interval
            // calculator add MixDuration once per interval.
            settings.ShakeBeforeKineticReads = settings5X.DoShakeBetween;
        }

        /// <summary>
        /// Shake types not listed fall back to DoubleOrbital.
        /// </summary>
        private static AutomixType ConvertMixType(PothosShakeType shakeType)
        {
            switch (shakeType)
            {
                case PothosShakeType.PothosShakeOrbital:
                    return AutomixType.Orbital;
                case PothosShakeType.PothosShakeLinear:
                    return AutomixType.Linear;
                case (PothosShakeType)4: // "shorter" linear: no PothosShakeType name in 046
                    return AutomixType.LinearShorter;
                default:
                    return AutomixType.DoubleOrbital;
            }
        }

        public static void ConvertMoreSettingsFrom5X(Legacy5XReaderSettings settings5X, SpectraMaxLMoreSettings moreSettings)
        {
            moreSettings.Aperture = ConvertApertureType(settings5X.ApertureType);
            moreSettings.DarkAdaptOn = settings5X.DarkAdapt;

            // Divided by 60.0 to get minutes; for example, 90 becomes 1.5.
            moreSettings.DarkAdaptDelayInMinutes = settings5X.DarkAdaptDelay / 60.0;

            moreSettings.AppendBarcodeToSectionName = settings5X.BarcodeAppendToSectionName != 0;

            var optionData = settings5X.BarCodeFilenameOption;
            // Bits above the low byte flag whether a barcode file name option was chosen, and a
            // low byte of 0 means the barcode is appended to the file name. For example, 0x0100
            // gives selected with append, and 0x0101 gives selected without append.
            var optionSelected = optionData >> 8;
            moreSettings.BarcodeFileNameOptionSelected = optionSelected > 0;
            var optionValue = optionData & 0xFF;
            moreSettings.AppendBarcodeToFileName = optionValue == 0;
        }

        /// <summary>
        /// Sensitive maps to High; any other non-standard value maps to Highest.
        /// </summary>
        private static ApertureType ConvertApertureType(PothosApertureType aperture)
        {
            switch (aperture)
            {
                case PothosApertureType.PothosApertureStandard:
                    return ApertureType.Standard;
                case PothosApertureType.PothosApertureSensitive:
                    return ApertureType.High;
                default:
                    return ApertureType.Highest;
            }
        }

        /// <summary>
        /// Copies the P and M injector parameters one to one and rebuilds both injector well maps
        /// from the 5X per-well flags; these maps supply the injector well counts used by the
        /// interval calculator.
        /// </summary>
        public static void ConvertInjectionSettingsFrom5X(Legacy5XReaderSettings settings5X, SpectraMaxLSettings settings)
        {
            var injSettings = settings.InjectionSettings;

            injSettings.PInjectorSettings.DoInjection = settings5X.DoPreInject;
            injSettings.PInjectorSettings.InjectorVolume = settings5X.VolumeInjectorP;
            injSettings.PInjectorSettings.InjectionDelay = settings5X.PreDelayTime;
            injSettings.PInjectorSettings.InjectionSpeed = settings5X.InjectSpeedP;
            injSettings.PInjectorSettings.ShakeTime = settings5X.ShakeDurationP;
            injSettings.PInjectorSettings.NumberBaselineReads = settings5X.NoOfBaselineP;

            injSettings.MInjectorSettings.DoInjection = settings5X.DoMeasureInject;
            injSettings.MInjectorSettings.InjectorVolume = settings5X.VolumeInjectorM;
            injSettings.MInjectorSettings.InjectionDelay = settings5X.MeasureDelayTime;
            injSettings.MInjectorSettings.InjectionSpeed = settings5X.InjectSpeedM;
            injSettings.MInjectorSettings.ShakeTime = settings5X.ShakeDurationM;
            injSettings.MInjectorSettings.NumberBaselineReads = settings5X.NoOfBaselineM;

            var numberOfColumns = settings.PlateNumberOfColumns;
            var numberOfRows = settings.PlateNumberOfRows;
            var wellPlate = WellHelper.GetWellPlate(numberOfColumns, numberOfRows);

            // New maps bound to settings.Plate replace any earlier maps, so this relies on the
            // plate already being set, as ConvertPlateSettingsFrom5X does.
            injSettings.PInjectorMap = new SpectraMaxLWellSelections(settings.Plate);
            injSettings.MInjectorMap = new SpectraMaxLWellSelections(settings.Plate);
            injSettings.PInjectorMap.SelectedRowColumns.Clear();
            injSettings.MInjectorMap.SelectedRowColumns.Clear();
            for (short i = 0; i < numberOfRows; i++)
            {
                for (short j = 0; j < numberOfColumns; j++)
                {
                    var well = i *  numberOfColumns + j;
                    // A well joins an injector map only when it is also marked as read, so each
                    // map holds only read wells.
                    if (settings5X.GetWellRead((short)well))
                    {
                        if (settings5X.GetWellInjP((short)well))
                        {
                            injSettings.PInjectorMap.SelectedRowColumns.Add(wellPlate.GetWell(i, j));
                        }
                        if (settings5X.GetWellInjM((short)well))
                        {
                            injSettings.MInjectorMap.SelectedRowColumns.Add(wellPlate.GetWell(i, j));
                        }
                    }
                }
            }

        }
    }
}
