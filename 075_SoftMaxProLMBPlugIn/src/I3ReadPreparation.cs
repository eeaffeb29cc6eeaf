/*
 * Checks, before a manual read, whether the labware's plate height is higher than the last height
 * used in the current read mode, and warns through the confirm handler if so; it never blocks the
 * read. Automated readers, fluorescence, luminescence, bottom reads and a disabling app setting
 * all skip the check. The last height per read mode is kept in the instrument app settings and is
 * overwritten with the new height after each warning. The measurement system step only refreshes
 * the reader, and no injector data is reported.
 */
using System;
using System.Globalization;
using Nordanix.Utilities;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.LMBPlugIn
{
    internal class I3ReadPreparation : IReadPreparation
    {
        private readonly ILMBSettings mSettings;
        private readonly IParadigmReader mReader;

        internal I3ReadPreparation(IParadigmReader paradigmReader, ILMBSettings lmbSettings)
        {
            mReader = paradigmReader;
            mSettings = lmbSettings;
        }

        public bool EnsurePlateCarrierInValidState(ILabware readLabware, bool isLidded, EventHandler<ReaderMessageEventArgs> confirmMessageHandler)
        {
            if (mReader.IsAutomated)
            {
                return true;
            }

            switch (mSettings.ReadMode)
            {
                case ReadMode.Fluorescence:
                case ReadMode.Luminescence:
                    return true;
            }

            if (mSettings.IsReadFromBottom())
            {
                return true;
            }

            // do not produce the warning if automatic check is disabled
            // also in the wpf application GetAppSetting will return empty string that finally evaluates to false
            try
            {
                // Both sides are upper-cased, so "true", "True" or "TRUE" disable the check; a
                // missing setting falls back to "False". Any exception while reading the setting
                // is ignored and the height check goes on.
                if (string.Equals(bool.TrueString.ToUpperInvariant(),
                                 SettingsUtility.GetAppSetting(StringConstants.Const_AppSettingsDisablePlateHeightWarning, false.ToString(CultureInfo.InvariantCulture)).ToUpperInvariant()))
                {
                    return true;
                }
            }
            catch //all errors
            {
            }

            const double deltaAllowed = 0.25;
            // The key ends with the read mode's name, so each read mode remembers its own last
            // plate height.
            var attribute = string.Format(CultureInfo.InvariantCulture, "LastUsedMicroplateHeight{0}", mSettings.ReadMode);
            // A missing attribute gives the default 0, and text that does not parse also becomes 0
            // below, which later selects the first-use message.
            var lastPlateDefinedHeight = Nordanix.Utilities.AppSetting.All.Instrument[attribute, 0].ToString();
            // Scaled by ten to match the stored value and the height shown in the message.
            var definedPlateHeight = readLabware.PlateHeight_Z * 10.0;

            if (!double.TryParse(lastPlateDefinedHeight, out double lastPlateHeight))
            {
                lastPlateHeight = 0;
            }

            // already tested, do not ask the user again, use this behaviour to prevent the warning also when reports are created
            if (definedPlateHeight - lastPlateHeight <= deltaAllowed)
            {
                return true;
            }

            // A stored height of 0.1 or less, including the 0 fallback, picks the first-use text.
            // Format arguments are a newline, the last height, the new height (both to one
            // decimal) and the read mode.
            var message = string.Format(System.Globalization.CultureInfo.CurrentCulture
                                        , lastPlateHeight <= 0.1 ? Resources.MicroplateHeightWarningTextFirstUse : Resources.MicroplateHeightWarningText
                                        , Environment.NewLine, lastPlateHeight.ToString("0.0", CultureInfo.CurrentCulture), definedPlateHeight.ToString("0.0", CultureInfo.CurrentCulture), mSettings.ReadMode);
            // The reader is the sender; with no handler the message is dropped, but the height is
            // still stored.
            confirmMessageHandler?.Invoke(mReader, new ReaderMessageEventArgs(message));

            // Storing the new height makes the next read with the same labware pass the 0.25 test
            // without a second warning.
            Nordanix.Utilities.AppSetting.All.Instrument[attribute] = definedPlateHeight;

            return true;
        }

        public string GetInjectorAccessorsRuntimeData()
        {
            return string.Empty;
        }

        public bool EnsureMeasurementSystemInValidState(EventHandler<ReaderMessageEventArgs> confirmMessageHandler)
        {
            // Refreshes the reader state and always reports success.
            mReader.Refresh();

            return true;
        }
    }
}
