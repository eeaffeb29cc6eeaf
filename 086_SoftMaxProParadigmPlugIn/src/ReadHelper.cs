namespace SoftMaxPro.ParadigmPlugIn
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;

    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.ReaderInterface;

    /// <summary>
    /// Helper class for the <see cref="ParadigmMultiModeReader"/>
    /// </summary>
    public class ReadHelper
    {
        /// <summary>
        /// Gets the start read event arguments.
        /// </summary>
        /// <param name="readerSettings">The reader settings.</param>
        /// <param name="read">The read.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>
        /// Returns the event argument required for the start
        /// read event.
        /// </returns>
        public static StartReadEventWithInfoArgs GetStartReadEventArgs(IParadigmFilterMaxReaderSettings readerSettings, IParadigmRead read, IMultiModeReader reader)
        {
            // gets the read time
            string readTime = ReadStartTime();

            // constructs the text to be displayed on progress bar
            string indexLabelDisplay = ReadIndexDisplayText(readerSettings, read);

            // gets the temperature
            float temperature = read.GetTemperatureSetPoint();

            // The same accessor parameters are passed on in both overloads, so the event carries
            // the reader settings.
            IDictionary<string, object> optionalParameters = readerSettings.GetReaderAccessorParameters();

            // gets the info of the read object
            string readInfo = read.ReadInfo();

            // Unlike the plate-read overload, this one also carries the read's info text.
            StartReadEventWithInfoArgs args = StartReadEventWithInfoArgs.CreateStartReadEventWithInfoArgs(indexLabelDisplay, readInfo, readTime, temperature, optionalParameters);

            return args;
        }

        /// <summary>
        /// Gets the start read event arguments.
        /// </summary>
        /// <param name="readerSettings">The reader settings.</param>
        /// <param name="read">The read.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>
        /// Returns the event argument required for the start
        /// read event.
        /// </returns>
        public static StartReadEventArgs GetStartReadEventArgs(IParadigmFilterMaxReaderSettings readerSettings, IPlateRead read, IMultiModeReader reader)
        {
            // gets the read time
            string readTime = ReadStartTime();

            // constructs the text to be displayed on progress bar
            string indexLabelDisplay = ReadIndexDisplayText(readerSettings, read);

            // gets the temperature
            float temperature = read.GetTemperatureSetPoint();

            // create optional parameters for StartReadEvent
            IDictionary<string, object> optionalParameters = readerSettings.GetReaderAccessorParameters();

            // No read info is included here; the plate-read event carries only progress text,
            // time, temperature and parameters.
            StartReadEventArgs args = StartReadEventArgs.CreateStartReadEventArgs(indexLabelDisplay, readTime, temperature, optionalParameters);

            return args;
        }

        /// <summary>
        /// Gets the read start time.
        /// </summary>
        /// <returns>Returns the read start time.</returns>
        private static string ReadStartTime()
        {
            // Time precedes date, both in the current culture's short formats; Now is read twice,
            // so a read started across midnight may pair a time with the next day's date.
            return DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Gets the text to be displayed on the progress bar.
        /// </summary>
        /// <param name="settings">The current reader settings.</param>
        /// <param name="read">The current plate read.</param>
        /// <returns>Returns the text to be displayed on progress bar.</returns>
        private static string ReadIndexDisplayText(ReaderSettingsBase settings, IPlateRead read)
        {
            // Single-wavelength Cinechro reads are counted in cycles of time samples; every other
            // read type counts expected events.
            if (settings.ReadType == ReadType.CinechroSingleWavelength)
            {
                // Always starts at 1, e.g. five time samples give "Cycle: 1 of 5" for the first
                // progress update.
                return string.Format(CultureInfo.CurrentCulture, "Cycle: {0} of {1}", 1, settings.NumberOfTimeSamples);
            }

            return string.Format(CultureInfo.CurrentCulture, "Reading: {0} of {1}", 1, read.GetNumberOfExpectedEvents());
        }
    }
}
