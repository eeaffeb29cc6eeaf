/*
 * Records one sample's wells together with its group name, sample name and blank flag; on load,
 * SerializableTemplatePlate uses those names as lookup keys.
 */
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableSampleWells
    {
        internal static void CopyToSerializableProperties(Sample sample, RowColumnCollection wells, SerializableSampleWellsData data)
        {
            data.SampleWells = wells;
            data.GroupName = sample.Group.Name;
            data.IsGroupBlank = sample.IsGroupBlank;
            data.SampleName = sample.Name;
        }
    }
}
