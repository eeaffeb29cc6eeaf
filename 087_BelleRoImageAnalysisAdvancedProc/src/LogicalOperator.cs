using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Specifies which logical operator the user wants to use.
    /// </summary>
    public enum LogicalOperator
    {
        /// <summary>
        /// AND operator implies that an objects has to meet 
        /// both conditions you are looking for.
        /// </summary>
        [SuppressMessage("Microsoft.Naming","CA1709:IdentifiersShouldBeCasedCorrectly")]
        AND,
        /// <summary>
        /// OR operator implies that an object has to meet 
        /// any condition you are looking for.
        /// </summary>
        [SuppressMessage("Microsoft.Naming","CA1709:IdentifiersShouldBeCasedCorrectly")]
        OR,
        /// <summary>
        /// ANDNOT operator implies that an objects has to meet 
        /// condition/conditions you want to keep, but not those you want to reject.
        /// </summary>
        [SuppressMessage("Microsoft.Naming","CA1709:IdentifiersShouldBeCasedCorrectly")]
        ANDNOT,
        /// <summary>
        /// XOR operator implies that an objects has to meet 
        /// condition applied to only one of the given images.
        /// </summary>
        [SuppressMessage("Microsoft.Naming","CA1709:IdentifiersShouldBeCasedCorrectly")]
        XOR
    }
}
