/*
 * Validation response that returns module information as a string.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ValidateDocumentResponseMessage : GimliResponse
    {
        public string ModuleInfo { get; set; } 
    }
}
