/*
 * Builds the persisted on/off switches that choose which region-info measurements are shown, with
 * one boolean parameter per measurement. Two static lists run in parallel and are paired by index:
 * s_measurementNames holds the display strings and s_measurementId holds the fixed parameter
 * names. An entry added to one list must go at the same position in the other. The constructor
 * checks that the counts match, then creates the switches in list order, enabling every
 * measurement up to and including Area by default.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Settings class for the Region Info Component
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class RegionInfoSettings : ParameterSuite
    {
        /// <summary>
        /// Order matters twice here: entry i pairs with s_measurementId[i], and the position of the
        /// Area name sets the cutoff for default-enabled switches.
        /// </summary>
        private static readonly Collection<string> s_measurementNames = new Collection<string>
            {
                UserStrings.RegionInfoAverageIntensityDisplayName,
                UserStrings.RegionInfoStandardDeviationDisplayName,
                UserStrings.RegionInfoIntegratedIntensityDisplayName,
                UserStrings.RegionInfoMinimumIntensityDisplayName,
                UserStrings.RegionInfoMaximumIntensityDisplayName,
                UserStrings.RegionInfoAreaDisplayName,
                UserStrings.RegionInfoSNRDisplayName,
                UserStrings.RegionInfoWidthDisplayName,
                UserStrings.RegionInfoHeightDisplayName,
                UserStrings.RegionInfoPerimeterDisplayName,
                UserStrings.RegionInfoCentroidXDisplayName,
                UserStrings.RegionInfoCentroidYDisplayName,
                UserStrings.RegionInfoIntensityCentroidXDisplayName,
                UserStrings.RegionInfoIntensityCentroidYDisplayName,
                UserStrings.RegionInfoTimeStepDisplayName,
                UserStrings.RegionInfoZStepDisplayName,
                UserStrings.RegionInfoChannelStepDisplayName,
                UserStrings.RegionInfoStagePositionStepDisplayName,
                UserStrings.RegionInfoStagePositionXDisplayName,
                UserStrings.RegionInfoStagePositionYDisplayName,
                UserStrings.RegionInfoZPositionDisplayName,
                UserStrings.RegionInfoZ2PositionDisplayName,
                UserStrings.RegionInfoStageLabelDisplayName,
                UserStrings.RegionInfoWavelengthDisplayName,
                UserStrings.RegionInfoIlluminationSettingDisplayName,
                UserStrings.RegionInfoExposureDisplayName,
                UserStrings.RegionInfoCreationDateDisplayName,
                UserStrings.RegionInfoCreationTimeDisplayName
            };

        /// <summary>
        /// These fixed strings serve as the parameter names, while the display strings come from
        /// UserStrings. Both lists hold 28 entries.
        /// </summary>
        private static readonly Collection<string> s_measurementId = new Collection<string>
            {
                "Average Intensity",
                "Intensity Std. Dev.",
                "Integrated Intensity",
                "Minimum Intensity",
                "Maximum Intensity",
                "Area",
                "Background SNR",
                "Width",
                "Height",
                "Perimeter",
                "Centroid X",
                "Centroid Y",
                "Intensity Center X",
                "Intensity Center Y",
                "TStep",
                "ZStep",
                "ChannelStep",
                "StagePositionStep",
                "StagePositionX",
                "StagePositionY",
                "AbsoluteZPosition",
                "AbsoluteZ2Position",
                "StageLabel",
                "Wavelength",
                "IlluminationSettingName",
                "ExposureTimeMilliseconds",
                "Date",
                "CreationTime"
            };

        /// <summary>
        /// Returns the shared static collection itself, not a copy.
        /// </summary>
        public static Collection<string> RegionInfoDataNames 
        {
            get { return s_measurementNames; }
        }

        /// <summary>
        /// Filled by the constructor with one switch per measurement, in the same order as
        /// RegionInfoDataNames.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public CollectionParameter<ValueParameter<bool>> RegionInfoMeasurementEnableSettings { get; private set; }

        public RegionInfoSettings()
            : base("RegionInfo", "RegionInfo")
        {
            RegionInfoMeasurementEnableSettings =
                CollectionParameter<ValueParameter<bool>>.Create(
                    this,
                    "RegionInfoEnableSettings",
                    string.Empty,
                    string.Empty);

            // Guards the index pairing below. A mismatch throws LogicFailureException before any
            // switch is added.
            if (s_measurementId.Count != s_measurementNames.Count)
            {
                throw new LogicFailureException("Region info measurement Id count does not match with display name count");
            }

            for (int i = 0; i < s_measurementNames.Count; i++)
            {
                // Area sits at index 5, so entries 0 through 5 start enabled: average, standard
                // deviation, integrated, minimum and maximum intensity, and area. The rest start
                // disabled. If the Area name were absent, IndexOf would return -1 and no entry
                // would start enabled.
                bool isEnabled = i <= s_measurementNames.IndexOf(UserStrings.RegionInfoAreaDisplayName);
                string description = string.Format(CultureInfo.CurrentCulture, UserStrings.RegionInfoMeasurementDescription, s_measurementNames[i]);
                // Created with a null first argument, unlike the collection, which passes this. It
                // is attached by the Add call below and formats its description from the shared
                // template.
                var tmpParam = ValueParameter<bool>.Create(
                    null,
                    s_measurementId[i],
                    s_measurementNames[i],
                    description,
                    isEnabled);
                tmpParam.SetIsPersistent(true);
                RegionInfoMeasurementEnableSettings.Add(tmpParam);
            }
        }
    }
}
