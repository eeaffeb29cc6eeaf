namespace SoftMaxPro.Readers
{
    using System;
    using System.Linq;

    using GALRARIX.CommonComponents.Logging;

    /// <summary>
    /// Firmware version parsed into the version portion and its release date portion
    /// </summary>
    public class FirmwareVersion
    {
        /// <summary>
        /// Parses a firmware verison string and asigns its version and date portions to the object's properties
        /// </summary>
        /// <param name="firmwareVersion">The firmware to be parsed</param>
        /// <exception cref="System.ArgumentNullException">thrown if the string parameter is null</exception>
        public FirmwareVersion(string firmwareVersion)
        {
            // A null string would otherwise fail inside Split; any other string, even empty, is
            // accepted and yields whatever parts parse.
            if (firmwareVersion == null)
            {
                throw new ArgumentNullException(nameof(firmwareVersion));
            }

            Version version;
            DateTime date = DateTime.MinValue;

            // Expected forms are "version date" (2 parts) or "version month day year" (4 parts),
            // e.g. "1.23 Jun 19 2008" gives 1.23 and 19 June 2008.
            var parts = firmwareVersion.Split(' ');

            // If the first part does not parse, Version stays null; callers must allow for a null
            // Version.
            Version.TryParse(parts[0], out version);
            if (parts.Length == 4)
            {
                DateTime.TryParse(string.Join(" ", parts.Skip(1)), out date);
            }
            else if (parts.Length == 2)
            {
                DateTime.TryParse(parts[1], out date);
            }
            else
            {
                // Any other part count keeps Date at DateTime.MinValue and only logs, so
                // construction never fails here.
                LoggerFactory.Logger.Error($"Failed to parse unsuported firmware version\"{firmwareVersion}\"");
            }

            this.Date = date;

            this.Version = version;
        }

        /// <summary>
        /// Release date and time 
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// System.Version object with major, minor, build and revision numbers
        /// </summary>
        public Version Version { get; private set; }
    }
}
