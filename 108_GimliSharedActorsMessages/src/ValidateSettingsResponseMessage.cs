/*
 * Response that returns the AllSettings resulting from validation.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ValidateSettingsResponseMessage : GimliResponse
    {
        public AllSettings Settings { get; set; }
    }
}
