/*
 * Serializable setup message derived from InitializeImageProviderBase, adding an execution
 * context, the acquisition token id, an image number and a decimal objective pixel size to the
 * inherited MetaDataReceiver actor.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Context;
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class InitializeAcquisitionImageProvider : InitializeImageProviderBase
    {
        public IExecutionContext ExecutionContext { get; set; }
        public string AcquisitionTokenId { get; set; }
        public int CapuringImageNumber { get; set; }
        public decimal ObjectivePixelSizeUm { get; set; }
    }
}
