/*
 * Holds measurement column name strings; LegacyArea and TotalArea share the value "Area", so their
 * columns carry the same name.
 */
namespace Pellalin.Transforms
{
    public static class PellalinMeasurementColumnNames
    {
        public const string LegacyArea = "Area";
        public const string ObjectId = "ObjectID";
        public const string IntegratedIntensity = "Intensity";
        public const string TotalArea = "Area";
        public const string AverageIntensity = "Average Intensity";
        public const string ShapeFactor = "Roundness";
    }
}
