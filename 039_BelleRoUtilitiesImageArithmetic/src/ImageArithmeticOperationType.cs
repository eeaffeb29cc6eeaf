namespace BelleRo.Utilities.Image.Arithmetic
{
    /// <summary>
    /// The operation PixelOperations.PerformArithmeticOperation applies to each pixel. The second
    /// group names the same operations as the transforms call them.
    /// </summary>
    public enum ImageArithmeticOperationType
    {
        AddConstant,
        AddImage,
        ClipConstant,
        DivideImage,
        MaxImage,
        MinImage,
        MultiplyConstant,
        MultiplyImage,
        SubtractImage,
        /// <summary>
        /// Has no managed implementation: PerformArithmeticOperation returns false for it.
        /// </summary>
        ConditionalAssign,
    }
}
