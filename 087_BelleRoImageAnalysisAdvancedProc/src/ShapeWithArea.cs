/*
 * Names three shapes and an Area choice, numbered from one to four.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// A default value of zero matches no member.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    public enum ShapeWithArea
    {
        Circle = 1,
        Square = 2,
        Diamond = 3,
        Area = 4,
    }
}
