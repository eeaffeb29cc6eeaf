/*
 * Serializable request built on RequestMessage with a FillAcquisitionLibraries model, used to pass
 * on the next filler actor.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Messages.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetDevicesForAcquisition : RequestMessage<FillAcquisitionLibraries>
    {
        /// <summary>
        /// Passes no FillAcquisitionLibraries model to the base and sets no NextFiller.
        /// </summary>
        public GetDevicesForAcquisition()
        {
        }

        /// <summary>
        /// Hands a new FillAcquisitionLibraries and the context to the base, then sets NextFiller
        /// on Model.
        /// </summary>
        public GetDevicesForAcquisition(IActor nextFiller, IExecutionContext context)
            : base(new FillAcquisitionLibraries(), context)
        {
            this.Model.NextFiller = nextFiller;
        }
    }
}
