/*
 * Request for information about the drive named by DriveLetter.
 */
using System;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    [Serializable]
    public class GetDriveInformationMessage
    {
        public string DriveLetter { get; set; }
    }
}
