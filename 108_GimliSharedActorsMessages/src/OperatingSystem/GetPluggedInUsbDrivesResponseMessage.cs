/*
 * Response that lists the current drive letters, along with an earlier list in LastDriveLetters.
 */
using System;
using System.Collections.Generic;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    [Serializable]
    public class GetPluggedInUsbDrivesResponseMessage : GimliResponse
    {
        /// <summary>
        /// Both computed members read DriveLetters, so it must be set before either is used. For
        /// example, with two letters CountDrives is 2 and this property is true.
        /// </summary>
        public bool HasPluggedInDrives => CountDrives > 0;
        public int CountDrives => DriveLetters.Count;
        public List<string> DriveLetters { get; set; }
        public List<string> LastDriveLetters { get; set; }
    }
}
