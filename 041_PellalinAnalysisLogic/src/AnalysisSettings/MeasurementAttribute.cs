/*
 * The base name and ID pair shared by the attribute types. The ID has its spaces stripped on
 * construction, so "[Mean Area]" is stored as "[MeanArea]".
 */
namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    internal class MeasurementAttribute : IMeasurementAttribute
    {
        internal MeasurementAttribute(string name, string uniqueID)
        {
            Name = name;
            UniqueID = AttributeHelper.RemoveWhiteSpace(uniqueID);
        }

        public string Name { get; private set; }
        public string UniqueID { get; private set; }
    }
}
