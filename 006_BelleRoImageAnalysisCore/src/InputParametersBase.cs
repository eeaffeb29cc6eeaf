using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.Core
{
    /// <summary>
    /// Base class for the input parameter suite of a transform
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public abstract class InputParametersBase : ParameterSuite
    {
        /// <summary>
        /// Every input suite is stored under the fixed id "inputParameters".
        /// </summary>
        protected InputParametersBase()
            : base("inputParameters")
        {
        }
    }
}
