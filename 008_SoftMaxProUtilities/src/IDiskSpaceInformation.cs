namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Free and total space of the disk that holds a folder.
    /// </summary>
    public interface IDiskSpaceInformation
    {
        bool GetDiskFreeSpace(string drive, out long freeBytesForUser, out long totalBytes, out long freeBytes);
    }
}
