/*
 * Builds segmentation training setting suites, choosing between the basic
 * SegmentationTrainingSettingSuite and the cell-count CellSegmentationTrainingSettingSuite. The
 * choice is made from the runtime type of existing training parameters, from a
 * SegmentationSettingType value, or from a transform id that GetSettingTypeFromTransformId maps to
 * that enum.
 */
using System;

namespace Pellalin.Transforms
{
    static public class SegmentationTrainingSettingFactory
    {        
        static public SegmentationTrainingSettingSuite Create(SegmentationTrainingParameters trainingParameters, bool shouldGrowParameterPersist )
        {
            // A null input yields a null suite rather than an exception, so callers must handle
            // null.
            if (trainingParameters == null)
            {
                return null;
            }

            var cellCountTrainingParameters = trainingParameters as TLCountCellsSegmentationTrainingParameters;
            // Because this is a type test, any subclass of
            // TLCountCellsSegmentationTrainingParameters also gets the cell-count suite.
            var newSetting = cellCountTrainingParameters != null ? new CellSegmentationTrainingSettingSuite() : new SegmentationTrainingSettingSuite();

            newSetting.ObjectGrowDistance.SetIsPersistent(shouldGrowParameterPersist);
            newSetting.SetSegmentationParameters(trainingParameters);
            newSetting.SegmentationWavelength.SetValue(trainingParameters.SegmentationWavelength);
            return newSetting;
        }

        static public SegmentationTrainingSettingSuite CreateDefaultSetting(SegmentationSettingType settingType)
        {
            switch (settingType)
            {
                case SegmentationSettingType.Basic:
                    return new SegmentationTrainingSettingSuite();
                case SegmentationSettingType.CellCount:
                    return new CellSegmentationTrainingSettingSuite();
                default:
                    // Any enum value other than Basic or CellCount ends here, including an
                    // undefined integer cast to the enum.
                    throw new ArgumentException("Attempt to create setting of unknown type");
            }
        }

        static public SegmentationSettingType  GetSettingTypeFromTransformId(string transformId)
        {
            // String equality here is exact and case-sensitive, and every other id, null included,
            // maps to Basic.
            var settingType = transformId == "MachineLearning.TLCountCells" ? SegmentationSettingType.CellCount : SegmentationSettingType.Basic;

            return settingType;
        }
    }
}
