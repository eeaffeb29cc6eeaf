using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

using BelleRo.ErrorHandling;
using BelleRo.FileEngine;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.ExperimentManager
{
    /// <summary>
    ///     AnalysisExperiment is a collection of datasets that represents original source and the derived analysis results.
    /// </summary>
    public sealed class AnalysisExperiment : ExperimentBase
    {
        /// <summary>
        ///     The filename prefix that will be used to generate the filename for new analysis experiment
        /// </summary>
        private const string s_analysisFileNamePrefix = "CustomAnalysis";

        /// <summary>
        ///     The index of the dataset containing source data.
        /// </summary>
        private const int SourceDatasetIndex = 0;

        /// <summary>
        ///     A dictionary to keep track of the source channels and which dataset they belong.
        ///     Key of the dictionary is the source channel name
        ///     and 2nd item in the value pair is the source dataset which contains the channel
        /// </summary>
        private readonly Dictionary<string, AnalysisImageSourceInfo> _sourceNameToDatasetAndChannelMapping;

        /// <summary>
        ///     Holds the location of BioExperiments chosen by the user.
        /// </summary>
        private static string s_analysisSaveFolderPath = DefaultAnalysisFolderPath;

        /// <summary>
        ///     Gets or sets default save folder for analysis experiment
        /// </summary>
        public static string AnalysisSaveFolderPath
        {
            get
            {
                return s_analysisSaveFolderPath;
            }

            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("AnalysisSaveFolder path should not be null or empty");
                }

                s_analysisSaveFolderPath = value;
                // The generated path is discarded here; the call only runs for whatever side
                // effect it has on the base class, so the next new experiment is named in the new
                // folder.
                GenerateNextExperimentFilePath(s_analysisSaveFolderPath, s_analysisFileNamePrefix);
            }
        }

        /// <summary>
        ///     Gets the default analysis folder
        /// </summary>
        public static string DefaultAnalysisFolderPath
        {
            get
            {
                return
                    Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), UserStrings.MyExperimentsDefaultFolderName));
            }
        }

        #region public methods

        /// <summary>
        ///     Default constructor for analysis experiment. It generates a new analysis experiment
        /// </summary>
        public AnalysisExperiment()
        {
            // The path must be set before SaveToFile below, which writes the new experiment to
            // that path as soon as it is constructed.
            FullPath = GenerateNextExperimentFilePath(s_analysisSaveFolderPath, s_analysisFileNamePrefix);

            _sourceNameToDatasetAndChannelMapping = new Dictionary<string, AnalysisImageSourceInfo>();

            SaveToFile();
        }

        /// <summary>
        ///     Creates a dataset based on the data that is provided. Channel names and wavelength information should match the number of pixelsList.
        /// </summary>
        /// <param name="datasetName"> dataset name </param>
        /// <param name="pixelsList"> A list containing pixel information </param>
        /// <param name="metadataList"> A list containing plane specific data for this dataset </param>
        /// <param name="channelList"> The dataset channels. </param>
        /// <returns> created dataset </returns>
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset CreateSourceDataset(
            string datasetName,
            IList<Pixels> pixelsList,
            IList<PlaneMetadata> metadataList,
            IList<Channel> channelList)
        {
            if (datasetName == null)
            {
                throw new ArgumentNullException("datasetName");
            }

            if (String.IsNullOrEmpty(datasetName))
            {
                throw new ArgumentException("Empty dataset name", "datasetName");
            }

            if (pixelsList == null)
            {
                throw new ArgumentNullException("pixelsList");
            }

            if (metadataList == null)
            {
                throw new ArgumentNullException("metadataList");
            }

            if (channelList == null)
            {
                throw new ArgumentNullException("channelList");
            }

            // Only one source dataset is kept: any previous one is deleted first so that the new
            // one takes index 0 and existing steps keep their order behind it.
            if (SourceDataset != null)
            {
                _RemoveSourceMappings(SourceDataset.Name);
                DeleteDataset(SourceDataset);
            }

            // Created with addToExperiment false so that AddDataset below decides its position;
            // letting it be added here would place it by the base class rules instead of at index
            // 0.
            var dataset = CreateNewDataset(datasetName, pixelsList, metadataList, channelList, false);

            AddDataset(SourceDatasetIndex, dataset);

            // Channel names already mapped to another dataset keep that mapping, so a source
            // channel does not take over a name that a step already owns.
            _UpdateDatasetAndChannelMapping(dataset);

            return dataset;
        }

        /// <summary>
        ///     Creates a dataset based on the data that is provided. Channel names and wavelength information should match the number of pixelsList.
        /// </summary>
        /// <param name="datasetName">  </param>
        /// <param name="pixelsList"> a list containing pixel information </param>
        /// <param name="metadataList"> a list containing plane specific data for this dataset </param>
        /// <param name="channelList"> </param>
        /// <param name="addToExperiment"> if true, then the created dataset is added to the experiment </param>
        /// <returns> created dataset </returns>
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset CreateNewDataset(
            string datasetName,
            IList<Pixels> pixelsList,
            IList<PlaneMetadata> metadataList,
            IList<Channel> channelList,
            bool addToExperiment)
        {
            if (String.IsNullOrEmpty(datasetName))
            {
                throw new ArgumentException("No name specified for a new dataset", "datasetName");
            }

            if (channelList == null)
            {
                throw new ArgumentNullException("channelList");
            }

            if (pixelsList == null)
            {
                throw new ArgumentNullException("pixelsList");
            }

            if (metadataList == null)
            {
                throw new ArgumentNullException("metadataList");
            }

            // All three lists run in parallel by index: entry i of each describes channel i, so
            // any count mismatch is rejected before anything is written.
            if (pixelsList.Count != metadataList.Count)
            {
                throw new ExperimentManagerFailureException("Pixels list count should match with metadata list count");
            }

            if (pixelsList.Count != channelList.Count)
            {
                throw new ExperimentManagerFailureException("Pixels list count should match with channel list count");
            }

            // CreateNewDataset Will throw exception if a dataset with same name already exists
            var dataset = CreateNewDataset(datasetName, channelList, 1, 1, addToExperiment, false);

            for (var index = 0; index < pixelsList.Count; index++)
            {
                var planePixel = pixelsList[index];
                var metaData = metadataList[index].Data;
                var filePath = _WritePixelsToFile(index, dataset, planePixel, metaData);

                // The time step is opened lazily on the first plane; with empty lists none is
                // opened, yet EndAddTimeStep below still runs.
                if (dataset.InProgressTimeStep == null)
                {
                    dataset.StartAddTimeStep(0);
                }

                dataset.AddPlaneInTimeStep(new PlaneLocation(0, 0, index, 0), filePath, null);
            }

            // Closing the time step commits all planes added in the loop; it runs only after every
            // file has been written.
            dataset.EndAddTimeStep(true);
            return dataset;
        }

        /// <summary>
        ///     Writes pixels to a file
        /// </summary>
        /// <param name="channelIndex"> index of the channel for pixels </param>
        /// <param name="dataset"> dataset </param>
        /// <param name="pixels"> pixels to be written </param>
        /// <param name="metadataData"> meta data for the pixels </param>
        /// <returns> saved file path </returns>
        private string _WritePixelsToFile(
            int channelIndex,
            IDataset dataset,
            IPixels pixels,
            Dictionary<string, object> metadataData)
        {
            // File names depend only on the channel index, for example index 3 gives
            // "Image_C03.tif", so writing again into the same dataset directory overwrites the
            // earlier file for that channel.
            var filename = string.Format(
                CultureInfo.InvariantCulture,
                "Image_C{0:D2}",
                channelIndex);

            filename += ".tif";

            var filePath = Path.Combine(dataset.DataDirectory, filename);

            // The buffer wraps the caller's pixel data without taking ownership, so the Pixels
            // object stays usable after the write.
            var pixelBufferNoDispose = new PixelBufferNoDispose(pixels.Width, pixels.Height, pixels.BitDepth, pixels.PixelData);
            ImageIO.WritePlanePixels(filePath, pixelBufferNoDispose, metadataData);
            return filePath;
        }

        /// <summary>
        ///     Updates the contents of <paramref name="stepNumber" />
        /// </summary>
        /// <param name="stepNumber">
        ///     The index of the <see cref="Datasets" /> whose contents are to be updated
        /// </param>
        /// <param name="pixelsList"> An <see cref="IList{PlanePixel}" /> containing pixel information </param>
        /// <param name="metadataList"> An <see cref="IList{Dictionary}" /> containing plane specific metadata information </param>
        /// <param name="channelsToUpdate"> </param>
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void UpdateDataset(int stepNumber, IList<Pixels> pixelsList, IList<PlaneMetadata> metadataList, IList<Channel> channelsToUpdate)
        {
            // stepNumber counts step datasets only; 0 is the first step after the source, never
            // the source itself.
            if (stepNumber < 0 || stepNumber >= StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("stepNumber");
            }

            if (channelsToUpdate == null)
            {
                throw new ArgumentNullException("channelsToUpdate");
            }

            if (pixelsList == null)
            {
                throw new ArgumentNullException("pixelsList");
            }

            if (metadataList == null)
            {
                throw new ArgumentNullException("metadataList");
            }

            if (pixelsList.Count != metadataList.Count)
            {
                throw new ExperimentManagerFailureException("Pixels list count should match with metadata list count");
            }

            if (pixelsList.Count != channelsToUpdate.Count)
            {
                throw new ExperimentManagerFailureException("Pixels list count should match with channel list count");
            }

            var dataset = StepDatasets[stepNumber];

            if (dataset == null)
            {
                throw new ArgumentException("dataset with given name does not exist");
            }

            // Write pixels to file, and replace the old file(s) with the new futures
            for (var index = 0; index < pixelsList.Count; index++)
            {
                var planePixel = pixelsList[index];
                var metaData = metadataList[index].Data;
                var filePath = _WritePixelsToFile(channelsToUpdate[index].Step, dataset, planePixel, metaData);
                // The plane is located by the Step of the incoming channel, and the channel name
                // and wavelength are written into the channel with that same Step; both must refer
                // to the same channel for the replacement to line up.
                var location = new SinglePlaneLocation(0, 0, channelsToUpdate[index].Step, 0);

                // Update the channel name and wave length.
                dataset.Channels[channelsToUpdate[index].Step].Name = channelsToUpdate[index].Name;
                dataset.Channels[channelsToUpdate[index].Step].Wavelength = channelsToUpdate[index].Wavelength;
                dataset.ReplacePlaneData(location, filePath);
            }
        }

        /// <summary>
        ///     Resets given step dataset.
        /// </summary>
        /// <param name="stepNumber"> step number to reset </param>
        /// <param name="pixelsList"> list of pixels </param>
        /// <param name="metadataList"> A list containing plane specific data for this dataset </param>
        /// <param name="channelsToUpdate"> </param>
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void ResetDataset(int stepNumber, IList<Pixels> pixelsList, IList<PlaneMetadata> metadataList, IList<Channel> channelsToUpdate)
        {
            if (stepNumber < 0 || stepNumber >= StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("stepNumber");
            }

            if (channelsToUpdate == null)
            {
                throw new ArgumentNullException("channelsToUpdate");
            }

            if (pixelsList == null)
            {
                throw new ArgumentNullException("pixelsList");
            }

            if (metadataList == null)
            {
                throw new ArgumentNullException("metadataList");
            }

            if (pixelsList.Count != metadataList.Count)
            {
                throw new ExperimentManagerFailureException("Pixels list count should match with metadata list count");
            }

            if (pixelsList.Count != channelsToUpdate.Count)
            {
                throw new ExperimentManagerFailureException("Pixels list count should match with channel list count");
            }

            var dataset = StepDatasets[stepNumber];

            if (dataset == null)
            {
                throw new ArgumentException("dataset with given name does not exist");
            }

            // Unlike UpdateDataset, the whole channel set is replaced in one call, so paths and
            // locations are collected first and passed together.
            var filePaths = new Collection<string>();
            var locations = new Collection<SinglePlaneLocation>();

            // Write pixels to file, and replace the old file(s) with the new futures
            for (var index = 0; index < pixelsList.Count; index++)
            {
                var planePixel = pixelsList[index];
                var metaData = metadataList[index].Data;
                var filePath = _WritePixelsToFile(index, dataset, planePixel, metaData);
                var location = new SinglePlaneLocation(0, 0, channelsToUpdate[index].Step, 0);
                filePaths.Add(filePath);
                locations.Add(location); 
            }

            dataset.ReplaceChannels(channelsToUpdate, locations, filePaths);

            // Channel names may change on reset, so the mapping is refreshed; names already held
            // by another dataset are left unchanged.
            _UpdateDatasetAndChannelMapping(dataset);
        }

        /// <summary>
        ///     Source dataset or null if not assigned
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset SourceDataset
        {
            get
            {
                // With no datasets there is no source; otherwise index 0 is always the source,
                // even while no steps exist.
                if (Datasets == null || Datasets.Count <= 0)
                {
                    return null;
                }

                return Datasets[SourceDatasetIndex];
            }
        }

        /// <summary>
        ///     Gets order number of the dataset
        /// </summary>
        /// <param name="dataset"> dataset which <paramref name="stepNumber" /> is requested for </param>
        /// <returns> order number of the given dataset otherwise it returns -1 </returns>
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "dataset")]
        [SuppressMessage(
            "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "Dataset")]
        public int GetStepNumberOfDataset(INamedItem dataset)
        {
            // Matched by name, not by reference, and the result is a step number (source
            // excluded). The cast to int? makes an empty match give null and thus -1, where
            // FirstOrDefault on int would give 0.
            return StepDatasets.Select((d, i) => new { Item = d, Index = i }).Where(d => d.Item.Name == dataset.Name).Select(d => d.Index).Cast<int?>().FirstOrDefault() ?? -1;
        }

        /// <summary>
        ///     All the datasets excluding SourceDataset  in the experiment
        ///     Analysis datasets are ordered, i.e Step 1, Step 2, ..., Step N
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
        public IList<IDataset> StepDatasets
        {
            get
            {
                var datasets = new List<IDataset>();
                // A new list is built on every access, so changing it does not change the
                // experiment, and repeated use in loops copies each time.
                for (var datasetIndex = 1; datasetIndex < Datasets.Count; datasetIndex++)
                {
                    datasets.Add(Datasets[datasetIndex]);
                }

                return datasets;
            }
        }

        /// <summary>
        ///     Sets <paramref name="dataset".></paramref>
        ///     in position <paramref name="stepNumber" /> As a result, all elements that were in the experiment now have a higher index.
        /// </summary>
        /// <param name="stepNumber">
        ///     Element between 0 and <see cref="StepDatasets" />
        ///     .Count I.e. one more that highest existing index which is
        ///     <see cref="StepDatasets" />
        ///     .Count - 1
        /// </param>
        /// <param name="dataset"> is added to this experiment within the given folder. This folder must exist before attempting to add. </param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public void InsertStep(int stepNumber, IDataset dataset)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException(DatasetTag);
            }

            // Steps are stored after index 0; without a source, the first step would take the
            // source slot.
            if (SourceDataset == null)
            {
                throw new ExperimentManagerFailureException("Source dataset must be set before steps can be added");
            }

            _InsertStep(stepNumber, dataset);
        }

        /// <summary>
        ///     Replaces given step number with the given dataset
        /// </summary>
        /// <param name="stepNumber"> step number to replace </param>
        /// <param name="dataset"> dataset to replace </param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public void ReplaceStep(int stepNumber, IDataset dataset)
        {
            if (dataset == null)
            {
                throw new ArgumentNullException(DatasetTag);
            }

            if (SourceDataset == null)
            {
                throw new ExperimentManagerFailureException("Source dataset must be set before steps can be added");
            }

            if (stepNumber < 0 || stepNumber >= StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("stepNumber", "step does not exist in dataset");
            }

            // Delete first, then insert at the same number: after the delete, the later steps
            // shift down, so the insert puts the new dataset back in the old position.
            _DeleteDataset(stepNumber);
            _InsertStep(stepNumber, dataset);
        }

        /// <summary>
        ///     Gets the dataset index given the step number
        ///     Index of the source dataset is 0 and step datasets are ordered
        ///     Eg. Step 0 is the source dataset
        ///     Step 1 => Dataset 1, Step 2 => Dataset 2, etc
        ///     <see cref="ReplaceStep" />
        /// </summary>
        /// <param name="stepNumber"> step number. 0 is the source step </param>
        /// <returns> internal dataset index </returns>
        private int _StepNumberToDatasetIndex(int stepNumber)
        {
            // Skips the source slot: step 0 is dataset 1, step 2 is dataset 3.
            return stepNumber + 1;
        }

        /// <summary>
        ///     Updates the dictionary which keeps mapping of dataset names and their step numbers
        /// </summary>
        /// <param name="newDataset"> dataset to update the mapping </param>
        private void _UpdateDatasetAndChannelMapping(IThumbnailSource newDataset)
        {
            if (newDataset == null)
            {
                return;
            }

            foreach (var channelEntry in newDataset.Channels)
            {
                // Keys are channel names only, so channels with the same name in different
                // datasets share a single entry; the first dataset to register it keeps it.
                var containsKey = _sourceNameToDatasetAndChannelMapping.ContainsKey(channelEntry.Value.Name);

                // Only the owning dataset may update the stored channel index; a matching name
                // from another dataset is ignored.
                if (containsKey && _sourceNameToDatasetAndChannelMapping[channelEntry.Value.Name].DatasetName.Equals(newDataset.Name))
                {
                    _sourceNameToDatasetAndChannelMapping[channelEntry.Value.Name].ChannelIndex = channelEntry.Value.Step;
                }

                else if (!containsKey)
                {
                    _sourceNameToDatasetAndChannelMapping.Add(
                        channelEntry.Value.Name,
                        new AnalysisImageSourceInfo
                            {
                                DatasetName = newDataset.Name,
                                ChannelIndex = channelEntry.Value.Step
                            });
                }
            }
        }

        /// <summary>
        ///     Moves the step <param name="selectedStepNumber" />
        ///     To the step <param name="insertIndex" />
        /// </summary>
        /// <param name="selectedStepNumber">
        ///     Element between 0 and <see cref="StepDatasets" />
        ///     .Count
        /// </param>
        /// <param name="insertIndex">
        ///     Element between 0 and <see cref="StepDatasets" />
        ///     .Count
        /// </param>
        /// <remarks>This method uses dataset move semantics</remarks>
        public void MoveStep(int selectedStepNumber, int insertIndex)
        {
            if (SourceDataset == null)
            {
                throw new ExperimentManagerFailureException("Source dataset must be set before steps can be added");
            }

            if (selectedStepNumber < 0 || selectedStepNumber >= StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("selectedStepNumber", "step does not exist in dataset");
            }

            // Kept before the delete, because afterwards StepDatasets no longer holds it.
            var tempDataset = StepDatasets[selectedStepNumber];

            // Its source name mappings are dropped here and rebuilt by _InsertStep from the
            // dataset's current channels.
            _DeleteDatasetForMove(selectedStepNumber);

            // insertIndex is checked against the count after removal, so it may range from 0 to
            // the original count minus 1; for example with 4 steps, moving step 0 to the end uses
            // 3.
            _InsertStep(insertIndex, tempDataset);
        }

        /// <summary>
        ///     Removes the step number and dataset associated with it.
        /// </summary>
        /// <param name="stepNumber"> index of the step to be removed </param>
        public void RemoveStep(int stepNumber)
        {
            if (SourceDataset == null)
            {
                throw new ExperimentManagerFailureException("Source dataset must be set before steps can be removed");
            }

            if (stepNumber < 0 || stepNumber >= StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("stepNumber", "Step number does not exist");
            }

            _DeleteDataset(stepNumber);
        }

        /// <summary>
        ///     Gets the image source info given a name
        /// </summary>
        /// <param name="name"> channel name without the dataset name information </param>
        /// <returns> image source info if channel name exists, otherwise null </returns>
        public AnalysisImageSourceInfo GetImageSourceInfoByName(string name)
        {
            // Lookup is exact and case sensitive, using the default comparer of the dictionary; a
            // null name throws from TryGetValue.
            if (!_sourceNameToDatasetAndChannelMapping.TryGetValue(name, out var imageSource))
            {
                return null;
            }

            return imageSource;
        }

        /// <summary>
        /// Renames <param name="oldName"/> to <param name="newName"/> in the source map
        /// </summary>
        /// <param name="oldName">Old source name to remove</param>
        /// <param name="newName">New source name</param>
        public void RenameSourceName(string oldName, string newName)
        {
            if (String.IsNullOrEmpty(oldName))
            {
                throw new ArgumentNullException("oldName");
            }

            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName");
            }

            // An unknown oldName changes nothing and raises no error.
            if (_sourceNameToDatasetAndChannelMapping.TryGetValue(oldName, out var imageSource))
            {
                _sourceNameToDatasetAndChannelMapping.Remove(oldName);

                // An existing entry under newName is overwritten, so two sources merged under one
                // name keep only the renamed one.
                if (_sourceNameToDatasetAndChannelMapping.TryGetValue(newName, out var _))
                {
                    _sourceNameToDatasetAndChannelMapping.Remove(newName);
                }

                _sourceNameToDatasetAndChannelMapping.Add(newName, imageSource);
            }
        }

        /// <summary>
        ///     Gets the type of dataset for analysis experiment
        /// </summary>
        protected override Type DatasetType
        {
            get
            {
                return typeof(AnalysisExperimentDataset);
            }
        }

        /// <summary>
        ///     Deletes dataset for move operation
        /// </summary>
        /// <param name="stepNumber">step number of the dataset to be deleted</param>
        private void _DeleteDatasetForMove(int stepNumber)
        {
            if (stepNumber < 0 || stepNumber >= StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("stepNumber");
            }

            // Mappings owned by the dataset are removed before it leaves the list; the lookup
            // reads StepDatasets while the step is still present.
            _RemoveSourceMappings(StepDatasets[stepNumber].Name);

            // Uses the move variant of delete, so the dataset can be inserted again straight
            // afterwards.
            DeleteDatasetForMove(StepDatasets[stepNumber]);
        }

        /// <summary>
        ///     Deletes dataset given by step number and removes all the source name mapping from it.
        /// </summary>
        /// <param name="stepNumber">
        ///     Element between 0 and <see cref="StepDatasets" />
        ///     .Count
        /// </param>
        private void _DeleteDataset(int stepNumber)
        {
            if (stepNumber < 0 || stepNumber >= StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("stepNumber");
            }

            _RemoveSourceMappings(StepDatasets[stepNumber].Name);
            DeleteDataset(StepDatasets[stepNumber]);
        }

        /// <summary>
        ///     Removes every source name mapping that points to the dataset named <paramref name="datasetName" />.
        /// </summary>
        /// <param name="datasetName">name of the dataset whose mappings are removed</param>
        private void _RemoveSourceMappings(string datasetName)
        {
            // The key list is built with ToList first, because removing entries while enumerating
            // the dictionary would throw.
            var keysToRemove = _sourceNameToDatasetAndChannelMapping.Where(
                item => item.Value.DatasetName.Equals(datasetName)).Select(item => item.Key).ToList();
            foreach (var key in keysToRemove)
            {
                _sourceNameToDatasetAndChannelMapping.Remove(key);
            }
        }

        /// <summary>
        ///     Adds dataset <paramref name="dataset" /> as the dataset associated with step <paramref name="stepNumber" />
        /// </summary>
        /// <param name="stepNumber">
        ///     Zero-based index of the step location to insert given dataset at.
        /// </param>
        /// <param name="dataset">Dataset to insert.</param>
        private void _InsertStep(int stepNumber, IDataset dataset)
        {
            // Unlike the replace and remove checks, stepNumber may equal the count here, which
            // appends after the last step.
            if (stepNumber < 0 || stepNumber > StepDatasets.Count)
            {
                throw new ArgumentOutOfRangeException("stepNumber", "step does not exist in dataset");
            }

            AddDataset(_StepNumberToDatasetIndex(stepNumber), dataset);
            // Mapping is updated only after the dataset is in the list, so a failed AddDataset
            // leaves no stale names behind.
            _UpdateDatasetAndChannelMapping(dataset);
        }

        #endregion public methods
    }
}
