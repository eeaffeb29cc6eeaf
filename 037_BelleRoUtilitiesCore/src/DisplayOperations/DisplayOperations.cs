using System;

namespace BelleRo.Utilities.Core.DisplayOperations
{
    [CLSCompliant(true)]
    public enum RenderType
    {
        Isosurface,
        Volume,
        Slice,
        /// <summary>
        /// None is declared last, so an unset RenderType defaults to Isosurface (value 0), not
        /// None.
        /// </summary>
        None
    }
    /// <summary>
    /// Values rise from UnderLimit (0) to OverLimit (2); an unset status reads as UnderLimit, and
    /// reordering members changes stored or compared numbers.
    /// </summary>
    [CLSCompliant(true)]
    public enum VolumeRenderingStatus
    {
        UnderLimit,
        ApproachingLimit,
        OverLimit
    }
    /// <summary>
    /// How should the stack be displayed?
    /// </summary>
    [CLSCompliant(true)]
    public enum StackMode
    {
        /// <summary>
        /// For viewing fluorescence stacks like DAPI and GFP
        /// Maximum intensity projection is used
        /// </summary>
        Fluorescence,
        /// <summary>
        /// For viewing solid objects, such as in brightfield
        /// The first slice (as in every other slice) is ignored as if it were the top of the stack.
        /// The second slice is used as the top slice.
        /// Projects down to the third slice.
        /// </summary>
        Brightfield
    }
}
