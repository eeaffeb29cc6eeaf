using System;
using System.Globalization;
using System.Linq;
using System.Text;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Helper class for Maxline related settings.
    /// </summary>
    public class MaxlineSettingsExportHelper
    {
        // * WARNING: This class is used by external applications, do not change without talking to the software team. *
        // This represents the common code needed to export reader settings. This class does not account for every field that must be
        // exported and only handles the the verticalTabDelim file format.
        // This may have to be created for OLE or ASCII reader because the other fields may be different.
        // However, some of the elements will be common between readers and can be placed here.

        /// <summary>
        /// Create the header row for the ASCII file.
        /// </summary>
        /// <param name="settings">settings to base header row structure off of.</param>
        /// <returns>header structure string</returns>
        public string GetTabDelimitedSettingsHeader(ReaderSettings settings)
        {
            // Every field, including the last, is followed by a tab, so the header always ends
            // with a trailing tab. Consumers depend on this column order, so fields must not be
            // reordered.
            var fieldStringBuilder = new StringBuilder();

            // The first twelve fields are written for every read mode, so their column positions
            // stay the same whatever the mode.
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetIsPreReadUsedField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetKineticPointsField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetKineticReadTimeField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetReadIntervalField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetSpectrumStartField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetSpectrumEndField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetSpectrumStepField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetNumberOfWavelengthsField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetReadWavelengthsField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetFirstColumnField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetNumberOfColumnsField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetNumberOfWellsField(settings));

            // The nine fluorescence and luminescence columns are left out entirely for absorbance
            // and imaging modes, so the first-row and number-of-rows columns move left by nine in
            // those files.
            if (settings.ReadMode != ReadMode.Absorbance && !ReadModeHelper.IsImagingKind(settings.ReadMode))
            {
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetExcitationWavelengthField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetAutoCutoffField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetCutoffFiltersField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetSweepOptionField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetSweepFixedWavelengthField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetFlashesPerWellField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetPmtSettingsField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetStartIntegrationField(settings));
                AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetEndIntegrationField(settings));
            }

            // Row fields come after the optional block, so their position depends on the read
            // mode.
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetFirstRowField(settings));
            AppendFieldAndTabToStringBuilder(fieldStringBuilder, GetNumberOfRowsField(settings));

            return fieldStringBuilder.ToString();
        }

        /// <summary>
        /// Gets the prereadused field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetIsPreReadUsedField(ReaderSettingsBase settings)
        {
            return settings.IsPreReadUsed ? "TRUE" : "FALSE";
        }

        /// <summary>
        /// Gets the kinetic points field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetKineticPointsField(ReaderSettingsBase settings)
        {
            // Read types not listed below yield an empty field rather than a number.
            string kineticPointNumber = string.Empty;

            switch (settings.ReadType)
            {
                case ReadType.Endpoint:
                    kineticPointNumber = "1";
                    break;

                case ReadType.WellScan:
                case ReadType.ImageAutofocus:
                    // Scan and autofocus reads report points per well in the kinetic points
                    // column.
                    kineticPointNumber = settings.PointsPerWell.ToString(CultureInfo.CurrentCulture); // pointspeterwell
                    break;

                case ReadType.Kinetic:
                    kineticPointNumber = settings.NumberOfTimeSamples.ToString(CultureInfo.CurrentCulture); // number of data points per well.
                    break;

                case ReadType.Spectrum:
                    kineticPointNumber = settings.NumberOfSpectralSamples.ToString(CultureInfo.CurrentCulture);
                    break;

                default:
                    break;
            }

            return kineticPointNumber;
        }

        /// <summary>
        /// Gets the kinetic read time field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetKineticReadTimeField(ReaderSettingsBase settings)
        {
            var kineticReadTime = string.Empty;

            switch (settings.ReadType)
            {
                case ReadType.WellScan:
                case ReadType.ImageAutofocus:
                    // For scan reads this column holds the scan pattern text, not a time.
                    kineticReadTime = settings.WellScanPattern;
                    break;

                case ReadType.Kinetic:
                    kineticReadTime = settings.RunTimeInSeconds.ToString(CultureInfo.CurrentCulture);
                    break;

                default:
                    break;
            }

            return kineticReadTime;
        }

        /// <summary>
        /// Gets the read interval field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetReadIntervalField(ReaderSettingsBase settings)
        {
            var readInterval = string.Empty;

            switch (settings.ReadType)
            {
                case ReadType.WellScan:
                case ReadType.ImageAutofocus:
                    // For scan reads this column holds the scan density, not a time interval.
                    readInterval = settings.WellScanDensity.ToString(CultureInfo.CurrentCulture);
                    break;

                case ReadType.Kinetic:
                    readInterval = settings.TimeIntervalInSeconds.ToString(CultureInfo.CurrentCulture);
                    break;

                default:
                    break;
            }

            return readInterval;
        }

        /// <summary>
        /// Gets the spectrum start field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetSpectrumStartField(ReaderSettingsBase settings)
        {
            var spectrumStart = string.Empty;

            switch (settings.ReadType)
            {
                case ReadType.Spectrum:
                    spectrumStart = settings.GetSpectrumStartWavelength().ToString(CultureInfo.CurrentCulture);
                    break;

                default:
                    break;
            }

            return spectrumStart;
        }

        /// <summary>
        /// Get the spectrum end field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>field value string</returns>
        internal static string GetSpectrumEndField(ReaderSettingsBase settings)
        {
            var spectrumEnd = string.Empty;

            switch (settings.ReadType)
            {
                case ReadType.Spectrum:
                    spectrumEnd = settings.GetSpectrumEndWavelength().ToString(CultureInfo.CurrentCulture);
                    break;

                default:
                    break;
            }

            return spectrumEnd;
        }

        /// <summary>
        /// Get the spectrum step field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>field value string</returns>
        internal static string GetSpectrumStepField(ReaderSettingsBase settings)
        {
            var spectrumStepSize = string.Empty;

            switch (settings.ReadType)
            {
                case ReadType.Spectrum:
                    spectrumStepSize = settings.GetSpectrumStepWavelength().ToString(CultureInfo.CurrentCulture);
                    break;

                default:
                    break;
            }

            return spectrumStepSize;
        }

        /// <summary>
        /// Gets the number of wavelengths field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetNumberOfWavelengthsField(ReaderSettingsBase settings)
        {
            // A spectrum read leaves this empty, because its sample count is already written in
            // the kinetic points column.
            var numberOfWavelengths = string.Empty;

            switch (settings.ReadType)
            {
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                case ReadType.WellScan:
                case ReadType.ImageAutofocus:
                    numberOfWavelengths = settings.NumberOfSpectralSamples.ToString(CultureInfo.CurrentCulture);
                    break;

                default:
                    break;
            }

            return numberOfWavelengths;
        }

        /// <summary>
        /// Gets the read wavelength field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetReadWavelengthsField(ReaderSettingsBase settings)
        {
            var readWavelengths = string.Empty;

            if (settings.ReadType != ReadType.Spectrum)
            {
                // Each wavelength is followed by a space, so the result ends with a space; for
                // example, 405 and 490 give "405 490 ". An empty wavelength list gives an empty
                // string.
                readWavelengths = settings.GetWavelengths().Aggregate(readWavelengths, (current, t) => current + t + " ");
            }

            return readWavelengths;
        }

        /// <summary>
        /// Gets the first column field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetFirstColumnField(ReaderSettingsBase settings)
        {
            // Column indexes start at zero, and the export shows them starting at one, so index 0
            // becomes "1".
            return (settings.FirstWell.ColumnIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the number of columns field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetNumberOfColumnsField(ReaderSettingsBase settings)
        {
            // This relies on the last entry of the wells-to-read list being the bottom-right
            // corner of the area read. An empty list would throw.
            var wellsToRead = settings.GetWellsToRead();
            // For example, a first column index of 2 and a last column index of 7 gives 6 columns.
            return (wellsToRead[wellsToRead.Count - 1].ColumnIndex - settings.FirstWell.ColumnIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the number of well field.
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetNumberOfWellsField(ReaderSettingsBase settings)
        {
            // This is the size of the whole plate, not the number of wells selected; for example,
            // 8 rows by 12 columns gives 96.
            return (settings.PlateNumberOfRows * settings.PlateNumberOfColumns).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the excitation field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetExcitationWavelengthField(ISMPReaderSettings settings)
        {
            // Besides the caller's own mode filter, this check also includes ImageAutofocus.
            return (settings.ReadMode == ReadMode.Fluorescence || 
                settings.ReadMode == ReadMode.Luminescence || 
                settings.ReadMode == ReadMode.ImageAutofocus) ? 
                settings.GetExcitationWavelength : string.Empty;
        }

        /// <summary>
        /// Gets the auto cutoff field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>feild value string</returns>
        internal static string GetAutoCutoffField(ISMPReaderSettings settings)
        {
            string autoCutoff = string.Empty;

            if (settings.ReadMode != ReadMode.Fluorescence && 
                settings.ReadMode != ReadMode.ImageAutofocus &&
                settings.ReadMode != ReadMode.Luminescence)
            {
                return autoCutoff;
            }

            autoCutoff = settings.IsAutoCutoff ? "Automatic" : "Manual";
            return autoCutoff;
        }

        /// <summary>
        /// Get the cut off field.
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>field vale string</returns>
        internal static string GetCutoffFiltersField(ISMPReaderSettings settings)
        {
            var cutOffFilter = string.Empty;

            if (settings.ReadMode != ReadMode.Fluorescence && 
                settings.ReadMode != ReadMode.ImageAutofocus &&
                settings.ReadMode != ReadMode.Luminescence)
            {
                return cutOffFilter;
            }

            // Each filter value is followed by a space, so the text ends with a space, as in the
            // read wavelengths field.
            cutOffFilter = settings.GetCutoffFilter().Aggregate(cutOffFilter, (current, t) => current + t + " ");

            return cutOffFilter;
        }

        /// <summary>
        /// Get the sweep option field.
        /// </summary>
        /// <param name="settings">source to grab the field from.</param>
        /// <returns>field value</returns>
        internal static string GetSweepOptionField(ISMPReaderSettings settings)
        {
            var sweepType = string.Empty;

            // The cast assumes every ISMPReaderSettings instance is also a ReaderSettingsBase;
            // otherwise it throws InvalidCastException.
            if (settings.ReadType != ReadType.Spectrum)
            {
                return sweepType;
            }

            if (settings.ReadMode != ReadMode.Fluorescence && 
                settings.ReadMode != ReadMode.Luminescence)
            {
                return sweepType;
            }

            sweepType = settings.EmissionType;
            // Only the two known sweep names get a space added; any other EmissionType value is
            // written out unchanged.
            switch (sweepType)
            {
                case "EmissionSweep":
                    sweepType = "Emission Sweep";
                    break;

                case "ExcitationSweep":
                    sweepType = "Excitation Sweep";
                    break;

                default:
                    break;
            }

            return sweepType;
        }

        /// <summary>
        /// Get the sweep fixed wavelength field.
        /// </summary>
        /// <param name="settings">source ot grab the field from.</param>
        /// <returns>field value</returns>
        internal static string GetSweepFixedWavelengthField(ISMPReaderSettings settings)
        {
            var fixedWavelength = string.Empty;

            if (settings.ReadType != ReadType.Spectrum)
            {
                return fixedWavelength;
            }

            if (settings.ReadMode != ReadMode.Fluorescence &&
                settings.ReadMode != ReadMode.Luminescence)
            {
                return fixedWavelength;
            }

            // If the wavelength settings do not support spectral sweep, the field stays empty
            // instead of failing.
            var spectralSweepSettings = settings.WavelengthSettings as ISpectralSweepSettings;
            if (spectralSweepSettings != null)
            {
                fixedWavelength = spectralSweepSettings.GetSpectralSweepFixedWavelength().ToString(CultureInfo.CurrentCulture);
            }

            return fixedWavelength;
        }

        /// <summary>
        /// Gets the flashes per well field.
        /// </summary>
        /// <param name="settings">source to grab the field from.</param>
        /// <returns>field value</returns>
        internal static string GetFlashesPerWellField(ISMPReaderSettings settings)
        {
            return settings.ReadMode != ReadMode.Absorbance && 
                !ReadModeHelper.IsImagingKind(settings.ReadMode) ?
                settings.FlashPerRead().ToString(CultureInfo.CurrentCulture) : String.Empty;
        }

        /// <summary>
        /// gets the pmt settings field.
        /// </summary>
        /// <param name="settings">source to grab the field from.</param>
        /// <returns>field value</returns>
        internal static string GetPmtSettingsField(ISMPReaderSettings settings)
        {
            var pmtGainSetting = string.Empty;

            // End-point reads always leave the PMT field empty, whatever the read mode.
            if (settings.ReadType == ReadType.Endpoint)
            {
                return pmtGainSetting;
            }

            if (settings.ReadMode != ReadMode.Fluorescence && 
                settings.ReadMode != ReadMode.ImageAutofocus &&
                settings.ReadMode != ReadMode.Luminescence)
            {
                return pmtGainSetting;
            }

            pmtGainSetting = settings.PmtGainSetting.ToString();
            // The enum name "Auto" is written out as "Automatic"; any other value uses its enum
            // name as is.
            if (pmtGainSetting == "Auto")
            {
                pmtGainSetting = "Automatic";
            }

            return pmtGainSetting;
        }

        /// <summary>
        /// Gets the start integration field. 
        /// </summary>
        /// <param name="settings">source to grab the field from.</param>
        /// <returns>field value</returns>
        internal static string GetStartIntegrationField(ISMPReaderSettings settings)
        {
            var startIntegration = string.Empty;

            // Integration times apply only to luminescence; every other mode leaves both fields
            // empty.
            if (settings.ReadMode != ReadMode.Luminescence)
            {
                return startIntegration;
            }

            startIntegration = settings.IntegrationStartTime.ToString(CultureInfo.CurrentCulture);

            return startIntegration;
        }

        /// <summary>
        /// gets the end integration field.
        /// </summary>
        /// <param name="settings">source to grab the field from.</param>
        /// <returns>field value</returns>
        internal static string GetEndIntegrationField(ISMPReaderSettings settings)
        {
            var endIntegration = string.Empty;

            if (settings.ReadMode != ReadMode.Luminescence)
            {
                return endIntegration;
            }

            endIntegration = settings.IntegrationStopTime.ToString(CultureInfo.CurrentCulture);

            return endIntegration;
        }

        /// <summary>
        /// Get the first row field
        /// </summary>
        /// <param name="settings">settings to get the field from</param>
        /// <returns>field value string</returns>
        internal static string GetFirstRowField(ReaderSettingsBase settings)
        {
            // Row indexes start at zero, so they are shifted by one, as with the column index.
            return (settings.FirstWell.RowIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the number of rows field
        /// </summary>
        /// <param name="settings">setings to get the field from</param>
        /// <returns>field value string</returns>
        internal static string GetNumberOfRowsField(ReaderSettingsBase settings)
        {
            var wellsToRead = settings.GetWellsToRead();
            // As with columns, this assumes the last well in the list is the furthest row read,
            // and it throws if the list is empty.
            return (wellsToRead[wellsToRead.Count - 1].RowIndex - settings.FirstWell.RowIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Takes the field value provided and appends a tab to the end of it.
        /// </summary>
        /// <param name="builder">builder appended to</param>
        /// <param name="fieldValue">fieldvalue to append.</param>
        internal static void AppendFieldAndTabToStringBuilder(System.Text.StringBuilder builder, string fieldValue)
        {
            builder.Append(fieldValue);
            builder.Append("\t");
        }
    }
}
