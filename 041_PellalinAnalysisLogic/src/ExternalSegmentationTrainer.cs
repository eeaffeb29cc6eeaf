/*
 * Runs segmentation training, or segmentation with given parameters, from an input file and writes
 * the result to an output file, linking a measurement manager to each dataset for the run and
 * detaching them afterwards.
 */
using System;
using System.IO;
using BelleRo.Measurement;

namespace Pellalin.Analysis.Logic
{
    public static class ExternalSegmentationTrainer
    {
        /// <summary>
        /// Runs the specified input file.
        /// </summary>
        /// <param name="inputFileName">Name of the input file.</param>
        /// <param name="outputFileName">Name of the output file.</param>
        public static void Run(String inputFileName, String outputFileName)
        {
            // run training
            File.Delete(outputFileName);
            // The output file is already deleted, so a run that throws or yields null leaves no
            // output file.
            ExternalSegmentationTrainerInputDataSerializer inputData =
                ExternalSegmentationTrainerInputDataSerializer.Deserialize(inputFileName);

            foreach (var dataset in inputData.Datasets)
            {
                DatasetMeasurementManager.CreateAndLinkManager(dataset, null, false);
            }

            SegmentationTrainingResultInfo result;
            try
            {
                var trainer = new LocalSegmentationTrainer();
                // Null TrainingParameters selects Train with drawing masks and cell grow distance;
                // otherwise RunSegmentation applies the supplied parameters.
                if (inputData.TrainingParameters == null)
                {
                    result = trainer.Train(inputData.Datasets, inputData.CellGrowDistance,
                        inputData.SegmentationWavelength, inputData.DrawingMasks, inputData.TransformId);
                }
                else
                {
                    result = trainer.RunSegmentation(inputData.Datasets,
                                                    inputData.SegmentationWavelength,
                                                    inputData.TransformId,
                                                    inputData.TrainingParameters);
                }
            }
            finally
            {
                // Runs even when training throws, so no dataset keeps the manager linked above.
                foreach (var dataset in inputData.Datasets)
                {
                    dataset.SetMeasurementManager(null);
                }
            }

            if (result != null)
            {
                ExternalSegmentationTrainerOutputDataSerializer.Serialize(result, outputFileName);
            }
        }
    }
}
