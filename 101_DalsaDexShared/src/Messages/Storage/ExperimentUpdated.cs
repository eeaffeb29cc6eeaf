/*
 * Response base for experiment changes. It is built either from a completed UpdateExperiment
 * request plus the stored experiment, or from a status and error pair. The data-added,
 * data-updated and data-removed responses all derive from it.
 */
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;
using DalsaDex.Shared.Models.Experiment;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class ExperimentUpdated : ResponseMessageBase
    {
        public ExperimentUpdated()
        {
        }

        /// <summary>
        /// Only StorageActorId is copied from the request. DateModified stays at its default unless
        /// set later.
        /// </summary>
        public ExperimentUpdated(UpdateExperiment msg, ExperimentStorage experiment)
        {
            this.Experiment = experiment;
            this.StorageActorId = msg.StorageActorId;
        }

        /// <summary>
        /// Leaves Experiment, StorageActorId and DateModified unset. The generic data responses
        /// route their status and error through this constructor.
        /// </summary>
        public ExperimentUpdated(ResultStatusEnum status, ErrorInfo error)
        {
            this.Status = status;
            this.Error = error;
        }


        public ExperimentStorage Experiment { get; set; }
        public string StorageActorId { get; set; }
        public DateTime DateModified { get; set; }
    }
}
