namespace BelleRo.Utilities.Image
{
    using System;
    using System.Globalization;
    using BelleRo.Utilities.BaseTypes;

    /// <summary>Represents a 48-bit (3 * 16) RGB triple.</summary>
    [CLSCompliant(false)]
    public struct RgbTriple48
    {
        /// <summary>Gets or sets the blue ushort value (16bpp).</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "B")]
        public ushort B { get; set; }

        ///<summary>Gets or sets the green ushort value (16bpp).</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "G")]
        public ushort G { get; set; }

        /// <summary>Gets or sets the red ushort value (16bpp).</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "R")]
        public ushort R { get; set; }

        /// <summary>Compares this instance to an object.</summary>
        /// <param name="obj">The object to compare this instance to.</param>
        /// <returns>Whether this instance and the other specified object are equivalent.</returns>
        public override bool Equals(object obj)
        {
            // Value equality: only another boxed RgbTriple48 can match; null or any other type is
            // unequal.
            if (obj is null || GetType() != obj.GetType()) { return false; }
            RgbTriple48 other = (RgbTriple48)obj;
            // Defers to operator ==, so Equals and == always agree on the three channels.
            return this == other;
        }

        /// <summary>Gets a hash code based on this instance.</summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Equal triples always hash equally, but the shift count is masked to its low five
            // bits by C#, so G mostly picks a rotation amount and many colours share a hash.
            return (R + B) << (16 + G);
        }

        /// <summary>Determines whether two instances are equal.</summary>
        /// <param name="first">The first instance.</param>
        /// <param name="second">The second instance.</param>
        /// <returns>Whether the values of the two instances are equal.</returns>
        public static bool operator ==(RgbTriple48 first, RgbTriple48 second)
        {
            return first.B == second.B && first.G == second.G && first.R == second.R;
        }

        /// <summary>Determines whether two instances are equal.</summary>
        /// <param name="first">The first instance.</param>
        /// <param name="second">The second instance.</param>
        /// <returns>Whether the values of the two instances are equal.</returns>
        public static bool operator !=(RgbTriple48 first, RgbTriple48 second)
        {
            // Exact negation of operator ==, kept channel by channel so the two can never
            // disagree.
            return first.B != second.B || first.G != second.G || first.R != second.R;
        }

        /// <summary>The If ToString() method override.</summary>
        /// <returns>Formatted string.</returns>
        public override string ToString()
        {
            // Output order is R, G, B even though the fields are declared B, G, R; the separator
            // and digits follow the current culture.
            string rgb = string.Format(CultureInfo.CurrentCulture, "{0}, {1}, {2}", R, G, B);
            return rgb;
        }
    }
}
