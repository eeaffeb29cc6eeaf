/*
 * Declares the scriptable option sets for chart lines and markers: line dash pattern, marker
 * shape, marker size and line thickness.
 */
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Controls.Charts
{
    [BelleRo.Utilities.BaseTypes.Scriptable]
    public enum LineStyle
    {
        Solid,
        Dash,
        DashDot,
        DashDotDot,
        Dot
    }

    [BelleRo.Utilities.BaseTypes.Scriptable]
    public enum MarkerStyle { Plus, X, Triangle, Square, Circle, Diamond,UpsideDownTriangle, None }

    [BelleRo.Utilities.BaseTypes.Scriptable]
    public enum MarkerSize { Auto, Small, Medium, Large }

    [BelleRo.Utilities.BaseTypes.Scriptable]
    public enum LineThickness { Thin, Normal, Thick }
}
