/*
 * Carries the external trainer's results back as XML: pixel area calibration, total pixel count
 * and, optionally, a training-settings suite. Serialize writes them from a
 * SegmentationTrainingResultInfo. Deserialize builds a new one, using the transform ID to pick the
 * settings suite type and a sentinel model path to tell whether settings came back.
 */
using System.IO;
using BelleRo.Utilities.Parameters;
using Pellalin.Transforms;

namespace Pellalin.Analysis.Logic
{
    internal class ExternalSegmentationTrainerOutputDataSerializer : ParameterSuite
    {
        /// <summary>
        /// Calibration starts at 1 and pixel count at 0; both are marked persistent so they take
        /// part in export and import.
        /// </summary>
        private ExternalSegmentationTrainerOutputDataSerializer()
        {
            _pixelAreaCalibration = ValueParameter<double>.Create(this, _PixelAreaCalibrationId, string.Empty, string.Empty, 1);
            _pixelAreaCalibration.SetIsPersistent(true);

            _totalPixelCount = ValueParameter<int>.Create(this, _TotalPixelCountId, string.Empty, string.Empty, 0);
            _totalPixelCount.SetIsPersistent(true);
        }

        public static void Serialize(SegmentationTrainingResultInfo info, string fileName)
        {
            var serializer = new ExternalSegmentationTrainerOutputDataSerializer();
            serializer._pixelAreaCalibration.SetValue(info.PixelAreaCalibration);
            serializer._totalPixelCount.SetValue(info.TotalPixelCount);

            // Without training parameters no settings suite is written, so no model path is in the
            // file.
            if (info.SegmentationTrainingParameters != null)
            {
                serializer._segmentationTrainingSettingSuite = SegmentationTrainingSettingFactory.Create(info.SegmentationTrainingParameters, true);
                serializer.AddParameter(serializer._segmentationTrainingSettingSuite);
            }

            var element = ParameterSerialization.ExportParameterToStream(serializer);
            File.WriteAllText(fileName, element.ToString());
        }

        public static SegmentationTrainingResultInfo Deserialize(string transformId, string fileName)
        {
            var settingsType = SegmentationTrainingSettingFactory.GetSettingTypeFromTransformId(transformId);
            var serializer = new ExternalSegmentationTrainerOutputDataSerializer();
            // The suite type must match the transform before import so the settings in the XML
            // have a matching target.
            serializer._segmentationTrainingSettingSuite = SegmentationTrainingSettingFactory.CreateDefaultSetting(settingsType);
            serializer.AddParameter(serializer._segmentationTrainingSettingSuite);
            
            // need to use a valid, non-null string for the segmentation model path
            var modelFileNameParameter = serializer._segmentationTrainingSettingSuite.SegmentationModel;
            // The sentinel is set before import; a model path in the imported XML replaces it.
            modelFileNameParameter.SetValue(_NullModel);

            var xmlText = File.ReadAllText(fileName);
            var element = System.Xml.Linq.XElement.Parse(xmlText);
            ParameterSerialization.ImportParameterFromStream(serializer, element);

            // if the value of the settings parameter is _NullModel, then no model was used, else parameters were retrieved from the model
            var trainingParameters = modelFileNameParameter.GetValue() == _NullModel ? null : serializer._segmentationTrainingSettingSuite.GetSegmentationParameters();
            return new SegmentationTrainingResultInfo(serializer._pixelAreaCalibration.GetValue(), serializer._totalPixelCount.GetValue(), trainingParameters);
        }

        private readonly ValueParameter<double> _pixelAreaCalibration;
        private readonly ValueParameter<int> _totalPixelCount;
        private SegmentationTrainingSettingSuite _segmentationTrainingSettingSuite;

        private const string _PixelAreaCalibrationId = "PixelAreaCalibrationId";
        private const string _TotalPixelCountId = "TotalPixelCountId";
        private const string _NullModel = "!NULL!";
    }
}
