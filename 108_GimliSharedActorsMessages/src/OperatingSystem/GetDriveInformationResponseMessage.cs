/*
 * Response that carries a DriveInformation value for the requested drive.
 */
using System;
using System.Security.Policy;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    [Serializable]
    public class GetDriveInformationResponseMessage : GimliResponse
    {
        public DriveInformation DriveInformation { get; set; }
    }
}
