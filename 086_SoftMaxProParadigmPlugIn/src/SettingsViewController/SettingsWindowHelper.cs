/*
 * Restores and saves the settings window's size and position in application settings, with
 * separate keys for the standard view and the APE view (the same names plus "APE").
 * SetWindowSizeAndPosition raises the static LoadingSettingsWindow flag while it applies stored
 * values, and SaveWindowLocationAndSize does nothing while that flag is set. The helper also
 * selects the MONO built-in cartridge when the dual luminescence method is chosen.
 */
using System;
using SoftMaxPro.ParadigmPlugIn.Settings;
using System.Windows;
using SoftMaxPro.Readers;
using SoftMaxPro.Utilities;
using System.Globalization;
using System.ComponentModel;
using SettingsModel = SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
    public class SettingsWindowHelper
    {
        #region member properties

        private const string PlateSettingsLmbLeftName = "PlateSettingsLMBLeft"; // No APE version
        private const string PlateSettingsLmbTopName = "PlateSettingsLMBTop"; // No APE version
        private const string PlateSettingsLmbWidthName = "PlateSettingsLMBWidth";
        private const string PlateSettingsLmbHeightName = "PlateSettingsLMBHeight";

        /// <summary>
        /// Static, so shared by every caller; true only while SetWindowSizeAndPosition runs.
        /// </summary>
        public static bool LoadingSettingsWindow = false;

        #endregion member properties

        public static void SetWindowSizeAndPosition(ParadigmSettingsPaneViewModel paneViewModel, bool isStd)
        {
            // Nothing is restored for the MiniMax cartridge, and the flag is not raised.
            if (paneViewModel.SelectedCartridge != null && paneViewModel.SelectedCartridge.DisplayName.Equals(Properties.Resources.MiniMaxCartridgeDisplayName))
                return;
            LoadingSettingsWindow = true;
            if (isStd)
                SetStandardWindowSizeAndPosition(paneViewModel);
            else
                SetApeWindowSizeAndPosition(paneViewModel);

            LoadingSettingsWindow = false;
        }

        /// <summary>
        /// The APE view may grow to the primary screen; size and position come from the APE keys,
        /// defaulting to 850×740 at the origin.
        /// </summary>
        private static void SetApeWindowSizeAndPosition(ParadigmSettingsPaneViewModel paneViewModel)
        {
            paneViewModel.WindowMaxHeight = SystemParameters.PrimaryScreenHeight;
            paneViewModel.WindowMaxWidth = SystemParameters.PrimaryScreenWidth;
            paneViewModel.WindowWidth = GetWindowValue("PlateSettingsLMBWidthAPE", 850);
            paneViewModel.WindowHeight = GetWindowValue("PlateSettingsLMBHeightAPE", 740);

            paneViewModel.WindowLeft = GetWindowValue("PlateSettingsLMBLeftAPE", 0);
            paneViewModel.WindowTop = GetWindowValue("PlateSettingsLMBTopAPE", 0);
        }

        /// <summary>
        /// The standard view has a fixed 850×740 size equal to its maximum, so only the position is
        /// restored.
        /// </summary>
        private static void SetStandardWindowSizeAndPosition(ParadigmSettingsPaneViewModel paneViewModel)
        {
            paneViewModel.WindowMaxWidth = paneViewModel.WindowWidth = 850;
            paneViewModel.WindowMaxHeight = paneViewModel.WindowHeight = 740;

            paneViewModel.WindowLeft = GetWindowValue(PlateSettingsLmbLeftName, 0);
            paneViewModel.WindowTop = GetWindowValue(PlateSettingsLmbTopName, 0);
        }

        /// <summary>
        /// The default is passed as an invariant-culture string for a missing key; a stored value
        /// that fails to parse also falls back to the default.
        /// </summary>
        private static double GetWindowValue(string name, double defaultValue)
        {
            if (double.TryParse(SettingsUtility.GetAppSetting(name, defaultValue.ToString(CultureInfo.InvariantCulture)), out double val))
                return val;
            else
                return defaultValue;
        }

        /// <summary>
        /// Skipped while stored values are being applied, so changes caused by applying them are
        /// not written back; the suffix is empty for the standard view and "APE" otherwise.
        /// </summary>
        public static void SaveWindowLocationAndSize(ParadigmSettingsPaneViewModel paneViewModel, bool isStdView)
        {
            if (LoadingSettingsWindow)
                return;
            string add = isStdView ? "" : "APE";

            SavePosition(PlateSettingsLmbLeftName, paneViewModel.WindowLeft, add);
            SavePosition(PlateSettingsLmbTopName, paneViewModel.WindowTop, add);
            SavePosition(PlateSettingsLmbWidthName, paneViewModel.WindowWidth, add);
            SavePosition(PlateSettingsLmbHeightName, paneViewModel.WindowHeight, add);
        }

        private static void SavePosition(string name, double number, string add)
        {
            // Values are stored rounded to whole numbers, so 850.6 becomes "851".
            SettingsUtility.AddOrUpdateAppSetting(name + add, number.ToString("0"));
        }

        /// <summary>
        /// Acts only for LumiDual: it marks every built-in cartridge with alias "MONO" as selected
        /// and leaves the others unchanged.
        /// </summary>
        public static void ResetMethodIfInjectingIsUsed(ParadigmSettingsPaneViewModel paneViewModel)
        {
            if (paneViewModel.CurrentSettings.SelectedMethod == Apex.Extensibility.Interfaces.MeasureTech.LumiDual)
            {
                var cart = paneViewModel.BuiltInCartridges;

                foreach (var c in cart)
                {
                    if (c.Alias == "MONO")
                        c.IsSelected = true;

                }
            }
        }
    }
}
