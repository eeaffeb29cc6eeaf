/*
 * Request built on a FillAcquisitionLibraries model that carries the sender and a destination
 * acquisition. It adds a template and an Overwrite flag, which defaults to false.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Shared.Messages.ExperimentTemplate;
using DalsaDex.Shared.Models.ExperimentTemplate;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class MergeAcquisitionForSaveTemplate : RequestMessage<FillAcquisitionLibraries>
    {
        public MergeAcquisitionForSaveTemplate() { }
        public MergeAcquisitionForSaveTemplate(IActor sender, Acquisition acquisition, IExecutionContext context) 
            : base(new FillAcquisitionLibraries(), context)
        {
            // The model being filled here is the new FillAcquisitionLibraries instance handed to
            // the base constructor. The parameterless constructor sets no sender or destination.
            this.Model.Sender = sender;
            this.Model.Destination = acquisition;
        }

        public bool Overwrite { get; set; }

        public ExperimentTemplateBase Template { get; set; }
    }
}
