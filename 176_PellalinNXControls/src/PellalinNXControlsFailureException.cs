using System;
using System.Runtime.Serialization;

namespace Pellalin.NX.Controls
{
   /// <summary>
   /// Specialized Exception for failures in the controls of this assembly.
   /// </summary>
   [Serializable]
   public class PellalinNXControlsFailureException : Exception
   {
      /// <summary>
      /// Creates the exception.
      /// </summary>
      public PellalinNXControlsFailureException()
      {
      }

      /// <summary>
      /// Creates the exception.
      /// </summary>
      public PellalinNXControlsFailureException( string message ) : base( message )
      {
      }

      /// <summary>
      /// Creates the exception.
      /// </summary>
      public PellalinNXControlsFailureException( string message, Exception inner ) : base( message, inner )
      {
      }

      /// <summary>
      /// Creates the exception.
      /// </summary>
      protected PellalinNXControlsFailureException( SerializationInfo info, StreamingContext context ) : base( info, context )
      {
      }
   }
}
