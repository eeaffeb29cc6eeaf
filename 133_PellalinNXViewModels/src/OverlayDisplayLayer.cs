using BelleRo.Utilities.Core;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Represents a specific overlay display layer.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class OverlayDisplayLayer : DisplayLayerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayDisplayLayer"/> class.
        /// </summary>
        internal OverlayDisplayLayer()
        {
            // The layer built without a show parameter starts hidden.
            Layer.SetIsVisible(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayDisplayLayer"/> class.
        /// </summary>
        /// <param name="showOverlay">if set to <c>true</c> [show overlay].</param>
        internal OverlayDisplayLayer(ValueParameter<bool> showOverlay)
            : base(showOverlay, null)
        {
        }
    }
}
