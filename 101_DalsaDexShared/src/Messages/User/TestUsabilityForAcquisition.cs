/*
 * Request pairing a pending SyncAcquisitionResult response with a FillAcquisitionLibraries model
 * whose NextFiller is the given actor. The response travels inside the request until it is sent.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Messages.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class TestUsabilityForAcquisition : RequestMessage<FillAcquisitionLibraries>
    {
        public TestUsabilityForAcquisition()
        {

        }

        public TestUsabilityForAcquisition(ResponseMessage<SyncAcquisitionResult> response, IActor nextFiller, IExecutionContext context)
            : base(new FillAcquisitionLibraries(), context)
        {
            // The parameterless constructor sets neither NextFiller nor Response, so both stay
            // unset until assigned.
            Model.NextFiller = nextFiller;
            Response = response;
        }

        public ResponseMessage<SyncAcquisitionResult> Response { get; set; }
    }
}
