using System;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    /// <summary>
    /// Byte values are cast directly from the tag's Type field, so they must keep these numbers.
    /// </summary>
    [Serializable]
    public enum FilterType : byte
    {
        /// <summary>
        /// Single pass filter
        /// </summary>
        Singlepass = 1,
        /// <summary>
        /// Long pass filter
        /// </summary>
        Longpass = 2,
        /// <summary>
        /// Short pass filter
        /// </summary>
        Shortpass = 3,
        /// <summary>
        /// Multi pass filter
        /// </summary>
        Multipass = 4,
        /// <summary>
        /// Also assigned when the tag data is unusable, not only when stored as 5.
        /// </summary>
        None = 5
    }
}
