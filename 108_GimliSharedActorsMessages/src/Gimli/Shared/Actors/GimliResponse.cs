using System;
using Akka.Event;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;

namespace Gimli.Shared.Actors
{
    /// <summary>
    /// Base of the Gimli responses. ResponseStatus is the Gimli outcome, Ok unless the response was
    /// made from an error; the base Status stays Success, so IActor.Ask hands an error response on
    /// to the caller instead of throwing.
    /// </summary>
    [Serializable]
    public class GimliResponse : ResponseMessageBase
    {
        public ResultStatusEnum ResponseStatus { get; set; } = ResultStatusEnum.Ok;

        public GimliResponse()
        {
        }

        /// <summary>
        /// An error response; the error is written to the actor's log as a warning.
        /// </summary>
        public GimliResponse(ErrorInfo error, ResultStatusEnum responseStatus, ILoggingAdapter log)
        {
            Error = error;
            ResponseStatus = responseStatus;
            log.Warning("{0}: {1} {2}", responseStatus, error.Message, error.Details);
        }
    }
}
