using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Transforms that implement this interface are considered to be custom transforms as 
    /// opposed to those that appear in the toolbox.  They have a <tt>StepSettings</tt> (to hold values
    /// which configure all of their parameters) as well as a flag to indicted whether or not
    /// they may be deleted.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    // ReSharper disable InconsistentNaming
    public interface ICustomTransformStep
    // ReSharper restore InconsistentNaming
    {
        /// <summary>
        /// Returns a value which indicates whether or not the custom transform can be deleted
        /// by the user. (Some steps, such as the Input Image Source step, may never be removed
        /// under any circumstances)
        /// </summary>
        bool IsDeletable { get; }

        /// <summary>
        /// A container of parameter values used to persist attributes of the custom transform
        /// </summary>
        TransformParameters StepSettings { get; }

        /// <summary>
        /// A value which indicates whether the custom transform has had its setting modified by the user.
        /// </summary>
        ValueParameter<bool> HasBeenModified { get; }
    }
}
