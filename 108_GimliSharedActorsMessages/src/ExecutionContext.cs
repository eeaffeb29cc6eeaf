using System;
using DalsaDex.Common.Messages.Context;

namespace Gimli.Shared.Actors.Messages
{
    /// <summary>
    /// Execution context of a request made by MessageExtensions.CreateRequestMessage.
    /// </summary>
    [Serializable]
    public class ExecutionContext : IExecutionContext
    {
        public string UserName { get; set; }

        public string UserId { get; set; }

        public Guid SessionId { get; set; }

        public string Language { get; set; }
    }
}
