/*
 * Ten columns: location, group name and type, sample name, then two descriptors, each with a name,
 * value and units.
 */
namespace SoftMaxPro.ViewController
{
    /// <summary>Columns of imported data.</summary>
    public enum DataImportColumnName
    {
        WellLocation,
        GroupName,
        GroupType,
        SampleName,
        Descriptor1Name,
        Descriptor1Value,
        Descriptor1Units,
        Descriptor2Name,
        Descriptor2Value,
        Descriptor2Units
    }
}
