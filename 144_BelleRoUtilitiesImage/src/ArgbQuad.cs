/*
 * ArgbQuad holds one pixel as four public bytes, and equality compares all four channels. Equals
 * unboxes and defers to ==, and != is its exact negation. GetHashCode packs the channels into one
 * int. The fields are declared B, G, R, A, and structs use sequential layout by default, so a quad
 * has the same byte order as a little-endian 32-bit ARGB value.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// Set of four bytes.
    /// </summary>
    [CLSCompliantAttribute(true)]
    public struct ArgbQuad
  {
    /// <summary>
    /// Blue comes first in memory, at byte offset 0; keep this field order if code relies on the
    /// layout.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "B")]
	[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", 
    Justification = "Exception for performance consideration. Executed millions of times per image, properties are slower.")]
    public byte B;
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "G")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
    Justification = "Exception for performance consideration. Executed millions of times per image, properties are slower.")]
    public byte G;
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "R")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
    Justification = "Exception for performance consideration. Executed millions of times per image, properties are slower.")]
    public byte R;
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "A")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
    Justification = "Exception for performance consideration. Executed millions of times per image, properties are slower.")]
    public byte A;

    /// <summary>
    /// A null or any boxed object of another type gives false before the unboxing cast, so the cast
    /// cannot throw.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null || GetType() != obj.GetType())
        return false;
      ArgbQuad objectTo = (ArgbQuad)obj;
      return this == objectTo;
    }
    /// <summary>
    /// The hash uses byte order R, B, G, A from low to high, which is not the field order; the
    /// shifts never overlap. Example: R=1, B=2, G=3, A=4 gives 1 + 512 + 196608 + 67108864 =
    /// 67305985.
    /// </summary>
    public override int GetHashCode()
    {
      // Packs the four bytes into one 32-bit value; equal quads still hash equally.
      return R + (B << 8) + (G << 16) + (A << 24);
    }

		public static bool operator ==(ArgbQuad first, ArgbQuad second)
    {
      return first.B == second.B &&
             first.G == second.G &&
             first.R == second.R &&
             first.A == second.A;
    }

    /// <summary>
    /// Negating each comparison and joining with || keeps != the exact opposite of ==; change both
    /// together.
    /// </summary>
    public static bool operator !=(ArgbQuad first, ArgbQuad second)
    {
      return first.B != second.B ||
             first.G != second.G ||
             first.R != second.R ||
             first.A != second.A;
    }
  }
}
