/*
 * Pairs a boolean layer parameter with the Gray8ToRgb color function for that layer.
 */
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;

namespace Pellalin.NX.ViewModels
{
    internal interface IImageDisplayLayer
    {
        ValueParameter<bool> Layer { get; }
        Gray8ToRgb ColorFunction { get; }
    }
}
