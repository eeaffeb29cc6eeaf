namespace SoftMaxPro.Enums
{
    /// <summary>
    /// One entry of a file picker's type filter.
    /// </summary>
    public class FileTypeFilterEntry
    {
        public string Description { get; set; }

        /// <summary>
        /// The extension, given as "ext", ".ext" or "*.ext".
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// The filter text of the entry, e.g. "Data files|*.sda".
        /// </summary>
        public string GetFilterDisplayText()
        {
            var pattern = Extension.StartsWith("*") ? Extension : "*." + Extension.TrimStart('.');
            return Description + "|" + pattern;
        }
    }
}
