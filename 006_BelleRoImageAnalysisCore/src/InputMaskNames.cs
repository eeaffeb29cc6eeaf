using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Input mask name collection
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    // ReSharper disable InconsistentNaming
    public class InputMaskNames : TransformNamesBase
    // ReSharper restore InconsistentNaming
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="InputMaskNames"/> class.
        /// </summary>
        public InputMaskNames()
            : base("inputMaskNames", UserStrings.InputMaskNameDescriptionFormat)
        {
        }
    }
}
