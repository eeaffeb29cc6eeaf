namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Thin wrapper over the native free-space call, reached only through Generate so callers
    /// depend on the interface and can substitute it.
    /// </summary>
    public class DiskSpaceInformation : IDiskSpaceInformation
    {
        #region creation and destruction

        /// <summary>
        /// Allocates a new instance of objects of type DiskSpaceInformation.
        /// </summary>
        /// <returns>The DiskSpaceInformation instance.</returns>
        public static IDiskSpaceInformation Generate()
        {
            return new DiskSpaceInformation();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiskSpaceInformation"/> class.
        /// </summary>
        private DiskSpaceInformation()
        {
        }

        #endregion

        #region IDiskSpaceInformation Members

        /// <summary>
        /// GetDiskFreeSpace
        /// </summary>
        /// <param name="drive">A string that specifies the drive name for which to retrieve disk space information.</param>
        /// <param name="freeBytesForUser">A pointer to a variable that receives the total number of free bytes on a disk that are available to the user associated with the calling thread.</param>
        /// <param name="totalBytes">A pointer to a variable that receives the total number of bytes on a disk that are available to the user associated with the calling thread.</param>
        /// <param name="freeBytes">A pointer to a variable that receives the total number of free bytes on a disk.</param>
        /// <returns>If the function succeeds, the return value is true.</returns>
        public bool GetDiskFreeSpace(string drive, out long freeBytesForUser, out long totalBytes, out long freeBytes)
        {
            // The native result is passed through unchanged; on false, the out values should not
            // be relied on.
            return Win32Import.GetDiskFreeSpace(drive, out freeBytesForUser, out totalBytes, out freeBytes);
        }

        #endregion
    }
}
