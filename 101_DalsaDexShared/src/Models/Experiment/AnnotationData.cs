using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// A DTO for Annotation Tsv.
    /// This class holds information related to an annotation data entry for a specific well in an experiment.
    /// The object provides a simplified class to transfer data, in case we any validation or security standard, that wouldn't be allowed in acquisition and analysis service.
    /// </summary>
    [Serializable]
    public class AnnotationData
    {
        /// <summary>
        /// Gets or sets the annotation data identifier.
        /// </summary>
        /// <value>
        /// This identifier is specific to the online environment, so it is only relevant to the Biological Portal.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the well in the experiment (Note: each well (local or zone) may have annotation data).
        /// </summary>
        /// <value>
        /// Note: for plate wells, it is the index based on All wells in an experiment (not the Zone index).
        /// </value>
        /// <value>
        /// You can find more information about the ChartsSummary concept here: <see cref="Well"/>.
        /// </value>
        public Guid WellId { get; set; }

        /// <summary>
        /// Gets or sets the annotation data type identifier.
        /// This identifier is the same as the one from the annotation definitions in the experiment file.
        /// You can find more information about the annotation definitions here <see cref="AnnotationDataType"/>.
        /// </summary>  
        public Guid AnnotationDataTypeId { get; set; }

        /// <summary>
        /// Gets or sets the annotation data entry.
        /// </summary>
        public string Value { get; set; }
    }
}
