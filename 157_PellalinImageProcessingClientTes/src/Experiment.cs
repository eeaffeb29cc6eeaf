using System.Collections.Generic;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Represents an experiment entity for testing purposes.
    /// </summary>
    internal class Experiment
    {
        /// <summary>
        /// Experiment creation parameters.
        /// </summary>
        private readonly CreateExperimentParams _createExpParams;

        /// <summary>
        /// New experiment parameters.
        /// </summary>
        private readonly NewExperimentParams _expParams;

        /// <summary>
        /// Initializes a new instance of the Experiment class.
        /// </summary>
        /// <param name="createExpParams">Experiment Create Parameter</param>
        /// <param name="expParams">Experiment parameters</param>
        public Experiment(CreateExperimentParams createExpParams, NewExperimentParams expParams)
        {
            // Both parameter objects are kept by reference, and Name and Path read through them on
            // every access.
            _expParams = expParams;
            _createExpParams = createExpParams;

            // Datasets starts empty and is filled only through AddDataset or by callers mutating
            // the exposed list.
            Datasets = new List<DatasetProcessingDataParams>();
        }

        /// <summary>
        /// Gets the list of datasets related to this experiment.
        /// </summary>
        public List<DatasetProcessingDataParams> Datasets { get; private set; }

        /// <summary>
        /// Gets the name of this experiment.
        /// </summary>
        public string Name
        {
            get
            {
                // This throws if the creation parameters or their ExperimentInfo are null, because
                // there is no null check here.
                return _createExpParams.ExperimentInfo.Name;
            }
        }

        /// <summary>
        /// Gets the file location of this experiment.
        /// </summary>
        public string Path
        {
            get
            {
                return _expParams.ExperimentPath;
            }
        }

        /// <summary>
        /// Add a new dataset to this experiment definition.
        /// </summary>
        /// <param name="dataset">dataset reference</param>
        public void AddDataset(DatasetProcessingDataParams dataset)
        {
            Datasets.Add(dataset);
        }

        /// <summary>
        /// Get a string representing the experiment.
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // The ToString output feeds list displays, so changing this format changes what the
            // experiment list shows.
            return string.Format("Experiment: Name: {0}, Path : {1}", Name, Path);
        }
    }
}
