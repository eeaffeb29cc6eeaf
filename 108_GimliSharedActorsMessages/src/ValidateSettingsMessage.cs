/*
 * Request to validate AllSettings; the plate settings validation request derives from it.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ValidateSettingsMessage
    {
        public AllSettings Settings { get; set; }
    }
}
