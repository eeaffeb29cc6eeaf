/*
 * Runs segmentation training in a separate executable and turns its output file into a
 * SegmentationTrainingResultInfo. Both public entry points validate their inputs and wrap the
 * matching input-serializer call in a closure, so _Run decides where and when the input is
 * written. _Run checks the transform, writes the input XML into a fixed temp folder, starts the
 * trainer, and blocks until it exits or times out. It then marks the datasets' measurement sets as
 * changed and reads the output XML. The temp paths are constants, so every run uses the same two
 * files.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using Pellalin.Transforms;

namespace Pellalin.Analysis.Logic
{
    internal class ExternalSegmentationTrainerClient : ISegmentationTrainer
    {
        /// <summary>
        /// Configuration-driven training with no drawing masks; the configuration must cast to
        /// SegmentationTrainingParameters, so a null or other configuration type ends in an
        /// ArgumentException naming segmentationConfiguration.
        /// </summary>
        public SegmentationTrainingResultInfo RunSegmentation(IEnumerable<IDataset> datasets, double segmentationWavelength, string transformId, SegmentationConfigurationBase segmentationConfiguration)
        {
            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }
            if (string.IsNullOrEmpty(transformId))
            {
                throw new ArgumentNullException("transformId");
            }

            // Materialized once so the emptiness check, the serializer closure and the measurement
            // invalidation in _Run all see the same datasets.
            var arrDatasets = datasets.ToArray();
            if (!arrDatasets.Any())
            {
                throw new PellalinAnalysisAppLogicFailureException("datasets must not be empty.");
            }

            var trainingParameters = segmentationConfiguration as SegmentationTrainingParameters;
            if (trainingParameters == null)
            {
                throw new ArgumentException("external training can only be applied for machine learning, configuration must be SegmentationTrainingParameters", "segmentationConfiguration");
            }

            // Deferred: nothing is written here; _Run calls this with the input path only after
            // creating the temp directory.
            Action<string> serializeAction = fileName => ExternalSegmentationTrainerInputDataSerializer.Serialize(arrDatasets, segmentationWavelength, transformId, trainingParameters, fileName);

            return _Run(arrDatasets, transformId, serializeAction);
        }

        /// <summary>
        /// Mask-driven training: mask i pairs with dataset i, so both sequences must be non-empty
        /// and equally long, e.g. three datasets need exactly three masks.
        /// </summary>
        public SegmentationTrainingResultInfo Train(IEnumerable<IDataset> datasets, int cellGrowDistance, double segmentationWavelength, IEnumerable<Pixels> drawingMasks, string transformId)
        {
            if (datasets == null)
            {
                throw new ArgumentNullException("datasets");
            }
            if (drawingMasks == null)
            {
                throw new ArgumentNullException("drawingMasks");
            }
            if (string.IsNullOrEmpty(transformId))
            {
                throw new ArgumentNullException("transformId");
            }

            var arrDatasets = datasets.ToArray();
            if (!arrDatasets.Any())
            {
                throw new PellalinAnalysisAppLogicFailureException("datasets must not be empty.");
            }

            var arrDrawingMasks = drawingMasks.ToArray();
            if (!arrDrawingMasks.Any())
            {
                throw new PellalinAnalysisAppLogicFailureException("drawingMasks must not be empty.");
            }

            if (arrDatasets.Count() != arrDrawingMasks.Count())
            {
                throw new PellalinAnalysisAppLogicFailureException("datasets and drawingMasks must be the same size.");
            }

            Action<string> serializeAction = fileName => ExternalSegmentationTrainerInputDataSerializer.Serialize(arrDatasets, cellGrowDistance, segmentationWavelength, arrDrawingMasks, transformId, fileName);
            return _Run(arrDatasets, transformId, serializeAction);
        }

        /// <summary>
        /// Shared tail of both entry points. The transform is checked before any file I/O, the
        /// input exists before the trainer starts, and the output is read only after the process
        /// has exited.
        /// </summary>
        private SegmentationTrainingResultInfo _Run(IEnumerable<IDataset> datasets, string transformId, Action<string> serialize)
        {
            var transform = _GetTransform(transformId);
            if (transform == null)
            {
                throw new ArgumentException("Invalid transform ID", "transformId");
            }

            // With a temp path T, the input becomes
            // T\SMPSegmentationTrainingTemp\SegmentationTrainingInputs.xml and the output file
            // sits beside it.
            var tempDataPath = Path.Combine(Path.GetTempPath(), _TempTrainingDirectory);
            var inputFileName = Path.Combine(tempDataPath, _SerializedInputsFileName);
            var outputFileName = Path.Combine(tempDataPath, _SerializedOutputsFileName);

            // write the input file
            Directory.CreateDirectory(tempDataPath);
            // The input serializers return without writing when the target directory is missing,
            // so creating it first is what makes an input file appear.
            serialize(inputFileName);

            // run the external process and wait until done
            _RunExternalTrainerApplication(inputFileName, outputFileName);

            // invalidate the measurements for any affected datasets
            var affectedMeasurementManagers = datasets.Select(d => d.MeasurementManager as DatasetMeasurementManager).Where(m => m != null);
            // Only managers that are DatasetMeasurementManager instances are notified; datasets
            // with any other kind of manager, or none, are filtered out.
            foreach (var m in affectedMeasurementManagers)
            {
                m.MeasurementSetsChanged();
            }

            // The trainer step deleted any earlier output, so a result read here cannot be left
            // over from a previous run.
            return ExternalSegmentationTrainerOutputDataSerializer.Deserialize(transformId, outputFileName);
        }

        /// <summary>
        /// The as-cast yields null when the catalog's transform is not an
        /// IMachineLearningTransform; _Run rejects null as an invalid ID.
        /// </summary>
        private IMachineLearningTransform _GetTransform(string transformId)
        {
            var transform = TransformCatalog.Catalog.GetTransformByUniqueId(transformId);
            return transform as IMachineLearningTransform;
        }

        /// <summary>
        /// Runs the trainer hidden, with no redirected streams, on the calling thread; the outcome
        /// is taken from the output file that _Run reads afterwards.
        /// </summary>
        private void _RunExternalTrainerApplication(string inputFileName, string outputFileName)
        {
            // ensure any existing output file has been deleted... the external training process will create a new one
            File.Delete(outputFileName);

            var trainerFileName = _GetTrainerExecutablePath();
            var workingDirectory = Path.GetDirectoryName(trainerFileName);
            // Each argument is quoted so paths with spaces stay whole: input path, output path,
            // then the MiniMaxDirectory value from SmmDirectoryFinder, formatted with the
            // invariant culture.
            var arguments = string.Format(CultureInfo.InvariantCulture, "\"{0}\" \"{1}\" \"{2}\"", inputFileName, outputFileName, SmmDirectoryFinder.Get().MiniMaxDirectory);

            var startInfo = new ProcessStartInfo
            {
                FileName = trainerFileName,
                WorkingDirectory = workingDirectory,
                Arguments = arguments,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardInput = false, 
                RedirectStandardOutput = false, 
                RedirectStandardError = false,
            };

            using (var process = Process.Start(startInfo))
            {
                // The wait is capped at 150000 ms, i.e. 150 seconds; on timeout the process is
                // killed before the user-facing failure is thrown.
                if (!process.WaitForExit(_ExternalTrainerProcessTimeoutMs))
                {
                   // usually a result of crash/fault in the external trainer, handle the timeout
                   process.Kill();
                   throw new PellalinAnalysisAppLogicFailureException(UserStrings.ExternalTrainer_Error_Timeout);
                }
            }
        }

        /// <summary>
        /// Resolves the trainer relative to the entry assembly's folder, or the executing
        /// assembly's folder when there is no entry assembly. The ExternalSegmentationTrainerPath
        /// app setting overrides the default relative path; because Path.Combine returns its second
        /// argument when that is rooted, an absolute setting is used as is. A missing file raises a
        /// failure naming the combined path.
        /// </summary>
        private string _GetTrainerExecutablePath()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var executingDirectory = Path.GetDirectoryName(assembly.Location);
            if (executingDirectory == null)
            {
                var error = string.Format(CultureInfo.InvariantCulture, UserStrings.ExternalTrainer_Error_PathNotFound);
                throw new PellalinAnalysisAppLogicFailureException(error);
            }

            var fileName = ConfigurationManager.AppSettings["ExternalSegmentationTrainerPath"];
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = _DefaultSegmentationTrainerRelativePath;
            }

            var combined = Path.Combine(executingDirectory, fileName);
            if (!File.Exists(combined))
            {
                var error = string.Format(CultureInfo.InvariantCulture, UserStrings.ExternalTrainer_Error_ApplicationNotFound_Format, combined);
                throw new PellalinAnalysisAppLogicFailureException(error);
            }

            return combined;
        }

        private const string _TempTrainingDirectory = "SMPSegmentationTrainingTemp";
        private const string _SerializedInputsFileName = "SegmentationTrainingInputs.xml";
        private const string _SerializedOutputsFileName = "SegmentationTrainingOutputs.xml";
        private const int _ExternalTrainerProcessTimeoutMs = 150000;
        private const string _DefaultSegmentationTrainerRelativePath = @"Readers\Imaging\SoftMaxPro.MiniMax.SegmentationTrainingApp.exe";
    }
}
