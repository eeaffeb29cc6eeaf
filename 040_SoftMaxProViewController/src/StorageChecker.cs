/*
 * Checks whether the disk holding a given directory has enough free space for a read by comparing
 * whole gigabytes against the minimum and warning thresholds from the read requirements. Instances
 * come only from Generate, which rejects a blank directory or null disk information. Results are
 * reported through the supplied ISpaceWarningError callbacks, and on the warning and
 * failed-verification paths their return values decide the outcome.
 */
using System;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController 
{
    internal class StorageChecker : IStorageChecker
    {
        private readonly string _directory;
        private readonly IDiskSpaceInformation _diskInformation;

        internal static IStorageChecker Generate(string directory, IDiskSpaceInformation diskSpaceInformation)
        {
            if (string.IsNullOrWhiteSpace(directory)) throw new ArgumentNullException("directory");
            if (null == diskSpaceInformation) throw new ArgumentNullException("diskSpaceInformation");

            return new StorageChecker(directory, diskSpaceInformation);
        }

        private StorageChecker(string directory, IDiskSpaceInformation diskSpaceInformation)
        {
            _directory = directory;
            _diskInformation = diskSpaceInformation;
        }

        public bool Verify(IReadSpaceRequirements readSpaceRequirements, ISpaceWarningError spaceWarningError)
        {
            if (null == readSpaceRequirements) throw new ArgumentNullException("readSpaceRequirements");
            if (null == spaceWarningError) throw new ArgumentNullException("spaceWarningError");
            
            // Integer division truncates the thresholds to whole gigabytes: 5000 MB becomes 4 GB,
            // and anything under 1024 MB becomes 0.
            int warningSpaceRequired = ConvertMegaBytesToGigaBytes(readSpaceRequirements.WarningSpaceRequiredInMB);
            int minSpaceRequired = ConvertMegaBytesToGigaBytes(readSpaceRequirements.MinSpaceRequiredInMB);

            try
            {
                long freeSpace, totalSpace, freeBytes;
                if (_diskInformation.GetDiskFreeSpace(_directory, out freeSpace, out totalSpace, out freeBytes))
                {
                    // Free bytes are truncated the same way, so 3.5 GiB of free space counts as 3.
                    int freeGbAvailable = ConvertToGigaBytes(freeBytes);
                    // Equal counts as too little: with a 4 GB minimum and 4 GB free, the error
                    // path is taken and the read is refused.
                    if (freeGbAvailable <= minSpaceRequired)
                    {
                        spaceWarningError.DoError(minSpaceRequired, freeGbAvailable);
                        return false;
                    }
                    if (freeGbAvailable <= warningSpaceRequired)
                    {
                        // Between the two thresholds, the warning handler's answer becomes the
                        // result, so the handler can allow or stop the read.
                        return spaceWarningError.DoWarning(warningSpaceRequired, freeGbAvailable);
                    }
                    return true;
                }

            }
            catch (Exception exp)
            {
                // An exception from the disk query is logged when a logger exists, then falls
                // through to the failed-verification path, the same as when GetDiskFreeSpace
                // returns false.
                if (null != LoggerFactory.Logger)
                    LoggerFactory.Logger.Error("StorageChecker exception" + exp);
            }
            
            return spaceWarningError.DoFailedVerification(minSpaceRequired);
        }

        private static int ConvertToGigaBytes(long byteToConvert)
        {
            return (int)(byteToConvert / 1024L / 1024L / 1024L);
        }

        private static int ConvertMegaBytesToGigaBytes(long megabytesToConvert)
        {
            return (int)(megabytesToConvert / 1024L);
        }
    }
}
