/*
 * Parses version strings such as "V1.2 b34", optionally followed by a date and an extra field.
 * Versions are ordered by major, then minor, then build, then date. StandardModuleUpdate uses this
 * to compare the instrument's reported version with the version named in the update file.
 */
namespace Apex.Device.Modules
{
    using System;
    using System.Globalization;
    internal class ModuleVersion : IComparable<ModuleVersion>
    {
        /// <summary>
        /// Stands for "no usable version" and sorts below any version with a non-zero major, minor
        /// or build.
        /// </summary>
        public const string ZeroVersion = "V0.0 b0";
        internal ModuleVersion(string versionString)
        {
            // Split on single spaces, so at least two chunks are required. "V1.2 b34" yields Major
            // 1, Minor 2, Build 34; a third chunk is read as a German-format date, and a fourth
            // becomes AdditionalInfo.
            string[] versionChunks = versionString.Split(' ');
            this.InitializeMajMin(versionChunks[0]);
            this.InitializeBuild(versionChunks[1]);

            if (versionChunks.Length < 3)
            {
                return;
            }

            this.Date = DateTime.Parse(versionChunks[2], new CultureInfo ("de-DE", false));
            if (versionChunks.Length > 3)
            {
                this.AdditionalInfo = versionChunks[3];
            }
        }

        private void InitializeBuild(string build)
        {
            // Removes every "b", so "b34" parses as 34.
            string buildStripped = build.Replace("b", string.Empty);
            this.Build = int.Parse(buildStripped);
        }

        private void InitializeMajMin(string mmChunk)
        {
            string mmStripped = mmChunk.Replace("V", string.Empty);
            int dotIndex = mmStripped.IndexOf('.');
            // Without a dot, "V3" gives Major 3 and Minor stays 0.
            if (dotIndex == -1)
            {
                this.Major = int.Parse(mmStripped);
                return;
            }

            this.Major = int.Parse(mmStripped.Substring(0, dotIndex));
            this.Minor = int.Parse(mmStripped.Substring(dotIndex + 1));
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }
        public DateTime Date { get; private set; }
        public string AdditionalInfo { get; private set; }

        #region Implementation of IComparable<ModuleVersion>

        /// <summary>
        /// Returns a negative value when this version is older than other. An absent date stays
        /// DateTime's default, so with equal numbers a dated version sorts after an undated one.
        /// </summary>
        public int CompareTo(ModuleVersion other)
        {
            if (other.Major > this.Major)
            {
                return -1;
            }
            else if (other.Major < this.Major)
            {
                return 1;
            }

            if (other.Minor > this.Minor)
            {
                return -1;
            }
            else if (other.Minor < this.Minor)
            {
                return 1;
            }

            if (other.Build > this.Build)
            {
                return -1;
            }
            else if (other.Build < this.Build)
            {
                return 1;
            }

            return this.Date.CompareTo(other.Date);
        }

        #endregion
    }
}
