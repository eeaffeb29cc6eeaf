/*
 * Validates SpectraMax L read settings against the installed hardware before a read.
 * CheckSettingsAndHardwareForRead runs the injector check, then the PMT check, then the filter
 * warning, and stops at the first failure, passing that check's message out. The injector and
 * filter checks use GetPrimaryPmt to learn which PMTs take part, and they treat those PMTs as a
 * run of indices starting at the lowest one. Two methods show a modal OK/Cancel warning and block
 * until the user answers.
 */
namespace SoftMaxPro.ReadersSpecL
{
    using System;
    using System.Text;
    using System.Windows;

    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.ReadersSpecL.Properties;
    using SoftMaxPro.ReadersSpecLSettings;
    using SoftMaxPro.ReadersSpecLSettings.Interface;

    public class SpecLReadHelper
    {
        /// <summary>
        /// yesToLumiWithFilter carries an earlier OK from the user: once it is true, the filter
        /// warning is not shown again and the flag stays true. On Cancel the warning text becomes
        /// the message; on success the message is empty.
        /// </summary>
        public static bool CheckSettingsAndHardwareForRead(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, SpecLHardwareProperties hardwareProperties, ref bool yesToLumiWithFilter, out string message)
        {
            // check Injector Settings for compatibility with HW
            string startMessage;
            if (!CheckInjectionSettingsCompatible(settings, hardwareInfo, out startMessage))
            {
                message = startMessage;
                return false;
            }

            // check PMT Settings for compatibility with HW
            // do not check filters because this will check only the primary PMT and miss dual-wavelength
            if (!CheckPmtSettingsCompatible(settings, hardwareInfo, out startMessage))
            {
                message = startMessage;
                return false;
            }

            // warn if using a PMT with filter
            bool withFilter = WarnForPmtWithFilter(settings, hardwareInfo);
            if (withFilter && !yesToLumiWithFilter)
            {
                startMessage = Resources.WarningASelectedPmtHasFilter;
                var result = MessageBox.Show(startMessage, Resources.WarningLuminescenceReadWithFilterInstalled, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Cancel)
                {
                    message = startMessage;
                    return false;
                }

                yesToLumiWithFilter = true;
            }

            message = string.Empty;
            return true;
        }

        /// <summary>
        /// With auto selection, the hardware info decides and its result is returned as it is.
        /// Otherwise the scan runs from index 5 down to 0, so the last hit, and thus
        /// lowestPmtIndex, is the smallest index that is both selected as known and installed. For
        /// example, matches at 1 and 3 give a count of 2 and a lowest index of 1; no match gives 0
        /// and -1.
        /// </summary>
        public static int GetPrimaryPmt(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, out int lowestPmtIndex)
        {
            if (settings.PmtSelectionsSettings.PmtSelectAuto)
            {
                return hardwareInfo.GetAutoSelectPrimaryPmt(out lowestPmtIndex);
            }

            // primary PMT is the lowest selected PMT; known PMT
            int count = 0;
            lowestPmtIndex = -1;
            for (int i = 5; i >= 0; i--)
            {
                if ((settings.PmtSelectionsSettings.PmtSelections[i] == PothosPMTtype.POTHOS_PMT_TYPE_KNOWN) && hardwareInfo.HasPmt(i))
                {
                    count++;
                    lowestPmtIndex = i;
                }
            }

            return count;
        }

        /// <summary>
        /// Collects both well-map errors under one header, then checks the injectors for the
        /// primary PMTs. The message has trailing line breaks trimmed and is empty when every check
        /// passes.
        /// </summary>
        public static bool CheckInjectionSettingsCompatible(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, out string message)
        {
            bool success = true;
            var sb = new StringBuilder();

            // cannot have pre-injection selected without some wells
            if (settings.DoPreInject && (settings.InjectionSettings.PInjectorMap.SelectedRowColumns.Count == 0))
            {
                success = false;
                sb.AppendLine(Resources.InjectionSettingsErrorsLabel);
                sb.AppendLine("  " + Resources.MinimumOnePInjectionWellRequired);
            }

            // cannot have mix-and-read-injection selected without some wells
            if (settings.DoMeasureInject && (settings.InjectionSettings.MInjectorMap.SelectedRowColumns.Count == 0))
            {
                // The header is written here only if the pre-injection check did not already write
                // it.
                if (success)
                {
                    sb.AppendLine(Resources.InjectionSettingsErrorsLabel);
                }

                success = false;
                sb.AppendLine("  " + Resources.MinimumOneMInjectionWellRequired);
            }

            // check that injectors are installed for the associated PMTs
            int lowestPmtIndex;
            int numPrimaryPmts = GetPrimaryPmt(settings, hardwareInfo, out lowestPmtIndex);
            int indexOfLumi = hardwareInfo.GetPmtPosition("LUMIE");
            bool specialLumi = false;
            // This case applies in fluorescence mode with exactly two primary PMTs, where the
            // lowest is at the LUMIE position, a PMT is installed right after it, and the LUMIE
            // PMT has both injector types. It skips the per-PMT injector check below.
            if (settings.ReadModeSpecL == ReadModeSpecL.FL && numPrimaryPmts == 2 && lowestPmtIndex == indexOfLumi && hardwareInfo.HasPmt(indexOfLumi + 1) && hardwareInfo.HasPInjector(indexOfLumi) && hardwareInfo.HasMInjector(indexOfLumi))
            {
                specialLumi = true;
                if (settings.DoPreInject && !hardwareInfo.HasPInjector(indexOfLumi))
                {
                    specialLumi = false;
                }

                if (settings.DoMeasureInject && !hardwareInfo.HasMInjector(indexOfLumi))
                {
                    specialLumi = false;
                }
            }

            if (!specialLumi)
            {
                // Checks PMTs lowestPmtIndex through lowestPmtIndex+count-1 and stops at the first
                // one that lacks a needed injector, so at most one PMT is reported. The closing
                // advice points to PMT selection when more than one PMT is primary, and otherwise
                // to removing the injection settings.
                for (int i = 0; i < numPrimaryPmts; i++)
                {
                    bool allOk = true;
                    if (settings.DoPreInject && !hardwareInfo.HasPInjector(lowestPmtIndex + i))
                    {
                        allOk = false;
                        sb.AppendLine(Resources.ErrorReaderMissingInjectorComponent);
                        string pmt = string.Format(Resources.PmtListFormat, hardwareInfo.GetPmtName(lowestPmtIndex + i));
                        sb.AppendLine("* " + Resources.AtLeastOnePInjectorNotInstalled + pmt);
                    }

                    if (settings.DoMeasureInject && !hardwareInfo.HasMInjector(lowestPmtIndex + i))
                    {
                        if (allOk)
                        {
                            sb.AppendLine(Resources.ErrorReaderMissingInjectorComponent);
                        }

                        allOk = false;
                        string pmt = string.Format(Resources.PmtListFormat, hardwareInfo.GetPmtName(lowestPmtIndex + i));
                        sb.AppendLine("* " + Resources.AtLeastOneMInjectorNotInstalled + pmt);
                    }

                    if (!allOk)
                    {
                        sb.AppendLine(numPrimaryPmts > 1 ? Resources.UsePmtSelectionsToDeselectPmtsWithoutInjector : Resources.RemoveInjectionSettings);
                        success = false;
                        break;
                    }
                }
            } 

            message = sb.ToString().TrimEnd('\r', '\n');
            return success;
        }

        /// <summary>
        /// In fluorescence mode, a single installed PMT or the absence of any filter fails at once
        /// with its own message, and the other checks are skipped.
        /// </summary>
        public static bool CheckPmtSettingsCompatible(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, out string message)
        {
            if (settings.ReadModeSpecL == ReadModeSpecL.FL)
            {
                // special rule here:  can only have dual wavelength if using a PMT with filter
                if ((hardwareInfo.NumberOfInstalledPmts == 1) || !hardwareInfo.HasFilter())
                {
                    message = Resources.DualWavelengthNotAllowedForSinglePmt;
                    return false;
                }
            }

            bool success = true;
            // The remaining errors are collected under a header. When all of them pass, the
            // message still holds the header text; the caller in this class reads it only on
            // failure.
            var sb = new StringBuilder(string.Format("{0}\r\n", Resources.PmtErrorsLabel));

            if ((settings.SensitivitySettings.PmtMode == PmtModes.Autorangemax) && !hardwareInfo.LumiAutoPmt)
            {
                success = false;
                sb.AppendLine(Resources.ErrorMaxRangeNotSupported);
                sb.AppendLine(Resources.NoMaxRangeCapability);
            }

            if (hardwareInfo.NumberOfInstalledPmts == 0)
            {
                success = false;
                sb.AppendLine(Resources.InstalledPmtNotFound);
            }

            int lowestPmtIndex;
            // A count of zero means that no PMT qualifies as primary.
            if (GetPrimaryPmt(settings, hardwareInfo, out lowestPmtIndex) == 0)
            {
                success = false;
                sb.AppendLine(Resources.SelectedPmtNotInstalled);
            }

            message = sb.ToString().TrimEnd('\r', '\n');
            return success;
        }

        /// <summary>
        /// Returns true only in absorbance mode, when IsPreVersion10702 is false and at least one
        /// primary PMT has a filter. With no primary PMT the loop does not run and the result is
        /// false.
        /// </summary>
        public static bool WarnForPmtWithFilter(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo)
        {
            // with new assumption of two filters in RLU mode, and either of
            // the two filters being present works the same as before, O.K.

            bool result = false;
            if ((settings.ReadModeSpecL == ReadModeSpecL.Absorbance) && !hardwareInfo.IsPreVersion10702)
            {
                int pmtIndex;
                int numberOfPmts = GetPrimaryPmt(settings, hardwareInfo, out pmtIndex);
                for (int numPmts = 0; numPmts < numberOfPmts; numPmts++)
                {
                    if (hardwareInfo.HasFilter(pmtIndex + numPmts))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// numFilters is 2 only for non-absorbance reads with exactly two PMTs; otherwise it is 1
        /// and the method returns true at once. For the pair, a filter on either PMT passes. If
        /// neither has one, the user is warned with Cancel as the default, and Cancel returns
        /// false.
        /// </summary>
        public static bool CheckFiltersAreCompatible(SpectraMaxLSettings settings, SpecLHardwareInfo hardwareInfo, int numPmts, int pmtIndex, out int numFilters)
        {
            numFilters = 1;
            if (settings.ReadModeSpecL == ReadModeSpecL.Absorbance || numPmts != 2)
            {
                // normal RLU is not affected and no in-between wavelengths is allowed for more than 2 PMTs.
                return true;
            }

            numFilters = 2;
            if (hardwareInfo.HasFilter(pmtIndex) || hardwareInfo.HasFilter(pmtIndex + 1))
            {
                return true;
            }

            string caption = Resources.MissingFilterInDualWavelengthReadCaption;
            if (MessageBox.Show(Resources.MissingFilterInDualWavelengthReadMessage, caption, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            return true;
        }
    }
}
