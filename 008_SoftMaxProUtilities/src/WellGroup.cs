using System.Windows.Media;
using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.Utilities
{
/// <summary>
/// This file defines a wells group.
/// </summary>
public sealed class WellGroup
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public WellGroup()
    {
        // WellList starts as an empty collection, so callers can add wells without a null check.
        // The setter can still assign null.
        WellList = new RowColumnCollection();
    }

    /// <summary>
    /// The group name.
    /// </summary>
    public string Name
    {
        get;
        set;
    }

    /// <summary>
    /// The background color.
    /// </summary>
    public Color BackgroundColor
    {
        get;
        set;
    }

    /// <summary>
    /// Holds a list of wells that belongs to this group.
    /// </summary>
    [System.CLSCompliant(false)]
    public RowColumnCollection WellList
    {
        get;
        set;
    }
}
}
