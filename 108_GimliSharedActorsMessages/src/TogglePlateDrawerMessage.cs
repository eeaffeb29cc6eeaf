/*
 * Request to toggle the plate drawer using the given PlateDrawerSettings.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class TogglePlateDrawerMessage
    {
        public PlateDrawerSettings Settings { get; set; }
    }
}
