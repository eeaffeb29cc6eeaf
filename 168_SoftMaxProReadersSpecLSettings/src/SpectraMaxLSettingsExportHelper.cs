using System;
using System.Linq;
using System.Text;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using GALRARIX.Utilities;
using System.Xml.Linq;
using SoftMaxPro.Readers.CommonSettingsComponents;
using SoftMaxPro.ReaderInterface;
using System.Globalization;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// This class mimics what was done in old C++ code
    /// 
    /// If you add a new setting, you must update all the related functions here.
    /// 
    /// NOTE LIMITATION:
    ///  in the "Read Tab-Delimited Settings..." on the Group Properties dialog, 
    ///  the "Last Column Read" field on the SpectraMax ABS can only show up to a maximum of 12 columns 
    ///  and the "Last Row Read" filed on the same SpectraMax ABS can only show up to a maximum of 8 rows.  
    ///  Also plates are double layered for both ABS and Fluorescence, meaning either 8 x 12, 16 x 12 or 32 x 12.  
    ///  Single layer plates are automatically duplicated for both ABS and Fluorescence, except when high
    ///  resolution fluorescence plates are selected.  
    /// </summary>
    public class SpectraMaxLSettingsExportHelper
    {
        /// <summary>
        /// Get header fro tab-delimited settings for MAXLINE single read and/or tabular read.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string GetTabDelimitedSettingsHeader(SpectraMaxLSettings settings)
        {
            // Every field, including the last, is followed by a tab, so the header always ends in
            // a tab. Consumers split on position, so adding, removing or reordering a field shifts
            // every later column.
            StringBuilder tabDelimStringBuilder = new StringBuilder();

            // Read tab sequence alternate
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, "FALSE");

            // Kinetic Points
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetKineticPointsField(settings));

            // Kinetic Read Time
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetKineticReadTimeField(settings));

            // Read Interval
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetReadIntervalField(settings));

            // Appending reserved field(s).
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);
            // These three empty fields only hold column positions; they must stay so the
            // wavelength count lands in the same column as before.
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);

            // Number of wavelengths
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetNumberOfWavelengthsField(settings));

            // Wavelength One and Two.
            string wavelengths = (settings.ReadModeSpecL == ReadModeSpecL.Luminescence)
                                     ? "0" : "0 0";
            // The wavelength values are placeholders: one zero for Monochromatic and two
            // space-separated zeros otherwise, matching the count written just above.
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, wavelengths);

            #region First, Last Column, Number Columns, Number of Wells

            // First Column
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetFirstColumnField(settings));
            // Last Column
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetNumberOfColumnsField(settings));
            // Number of Wells
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetNumberOfWellsField(settings));
            #endregion

            // Appending reserved field(s).
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);
            // These fixed values fill positions the header format requires; their order must stay
            // as written, because the first and last row fields are read by position after them.
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, "Automatic");
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, "6");
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, "Automatic");
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, string.Empty);

            #region First Row, Number of Rows
            // First Row
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetFirstRowField(settings));
            // Last Row
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, GetNumberOfRowsField(settings));
            #endregion

            // Appending reserved field.
            AppendFieldAndTabToStringBuilder(tabDelimStringBuilder, "None");

            return tabDelimStringBuilder.ToString();
        }

        /// <summary>
        /// Get settings Xdocument to be used in ExportToTabDelimited function.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static XElement GetSettingsXElement(SpectraMaxLSettings settings)
        {
            XElement root = new XElement("InstrumentSettings");

            // The attributes are added before the child elements, and the children are added in a
            // fixed order: automix, more settings, sensitivity, injection, wavelengths, then
            // kinetic.
            root.Add(new XAttribute("ReadMode", settings.GetNonMaxlineReadModeString()));
            root.Add(new XAttribute("ReadType", settings.GetNonMaxlineReadTypeString()));
            root.Add(new XAttribute("PlateType", settings.Plate.Microplate.MicroplateName));
            root.Add(GetAutomixSettingsXElement(settings.AutomixSettings));
            root.Add(GetMoreSettingsXElement(settings.MoreSettings));
            root.Add(GetSensitivitySettingsXElement(settings.SensitivitySettings));
            root.Add(GetInjectionSettingsXElement(settings.InjectionSettings));
            root.Add(GetWavelengthSettingsXElement(settings));
            // Kinetic settings are only present for Kinetic and FastKinetics reads, so the element
            // is left out rather than written empty.
            XElement kinetic = GetKineticSettingsXElement(settings);
            if (kinetic != null)
            {
                root.Add(kinetic);
            }

            return root;
        }

        #region Help Functions

        #region Get Tab Header Field Funtions
        /// <summary>
        /// Kinetic point number if time base reads (Kinetic, FastKinetic, ...etc)
        /// 1 in case of single read and spectral scan.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetKineticPointsField(SpectraMaxLSettings settings)
        {
            string strKinetic = string.Empty;

            // Any read type not listed here yields an empty field rather than a count.
            switch (settings.ReadTypeSpecL)
            {
                case ReadTypeSpecL.Endpoint:
                case ReadTypeSpecL.DualRead:
                    strKinetic = "1";               // 1 in case of single read and spectral scan.
                    break;

                case ReadTypeSpecL.Kinetic:
                    // NumberOfTimeSamples is written in the current culture, so digit grouping
                    // depends on the machine's regional settings.
                    strKinetic =
                        settings.NumberOfTimeSamples.ToString(
                            CultureInfo.CurrentCulture);
                    break;

                case ReadTypeSpecL.FastKinetic:
                    strKinetic =
                        settings.NumberOfTimeSamples.ToString(
                            CultureInfo.CurrentCulture);
                    break;
            }

            return strKinetic;
        }

        /// <summary>
        /// Kinetic read time.  Total run time of a Kinetic read in seconds (third field, KineticReads from MAXLINE).
        /// Empty in other cases.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetKineticReadTimeField(SpectraMaxLSettings settings)
        {
            string strReadTime = string.Empty;

            switch (settings.ReadTypeSpecL)
            {
                case ReadTypeSpecL.Kinetic:
                    strReadTime =
                        settings.RunTimeInSeconds.ToString(CultureInfo.CurrentCulture);
                    break;
                case ReadTypeSpecL.Endpoint:
                    // Do nothing.
                    break;
                case ReadTypeSpecL.DualRead:
                    // Do nothing.
                    break;
                case ReadTypeSpecL.FastKinetic:
                    // Do nothing.
                    break;
            }

            return strReadTime;
        }


        /// <summary>
        ///  Read interval.  Interval in seconds between kinetic reads.  
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetReadIntervalField(SpectraMaxLSettings settings)
        {
            string strReadInterval = string.Empty;

            switch (settings.ReadTypeSpecL)
            {
                case ReadTypeSpecL.Kinetic:
                    strReadInterval =
                        settings.TimeIntervalInSeconds.ToString(
                            CultureInfo.CurrentCulture);
                    break;
                case ReadTypeSpecL.Endpoint:
                    // Do nothing.
                    break;
                case ReadTypeSpecL.DualRead:
                    // Do nothing.
                    break;
                case ReadTypeSpecL.FastKinetic:
                    // Do nothing.
                    break;
            }

            return strReadInterval;
        }

        /// <summary>
        /// Get number of wavelengths in the settings.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetNumberOfWavelengthsField(SpectraMaxLSettings settings)
        {
            string strNumWaveLengths = string.Empty;

            // Only Monochromatic and Cuvette are mapped; any other read mode yields an empty
            // field. The header and XML count every non-Monochromatic mode as two wavelengths, so
            // these can disagree for other modes.
            switch (settings.ReadModeSpecL)
            {
                case ReadModeSpecL.Luminescence:
                    strNumWaveLengths = "1";
                    break;

                case ReadModeSpecL.Cuvette:
                    strNumWaveLengths = "2";
                    break;
            }

            return strNumWaveLengths;
        }

        /// <summary>
        /// Get first column (only valid if read mode is selections only).
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetFirstColumnField(ReaderSettingsBase settings)
        {
            int firstColIndex;
            int lastColIndex;

            if (!GetFirstAndLastColumnIndex(settings, out firstColIndex, out lastColIndex))
            {
                // When no column selection can be found, the first column falls back to 1, meaning
                // the whole plate starts at the first column.
                return 1.ToString(CultureInfo.CurrentCulture);
            }

            return (firstColIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// get number of columns from settings.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetNumberOfColumnsField(ReaderSettingsBase settings)
        {
            int firstColIndex;
            int lastColIndex;

            if (!GetFirstAndLastColumnIndex(settings, out firstColIndex, out lastColIndex))
            {
                return settings.PlateNumberOfColumns.ToString(CultureInfo.CurrentCulture);
            }

            // The result is a column count, not the last column index. For example, first index 2
            // and last index 5 give 5 - 2 + 1 = 4 columns.
            return (lastColIndex - firstColIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// return false if more than 12 cols selected (all cols).
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="firstColIndex"></param>
        /// <param name="lastColIndex"></param>
        /// <returns></returns>
        private static bool GetFirstAndLastColumnIndex(ReaderSettingsBase settings, out int firstColIndex,
                                                         out int lastColIndex)
        {
            // These defaults are inverted (first = columns - 1, last = 0) so that callers never
            // use them: callers only read the indices when this returns true.
            lastColIndex = 0;
            firstColIndex = settings.PlateNumberOfColumns - 1;

            SpectraMaxLSettings maxlineSettings = settings as SpectraMaxLSettings;
            if (maxlineSettings == null)
            {
                return false;
            }

            SpectraMaxLWellSelections maxlineWellSel = maxlineSettings.ReadAreaSettings as SpectraMaxLWellSelections;
            // Returns false unless the settings are SpectraMaxL settings with a well-selection
            // read area that reports a column range.
            return maxlineWellSel != null && maxlineWellSel.GetFirstAndLastSelectedColumnIndex(out firstColIndex, out lastColIndex);
        }

        /// <summary>
        /// Get number of wells in the plate.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetNumberOfWellsField(ReaderSettingsBase settings)
        {
            // This is the full plate size regardless of the selection; for example, 8 rows x 12
            // columns gives 96.
            return (settings.PlateNumberOfRows * settings.PlateNumberOfColumns).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// get first selected row.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetFirstRowField(ReaderSettingsBase settings)
        {
            int firstRowIndex;
            int lastRowIndex;

            if (!GetFirstAndLastRowIndex(settings, out firstRowIndex, out lastRowIndex))
            {
                return 1.ToString(CultureInfo.CurrentCulture);
            }

            return (firstRowIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Get number of rows in the plate.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static string GetNumberOfRowsField(ReaderSettingsBase settings)
        {
            int firstRowIndex;
            int lastRowIndex;

            if (!GetFirstAndLastRowIndex(settings, out firstRowIndex, out lastRowIndex))
            {
                return settings.PlateNumberOfRows.ToString(CultureInfo.CurrentCulture);
            }


            // This is a row count; for example, first index 0 and last index 7 give 8 rows.
            return (lastRowIndex - firstRowIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// return false if more than 8 rows selected (each row).
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <returns></returns>
        private static bool GetFirstAndLastRowIndex(ReaderSettingsBase settings, out int firstRowIndex,
                                                      out int lastRowIndex)
        {
            // As with the columns, the inverted defaults are placeholders that are only meaningful
            // when this returns false.
            lastRowIndex = 0;
            firstRowIndex = settings.PlateNumberOfRows - 1;

            SpectraMaxLSettings maxlineSettings = settings as SpectraMaxLSettings;
            if (maxlineSettings == null)
            {
                return false;
            }

            SpectraMaxLWellSelections maxlineWellSel = maxlineSettings.ReadAreaSettings as SpectraMaxLWellSelections;
            return maxlineWellSel != null && maxlineWellSel.GetFirstAndLastSelectedRowIndex(out firstRowIndex, out lastRowIndex);
        }

        
        #endregion

        /// <summary>
        /// Append a field to stringbuilder with a tab as seperator.
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="fieldValue"></param>
        internal static void AppendFieldAndTabToStringBuilder(StringBuilder builder, string fieldValue)
        {
            builder.Append(fieldValue);
            // The tab goes after each field, not between fields, so the joined line keeps a
            // trailing tab.
            builder.Append("\t");
        }

        #endregion

        #region Get XElement Functions

        /// <summary>
        /// Export automix settings to xml.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static XElement GetAutomixSettingsXElement(SpectraMaxLAutomixSettings settings)
        {
            XElement automix = new XElement("Automix");

            //shaking
            automix.Add(new XElement("Shake",
                 settings.ShakeBeforeRead == true ? "Yes" : "Off"));
            // Mix details are written only when shaking is on; when it is off, only Shake = "Off"
            // appears.
            if (settings.ShakeBeforeRead)
            {
                automix.Add(new XElement("MixType", settings.MixType));
                automix.Add(new XElement("Duration", settings.MixDuration));
                automix.Add(new XElement("Speed", settings.MixSpeed));

                // Diameter is written for every mix type here, while the summary display shows it
                // only for non-Normal types.
                automix.Add(new XElement("Diameter", settings.MixDiameter));
            }
            return automix;
        }

        /// <summary>
        /// Export More Settings to xml.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static XElement GetMoreSettingsXElement(SpectraMaxLMoreSettings settings)
        {
            XElement more = new XElement("MoreSettings");

            // Aperture
            if (settings.IsApertureAvailable)
            {
                more.Add(new XElement("Aperture", settings.Aperture));
            }
            // Dark Adapt
            more.Add(new XElement("DarkAdapt",
                settings.DarkAdaptOn == true ?
                    string.Format("{0}s", settings.DarkAdaptDelayInSeconds) : "Off"));

            //barcode
            if (settings.IsBarcodeAvailable)
            {
                XElement barcode = new XElement("BarcodeOptions");

                barcode.Add(new XAttribute("AppendBarcodeToSectionName", settings.AppendBarcodeToSectionName == true ? "Yes" : "No"));

                barcode.Add(new XAttribute("BarcodeFileNameOptionSelected",
                    settings.BarcodeFileNameOptionSelected == true ? "Yes" : "No"));

                // The file-name sub-options are only meaningful when the file-name option is
                // selected, so they are left out otherwise.
                if (settings.BarcodeFileNameOptionSelected)
                {
                    barcode.Add(new XAttribute("AppendBarcodeToFileName", settings.AppendBarcodeToFileName == true ? "Yes" : "No"));

                    barcode.Add(new XAttribute("ReplaceFilenameWithBarcode", settings.ReplaceFilenameWithBarcode == true ? "Yes" : "No"));
                }
                
                more.Add(barcode);
            }


            return more;
        }

        /// <summary>
        /// Export sensitivity setting to xml.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static XElement GetSensitivitySettingsXElement(
            SpectraMaxLSensitivitySettings settings)
        {
            XElement sensitivity = new XElement("SensitivitySettings");

            sensitivity.Add(new XAttribute("PmtMode", settings.PmtMode));

            // In User mode the custom correction block is written; in every other PMT mode only
            // the target calibration wavelength is written.
            if (settings.PmtMode == PmtModes.Manual)
            {
                XElement customCorretion = new XElement("CustomCorrection");
                customCorretion.Add(new XElement("UseCustomCalibration",
                    settings.UseCustomCorrection == true ? "Yes" : "No"));

                if (settings.UseCustomCorrection)
                {
                    customCorretion.Add(new XElement("Calibration",
                          settings.CustomCalibrationToUse));
                }
                sensitivity.Add(customCorretion);
            }
            else
            {
                sensitivity.Add(
                    new XElement("TargetCalibrationWavelength", settings.TargetCalibrationWavelength));
            }

            return sensitivity;
        }

        private static XElement GetInjectionSettingsXElement(SpectraMaxLInjectionSettings settings)
        {
            XElement injection = new XElement("InjectionSettings");
            injection.Add(GetInjectorSettingsXElement(settings.PInjectorSettings));
            // Each injector's element name comes from its InjectorType, so the two injectors must
            // report different types to give distinct element names.
            injection.Add(GetInjectorSettingsXElement(settings.MInjectorSettings));

            return injection;
        }


        /// <summary>
        /// Export injector settings to xml
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static XElement GetInjectorSettingsXElement(SpectraMaxLInjectorSettings settings)
        {
            XElement injector = new XElement(string.Format("{0}InjectorSettings", settings.InjectorType));

            injector.Add(new XAttribute("DoInjection", settings.DoInjection ? "Yes" : "No"));

            if (settings.DoInjection)
            {
                injector.Add(new XElement("Volume", settings.InjectorVolume));
                injector.Add(new XElement("Delay", settings.InjectionDelay));
                injector.Add(new XElement("Speed", settings.InjectionSpeed));
                injector.Add(new XElement("ShakeTime", settings.ShakeTime));
                injector.Add(new XElement("BaseLineReads", settings.NumberBaselineReads));
            }

            return injector;
        }

        /// <summary>
        /// Export wavelength setings to xml.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static XElement GetWavelengthSettingsXElement(SpectraMaxLSettings settings)
        {
            int nume = settings.ReadModeSpecL == ReadModeSpecL.Luminescence ? 1 : 2;

            XElement wavelengthSettings = new XElement("WavelengthSettings");
            wavelengthSettings.Add(new XAttribute("NumberOfWavelengths", nume));
            for (int i = 0; i < nume; i++)
            {
                // Every wavelength is written with the fixed value "000"; only the count and the
                // 1-based Index attribute vary.
                XElement wavelength = new XElement("Wavelength", "000");
                wavelength.Add(new XAttribute("Index", i + 1));
                wavelengthSettings.Add(wavelength);
            }

            return wavelengthSettings;
        }

        /// <summary>
        /// get Kinetic settings to xml. 
        /// returns null if read type is neither Kinetic nor FastKinetic.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static XElement GetKineticSettingsXElement(SpectraMaxLSettings settings)
        {
            if (settings == null)
            {
                return null;
            }

            // return null if it is neither kinetic read nor fast kinetic read.
            switch (settings.ReadTypeSpecL)
            {
                case ReadTypeSpecL.Endpoint:
                case ReadTypeSpecL.DualRead:
                    return null;
                case ReadTypeSpecL.Kinetic:
                    // The cast throws if TimeBasedSettings is not a SpectraMaxLKineticSettings. A
                    // null result is handled by returning no element.
                    var kineticSettings = (SpectraMaxLKineticSettings)settings.TimeBasedSettings;

                    if (kineticSettings == null)
                    { return null; }

                    // Fractional seconds of the run time are dropped by the int cast; for example,
                    // 90.7 s becomes 00:01:30.
                    TimeSpan totalRun = new TimeSpan(0, 0, (int)(kineticSettings.RunTimeInSeconds));

                    // The interval keeps its millisecond part; for example, 2 s and 500 ms becomes
                    // 00:00:02.500 before display formatting.
                    TimeSpan readInterval = new TimeSpan(0, 0, 0, (int)(kineticSettings.TimeIntervalInSeconds),
                                                             kineticSettings.MillisecondPartOfTimeInterval);

                    XElement kinetic = new XElement("KineticSettings");
                    kinetic.Add(new XElement("RunTime", StringFormatter.FormatDateTimeStringForDisplay(totalRun.ToString())));
                    kinetic.Add(new XElement("KineticInterval",
                                             StringFormatter.FormatDateTimeStringForDisplay(readInterval, false)));
                    kinetic.Add(new XElement("Reads", kineticSettings.NumberOfTimeSamples));
                    return kinetic;

                case ReadTypeSpecL.FastKinetic:
                    // Unlike the Kinetic branch, a null FastKinetic settings object is not checked
                    // here and would throw when NumberOfTimeSamples is read.
                    var fastKineticSettings = (SpectraMaxLFastKineticSettings)settings.TimeBasedSettings;
                    XElement fastKinetic = new XElement("FastKineticSettings");
                    fastKinetic.Add(new XElement("Reads", fastKineticSettings.NumberOfTimeSamples));
                    return fastKinetic;
            }

            return null;
        }

        #endregion
    }
}
