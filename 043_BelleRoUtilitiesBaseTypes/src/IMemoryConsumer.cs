using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Something that can consume memory.
   /// </summary>
   [CLSCompliant(true)]
   public interface IMemoryConsumer {

      /// <summary>
      /// Get the amount of memory consumed by this object in bytes.
      /// </summary>
      long MemoryConsumptionInBytes {
         // This is a long, so sizes above 2 GB can be reported.
         get;
         }
      }
   }
