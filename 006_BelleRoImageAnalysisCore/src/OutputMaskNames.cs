using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Output mask name collection
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    // ReSharper disable InconsistentNaming
    public class OutputMaskNames : TransformNamesBase
    // ReSharper restore InconsistentNaming
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="OutputMaskNames"/> class.
        /// </summary>
        public OutputMaskNames()
            : base("outputMaskNames", UserStrings.OutputMaskNameDescriptionFormat)
        {
        }
    }
}
