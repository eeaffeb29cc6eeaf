/*
 * Turns a set of imported plate reader settings into one tab-delimited line of fourteen fields.
 * The public header method calls one static helper per field in a fixed order and appends each
 * result followed by a tab, so the line ends with a tab. Most field helpers switch on the read
 * type and return an empty string where a field does not apply, so each column keeps its position
 * whatever the read type. Numbers are formatted with the current culture, and row and column
 * indices become one-based values.
 */
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Text;
using SoftMaxPro.Import.ReaderSettings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    internal class MaxlineSettingsExportHelper
    {
        #region Public Methods
        
        /// <summary>
        /// gets a tab delimited header string that encapsulates SoftMax settings
        /// </summary>
        public string GetTabDelimitedSettingsHeader(ImportedPlateDataSettings settings)
        {
            var builder = new StringBuilder();

            // The order of these calls fixes the column positions in the output, so moving one
            // call shifts the meaning of every later column.
            AppendFieldAndTabToStringBuilder(builder, GetIsPreReadUsedField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetKineticPointsField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetKineticReadTimeField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetReadIntervalField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetSpectrumStartField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetSpectrumEndField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetSpectrumStepField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetNumberOfWavelengthsField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetReadWavelengthsField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetFirstColumnField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetNumberOfColumnsField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetNumberOfWellsField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetFirstRowField(settings));
            AppendFieldAndTabToStringBuilder(builder, GetNumberOfRowsField(settings));

            // The returned string keeps the tab appended after the last field, the row count.
            return builder.ToString();
        }

        #endregion

        #region Private Methods

        internal static string GetIsPreReadUsedField(ImportedPlateDataSettings settings)
        {
            // Written as upper-case literals rather than the culture-dependent text of the
            // boolean.
            return settings.IsPreReadUsed ? "TRUE" : "FALSE";
        }

        internal static string GetKineticPointsField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            // Endpoint reads always report one point. Image autofocus and well scan report points
            // per well, kinetic reports time samples and spectrum reports spectral samples. A read
            // type not listed here leaves the field empty.
            switch (settings.ReadType)
            {
                case ReadType.Endpoint:
                    outputValue = "1";
                    break;
                case ReadType.ImageAutofocus:
                case ReadType.WellScan:
                    outputValue = settings.PointsPerWell.ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Kinetic:
                    outputValue = settings.NumberOfTimeSamples.ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Spectrum:
                    outputValue = settings.NumberOfSpectralSamples.ToString(CultureInfo.CurrentCulture);
                    break;
            }

            return outputValue;
        }

        internal static string GetKineticReadTimeField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            switch (settings.ReadType)
            {
                case ReadType.ImageAutofocus:
                case ReadType.WellScan:
                    // For image autofocus and well scan reads, the well scan pattern text goes
                    // into the column that holds run time for kinetic reads.
                    outputValue = settings.WellScanPattern;
                    break;
                case ReadType.Kinetic:
                    outputValue = settings.RunTimeInSeconds.ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Endpoint:
                case ReadType.Spectrum:
                    break;
            }
            return outputValue;
        }

        internal static string GetReadIntervalField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            switch (settings.ReadType)
            {
                case ReadType.ImageAutofocus:
                case ReadType.WellScan:
                    // Scan density takes the place of the kinetic time interval for image
                    // autofocus and well scan reads, sharing one column.
                    outputValue = settings.WellScanDensity.ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Kinetic:
                    outputValue = settings.TimeIntervalInSeconds.ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Endpoint:
                case ReadType.Spectrum:
                    break;
            }

            return outputValue;
        }

        internal static string GetSpectrumStartField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            switch (settings.ReadType)
            {
                // Start, end and step are filled only for spectrum reads, and all three stay empty
                // for every other read type.
                case ReadType.Spectrum:
                    outputValue = settings.GetSpectrumStartWavelength().ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                case ReadType.ImageAutofocus:
                case ReadType.WellScan:
                    break;
            }
            return outputValue;
        }

        internal static string GetSpectrumEndField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            switch (settings.ReadType)
            {
                case ReadType.Spectrum:
                    outputValue = settings.GetSpectrumEndWavelength().ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                case ReadType.ImageAutofocus:
                case ReadType.WellScan:
                    break;
            }
            return outputValue;
        }

        internal static string GetSpectrumStepField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            switch (settings.ReadType)
            {
                case ReadType.Spectrum:
                    outputValue = settings.GetSpectrumStepWavelength().ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                case ReadType.ImageAutofocus:
                case ReadType.WellScan:
                    break;
            }
            return outputValue;
        }

        internal static string GetNumberOfWavelengthsField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            switch (settings.ReadType)
            {
                // Filled for every read type except spectrum, whose wavelengths are described by
                // the start, end and step columns instead.
                case ReadType.Endpoint:
                case ReadType.Kinetic:
                case ReadType.ImageAutofocus:
                case ReadType.WellScan:
                    outputValue = settings.NumberOfSpectralSamples.ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadType.Spectrum:
                    break;
            }

            return outputValue;
        }

        internal static string GetReadWavelengthsField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;
            if (ReadType.Spectrum != settings.ReadType)
            {
                // Each wavelength is concatenated with a trailing space, so 405 and 450 give "405
                // 450 " and an empty list gives an empty string.
                outputValue = settings.GetWavelengths().Aggregate(
                    outputValue,
                    (current, t) => current + (t + " "));
            }
            return outputValue;
        }

        internal static string GetFirstColumnField(ImportedPlateDataSettings settings)
        {
            // Converts the zero-based column index to a one-based value, so index 0 is written as
            // "1".
            return (settings.FirstWell.ColumnIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        internal static string GetNumberOfColumnsField(ImportedPlateDataSettings settings)
        {
            // The span runs from the first well to the last entry of the wells-to-read list, so
            // the list must hold at least one well. A first column index of 2 and a last column
            // index of 7 give 7 - 2 + 1 = "6".
            var wellsToRead = settings.GetWellsToRead();
            return (wellsToRead[wellsToRead.Count - 1].ColumnIndex - settings.FirstWell.ColumnIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        internal static string GetNumberOfWellsField(ImportedPlateDataSettings settings)
        {
            // Built from the plate dimensions, not from the selected wells, so an 8 by 12 plate
            // gives "96" even when fewer wells are read.
            return (settings.PlateNumberOfRows * settings.PlateNumberOfColumns).ToString(CultureInfo.CurrentCulture);
        }

        internal static string GetSweepFixedWavelengthField(ImportedPlateDataSettings settings)
        {
            var outputValue = string.Empty;

            // Only spectrum reads in fluorescence or luminescence mode produce a value, and every
            // other combination returns an empty string.
            if (ReadType.Spectrum == settings.ReadType && (ReadMode.Fluorescence == settings.ReadMode || ReadMode.Luminescence == settings.ReadMode))
            {
                double nothing;
                int nothingInt;
                double minimumWlThatCanBeSwept;
                // Only the first out value, the minimum wavelength that can be swept, is used, and
                // the other two outputs are ignored.
                settings.GetSpectralWavelengthRange(out minimumWlThatCanBeSwept, out nothing, out nothingInt);
                outputValue = minimumWlThatCanBeSwept.ToString(CultureInfo.CurrentCulture);
            }

            return outputValue;
        }

        internal static string GetFirstRowField(ImportedPlateDataSettings settings)
        {
            // Converts the zero-based row index to a one-based value, like the first column field.
            return (settings.FirstWell.RowIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        internal static string GetNumberOfRowsField(ImportedPlateDataSettings settings)
        {
            var wellsToRead = settings.GetWellsToRead();
            // Same span rule as the column count, using row indices. A first row index of 0 and a
            // last row index of 7 give "8".
            return (wellsToRead[wellsToRead.Count - 1].RowIndex - settings.FirstWell.RowIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        internal static void AppendFieldAndTabToStringBuilder(StringBuilder builder, string fieldValue)
        {
            // The tab is appended even when the field is empty, so an empty field still occupies
            // its own column.
            builder.Append(fieldValue);
            builder.Append("\t");
        }

        #endregion
    }
}
