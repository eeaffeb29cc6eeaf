using System;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    /// <summary>
    /// Information about a drive, as answered to GetDriveInformationMessage.
    /// </summary>
    [Serializable]
    public class DriveInformation
    {
    }
}
