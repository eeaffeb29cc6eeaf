/*
 * ScalingFunction repeats ScalingMode's three members with equal values and adds BinaryMask as 3.
 */
namespace BelleRo.Globals
{
    public enum ScalingFunction
    {
        ByCamera,
        ByPercent,
        Fixed,
        BinaryMask,
    }

    public enum ScalingMode
    {
        ByCamera,
        ByPercent,
        Fixed,
    }
}
