/*
 * Request for one acquisition image, selected by an int index. ExperimentId is marked Required for
 * data annotation validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public sealed class GetExperimentAcquisitionImage
    {
        [Required]
        public string ExperimentId { get; set; }

        public int Image { get; set; }
    }
}
