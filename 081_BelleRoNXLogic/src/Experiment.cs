using System;
using System.Collections.Generic;
using System.IO;
using BelleRo.ExperimentManager;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// The experiment that acquired and linked images go into: a folder under the experiment save
    /// folder holding the experiment file and one <see cref="ExperimentDataset"/> per dataset.
    /// New experiments and datasets are named from the shared prefixes.
    /// </summary>
    [Scriptable]
    public sealed class Experiment : ExperimentBase
    {
        public const string DefaultExperimentNamePrefix = "Experiment";
        public const string DefaultDatasetNamePrefix = "Dataset";

        private static readonly PathParameter s_nextExperimentFilePath =
            PathParameter.CreatePathParameter(null, "NextExperimentFilePath", string.Empty, string.Empty, string.Empty, PathType.FileSave);

        private Experiment()
        {
        }

        /// <summary>
        /// The same "My Experiments" folder under the user's documents that analysis experiments use.
        /// </summary>
        public static string DefaultExperimentFolderPath
        {
            get { return AnalysisExperiment.DefaultAnalysisFolderPath; }
        }

        public static string ExperimentSaveFolderPath { get; set; } = DefaultExperimentFolderPath;

        public static string ExperimentNamePrefix { get; set; } = DefaultExperimentNamePrefix;

        /// <summary>
        /// Prefix of the names of new datasets, which are numbered on: "Dataset1", "Dataset2", ...
        /// </summary>
        public static string DatasetNamePrefix { get; set; } = DefaultDatasetNamePrefix;

        /// <summary>
        /// The save folder is made when missing; it is writable when a file can be created in it.
        /// </summary>
        public static bool IsExperimentSaveFolderPathWritable
        {
            get
            {
                try
                {
                    Directory.CreateDirectory(ExperimentSaveFolderPath);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
                {
                    ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Handled);
                    return false;
                }
                return ExperimentSaveFolderPath.IsFolderWritable(ExceptionReporter.Reporter);
            }
        }

        /// <summary>
        /// The experiment file the next new experiment gets: the first unused prefix name in the
        /// save folder. The value is worked out anew on every read.
        /// </summary>
        public static PathParameter NextExperimentFilePath
        {
            get
            {
                s_nextExperimentFilePath.SetValue(GenerateNextExperimentFilePath(ExperimentSaveFolderPath, ExperimentNamePrefix));
                return s_nextExperimentFilePath;
            }
        }

        protected override Type DatasetType
        {
            get { return typeof(ExperimentDataset); }
        }

        /// <summary>
        /// Creates a new, empty experiment at <see cref="NextExperimentFilePath"/> and writes its file.
        /// </summary>
        public static Experiment CreateExperiment()
        {
            var experiment = new Experiment();
            experiment.FullPath = NextExperimentFilePath.GetValue();
            experiment.Name = Path.GetFileName(Path.GetDirectoryName(experiment.FullPath));
            experiment.SaveToFile();
            return experiment;
        }

        /// <summary>
        /// Loads the experiment stored in <paramref name="fileName"/>.
        /// </summary>
        /// <exception cref="ExperimentManagerFailureException">If the experiment file cannot be loaded.</exception>
        public static Experiment LoadExperiment(string fileName)
        {
            var experiment = new Experiment();
            experiment.LoadFromFile(fileName);
            experiment.Name = Path.GetFileName(Path.GetDirectoryName(experiment.FullPath));
            return experiment;
        }

        /// <summary>
        /// Creates a dataset named from <see cref="DatasetNamePrefix"/>.
        /// </summary>
        public IDataset CreateNewDataset(IList<Channel> channelList, int numberOfZSteps, int numberOfStageSteps, bool addToExperiment, bool forInteractiveAcquisition)
        {
            return CreateNewDataset(DatasetNamePrefix, channelList, numberOfZSteps, numberOfStageSteps, addToExperiment, forInteractiveAcquisition);
        }

        /// <summary>
        /// Links every image of the files as a dataset named from <see cref="DatasetNamePrefix"/>.
        /// </summary>
        public void LinkImagesAsDatasets(IEnumerable<string> imageFileNames)
        {
            LinkImagesAsDatasets(DatasetNamePrefix, imageFileNames);
        }

        /// <summary>
        /// Links the files as one image series dataset named from <see cref="DatasetNamePrefix"/>.
        /// </summary>
        public void LinkImageSeriesAsDataset(IEnumerable<string> imageFileNames, ImageSeriesType imageSeriesType)
        {
            LinkImageSeriesAsDataset(DatasetNamePrefix, imageFileNames, imageSeriesType);
        }
    }
}
