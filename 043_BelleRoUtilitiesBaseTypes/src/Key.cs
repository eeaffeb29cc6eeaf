using System;
using System.Threading;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Hands out process-wide unique keys, such as the ids of pixel buffers and cache entries.
   /// </summary>
   [CLSCompliant(true)]
   public static class Key {

      private static long s_lastKey;

      /// <summary>
      /// Get a new key: 1, 2, 3, ... in the order of the calls, from any thread.
      /// </summary>
      public static long GenerateKey() {
         return Interlocked.Increment(ref s_lastKey);
         }
      }
   }
