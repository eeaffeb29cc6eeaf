/*
 * Writes and reads the XML input file that hands datasets, drawing masks and training settings to
 * the external segmentation trainer. Each Serialize overload fills a fresh suite instance and
 * exports it. Dataset locations go into parallel string collections. Masks are written as TIFF
 * files next to the input file, with only their paths recorded. Scalar values go into persistent
 * parameters. Deserialize reverses this: it imports the XML, may rebuild the settings suite with
 * the type implied by the transform ID, and recreates datasets and masks from the stored paths.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BelleRo.FileEngine;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using Pellalin.Transforms;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// A parameter suite used to serialize and deserialize a SegmentationTrainingApp application's
    /// input data.
    /// </summary>
    internal class ExternalSegmentationTrainerInputDataSerializer : ParameterSuite
    {
        /// <summary>
        /// Both lists are set only by Deserialize, through _CreateDatasets and _CreateDrawingMasks.
        /// </summary>
        public IList<IDataset> Datasets { get; private set; }
        public IList<Pixels> DrawingMasks { get; private set; }
        public double SegmentationWavelength { get { return _segmentationWavelength.GetValue(); } }
        public string TransformId { get { return _transformId.GetValue(); } }
        public int CellGrowDistance { get { return _cellGrowDistance.GetValue(); } }
        /// <summary>
        /// Stays null unless the imported settings name a segmentation model; see Deserialize.
        /// </summary>
        public SegmentationTrainingParameters TrainingParameters { get; private set; }

        /// <summary>
        /// Registers the five string collections and three value parameters under fixed IDs; the
        /// settings suite is added later because its concrete type depends on the overload or on
        /// the imported transform.
        /// </summary>
        private ExternalSegmentationTrainerInputDataSerializer()
        {
            // not persistent: each dataset will handle its own persistence
            _dataDirectoryNames = StringCollectionParameter.Create(this, _DataDirectoryNamesId, string.Empty, string.Empty);
            _thumbnailDirectoryNames = StringCollectionParameter.Create(this, _ThumbnailDirectoryNamesId, string.Empty, string.Empty);
            _datasetNames = StringCollectionParameter.Create(this, _DatasetNamesId, string.Empty, string.Empty);
            _datasetInfoFileNames = StringCollectionParameter.Create(this, _DatasetInfoFileNamesId, string.Empty, string.Empty);
            _drawingMaskFileNames = StringCollectionParameter.Create(this, _DrawingMaskFileNamesId, string.Empty, string.Empty);

            // IMPORTANT: PERSISTENT
            _segmentationWavelength = ValueParameter<double>.Create(this, _SegmentationWavelengthId, string.Empty, string.Empty, 0d);
            _segmentationWavelength.SetIsPersistent(true);

            // IMPORTANT: PERSISTENT
            _transformId = ValueParameter<string>.Create(this, _TransformId, string.Empty, string.Empty, string.Empty);
            _transformId.SetIsPersistent(true);

            // IMPORTANT: PERSISTENT
            _cellGrowDistance = ValueParameter<int>.Create(this, _CellGrowDistanceID, string.Empty, string.Empty, 0);
            _cellGrowDistance.SetIsPersistent(true);
        }

        /// <summary>
        /// Mask overload. It returns silently without writing anything when the file's directory
        /// does not exist or when dataset and mask counts differ, so callers must create the
        /// directory and check counts first. It adds no training-settings suite.
        /// </summary>
        public static void Serialize(IEnumerable<IDataset> datasets, int cellGrowDistance, double segmentationWavelength, IEnumerable<Pixels> drawingMasks, string transformId, string fileName)
        {
            var directory = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(directory ?? string.Empty))
            {
                return;
            }

            var destDatasets = datasets.ToArray();
            var destDrawingMasks = drawingMasks.ToArray();
            if (destDatasets.Length != destDrawingMasks.Length)
            {
                return;
            }

            var serializer = new ExternalSegmentationTrainerInputDataSerializer();

            // serialize the dataset info
            foreach (var dataset in destDatasets)
            {
                serializer._dataDirectoryNames.Add(dataset.DataDirectory);
                serializer._thumbnailDirectoryNames.Add(dataset.ThumbnailDirectory);
                serializer._datasetNames.Add(dataset.Name);
                serializer._datasetInfoFileNames.Add(dataset.FileName);
            }

            // serialize the masks
            for (var i = 0; i < destDrawingMasks.Length; i++)
            {
                // Mask i is written into the input file's directory, and its full path is recorded
                // at index i so it stays aligned with dataset i.
                var fileNameOut = _writeMaskFile(directory, destDrawingMasks[i], i);
                serializer._drawingMaskFileNames.Add(fileNameOut);
            }

            // set user-defined values and write the input file
            serializer._segmentationWavelength.SetValue(segmentationWavelength);
            serializer._transformId.SetValue(transformId);
            serializer._cellGrowDistance.SetValue(cellGrowDistance);

            var element = ParameterSerialization.ExportParameterToStream(serializer);
            File.WriteAllText(fileName, element.ToString());
        }

        /// <summary>
        /// Configuration overload: it sends no masks, leaves cell grow distance at its default of
        /// 0, and adds a settings suite built from the training parameters; only a missing
        /// directory makes it return without writing.
        /// </summary>
        public static void Serialize(IEnumerable<IDataset> datasets, double segmentationWavelength, string transformId, SegmentationTrainingParameters trainingParameters, string fileName)
        {
            var directory = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(directory ?? string.Empty))
            {
                return;
            }

            var destDatasets = datasets.ToArray();
            var serializer = new ExternalSegmentationTrainerInputDataSerializer();

            // serialize the dataset info
            foreach (var dataset in destDatasets)
            {
                serializer._dataDirectoryNames.Add(dataset.DataDirectory);
                serializer._thumbnailDirectoryNames.Add(dataset.ThumbnailDirectory);
                serializer._datasetNames.Add(dataset.Name);
                serializer._datasetInfoFileNames.Add(dataset.FileName);
            }

            // set user-defined values and write the input file
            serializer._segmentationWavelength.SetValue(segmentationWavelength);
            serializer._transformId.SetValue(transformId);
            serializer._trainingSettings = SegmentationTrainingSettingFactory.Create(trainingParameters, true);
            // Registering the suite is what makes ExportParameterToStream include the settings in
            // the XML.
            serializer.AddParameter(serializer._trainingSettings);

            var element = ParameterSerialization.ExportParameterToStream(serializer);
            File.WriteAllText(fileName, element.ToString());
        }

        /// <summary>
        /// Wraps the mask's width, height, bit depth and pixel data in a buffer that is disposed
        /// right after the write, and returns the full path.
        /// </summary>
        private static string _writeMaskFile(string directory, IPixels mask, int index)
        {
            // create a mask plane and write it to file
            var fileName = string.Format(CultureInfo.InvariantCulture, "mask{0:d}.tif", index);
            var filePath = Path.Combine(directory, fileName);

            using (var buffer = new PixelBufferNoDispose(mask.Width, mask.Height, mask.BitDepth, mask.PixelData))
            {
                ImageIO.WritePlanePixels(filePath, buffer, new Dictionary<string, object>());
            }

            return filePath;
        }

        /// <summary>
        /// Reads a file in the layout that Serialize writes. A Basic settings suite is registered
        /// before the first import so that any settings in the XML have a target.
        /// </summary>
        public static ExternalSegmentationTrainerInputDataSerializer Deserialize(string fileName)
        {
            var xmlText = File.ReadAllText(fileName);
            var element = System.Xml.Linq.XElement.Parse(xmlText);
            var serializer = new ExternalSegmentationTrainerInputDataSerializer();
            serializer._trainingSettings = SegmentationTrainingSettingFactory.CreateDefaultSetting(SegmentationSettingType.Basic);
            serializer.AddParameter(serializer._trainingSettings);
            ParameterSerialization.ImportParameterFromStream(serializer, element);

            // special case handling for settings that were imported by model file
            if (!string.IsNullOrWhiteSpace(serializer._trainingSettings.SegmentationModel.GetValue()))
            {
                // determine if the original settings type is different than Advanced, and import again
                var settingsType = SegmentationTrainingSettingFactory.GetSettingTypeFromTransformId(serializer.TransformId);
                // For any type other than Basic, the Basic suite is swapped for a default suite of
                // that type and the whole XML is imported again, so the settings land in a suite
                // of that type.
                if (settingsType != SegmentationSettingType.Basic)
                {
                    serializer.RemoveParameter(serializer._trainingSettings.ID);
                    serializer._trainingSettings = SegmentationTrainingSettingFactory.CreateDefaultSetting(settingsType);
                    serializer.AddParameter(serializer._trainingSettings);
                    ParameterSerialization.ImportParameterFromStream(serializer, element);
                }

                serializer.TrainingParameters = serializer._trainingSettings.GetSegmentationParameters();
            }

            // Runs after import because both steps read the imported path collections.
            serializer._CreateDatasets();
            serializer._CreateDrawingMasks();
            return serializer;
        }

        /// <summary>
        /// Takes the count of info file names as the dataset count and reads the other three
        /// collections at the same index, so each must hold at least that many entries; Serialize
        /// adds one entry per dataset to all four.
        /// </summary>
        private void _CreateDatasets()
        {
            var datasetCount = _datasetInfoFileNames.Count;
            var datasets = new List<IDataset>(datasetCount);
            for (var i = 0; i < datasetCount; i++)
            {
                var dataset = WellDataset.Create(_dataDirectoryNames[i], _thumbnailDirectoryNames[i], _datasetNames[i], _datasetInfoFileNames[i], 1, 1);
                datasets.Add(dataset);
            }

            Datasets = datasets;
        }

        private void _CreateDrawingMasks()
        {
            var drawingMaskCount = _drawingMaskFileNames.Count;
            var drawingMasks = new List<Pixels>(drawingMaskCount);
            // One Pixels object per recorded path, in stored order, so mask i still matches
            // dataset i.
            drawingMasks.AddRange(_drawingMaskFileNames.Select(name => PixelsUtilities.Factory(name, 0, 0)));
            DrawingMasks = drawingMasks;
        }

        private readonly StringCollectionParameter _dataDirectoryNames;
        private readonly StringCollectionParameter _thumbnailDirectoryNames;
        private readonly StringCollectionParameter _datasetNames;
        private readonly StringCollectionParameter _datasetInfoFileNames;
        private readonly StringCollectionParameter _drawingMaskFileNames;
        private readonly ValueParameter<double> _segmentationWavelength;
        private readonly ValueParameter<string> _transformId;
        private readonly ValueParameter<int> _cellGrowDistance;
        private SegmentationTrainingSettingSuite _trainingSettings;

        private const string _DataDirectoryNamesId = "DataDirectoryNamesId";
        private const string _ThumbnailDirectoryNamesId = "ThumbnailDirectoryNamesId";
        private const string _DatasetNamesId = "DatasetNamesId";
        private const string _DatasetInfoFileNamesId = "DatasetInfoFileNamesId";
        private const string _DrawingMaskFileNamesId = "DrawingMaskFileNamesId";
        private const string _SegmentationWavelengthId = "SegmentationWavelengthId";
        private const string _TransformId = "TransformId";
        private const string _CellGrowDistanceID = "CellGrowDistanceId";
    }
}
