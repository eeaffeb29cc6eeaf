namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    /// <summary>
    /// Shape Input Parameters class 
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ShapeInputParameters : InputParametersBase
    {
        /// <summary>
        /// Size Parameter identifier
        /// </summary>
        public const string SizeParameterId = "Size";

        /// <summary>
        /// Shape Parameter identifier.
        /// </summary>
        public const string ShapeParameterId = "Shape";

        #region DynamicParameters

        /// <summary>
        /// Area parameter
        /// </summary>
        public ValueParameter<int> Size { get; private set; }

        /// <summary>
        /// Shape parameter.
        /// </summary>
        public FixedEnumParameter<Shape> ShapeType { get; private set; }

        #endregion //DynamicParameters

        #region ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeInputParameters" /> class.
        /// </summary>
        public ShapeInputParameters()
            : base()
        {
            // Default size is 5 with no limit object supplied, so no range check happens at this
            // level.
            this.Size = ValueParameter<int>.Create(this, SizeParameterId, UserStrings.ShapeSizeParameterName, UserStrings.ShapeSizeParameterDescription, 5);
            // Persistent, so size is saved with the transform settings.
            this.Size.SetIsPersistent(true);

            // Default shape is circle; the enum keeps values to the defined shapes.
            this.ShapeType = FixedEnumParameter<Shape>.Create(this, ShapeParameterId, UserStrings.ShapeTypeParameterName, UserStrings.ShapeTypeParameterDescription, (int)Shape.circle);
            // Persistent, so the chosen shape is saved as well.
            this.ShapeType.SetIsPersistent(true);
        }

        #endregion ctors
    }
}
