using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Output image name collection
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    // ReSharper disable InconsistentNaming
    public class OutputImageNames : TransformNamesBase
    // ReSharper restore InconsistentNaming
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="OutputImageNames"/> class.
        /// </summary>
        public OutputImageNames()
            : base("outputImageNames", UserStrings.OutputImageNameDescriptionFormat)
        {
        }
    }
}
