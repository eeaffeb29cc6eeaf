using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace BelleRo.Utilities.BaseTypes {
   /// <summary>
   /// RGB value triplet.
   /// </summary>
   [CLSCompliant(true)]
   public struct RgbTriple24 {

      /// <summary>
      /// Get or set B component.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "B")]
      public byte B {
         get;
         set;
         }

      /// <summary>
      /// Get or set G component.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "G")]
      public byte G {
         get;
         set;
         }

      /// <summary>
      /// Get or set R component.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "R")]
      public byte R {
         get;
         set;
         }

      /// <summary>
      /// Test if another object is equal to this one.
      /// </summary>
      ///
      /// <param name="obj">The other object to test.</param>
      ///
      /// <returns><code>true</code> if objects are equal.</returns>
      public override bool Equals(object obj) {
         // A boxed value of any other type, or null, is never equal. Within this struct the
         // exact-type test amounts to "is also an RgbTriple24".
         if (obj == null || GetType() != obj.GetType()) {
            return false;
            }
         // The unbox copies the value, so the comparison works on a separate copy of the other
         // triple.
         RgbTriple24 other = (RgbTriple24)obj;
         return R == other.R && G == other.G && B == other.B;
         }

      /// <summary>
      /// Required override to get the hash code when overriding Equals.
      /// </summary>
      ///
      /// <returns>The hash code.</returns>
      public override int GetHashCode() {
         return (R + B) << (8 + G) << 16;
         }

      /// <summary>
      /// Override the == operator.
      /// </summary>
      ///
      /// <param name="first">The first thing to compare.</param>
      /// <param name="second">The other thing to compare.</param>
      ///
      /// <returns>true if objects are equal.</returns>
      public static bool operator == (RgbTriple24 first, RgbTriple24 second) {
         // This matches Equals component by component, so == and Equals always agree.
         return first.B == second.B && first.G == second.G && first.R == second.R;
         }

      /// <summary>
      /// Override the != operator.
      /// </summary>
      ///
      /// <param name="first">The first thing to compare.</param>
      /// <param name="second">The other thing to compare.</param>
      ///
      /// <returns>true if objects are not equal.</returns>
      public static bool operator != (RgbTriple24 first, RgbTriple24 second) {
         return first.B != second.B || first.G != second.G || first.R != second.R;
         }

      /// <summary>
      /// String representation.
      /// </summary>
      ///
      /// <returns>A string representation of this color triple.</returns>
      public override string ToString() {
         // R is printed first even though B is declared first. For example, R=255, G=0, B=10 gives
         // "255, 0, 10".
         return string.Format(CultureInfo.CurrentCulture, "{0}, {1}, {2}", R, G, B);
         }
      }
   }
