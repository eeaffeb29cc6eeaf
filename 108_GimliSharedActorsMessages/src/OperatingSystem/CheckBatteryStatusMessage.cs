/*
 * Empty request for the battery status; it carries no data of its own.
 */
using System;

namespace Gimli.Shared.Actors.Messages.OperatingSystem
{
    [Serializable]
    public class CheckBatteryStatusMessage
    {
    }
}
