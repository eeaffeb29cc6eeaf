/*
 * Exposes an intensity scale bar, lists of minimum and maximum scaling values, and the view model
 * for the image display layers.
 */
using System;
using System.Collections.Generic;

namespace Pellalin.NX.ViewModels
{
    public interface IScaleController
    {
        IntensityScaleController IntensityScaleBar { get; }
        IList<Int32> MinimumScalingValueList { get; }
        IList<Int32> MaximumScalingValueList { get; }
        ImageDisplayLayersViewModel ImageDisplayLayers { get; }
    }
}
