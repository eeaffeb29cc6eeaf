/*
 * A measurement attribute that also carries a value of any type, used as the payload of a settings
 * tree node.
 */
namespace Pellalin.Analysis.Logic.AnalysisSettings
{
    internal class AttributeValue : MeasurementAttribute, IAttributeValue
    {
        internal AttributeValue(string name, string uniqueID, object value) : base(name, uniqueID)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
