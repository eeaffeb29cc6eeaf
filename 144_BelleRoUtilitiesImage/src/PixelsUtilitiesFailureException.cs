/*
 * A serializable exception type with the standard constructors, each passing its arguments to
 * Exception.
 */
using System;

namespace BelleRo.Utilities.Image
{
  [Serializable]
  public class PixelsUtilitiesFailureException : Exception
  {
    public PixelsUtilitiesFailureException() { }    
    public PixelsUtilitiesFailureException(string message) : base(message) { }    
    public PixelsUtilitiesFailureException(string message, Exception inner) : base(message, inner) { }    
    /// <summary>
    /// Deserialization calls this constructor to rebuild the exception.
    /// </summary>
    protected PixelsUtilitiesFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }    
  }
}
