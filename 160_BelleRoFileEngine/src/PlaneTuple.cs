using System;
using System.Globalization;

namespace BelleRo.FileEngine
{
   /// <summary>
   /// Class to hold the positions of a plane in a dimension space.
   /// </summary>
   [CLSCompliant(true)]
   public class PlaneTuple
   {
      /// <summary>
      /// Gets or sets this plane's z dimension position.
      /// </summary>
      public int ZIndex { get; set; }

      /// <summary>
      /// Gets or sets this plane's channel dimension position.
      /// </summary>
      public int ChannelIndex { get; set; }

      /// <summary>
      /// Gets or sets this plane's timelapse dimension position.
      /// </summary>
      public int TimeIndex { get; set; }

      /// <summary>
      /// Gets or sets this plane's stage dimension position.
      /// </summary>
      public int StageIndex { get; set; }

      /// <summary>
      /// Gets the debug representation of the PlaneTuple.
      /// </summary>
      /// <returns>The formatted PlaneTuple.</returns>
      public override string ToString()
      {
         // Both hashing and debug output use this text, so changing the format changes every hash
         // code.
         return string.Format(CultureInfo.InvariantCulture, "Z={0}\nTime={1}\nStage={2}\nChannel={3}", ZIndex, TimeIndex, StageIndex, ChannelIndex);
      }

      /// <summary>
      /// Gets the hash code for this PlaneType.
      /// </summary>
      /// <returns>An int hash code.</returns>
      public override int GetHashCode()
      {
         // The hash comes from the formatted text of all four indices, so equal tuples always give
         // equal hashes, matching Equals.
         return ToString().GetHashCode();
      }

      /// <summary>
      /// Compares the PlaneType to another object.
      /// </summary>
      /// <param name="obj">Another object.</param>
      /// <returns>true if the values are the same, false otherwise.</returns>
      public override bool Equals(object obj)
      {
         // Exact type matching keeps equality symmetric if a subclass is compared with a base
         // PlaneTuple.
         if (obj == null || GetType() != obj.GetType())
         {
            return false;
         }

         var equal = false;
         var p = (PlaneTuple)obj;
         // All four indices must match; the order of comparison has no effect on the result.
         if ((ZIndex == p.ZIndex) && (TimeIndex == p.TimeIndex) &&
             (ChannelIndex == p.ChannelIndex) && (StageIndex == p.StageIndex))
            equal = true;

         return equal;
      }

      /// <summary>
      /// Create a deep copy of this instance.
      /// </summary>
      /// <returns>A clone of this cell (PlaneTuple).</returns>
      public PlaneTuple Clone()
      {
         // The four int indices are the whole state, so copying them makes an independent copy.
         var clone = new PlaneTuple
         {
            ZIndex = this.ZIndex,
            TimeIndex = this.TimeIndex,
            ChannelIndex = this.ChannelIndex,
            StageIndex = this.StageIndex,
         };
         return clone;
      }
   }
}

// vim: ts=3:sts=3:sw=3:expandtab
