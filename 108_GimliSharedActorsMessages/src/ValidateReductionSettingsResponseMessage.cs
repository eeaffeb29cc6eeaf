/*
 * Response that returns the DataReductionSettings resulting from the validation request.
 */
using System;
using Gimli.JsonObjects;
using Gimli.JsonObjects.Settings;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ValidateReductionSettingsResponseMessage : GimliResponse
    {
        public DataReductionSettings Settings { get; set; }
    }
}
