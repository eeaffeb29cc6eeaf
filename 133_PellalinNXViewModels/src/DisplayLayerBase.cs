/*
 * Base display layer that pairs a boolean show-layer parameter with a gray-to-RGB color function,
 * registering both as parameters of the suite. When the color function's wavelength is zero, its
 * plane color mode is set to disabled. Derived layers either pass in their own show parameter or
 * have one created from a name, description and initial checked state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Core.DisplayOperations;
using BelleRo.Utilities.Parameters;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DisplayLayerBase : ParameterSuite, IImageDisplayLayer
    {
        private const string _ColorFunction = "ColorFunction";
        private const string _IsTabCheckedId = "IsTabCheckedId";
        private const double _ZeroWavelength = 0;

        public ValueParameter<bool> Layer { get; private set; }
        public Gray8ToRgb ColorFunction { get; private set; }

        /// <summary>
        /// Both protected constructors route here. A null showLayer throws, while a null
        /// layerColors gets a new color function under the fixed id.
        /// </summary>
        private void _Initialize(ValueParameter<bool> showLayer, Gray8ToRgb layerColors)
        {
            if (showLayer == null)
            {
                throw new ArgumentNullException("showLayer");
            }
            Layer = showLayer;
            AddParameter(Layer);
            ColorFunction = layerColors ?? new Gray8ToRgb(_ColorFunction);
            AddParameter(ColorFunction);
            if (ColorFunction.Wavelength.GetValue().Equals(_ZeroWavelength))
            {
                ColorFunction.PlaneColorMode.EnumValue = BelleRo.Globals.ColorMode.Disabled;
            }
        }

        #region Constructors

        /// <summary>
        /// Produces a checked layer with an empty name and description and a default color
        /// function.
        /// </summary>
        public DisplayLayerBase()
            : this(String.Empty, String.Empty, true, null)
        { }


        /// <summary>
        /// Creates the show parameter itself with no parent, under the fixed id.
        /// </summary>
        protected DisplayLayerBase(string layerName, string layerDescription, bool isLayerChecked,
            Gray8ToRgb layerColor)
        {
            var tabChecked = ValueParameter<bool>.Create(null, _IsTabCheckedId,
                                                       layerName, layerDescription, isLayerChecked);

            _Initialize(tabChecked, layerColor);
        }

        protected DisplayLayerBase(ValueParameter<bool> showOverlay, Gray8ToRgb tabBackgroundColor)
        {
            _Initialize(showOverlay, tabBackgroundColor);
        }

        #endregion
    }
}
