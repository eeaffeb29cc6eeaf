using System;
using System.Collections.Generic;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.Analysis.Logic
{
    // A plate processor for an existing plate whose images are not saved again
    internal class ExistingPlateProcessor : PlateProcessorBase
    {
        /// <summary>
        /// Keeps its own reference to the same ExperimentInfo the base class receives, for use in
        /// CreateExperiment.
        /// </summary>
        private readonly ExperimentInfo _experimentInfo;

        private ExistingPlateProcessor(AcquisitionDeviceConfig acquisitionDeviceConfig, IAnalysisEngine analysisEngine, Action<ExperimentDatasetArgs> wellCompletedCallback, ImageAcquisitionParams acquisitionInfo, ExperimentInfo experimentInfo, IImageAcquisitionInterface acquisition) :
                base(analysisEngine, acquisitionInfo, wellCompletedCallback, acquisitionDeviceConfig, acquisition, experimentInfo)
        {
            _experimentInfo = experimentInfo;
        }

        /// <summary>
        /// The factory method of the experiment processing object for imaging an existing platform
        /// </summary>
        /// <param name="acquisitionDeviceConfig">
        /// The acquisition configuration that is common to all the imaging devices and the analysis software
        /// </param>
        /// <param name="analysisEngine">
        /// The analysis engine
        /// </param>
        /// <param name="wellCompletedCallback">
        /// The delegate for the callback to be performed when a well is completed
        /// </param>
        /// <param name="acquisitionInfo">
        /// The acquisition initial information
        /// </param>
        /// <param name="acquisition">
        /// An interface to the acquisition component
        /// </param>
        /// <returns>
        /// An object for handling the experiment
        /// </returns>
        public static PlateProcessorBase CreatetExperimentProcessing(AcquisitionDeviceConfig acquisitionDeviceConfig, IAnalysisEngine analysisEngine, Action<ExperimentDatasetArgs> wellCompletedCallback, ImageAcquisitionParams acquisitionInfo, ExperimentInfo experimentInfo, IImageAcquisitionInterface acquisition)
        {
            var processing = new ExistingPlateProcessor(acquisitionDeviceConfig, analysisEngine, wellCompletedCallback, acquisitionInfo, experimentInfo, acquisition);
            return processing;
        }

        protected override PlateExperiment CreateExperiment()
        {
            // Clears the plate data folder before a new experiment is created in it, so no earlier
            // data stays there.
            CleanFolder.CleanPlateDataFolder(_experimentInfo.BaseDirectory);
            return PlateExperiment.CreateExperiment(_experimentInfo.BaseDirectory, AcquisitionDeviceConfig.SiteXCount(), AcquisitionDeviceConfig.SiteYCount(), _experimentInfo.Name, true);
        }

        protected override IImageSaver ImageSaver
        {
            // Images come from an existing plate, so the saver does not write them again and only
            // returns a name.
            get { return ImageSaverNoSaveImp.GetImageSaver(); }
        }

        protected override IPixelsProcessor GetShadingProcessor(IShadingCorrectionPathfinder pathFiinder, IList<double> listOfExcitationWavelength)
        {
            // Existing images are passed through without shading correction.
            return PixelsProcessorFactory.GetPassThroughProcessor();
        }
    }
}
