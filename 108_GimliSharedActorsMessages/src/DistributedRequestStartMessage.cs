using System;

namespace Gimli.Shared.Actors.Messages
{
    /// <summary>
    /// Starts an AnswerAccumulatorActor: how many answers to expect, which success level decides the result and after how many seconds without an answer it gives up.
    /// </summary>
    [Serializable]
    public class DistributedRequestStartMessage
    {
        public TellSuccessLevel DesiredSuccessLevel { get; set; }

        public int TotalResponsesExpected { get; set; }

        public int SelfDistuctionTimerInSeconds { get; set; }
    }
}
