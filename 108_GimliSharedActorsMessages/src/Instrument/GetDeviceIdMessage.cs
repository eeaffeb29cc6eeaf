/*
 * Request for the device id; its only data is the inherited MessageTarget.
 */
using System;
using Gimli.Shared.Actors.Messages.Instrument;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    [Serializable]
    public class GetDeviceIdMessage : TargettedMessage
    {
    }
}
