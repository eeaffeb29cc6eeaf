using SoftMaxPro.DataPersistence;
using System.Linq;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and methods of an axis.
    /// </summary>
    public static class SerializableAxis
    {
        /// <summary>
        /// Copies model properties to serializable properties of the data being exported.
        /// </summary>
        /// <param name="axis">Axis instance with model properties.</param>
        /// <param name="axisData">Exported data which axis properties being copied to.</param>
        public static void CopyToSerializableProperties(IAxisVm axis, SerializableAxisData axisData)
        {
            // The formula fields are copied even when a data source exists, so both survive the
            // round trip.
            axisData.IsCustom = axis.IsCustomFormula;
            axisData.CustomFormula = axis.CustomFormula;
            if (axis.DataSource != null)
            {
                // GroupSection.Parent is cast with "as", so a parent that is not an
                // ExperimentSection gives null and throws on Name.
                axisData.Column = axis.DataSource.Column.Name;
                axisData.GroupOfColumn = axis.DataSource.GroupSection.Name;
                axisData.ExperimentOfColumnGroup = (axis.DataSource.GroupSection.Parent as ExperimentSection).Name;
            }
            if (axis.ErrorDataSource != null)
            {
                // The error column keeps only its column name; on import it is looked up in the
                // same group as the main column.
                axisData.ErrorColumn = axis.ErrorDataSource.Column.Name;
            }
        }

        /// <summary>
        /// Copies the serialized properties of the data being imported to the axis instance.
        /// </summary>
        /// <param name="deserializedAxisData">Deserialized data which containing the axis data to be copied.</param>
        /// <param name="axisVM">Axis instance which will have the copied data.</param>
        /// <param name="document">Currently opened document where the axis instance belongs to.</param>
        public static void CopyFromDeserializedProperties(SerializableAxisData deserializedAxisData, IAxisVm axisVM, IDocument document)
        {
            axisVM.IsCustomFormula = deserializedAxisData.IsCustom;
            axisVM.CustomFormula = deserializedAxisData.CustomFormula;
            // A source is restored only when experiment, group and column names are all present;
            // otherwise the axis keeps just its formula settings.
            if ((!string.IsNullOrEmpty(deserializedAxisData.Column)) &&
                (!string.IsNullOrEmpty(deserializedAxisData.GroupOfColumn)) &&
                (!string.IsNullOrEmpty(deserializedAxisData.ExperimentOfColumnGroup)))
            {
                try
                {
                    // SingleOrDefault throws InvalidOperationException, not
                    // SourceNotFoundException, when two experiments share a name, and that is not
                    // caught here.
                    IExperimentSection experimentSection =
                        document.ExperimentList.SingleOrDefault(experiment => experiment.Name.Equals(deserializedAxisData.ExperimentOfColumnGroup));
                    if (experimentSection == null)
                        throw new SourceNotFoundException();
                    var groupSection =
                        experimentSection.SectionList.SingleOrDefault(section => section.Name.Equals(deserializedAxisData.GroupOfColumn)) as GroupSection;
                    if (groupSection == null)
                        throw new SourceNotFoundException();
                    var dataSourceColumn = groupSection.Columns.SingleOrDefault(groupColumn => groupColumn.Name.Equals(deserializedAxisData.Column));
                    if (dataSourceColumn == null)
                        throw new SourceNotFoundException();
                    // DataSource is set only after all three lookups succeed, so a partial path
                    // never leaves a half-built source.
                    axisVM.DataSource = new GraphAxisDataSource() { Column = dataSourceColumn, GroupSection = groupSection };
                    if (!string.IsNullOrEmpty(deserializedAxisData.ErrorColumn))
                    {
                        var errorDataSourceColumn = groupSection.Columns.SingleOrDefault(groupColumn => groupColumn.Name.Equals(deserializedAxisData.ErrorColumn));
                        // A missing error column is silently ignored and does not trigger the
                        // fallback below.
                        if (errorDataSourceColumn != null)
                            axisVM.ErrorDataSource = new GraphAxisDataSource() { Column = errorDataSourceColumn, GroupSection = groupSection };
                    }
                }
                catch (SourceNotFoundException)
                {
                    // When the saved source is gone, the axis falls back to an empty custom
                    // formula instead of failing the whole import.
                    axisVM.CustomFormula = string.Empty;
                    axisVM.IsCustomFormula = true;
                }
            }
        }
    }
}
