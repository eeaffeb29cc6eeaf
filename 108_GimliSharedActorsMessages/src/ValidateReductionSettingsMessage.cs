/*
 * Request to validate the given DataReductionSettings.
 */
using System;
using Gimli.JsonObjects.Settings;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ValidateReductionSettingsMessage
    {
        public DataReductionSettings Settings { get; set; }
    }
}
