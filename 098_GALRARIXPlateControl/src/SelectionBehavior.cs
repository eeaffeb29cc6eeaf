namespace GALRARIX.PlateControl
{
    /// <summary>
    /// Defines the SelectionBehavior enumeration.
    /// </summary>
    public enum SelectionBehavior
    {
        Single,
        Extended
    };
}
