/*
 * Two flags choosing how NaN readings are converted, serializable to an XElement.
 */
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;

namespace SoftMaxPro.MembraneReadLibrary.NaNHandling
{
   public interface INanConversionStrategy : IXmlSerializable
    {
       bool IsSetToZero { get; set; }
       bool IsSetToMax { get; set; }
    }
}
