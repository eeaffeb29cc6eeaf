/*
 * Callback signature receiving segmented objects keyed by integer from a threshold-to-region
 * conversion.
 */
using System.Collections.Generic;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.Logic
{
    public delegate void ConvertThresholdToRegionsCallback( Dictionary<int, ObjectSegmentation> objects );
}
