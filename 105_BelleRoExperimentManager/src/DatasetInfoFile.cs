/*
 * Keeps an in-memory index of a multidimensional image dataset. Channel descriptions live in
 * parallel lists, and a map ties each (channel, stage, time, Z) position to the image file that
 * holds that plane. The index is loaded from and saved to an info file through InfoFileIO. It
 * grows as planes are moved into the dataset directory or linked where they lie, and it serves
 * pixels and metadata for a position by looking up that map. Static factories build an index from
 * one multi-plane image or from a series of images, then write it out. Adding locations that grow
 * the time or stage dimension needs AddChannel first, then SetStepsPerTimePoint or
 * SetStepsPerStageStep.
 */
#region usings
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Threading;

using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.InfoFile;
using BelleRo.FileEngine;
#endregion

namespace BelleRo.ExperimentManager
{
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public class DatasetInfoFile : IInfoFile
    {
        /// <summary>
        /// Used by the constructor, and by ReadDatasetInfoFile when the info file names no
        /// database.
        /// </summary>
        public const string DefaultDatabaseFileName = "Measurements.db";
        /// <summary>
        /// The next six lists run in parallel: index i in each describes the same channel.
        /// AddChannel appends to all six and RemoveHighestChannel removes the same index from all
        /// six, so they must stay equal in length. The values held here are channel step
        /// identifiers, which need not equal their list index.
        /// </summary>
        readonly List<int> _channelSteps;
        readonly List<string> _channelNames;
        readonly List<double> _channelWavelengths;
        readonly List<int> _pixelWidths;
        readonly List<int> _pixelHeights;
        readonly List<int> _bitDepths;

        /// <summary>
        /// Names of plane files added since the last write or hand-off. WriteDatasetInfoFile clears
        /// it, GetAndClearRollbackFileNames hands it out and replaces it, and _AddLocation clears
        /// it when it expands a dimension.
        /// </summary>
        List<string> _rollbackFileNames;

        /// <summary>
        /// After an expansion in _AddLocation, several keys can share one FileInfo instance.
        /// Changing a property through one key then changes it for every key that shares that
        /// record.
        /// </summary>
        readonly Dictionary<PlaneTuple, FileInfo> _locations;

        /// <summary>
        /// Each count is one more than the highest index seen in that dimension, not the number of
        /// distinct indices. For example, planes only at Z 0 and Z 4 give _zStepCount 5.
        /// </summary>
        int _timeStepCount;
        int _zStepCount;
        int _stageStepCount;
        int _channelStepCount;

        /// <summary>
        /// Expansion settings. SetStepsPerTimePoint fills the T group and SetStepsPerStageStep
        /// fills the Stage group. _AddLocation refuses to work when both flags are on, and
        /// ReadDatasetInfoFile does not reset any of these fields.
        /// </summary>
        bool _canExpandInT;
        bool _canExpandInStage;
        int _zStepsPerTimePoint;
        int _stageStepsPerTimePoint;
        int _timePointPerStageStep;
        int _zStepsPerStageStep;

        /// <summary>
        /// Pixel reader used by ReadPlanePixels, supplied through the constructor or built from
        /// PixelsUtilities.Factory.
        /// </summary>
        readonly ReadPixels _readPixels;

        /// <summary>
        /// Inside this class, this nested type hides System.IO.FileInfo. FileName is relative to
        /// DatasetDirectory unless it is rooted, and SetNumber picks an image set inside the file.
        /// </summary>
        private class FileInfo
        {
            public string FileName { get; set; }
            public bool IsLinked { get; set; }
            public int SetNumber { get; set; }
            public bool OnePlanePerFile { get; set; }

            /// <summary>
            /// When this is null and OnePlanePerFile is false, ReadPlanePixels uses the dataset
            /// position itself as the position inside the file.
            /// </summary>
            public SinglePlaneLocation LocationInFile { get; set; }
        }

        /// <summary>
        /// Only dataDirectory is required. A null readPixels falls back to the default reader.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public DatasetInfoFile(string dataDirectory, ReadPixels readPixels = null)
        {
            if (dataDirectory == null)
            {
                throw new ArgumentNullException("dataDirectory");
            }
            
            DatasetDirectory = dataDirectory;
            // Placeholder time. ReadDatasetInfoFile replaces it with the stored value, and the
            // static factories reset it to the moment of creation.
            DatasetCreationDateTime = DateTime.Now;

            _channelSteps = new List<int>();
            _channelNames = new List<string>();
            _channelWavelengths = new List<double>();
            _pixelWidths = new List<int>();
            _pixelHeights = new List<int>();
            _bitDepths = new List<int>();
            _rollbackFileNames = new List<string>();

            _locations = new Dictionary<PlaneTuple, FileInfo>();

            _readPixels = readPixels ?? new ReadPixels(PixelsUtilities.Factory);

            DatabaseFileName = DefaultDatabaseFileName;
        }

        /// <summary>
        /// Clears the channel lists, the rollback names and the four counts, then loads channels
        /// and plane entries from the info file.
        /// </summary>
        public void ReadDatasetInfoFile(string infoFilePath)
        {
            _channelSteps.Clear();
            _channelNames.Clear();
            _channelWavelengths.Clear();
            _pixelWidths.Clear();
            _pixelHeights.Clear();
            _bitDepths.Clear();
            _rollbackFileNames.Clear();
            _channelStepCount = 0;
            _zStepCount = 0;
            _stageStepCount = 0;
            _timeStepCount = 0;

            // Relative plane file names are later resolved against this directory, so it must
            // point at the folder that holds the info file.
            DatasetDirectory = Path.GetDirectoryName(infoFilePath);

            ICollection<ChannelInfo> channelData = new List<ChannelInfo>();
            ICollection<PlaneInfo> locationData = new List<PlaneInfo>();
            // These start with values because C# needs ref arguments to be definitely assigned.
            // InfoFileIO may replace any of them.
            DateTime creationDateTime = DateTime.Now;
            string databaseFileName = null;

            InfoFileIO.ReadInfoFile(infoFilePath, ref creationDateTime, ref channelData, ref locationData, ref databaseFileName);
            // A file that stores no database name gets DefaultDatabaseFileName.
            DatabaseFileName = databaseFileName ?? DefaultDatabaseFileName;
            DatasetCreationDateTime = creationDateTime;

            // Add Channels
            foreach (ChannelInfo channel in channelData)
            {
                // AddChannel throws on a duplicate step or a negative size, so a malformed file
                // stops loading partway through.
                AddChannel(channel.step, channel.name, channel.wavelength, channel.pixelWidth, channel.pixelHeight, channel.bitDepth);
            }

            // Add Locations
            foreach (PlaneInfo location in locationData)
            {
                var fileName = location.fileName;

                // Every plane must refer to a channel step listed in the file, or loading fails
                // with FileFormatException.
                if (!_channelSteps.Contains(location.channelStepInDataset))
                {
                    throw new FileFormatException("Plane has an undefined channel");
                }

                // Counts grow to the highest index plus one. For example, planes on channel steps
                // 0, 1 and 3 leave _channelStepCount at 4.
                if (location.channelStepInDataset >= _channelStepCount)
                {
                    _channelStepCount = location.channelStepInDataset + 1;
                }

                if (location.zStepInDataset >= _zStepCount)
                {
                    _zStepCount = location.zStepInDataset + 1;
                }

                if (location.stageStepInDataset >= _stageStepCount)
                {
                    _stageStepCount = location.stageStepInDataset + 1;
                }

                if (location.timeStepInDataset >= _timeStepCount)
                {
                    _timeStepCount = location.timeStepInDataset + 1;
                }

                var datasetIndex = new PlaneTuple
                {
                    ChannelIndex = location.channelStepInDataset,
                    StageIndex = location.stageStepInDataset,
                    TimeIndex = location.timeStepInDataset,
                    ZIndex = location.zStepInDataset
                };

                // The indexer overwrites, so when the file lists the same position twice the later
                // record wins.
                _locations[datasetIndex] = new FileInfo
                {
                    FileName = fileName,
                    IsLinked = location.isLinkedFile,
                    OnePlanePerFile = location.isOnePlanePerFile,
                    SetNumber = location.setNumber,
                    LocationInFile = location.usingFilePosition
                                         ? new SinglePlaneLocation(location.zStepInFile, location.timeStepInFile, location.channelStepInFile, location.stageStepInFile)
                                         : null
                };
            }
        }

        /// <summary>
        /// Converts the lists and the map back into ChannelInfo and PlaneInfo records and writes
        /// them out. It also moves DatasetDirectory to the target folder.
        /// </summary>
        public void WriteDatasetInfoFile(string infoFilePath)
        {
            DatasetDirectory = Path.GetDirectoryName(infoFilePath);
            
            // The indexed Select pairs each channel step with the entries at the same index in the
            // other parallel lists.
            List<ChannelInfo> channelData = _channelSteps.Select((t, i) => new ChannelInfo(t, _channelNames[i], _channelWavelengths[i], _pixelWidths[i], _pixelHeights[i], _bitDepths[i])).ToList();
            // A null LocationInFile is written as usingFilePosition false with zero in-file steps,
            // and ReadDatasetInfoFile turns that back into null. Records follow the dictionary's
            // enumeration order.
            List<PlaneInfo> locationData = _locations.Select(location => new PlaneInfo { channelStepInDataset = location.Key.ChannelIndex, fileName = location.Value.FileName, isLinkedFile = location.Value.IsLinked, isOnePlanePerFile = location.Value.OnePlanePerFile, stageStepInDataset = location.Key.StageIndex, timeStepInDataset = location.Key.TimeIndex, zStepInDataset = location.Key.ZIndex, setNumber = location.Value.SetNumber, usingFilePosition = (location.Value.LocationInFile != null), channelStepInFile = (location.Value.LocationInFile != null) ? location.Value.LocationInFile.ChannelStep : 0, timeStepInFile = (location.Value.LocationInFile != null) ? location.Value.LocationInFile.TimeStep : 0, zStepInFile = (location.Value.LocationInFile != null) ? location.Value.LocationInFile.ZStep : 0, stageStepInFile = (location.Value.LocationInFile != null) ? location.Value.LocationInFile.StageStep : 0 }).ToList();
            InfoFileIO.WriteInfoFile(infoFilePath, DatasetCreationDateTime, channelData, locationData, DatabaseFileName);
            // Runs only after WriteInfoFile returns, so a failed write keeps the rollback names.
            _rollbackFileNames.Clear();
        }

        /// <summary>
        /// Turns on growth along time. Later _AddLocation calls then allow Z indices below
        /// numberOfZSteps and stage indices below numberOfStageSteps, while any time index is
        /// allowed. At least one channel must exist first.
        /// </summary>
        public void SetStepsPerTimePoint(int numberOfZSteps, int numberOfStageSteps)
        {
            if (_channelSteps.Count < 1)
            {
                throw new ExperimentManagerFailureException("DatasetInfoFile must have channels added");
            }
            
            _zStepsPerTimePoint = numberOfZSteps;
            _stageStepsPerTimePoint = numberOfStageSteps;
            _canExpandInT = true;
        }

        /// <summary>
        /// Turns on growth along stage. Later _AddLocation calls then allow Z indices below
        /// numberOfZSteps and time indices below numberOfTimePoints. At least one channel must
        /// exist first.
        /// </summary>
        public void SetStepsPerStageStep(int numberOfZSteps, int numberOfTimePoints)
        {
            if (_channelSteps.Count < 1)
            {
                throw new ExperimentManagerFailureException("DatasetInfoFile must have channels added");
            }
            _zStepsPerStageStep = numberOfZSteps;
            _timePointPerStageStep = numberOfTimePoints;
            _canExpandInStage = true;
        }

        /// <summary>
        /// Appends one channel to every parallel list. Zero sizes are accepted, and
        /// _channelStepCount is left to the caller.
        /// </summary>
        public void AddChannel(int channelStep, string name, double wavelength, int pixelWidth, int pixelHeight, int bitDepth)
        {
            if (_channelSteps.Contains(channelStep))
            {
                throw new ArgumentException("Channel step already exists in the DatasetInfoFile", "channelStep");
            }
            if (pixelWidth < 0)
            {
                throw new ArgumentOutOfRangeException("pixelWidth");
            }
            if (pixelHeight < 0)
            {
                throw new ArgumentOutOfRangeException("pixelHeight");
            }
            if (bitDepth < 0)
            {
                throw new ArgumentOutOfRangeException("bitDepth");
            }

            _channelSteps.Add(channelStep);

            _channelNames.Add(name);
            _channelWavelengths.Add(wavelength);
            _pixelWidths.Add(pixelWidth);
            _pixelHeights.Add(pixelHeight);
            _bitDepths.Add(bitDepth);
        }

        /// <summary>
        /// Adds a new channel whose only plane is imageFilePath. The dataset may hold at most one
        /// time, stage and Z step. The image is moved into DatasetDirectory under its
        /// position-derived name before the channel is registered.
        /// </summary>
        public void ExpandChannelsAndAddLocation(int channelStep, string name, double wavelength, int pixelWidth, int pixelHeight, int bitDepth, string imageFilePath)
        {
            if (_timeStepCount > 1)
            {
                throw new DatasetOperationNotSupportedException("Dataset must contain a single time step");
            }

            if (_stageStepCount > 1)
            {
                throw new DatasetOperationNotSupportedException("Dataset must contain a single stage step");
            }

            if (_zStepCount > 1)
            {
                throw new DatasetOperationNotSupportedException("Dataset must contain a single Z step");
            }

            // This is checked before the move, so a duplicate leaves the source file where it is.
            // AddChannel repeats the check together with its size checks.
            if (_channelSteps.Contains(channelStep))
            {
                throw new ArgumentException("Channel step already exists in the DatasetInfoFile", "channelStep");
            }

            // The new channel's plane sits at Z 0, time 0, stage 0.
            var planeLocation = new SinglePlaneLocation(0, 0, channelStep, 0);
            var datasetLocation = planeLocation.ToTuple();
            // For example, channel step 3 gives t0s0z0c3.tif.
            var imageName = _GetImageName(datasetLocation);
            var fileToWrite = Path.Combine(DatasetDirectory, imageName);
            // Throws FileWriteException before any state has changed if the move fails.
            _TryMoveFile(imageFilePath, fileToWrite);
            try
            {
                AddChannel(channelStep, name, wavelength, pixelWidth, pixelHeight, bitDepth);
            }
            catch (ArgumentException ex)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so the size failures
                // from AddChannel also land here and move the file back.
                _TryMoveFile(Path.Combine(DatasetDirectory, imageName), imageFilePath); // Try to put it back where it came from before rethrowing
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Error);
                throw;
            }
            // Set to the number of channels, not to the highest step plus one.
            _channelStepCount = _channelSteps.Count;
            // Stores the relative image name, so reads combine it with DatasetDirectory.
            _locations[datasetLocation.Clone()] = new FileInfo { FileName = imageName, IsLinked = false, OnePlanePerFile = true, LocationInFile = null };
        }

        /// <summary>
        /// Removes the channel that sits last in the lists, which is the one most recently added,
        /// not necessarily the numerically highest step. The caller must name that step, and at
        /// least two channels must remain before removal.
        /// </summary>
        public void RemoveHighestChannel(int channelToRemove)
        {
            if (_timeStepCount > 1)
            {
                throw new DatasetOperationNotSupportedException("Dataset must contain a single time step");
            }

            if (_stageStepCount > 1)
            {
                throw new DatasetOperationNotSupportedException("Dataset must contain a single stage step");
            }

            if (_zStepCount > 1)
            {
                throw new DatasetOperationNotSupportedException("Dataset must contain a single Z step");
            }

            if (_channelSteps.Count < 2)
            {
                throw new DatasetOperationNotSupportedException("Cannot remove last channel from DatasetInfoFile");
            }

            var index = _channelSteps.Count - 1;
            var channelStep = _channelSteps.ElementAt(index);
            var planeLocation = new SinglePlaneLocation(0, 0, channelStep, 0);

            // planeLocation was built from the last list entry, so this compares the caller's
            // value with that channel step.
            if (planeLocation.ChannelStep != channelToRemove)
            {
                throw new ArgumentException("Specified channel is not the highest channel in the DatasetInfoFile");
            }

            _channelSteps.RemoveAt(index);
            _channelNames.RemoveAt(index);
            _channelWavelengths.RemoveAt(index);
            _pixelWidths.RemoveAt(index);
            _pixelHeights.RemoveAt(index);
            _bitDepths.RemoveAt(index);

            _channelStepCount = _channelSteps.Count;

            // The file deleted is the one at the position-derived name in DatasetDirectory, not
            // the FileName stored in the entry.
            _locations.Remove(planeLocation.ToTuple());
            _DeleteLocationImage(planeLocation.ToTuple());
        }

        /// <summary>
        /// Registers one plane and, in an expansion mode, fills in a new time point or stage step.
        /// A non-linked file must be given by a relative name because it lives in DatasetDirectory;
        /// a linked file may be rooted.
        /// </summary>
        void _AddLocation(string imageFilePath, PlaneTuple location, bool isLinked, bool onePlanePerFile)
        {
            if (!isLinked && Path.IsPathRooted(imageFilePath))
            {
                throw new ArgumentException("AddLocation called with a non-relative file location");
            }

            // The counts from before this call are used to detect whether a dimension grows.
            int oldTimeStepCount = _timeStepCount;
            int oldStageStepCount = _stageStepCount;

            // The time count is raised before the checks. The growth tests below compare against
            // oldTimeStepCount.
            _timeStepCount = Math.Max(_timeStepCount, location.TimeIndex + 1);

            if (_canExpandInT && _canExpandInStage)
            {
                // Should never happen.
                throw new NotSupportedException("Cannot extend in both T and Stage dimension");
            }

            // In either expansion mode, the channel index must already be an index into the
            // channel lists.
            if (_canExpandInT && location.ChannelIndex >= _channelSteps.Count || _canExpandInStage && location.ChannelIndex >= _channelSteps.Count)
            {
                throw new ArgumentOutOfRangeException("location", "Cannot extend Dataset Channel dimension");
            }
            // For example, after SetStepsPerTimePoint(5, 2) the Z index must be 0 to 4 and the
            // stage index 0 or 1.
            if (_canExpandInT && location.ZIndex >= _zStepsPerTimePoint || _canExpandInStage && location.ZIndex >= _zStepsPerStageStep)
            {
                throw new ArgumentOutOfRangeException("location", "Cannot extend Dataset Z dimension");
            }
            if (_canExpandInT && location.StageIndex >= _stageStepsPerTimePoint)
            {
                throw new ArgumentOutOfRangeException("location", "Cannot extend Dataset Stage dimension");
            }
            if (_canExpandInStage && location.TimeIndex >= _timePointPerStageStep)
            {
                throw new ArgumentOutOfRangeException("location", "Cannot extend Dataset Time dimension");
            }

            // With no expansion mode, _stageStepsPerTimePoint is 0 and the stage test cannot hold.
            // So the only refusal here is a time index at or beyond the existing time count.
            if (!_canExpandInStage && !_canExpandInT)
            {
                if (oldStageStepCount < _stageStepsPerTimePoint || oldTimeStepCount < _timeStepCount)
                {
                    throw new ArgumentOutOfRangeException("location", "Cannot extend Dataset dimension");
                }
            }

            _stageStepCount = Math.Max(_stageStepCount, location.StageIndex + 1);

            if (_canExpandInT || _canExpandInStage)
            {
                bool willExpand = false;
                int lessN = 0, moreN = 0, lessS = 0, moreS = 0;
                // Time growth: the new time points range from the old count up to the new count
                // minus one, and each is filled from the old last time point.
                if (_canExpandInT && location.TimeIndex > 0 && oldTimeStepCount < _timeStepCount)
                {
                    willExpand = true;
                    lessN = oldTimeStepCount - 1;
                    moreN = _timeStepCount - 1;
                    lessS = 0;
                    moreS = _stageStepsPerTimePoint;
                }
                // Stage growth works the same way, copying from the old last stage step across
                // each time point below _timePointPerStageStep.
                if (_canExpandInStage && location.StageIndex > 0 && oldStageStepCount < _stageStepCount)
                {
                    willExpand = true;
                    lessN = oldStageStepCount - 1;
                    moreN = _stageStepCount - 1;
                    lessS = 0;
                    moreS = _timePointPerStageStep;
                }
                if (willExpand)
                {
                    // From here on the rollback list holds only names added from this call onward.
                    _rollbackFileNames.Clear();

                    // Worked example in T mode: old time count 2, new location at time 3. The new
                    // count is 4, lessN is 1 and moreN is 3, so every plane at time 1 is copied to
                    // times 2 and 3. The new plane then overwrites its own position further down.
                    for (int c = 0; c < _channelSteps.Count; c++)
                    {
                        for (int z = 0; z < _zStepsPerTimePoint; z++)
                        {
                            for (int o = lessS; o < moreS; o++)
                            {
                                int n, s;
                                if (_canExpandInT)
                                {
                                    n = o; s = oldTimeStepCount - 1;
                                }
                                else
                                {
                                    s = o; n = oldStageStepCount - 1;
                                }
                                var pt = new PlaneTuple { ChannelIndex = c, ZIndex = z, StageIndex = n, TimeIndex = s };
                                FileInfo planeFIle;

                                // Every plane of the source time point or stage step must exist,
                                // or the copy stops with ExperimentManagerFailureException.
                                if (!_locations.TryGetValue(pt, out planeFIle))
                                {
                                    throw new ExperimentManagerFailureException("Unexpected missing plane in DatasetInfoFile");
                                }

                                for (int nextN = lessN; nextN < moreN; nextN++)
                                {
                                    if (_canExpandInT)
                                    {
                                        n = o; s = nextN + 1;
                                    }
                                    else
                                    {
                                        s = o; n = nextN + 1;
                                    }
                                    pt = new PlaneTuple { ChannelIndex = c, ZIndex = z, StageIndex = n, TimeIndex = s };
                                    // The same record object is stored under each new key. Setting
                                    // OnePlanePerFile on it therefore changes the source
                                    // position's entry as well.
                                    _locations[pt] = planeFIle;
                                    _locations[pt].OnePlanePerFile = onePlanePerFile;
                                }
                            }
                        }
                    }
                }
            }


            // A Z index of -1 places the file at every Z step from 0 to _zStepsPerTimePoint - 1.
            // If that limit is 0, no entry is stored.
            if (location.ZIndex == -1)
            {
                // Rewrite the new Plane - at new Plane location - across each known Z-plane
                for (int z = 0; z < _zStepsPerTimePoint; z++)
                {
                    var pt = location.Clone();
                    pt.ZIndex = z;
                    _locations[pt] = new FileInfo { FileName = imageFilePath, IsLinked = isLinked, OnePlanePerFile = onePlanePerFile, LocationInFile = null };
                }
                _zStepCount = Math.Max(_zStepCount, _zStepsPerTimePoint);
            }
            else
            {
                _locations[location.Clone()] = new FileInfo { FileName = imageFilePath, IsLinked = isLinked, OnePlanePerFile = onePlanePerFile, LocationInFile = null };
                _zStepCount = Math.Max(_zStepCount, location.ZIndex + 1);
            }

            // AddLocation passes the relative name it chose, and LinkLocation passes the caller's
            // path.
            _rollbackFileNames.Add(imageFilePath);

            _channelStepCount = Math.Max(_channelStepCount, location.ChannelIndex + 1);
            _stageStepCount = Math.Max(_stageStepCount, location.StageIndex + 1);
        }

        /// <summary>
        /// Moves the image into DatasetDirectory under its position-derived name, then registers it
        /// as a non-linked, relative entry. If _AddLocation throws any exception, needToCleanUp
        /// stays true and the finally block moves the file back. Only ArgumentException and its
        /// subclasses are wrapped in ExperimentManagerFailureException; other exceptions pass
        /// through unchanged.
        /// </summary>
        public void AddLocation(PlaneTuple location, string imageFilePath, bool onePlanePerFile)
        {
            string imageName = _GetImageName(location);
            string fileToWrite = Path.Combine(DatasetDirectory, imageName);
            _TryMoveFile(imageFilePath, fileToWrite);
            bool needToCleanUp = true;
            try
            {
                try
                {
                    // The relative name passes the rooted-path check in _AddLocation.
                    _AddLocation(imageName, location, false, onePlanePerFile);
                    needToCleanUp = false;
                }
                catch (ArgumentException ex)
                {
                    BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                    throw new ExperimentManagerFailureException("Bad arguments in AddLocation", ex);
                }
            }
            finally
            {
                if (needToCleanUp)
                {
                    _TryMoveFile(Path.Combine(DatasetDirectory, imageName), imageFilePath); // Try to put it back where it came from
                }
            }
        }

        /// <summary>
        /// Deletes the existing image first because File.Move throws when the destination already
        /// exists. If that deletion fails, the move inside AddLocation fails and surfaces as
        /// FileWriteException.
        /// </summary>
        public void ReplaceLocation(PlaneTuple location, string imageFilePath)
        {
            _DeleteLocationImage(location);

            AddLocation(location, imageFilePath, true);
        }

        /// <summary>
        /// On IOException, waits 100 ms and tries once more. A second failure is only reported, not
        /// thrown. Other exception types, such as UnauthorizedAccessException, propagate.
        /// </summary>
        void _DeleteLocationImage(PlaneTuple location)
        {
            string imageName = _GetImageName(location);
            string fileToDelete = Path.Combine(DatasetDirectory, imageName);
            if (File.Exists(fileToDelete))
            {
                try
                {
                    File.Delete(fileToDelete);
                }
                catch (IOException ex)
                {
                    BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Info);
                    Thread.Sleep(100);
                    try
                    {
                        File.Delete(fileToDelete);
                    }
                    catch (IOException ex2)
                    {
                        BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex2, BelleRo.Utilities.BaseTypes.ExceptionStatus.Info);
                    }
                }
            }
        }

        /// <summary>
        /// For example, time 2, stage 0, Z 5, channel 1 gives t2s0z5c1.tif. A Z index of -1 gives
        /// z-1 in the name.
        /// </summary>
        static string _GetImageName(PlaneTuple location)
        {
            return string.Format(CultureInfo.InvariantCulture, "t{0}s{1}z{2}c{3}.tif", location.TimeIndex, location.StageIndex, location.ZIndex, location.ChannelIndex);
        }

        /// <summary>
        /// Registers the file where it lies, without moving it, and always as one plane per file.
        /// Nothing needs undoing on failure because no file was touched.
        /// </summary>
        public void LinkLocation(PlaneTuple location, string imageFilePath)
        {
            try
            {
                _AddLocation(imageFilePath, location, true, true);
            }
            catch (ArgumentException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Bad arguments in AddLocation", ex);
            }
        }

        public DateTime DatasetCreationDateTime { get; internal set; }

        /// <summary>
        /// Each value is the highest index seen plus one, as kept by the count fields.
        /// </summary>
        public void GetDatasetSize(out int channelSteps, out int zSteps, out int stageSteps, out int timeSteps)
        {
            channelSteps = _channelStepCount;
            zSteps = _zStepCount;
            stageSteps = _stageStepCount;
            timeSteps = _timeStepCount;
        }

        /// <summary>
        /// Returns copies, so callers cannot change the internal lists.
        /// </summary>
        public void GetDatasetChannelInfo(out List<int> channelSteps, out List<string> names, out List<double> wavelengths)
        {
            channelSteps = new List<int>(_channelSteps);
            names = new List<string>(_channelNames);
            wavelengths = new List<double>(_channelWavelengths);
        }

        /// <summary>
        /// A copy of the keys, in the dictionary's enumeration order.
        /// </summary>
        public IList<PlaneTuple> GetDatasetLocationInfo()
        {
            return new List<PlaneTuple>(_locations.Keys);
        }

        /// <summary>
        /// Width and height are each maximised on their own. Channels of 512x256 and 256x512 give
        /// 512x512, and no channels give 0x0.
        /// </summary>
        void _GetMaxPlaneSize(out int width, out int height)
        {
            width = 0;
            height = 0;

            for (int j = 0; j < _pixelWidths.Count; j++)
            {
                width = Math.Max(width, _pixelWidths[j]);
                height = Math.Max(height, _pixelHeights[j]);
            }
        }

        /// <summary>
        /// Looks up the plane, makes a relative name absolute against DatasetDirectory, and picks
        /// where inside the file to read. An unknown position surfaces as
        /// ExperimentManagerFailureException.
        /// </summary>
        public BelleRo.Utilities.Image.Pixels ReadPlanePixels(PlaneTuple position)
        {
            try
            {
                string name = _locations[position].FileName;
                if (!Path.IsPathRooted(name))
                {
                    name = Path.Combine(DatasetDirectory, name);
                }
                int pixelWidth;
                int pixelHeight;
                
                _GetMaxPlaneSize(out pixelWidth, out pixelHeight);

                PlaneTuple fileLocation;

                // A single-plane file is read at a freshly constructed PlaneTuple rather than at
                // the dataset position.
                if (_locations[position].OnePlanePerFile)
                {
                    fileLocation = new PlaneTuple();
                }
                else if (_locations[position].LocationInFile != null)
                {
                    fileLocation = _locations[position].LocationInFile.ToTuple();
                }
                else
                {
                    fileLocation = position.Clone();
                }

                // The sizes passed are the maxima across all channels, not the size of this
                // plane's channel.
                return _readPixels(name, _locations[position].SetNumber, fileLocation, pixelWidth, pixelHeight);
            }
            catch (KeyNotFoundException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Attempt made to read pixel data of location which doesn't exist", ex);
            }
        }

        /// <summary>
        /// Uses the same lookup as ReadPlanePixels, but ignores LocationInFile, forces set 0 for
        /// single-plane files, and reads through ImageIO instead of the _readPixels delegate.
        /// </summary>
        public Dictionary<string, object> ReadPlaneMetadata(PlaneTuple position)
        {
            string fileName;
            int setNumber;
            PlaneTuple fileLocation;
            FileInfo location;

            try
            {
                location = _locations[position];
                fileName = location.FileName;

                if (!Path.IsPathRooted(fileName))
                {
                    fileName = Path.Combine(DatasetDirectory, fileName);
                }
                if (location.OnePlanePerFile)
                {
                    setNumber = 0;
                    fileLocation = new PlaneTuple();
                }
                else
                {
                    setNumber = location.SetNumber;
                    fileLocation = position.Clone();
                }
            }
            catch (KeyNotFoundException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Location not present in Dataset", ex);
            }

            int pixelWidth;
            int pixelHeight;
            _GetMaxPlaneSize(out pixelWidth, out pixelHeight);

            return ImageIO.ReadPlaneMetadata(fileName, setNumber, fileLocation, pixelWidth, pixelHeight);
        }

        /// <summary>
        /// The FileNotFoundException thrown here reaches the catch in LinkImageSeries and
        /// LinkImageFile when it is raised outside the creation methods' try blocks.
        /// </summary>
        static string _GetAbsolutePath(string baseDirectory, string imageFilePath)
        {
            string file = imageFilePath;
            if (!Path.IsPathRooted(file))
            {
                file = Path.Combine(baseDirectory, imageFilePath);
            }
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(file);
            }
            return file;
        }

        /// <summary>
        /// Accepts exactly one non-null path. The returned size's index fields hold dimension
        /// counts, not positions: a ChannelIndex of 3 means three channels.
        /// </summary>
        static void _GetImageSetSizeAndChannelNames(string dataDirectory, IList<string> imageFilePaths, int imageSetNumber, out PlaneTuple datasetSize, out string[] channelNames)
        {
            if (imageFilePaths == null)
            {
                throw new ArgumentNullException("imageFilePaths");
            }
            if (imageFilePaths.Count != 1 || imageFilePaths[0] == null)
            {
                throw new ArgumentException("Array argument must contain a single non-null element", "imageFilePaths");
            }

            string file = _GetAbsolutePath(dataDirectory, imageFilePaths[0]);
            string[] pixelSteps;
            // pixelSteps is not used further.
            SynchronousImageIODataAccess.GetImageSetSize(file, imageSetNumber, out datasetSize, out channelNames, out pixelSteps);
        }

        /// <summary>
        /// Collects the size of every file and the total number of planes across them. For example,
        /// two files each with 1 channel, 1 time, 5 Z and 1 stage give a channelCount of 10.
        /// </summary>
        static void _GetImageSeriesSizeAndChannelNames(string dataDirectory, IEnumerable<string> imageFilePaths, ImageSeriesType imageSeriesType, out IList<PlaneTuple> datasetSizes, out string[] channelNames)
        {
            if (imageFilePaths == null)
            {
                throw new ArgumentNullException("imageFilePaths");
            }
            if (!imageFilePaths.Any())
            {
                throw new ArgumentException("Array argument must contain at least one element", "imageFilePaths");
            }

            int channelCount = 0;
            datasetSizes = new List<PlaneTuple>();

            foreach (string imageFilePath in imageFilePaths)
            {
                if (imageFilePath == null)
                {
                    throw new ArgumentException("Array argument must not contain any null elements", "imageFilePaths");
                }

                string file = _GetAbsolutePath(dataDirectory, imageFilePath);
                PlaneTuple size;
                string[] pixelSteps;
                SynchronousImageIODataAccess.GetImageSetSize(file, 0, out size, out channelNames, out pixelSteps);
                datasetSizes.Add(size);

                // The product of the four counts is the number of planes in this file.
                channelCount += (size.ChannelIndex * size.TimeIndex * size.ZIndex * size.StageIndex);
            }

            //Different from the above: if they are ChannelSeries: we need actual names for the channels, there is no separate Dataset per image.
            if (imageSeriesType == ImageSeriesType.ChannelSeries)
            {
                // For a channel series, the names read from the files are replaced by generated
                // names numbered from 1, one for each plane counted above.
                channelNames = new string[channelCount];
                for (int i = 0; i < channelCount; i++)
                {
                    channelNames[i] = string.Format(CultureInfo.CurrentCulture, UserStrings.ChannelNameFormatString, (i + 1));
                }
            }
            else
            {
                //The channel names can actually be ignored when building a dataset from more then one image(series), 
                //the user can later add label info
                channelNames = new string[1];
                channelNames[0] = string.Format(CultureInfo.CurrentCulture, UserStrings.ChannelNameFormatString, (1));
            }
        }

        /// <summary>
        /// Rejects bit depths of 48 and 1. The wavelength is taken from the "Wavelength" metadata
        /// entry only when that entry is stored as a double; otherwise it is 0.
        /// </summary>
        static void _GetImageSizeAndWavelength(string filePath, int setNumber, PlaneTuple position, out int width, out int height, out int bitDepth, out int wavelength)
        {
            SynchronousImageIODataAccess.GetImageSize(filePath, setNumber, position, out width, out height, out bitDepth);

            if (bitDepth == 48 || bitDepth == 1)
            {
                throw new UnsupportedPixelBitDepthException();
            }

            Dictionary<string, object> metadata = SynchronousImageIODataAccess.ReadPlaneMetadata(filePath, setNumber, position, 0, 0);
            object wavelengthObject;
            if (metadata.TryGetValue("Wavelength", out wavelengthObject) && (wavelengthObject.GetType() == typeof(double)))
            {
                // Convert.ToInt32 rounds a double to the nearest integer, with ties to even, so
                // 488.6 becomes 489.
                wavelength = Convert.ToInt32(wavelengthObject, CultureInfo.InvariantCulture);
            }
            else
            {
                wavelength = 0;
            }
        }

        /// <summary>
        /// Builds an index over one multi-plane image. It adds one channel per channel in the file
        /// and requires all channels to share a bit depth. Every (stage, channel, time, Z) position
        /// then maps to the same file.
        /// </summary>
        static DatasetInfoFile _CreateInfoFileFromImageFile(string dataDir, string imageFilePath, int setNumber, bool isLinked)
        {
            PlaneTuple initialPosition = new PlaneTuple();

            PlaneTuple datasetSize;
            string[] channelNames;
            _GetImageSetSizeAndChannelNames(dataDir, new[] { imageFilePath }, setNumber, out datasetSize, out channelNames);

            DatasetInfoFile infoFile;
            try
            {
                infoFile = new DatasetInfoFile(dataDir);
                int lastBitDepth = 0;
                for (int c = 0; c < datasetSize.ChannelIndex; c++)
                {
                    initialPosition.ChannelIndex = c;
                    int width, height, bitDepth, wavelength;

                    // Each channel's size, depth and wavelength come from its plane at Z 0, time
                    // 0, stage 0 of the chosen set.
                    _GetImageSizeAndWavelength(_GetAbsolutePath(dataDir, imageFilePath), setNumber, initialPosition, out width, out height, out bitDepth, out wavelength);
                    if ((lastBitDepth != 0) && (bitDepth != lastBitDepth))
                    {
                        throw new ExperimentManagerFailureException("Channels must all have the same bit depth");
                    }
                    lastBitDepth = bitDepth;

                    infoFile.AddChannel(c, channelNames[c], wavelength, width, height, bitDepth);
                }

                for (int s = 0; s < datasetSize.StageIndex; s++)
                {
                    for (int c = 0; c < datasetSize.ChannelIndex; c++)
                    {
                        for (int t = 0; t < datasetSize.TimeIndex; t++)
                        {
                            for (int z = 0; z < datasetSize.ZIndex; z++)
                            {
                                // OnePlanePerFile keeps its default and LocationInFile is null, so
                                // ReadPlanePixels reads this plane at its dataset position inside
                                // the file.
                                infoFile._locations[new PlaneTuple { StageIndex = s, TimeIndex = t, ZIndex = z, ChannelIndex = c }] = new FileInfo { FileName = imageFilePath, IsLinked = isLinked, SetNumber = setNumber, LocationInFile = null };
                            }
                        }
                    }
                }

                infoFile.DatasetCreationDateTime = DateTime.Now;
            }
            catch (ArgumentException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                // Argument, security, IO and file-engine failures are reported and rewrapped as
                // ExperimentManagerFailureException.
                throw new ExperimentManagerFailureException("Could not create Dataset", ex);
            }
            catch (SecurityException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Could not create Dataset", ex);
            }
            catch (IOException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Could not create Dataset", ex);
            }
            catch (FileEngineException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Unrecognized image file", ex);
            }

            return infoFile;
        }

        /// <summary>
        /// Advances an in-file position like an odometer: channel turns fastest, then Z, then time,
        /// then stage, and the stage wraps to 0. With 2 channels and 3 Z steps, (c1, z0) becomes
        /// (c0, z1). With 1 time step, (c1, z2) becomes (c0, z0, t0) on the next stage.
        /// </summary>
        static void _IncrementFileLocation(PlaneLocation fileLocation, PlaneTuple datasetSize)
        {
            fileLocation.ChannelStep += 1;
            if (fileLocation.ChannelStep >= datasetSize.ChannelIndex)
            {
                fileLocation.ChannelStep = 0;
                fileLocation.ZStep += 1;
            }
            if (fileLocation.ZStep >= datasetSize.ZIndex)
            {
                fileLocation.ZStep = 0;
                fileLocation.TimeStep += 1;
            }
            if (fileLocation.TimeStep >= datasetSize.TimeIndex)
            {
                fileLocation.TimeStep = 0;
                fileLocation.StageStep += 1;
            }
            if (fileLocation.StageStep >= datasetSize.StageIndex)
            {
                fileLocation.StageStep = 0;
            }
        }

        /// <summary>
        /// Builds an index over several files laid along one axis. The first loop creates the
        /// channels. The second loop gives each plane of each file the next position along the
        /// series axis, with its in-file position stepping through the file in odometer order.
        /// </summary>
        static DatasetInfoFile _CreateInfoFileFromImageSeries(string dataDir, IEnumerable<string> imageFilePaths, ImageSeriesType imageSeriesType)
        {
            string[] channelNames;
            IList<PlaneTuple> datasetSizes;
            _GetImageSeriesSizeAndChannelNames(dataDir, imageFilePaths, imageSeriesType, out datasetSizes, out channelNames);

            DatasetInfoFile infoFile;
            try
            {
                infoFile = new DatasetInfoFile(dataDir);
                int lastBitDepth = 0;

                //Initialize the Channels of the info-File from the first image which is part of this series.
                int currentChannelNumber = 0;
                int currentIndex = 0;
                var initialPosition = new PlaneTuple();
                foreach (string imageFilePath in imageFilePaths)
                {
                    // The plane queried for size and wavelength is at the running channel number,
                    // with the other indices at zero.
                    initialPosition.ChannelIndex = currentChannelNumber;
                    int width, height, bitDepth, wavelength;
                    _GetImageSizeAndWavelength(_GetAbsolutePath(dataDir, imageFilePath), 0, initialPosition, out width, out height, out bitDepth, out wavelength);
                    if ((lastBitDepth != 0) && (bitDepth != lastBitDepth))
                    {
                        throw new ExperimentManagerFailureException("Channels must all have the same bit depth");
                    }
                    lastBitDepth = bitDepth;
                    // channels of each set of images have to match -> only use first set
                    for (int channelnum = imageSeriesType == ImageSeriesType.ChannelSeries ? datasetSizes[currentIndex].ZIndex : 1,
                        channelCounter = 0; channelCounter < channelnum; channelCounter++)
                    {
                        infoFile.AddChannel(currentChannelNumber, channelNames[currentChannelNumber], wavelength, width, height, bitDepth);
                        ++currentChannelNumber;
                    }
                    // channel-stacks assume a single stack with maximum for width and height
                    if (imageSeriesType != ImageSeriesType.ChannelSeries)
                    {
                        break;
                    }
                    ++currentIndex;
                }

                int z = 0;
                int t = 0;
                int c = 0;
                int s = 0;
                currentChannelNumber = 0;
                currentIndex = 0; // reset to beginning for counting planes per image
                foreach (string imageFilePath in imageFilePaths)
                {
                    // The in-file position restarts at zero for each file.
                    var initialFileLocation = new SinglePlaneLocation(0, 0, 0, 0);
                    for (int counter = datasetSizes[currentIndex].ChannelIndex * datasetSizes[currentIndex].TimeIndex * datasetSizes[currentIndex].ZIndex * datasetSizes[currentIndex].StageIndex, dlp = 0; dlp < counter; dlp++)
                    {
                        // Entries are linked in place. OnePlanePerFile holds only for a file with
                        // exactly one plane. LocationInFile is a copy of the current position, so
                        // the later increments leave the stored value unchanged.
                        infoFile._locations[new PlaneTuple { StageIndex = s, TimeIndex = t, ZIndex = z, ChannelIndex = currentChannelNumber }] = new FileInfo { FileName = imageFilePath, IsLinked = true, OnePlanePerFile = counter == 1, SetNumber = 0, LocationInFile = initialFileLocation.Clone().ToSingle() };
                        _IncrementFileLocation(initialFileLocation, datasetSizes[currentIndex]);

                        // Only the series axis advances and the others stay at 0. For example, a
                        // time series of three single-plane files maps to t0, t1 and t2 at Z 0,
                        // channel 0, stage 0.
                        switch (imageSeriesType)
                        {
                            case ImageSeriesType.ChannelSeries:
                                ++currentChannelNumber;
                                break;
                            case ImageSeriesType.TimeSeries:
                                ++t;
                                break;
                            case ImageSeriesType.ZSeries:
                                ++z;
                                break;
                            case ImageSeriesType.StageSeries:
                                ++s; // Only one stage-dimension for stageseries
                                break;
                        }
                    }

                    // Counts are refreshed after each file from the running counters, never below
                    // 1. For the three-file time series above, this gives a time count of 3 and
                    // counts of 1 elsewhere.
                    infoFile._channelStepCount = Math.Max(1, currentChannelNumber);
                    infoFile._timeStepCount = Math.Max(1, t);
                    infoFile._zStepCount = Math.Max(1, z);
                    infoFile._stageStepCount = Math.Max(1, s);
                    ++currentIndex;
                }
                infoFile.DatasetCreationDateTime = DateTime.Now;
            }
            catch (ArgumentException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Could not create Dataset", ex);
            }
            catch (SecurityException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Could not create Dataset", ex);
            }
            catch (IOException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Could not create Dataset", ex);
            }
            catch (FileEngineException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Unrecognized image file", ex);
            }

            return infoFile;
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dir")]
        public static DatasetInfoFile LinkImageSeries(string dataDir, string infoFileName, IEnumerable<string> imageFileNames, ImageSeriesType imageSeriesType)
        {
            // NotImageSeries has no axis to lay files along, so it is refused.
            if (imageSeriesType == ImageSeriesType.NotImageSeries)
            {
                throw new ArgumentOutOfRangeException("imageSeriesType");
            }

            try
            {
                DatasetInfoFile infoFile = _CreateInfoFileFromImageSeries(dataDir, imageFileNames, imageSeriesType);

                // The index is written only after it has been fully built, into dataDir under
                // infoFileName.
                infoFile.WriteDatasetInfoFile(Path.Combine(dataDir, infoFileName));

                return infoFile;
            }
            catch (FileNotFoundException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Image file not found", ex);
            }
            catch (FileEngineException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Could not link image as Dataset", ex);
            }
            catch (ExperimentManagerFailureException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Error);
                throw;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dir")]
        public static DatasetInfoFile LinkImageFile(string dataDir, string infoFileName, string imageFileName, int setNumber)
        {
            try
            {
                // Passing the full path makes the linked entries rooted, so they resolve without
                // DatasetDirectory. setNumber chooses the image set inside the file.
                DatasetInfoFile infoFile = _CreateInfoFileFromImageFile(dataDir, Path.GetFullPath(imageFileName), setNumber, true);

                infoFile.WriteDatasetInfoFile(Path.Combine(dataDir, infoFileName));

                return infoFile;
            }
            catch (FileNotFoundException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Image file not found", ex);
            }
            catch (FileEngineException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
                throw new ExperimentManagerFailureException("Could not link image as Dataset", ex);
            }
            catch (ExperimentManagerFailureException ex)
            {
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(ex, BelleRo.Utilities.BaseTypes.ExceptionStatus.Error);
                throw;
            }
        }

        /// <summary>
        /// Moves a file into place after checking that the source exists and creating the
        /// destination folder. It then resets the file's attributes to Normal. Each failure listed
        /// below is reported and rewrapped as FileWriteException.
        /// </summary>
        void _TryMoveFile(string sourceFileName, string destFileName)
        {
            Exception toRethrow = null;
            bool calledMove = false;
            // A relative destination resolves against the process's current directory when its
            // folder is created.
            string fullDestName = Path.GetFullPath(destFileName);
            if (!File.Exists(sourceFileName))
            {
                throw new FileWriteException(string.Format(CultureInfo.InvariantCulture, "Source file {0} not found while moving it into directory {1}", sourceFileName, destFileName));
            }

            try
            {
                var directoryName = Path.GetDirectoryName(fullDestName);

                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
                // File.Move throws when the destination already exists, which is why
                // ReplaceLocation deletes first.
                File.Move(sourceFileName, destFileName);
                calledMove = true;
                File.SetAttributes(destFileName, FileAttributes.Normal);
            }
            catch (ArgumentNullException ane)
            {
                toRethrow = ane;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }
            catch (ArgumentException argex)
            {
                toRethrow = argex;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }
            catch (DirectoryNotFoundException dne)
            {
                toRethrow = dne;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }
            catch (FileNotFoundException fnfe)
            {
                toRethrow = fnfe;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }
            catch (PathTooLongException ptle)
            {
                toRethrow = ptle;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }
            catch (IOException ioex)
            {
                toRethrow = ioex;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }
            catch (NotSupportedException notsex)
            {
                toRethrow = notsex;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }
            catch (UnauthorizedAccessException unaccex)
            {
                toRethrow = unaccex;
                BelleRo.Utilities.ExceptionReporter.Reporter.HandleException(toRethrow, BelleRo.Utilities.BaseTypes.ExceptionStatus.Warning);
            }

            if (toRethrow != null)
            {
                // calledMove is set only once the move has succeeded, so a failure in
                // SetAttributes deletes the file at the destination before the throw.
                if (calledMove)
                {
                    File.Delete(destFileName);
                }
                throw new FileWriteException(string.Format(CultureInfo.CurrentCulture, "Error moving file {0} to {1}", sourceFileName, destFileName), toRethrow);
            }
        }

        /// <summary>
        /// The caller receives the current list object itself, and a new empty list takes its
        /// place.
        /// </summary>
        public IList<string> GetAndClearRollbackFileNames()
        {
            var fileNames = _rollbackFileNames;

            _rollbackFileNames = new List<string>();

            return fileNames;
        }

        public string DatabaseFileName { get; set; }

        /// <summary>
        /// Set by the constructor, ReadDatasetInfoFile and WriteDatasetInfoFile.
        /// </summary>
        public string DatasetDirectory { get; private set; }

        /// <summary>
        /// Returns the name exactly as stored, relative or rooted, and an empty string for an
        /// unknown position.
        /// </summary>
        public string GetPlaneFileName(PlaneTuple position)
        {
            FileInfo fileInfo;

            return !_locations.TryGetValue(position, out fileInfo) ? String.Empty : fileInfo.FileName;
        }


    }
}
