/*
 * Notification that carries the TemperatureNotification value after a temperature change.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class TemperatureChangedMessage
    {
        public TemperatureNotification Settings { get; set; }
    }
}
