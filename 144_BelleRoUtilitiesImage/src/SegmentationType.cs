namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// Kinds of segmentation features. The name of a value is the key of its feature in
    /// ObjectSegmentation.Features. Classification types are numbered from
    /// SegmentationFillerClassCount upwards, so it stays the last value.
    /// </summary>
    public enum SegmentationType
    {
        None,
        Normal,
        Object,
        Area,
        DefinedObjects,
        AbstractlyBound,
        ShapeCellArea,
        ShapeParisHoles,
        ShapeNeuriteShollCircle,
        ShollCircle,
        NeuriteOutgrowth,
        SegmentationFillerClassCount
    }
}
