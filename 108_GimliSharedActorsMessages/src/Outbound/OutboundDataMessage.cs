/*
 * Message that wraps one MeasurementDataInfo value for the outbound side.
 */
using System;
using Gimli.JsonObjects.Outbound;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class OutboundDataMessage
    {
        public MeasurementDataInfo Data { get; set; }
    }
}
