namespace GALRARIX.MovableControls
{
    /// <summary>
    /// Internal to this assembly; only the two values Top and Left.
    /// </summary>
    internal enum Alignment
    {
        // ReSharper disable InconsistentNaming
        Top,
        Left
        // ReSharper restore InconsistentNaming
    }
}
