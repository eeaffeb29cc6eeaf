using GALRARIX.PlateMapModel.Properties;

namespace GALRARIX.PlateMapModel
{
    /// <summary>
    /// Defines the MathOperator used for Dilution Direction on Edit Samples/Standards
    /// </summary>
    public enum MathOperator
    {
        Add,

        Subtract,

        Divide,

        Multiply,

        /// <summary>
        /// None is the last member, so adding operators before it renumbers it.
        /// </summary>
        None
    }
}
