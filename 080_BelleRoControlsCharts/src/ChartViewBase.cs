/*
 * Declares the option sets that choose where X and Y axes appear, which step a series lookup
 * follows, and whether a label comes from the column name or custom text.
 */
using System.Windows;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Controls.Charts
{
    public enum XDisplaySelector
    {
        Hidden,
        Bottom,
        Top,
        TopAndBottom
    }

    public enum YDisplaySelector
    {
        Hidden,
        Left,
        Right,
        LeftAndRight
    }

    public enum ChartSeriesDataLookupMode
    {
        TimeStep,
        ZStep,
        ChannelStep,
        StageStep,
        /// <summary>
        /// None is last here, with underlying value 4, after the four step kinds.
        /// </summary>
        None
    }

    public enum LabelDisplaySelector
    {
        ColumnName,
        Custom
    }
}
