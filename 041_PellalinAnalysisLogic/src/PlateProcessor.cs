/*
 * Adapts the shared plate processing base to this application. The private constructor forwards
 * every input unchanged to the base, so the static GetExperimentProcessing factory is the way
 * callers obtain an instance. Overrides supply the plate experiment layout from the device
 * configuration and the image saver the base uses.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using GALRARIX.ImagingDeviceInterface;
using BelleRo.ImageAnalysis.Core;

namespace Pellalin.Analysis.Logic
{
    class PlateProcessor:PlateProcessorBase
    {
        /// <summary>
        /// Constructs an experiment processing instance.
        /// </summary>
        /// <param name="acquisitionDeviceConfig">The device configuration.</param>
        /// <param name="analysisEngine">The analysis engine to use.</param>
        /// <param name="wellCompletedCallback">The method to call when experiment well processing has completed.</param>
        /// <param name="acquisitionInfo">The acquisition parameters.</param>
        /// <param name="experimentInfo">The experiment configuration.</param>
        /// <param name="acquisition"></param>
        private PlateProcessor(AcquisitionDeviceConfig acquisitionDeviceConfig, IAnalysisEngine analysisEngine,
            Action<ExperimentDatasetArgs> wellCompletedCallback, ImageAcquisitionParams acquisitionInfo,
            ExperimentInfo experimentInfo, GALRARIX.ImageAcquisitionInterface.IImageAcquisitionInterface acquisition)
            : base(analysisEngine, acquisitionInfo, wellCompletedCallback, acquisitionDeviceConfig, acquisition, experimentInfo)
        {
        }

        #region Overrides of PlateProcessorBase

        /// <summary>
        /// Builds the experiment in the configured base directory, with a site grid sized by the
        /// device configuration's X and Y site counts and named after the experiment.
        /// </summary>
        protected override PlateExperiment CreateExperiment()
        {
            var experiment = PlateExperiment.CreateExperiment(ExperimentInfo.BaseDirectory,
                                                               AcquisitionDeviceConfig.SiteXCount(),
                                                               AcquisitionDeviceConfig.SiteYCount(),
                                                               ExperimentInfo.Name);
            return experiment;
        }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        public static PlateProcessorBase GetExperimentProcessing(AcquisitionDeviceConfig acquisitionDeviceConfig,
            IAnalysisEngine analysisEngine, Action<ExperimentDatasetArgs> wellCompletedCallback,
            ImageAcquisitionParams acquisitionInfo, ExperimentInfo experimentInfo, GALRARIX.ImageAcquisitionInterface.IImageAcquisitionInterface acquisition)
        {
            // Returned as PlateProcessorBase, so callers depend only on the base type's members.
            var experiment = new PlateProcessor(acquisitionDeviceConfig, analysisEngine, wellCompletedCallback,
                                                 acquisitionInfo, experimentInfo, acquisition);
            return experiment;
        }

        /// <summary>
        /// Fetched from ImageSaverImp on every read rather than stored in a field.
        /// </summary>
        protected override IImageSaver ImageSaver
        {
            get { return ImageSaverImp.GetImageSaver(); }
        }
        #endregion
    }
}
