/*
 * Returns the versioned application-data subfolder name taken from SMPConstants.
 */
using GALRARIX.Utilities;
using SoftMaxPro.Constants;
using SoftMaxPro.Logger;

namespace SoftMaxPro.Readers
{
    public static class Utilities
    {
        public static string GetApplicationSubFolder()
        {
            return SMPConstants.GetSmpApplicationDataSubfolderWithVersion;
        }

    }
}
