/*
 * Request to validate the enclosed UserFull record.
 */
using System;
using Gimli.JsonObjects;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ValidateUserFullMessage
    {
        public UserFull UserFull { get; set; }
    }
}
