/*
 * Stores and restores window placement in an app-settings configuration under the common
 * application-data folder, in a subfolder named after the running product version. Each window's
 * values sit under five keys built from a prefix, the window's Name: Top, Left, Height, Width and
 * Ribbon. SetLocationAndSize writes them and saves. GetLocationAndSize reads them back, with a
 * default for any key that is missing or cannot be parsed, and GetWindowLocation applies the
 * result to a WPF window.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl
{
    internal class Persistence
    {
        private static string mFileName = "SoftMaxProExe.config";
        private static string mSubFolder = @"Northwind Labs";

        /// <summary>
        /// Applies the saved rectangle for window.Name and returns the saved Ribbon flag, which is
        /// false if it was never stored. Any exception, for example from opening the config,
        /// returns true and keeps whatever properties were already set.
        /// </summary>
        internal static bool GetWindowLocation(Window window)
        {
            try
            {
                var rect = GetLocationAndSize(window.Name);
                window.Top = rect.Item1.Top;
                window.Left = rect.Item1.Left;
                window.Height = rect.Item1.Height;
                window.Width = rect.Item1.Width;
                return rect.Item2;
            }
            catch
            {
                return true;
            }
        }

        private static string GetSmpVersion()
        {
            // GetEntryAssembly returns null when the process was not started from a managed
            // executable, so the executing assembly is used instead.
            var mainAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return "SMP" + FileVersionInfo.GetVersionInfo(mainAssembly.Location).
                GetSmpVersionFromProductInfo(mainAssembly);
        }


        private static Configuration GetConfig()
        {
            // Builds CommonApplicationData\Northwind Labs\SMP<version>\SoftMaxProExe.config, so
            // each product version reads and writes its own settings.
            var subfolder = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                mSubFolder), GetSmpVersion()), mFileName);
            return ConfigurationManager.OpenExeConfiguration(subfolder);
        }
        /// <summary>
        /// With prefix "Editor" the keys are EditorTop, EditorLeft, EditorHeight, EditorWidth and
        /// EditorRibbon. A missing key is added first so the next Value assignment has an entry to
        /// set, which replaces the added value at once. ConfigurationSaveMode.Modified writes back
        /// only changed entries.
        /// </summary>
        internal static void SetLocationAndSize(string prefix, int top, int left, int height, int width, bool autohide)
        {
            var config = GetConfig();
            var appSettings = config.AppSettings;

            if (appSettings.Settings[prefix + "Top"] == null)
                appSettings.Settings.Add(prefix + "Top", top.ToString());
            appSettings.Settings[prefix + "Top"].Value = top.ToString();

            if (appSettings.Settings[prefix + "Left"] == null)
                appSettings.Settings.Add(prefix + "Left", top.ToString());
            appSettings.Settings[prefix + "Left"].Value = left.ToString();

            if (appSettings.Settings[prefix + "Height"] == null)
                appSettings.Settings.Add(prefix + "Height", top.ToString());
            appSettings.Settings[prefix + "Height"].Value = height.ToString();

            if (appSettings.Settings[prefix + "Width"] == null)
                appSettings.Settings.Add(prefix + "Width", top.ToString());
            appSettings.Settings[prefix + "Width"].Value = width.ToString();

            if (appSettings.Settings[prefix + "Ribbon"] == null)
                appSettings.Settings.Add(prefix + "Ribbon", top.ToString());
            appSettings.Settings[prefix + "Ribbon"].Value = autohide.ToString();

            config.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// Each key falls back on its own (Top 0, Left 0, Height 800, Width 1100, Ribbon false). A
        /// file holding only Top=50 therefore gives Y 50, X 0, width 1100 and height 800.
        /// </summary>
        internal static Tuple<Rectangle,bool> GetLocationAndSize(string prefix)
        {
            var config = GetConfig();
            var appSettings = config.AppSettings;
            var rect = new Rectangle
            {
                Y = GetValue(appSettings, prefix + "Top", 0),
                X = GetValue(appSettings, prefix + "Left", 0),
                Height = GetValue(appSettings, prefix + "Height", 800),
                Width = GetValue(appSettings, prefix + "Width", 1100),
            };
            var autoHide = GetValue(appSettings, prefix + "Ribbon", false);
            return new Tuple<Rectangle, bool>(rect, autoHide);
        }

        private static int GetValue(AppSettingsSection appSettings, string name, int defaultValue)
        {
            try
            {
                // A missing key makes Settings[name] null, so the dereference throws and the
                // default is returned; a non-numeric value ends the same way through int.Parse.
                return int.Parse(appSettings.Settings[name].Value.ToString());
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Error getting value: " + name + " - " + exc.Message);
                return defaultValue;
            }
        }

        private static bool GetValue(AppSettingsSection appSettings, string name, bool defaultValue)
        {
            try
            {
                // Reads the "True"/"False" text that bool.ToString() wrote, without regard to
                // case; anything else gives the default.
                return bool.Parse(appSettings.Settings[name].Value.ToString());
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Error getting value: " + name + " - " + exc.Message);
                return defaultValue;
            }
        }
    }
}
