namespace BelleRo.Utilities.Transforms {
   using System;

   /// <summary>
   /// Represents the behavior expected when filtering a column.
   /// </summary>
   [CLSCompliant(true)]
   public enum ConfigureFilterType {
      /// <summary>Only includes rows with a value greater than the specified 'min' property.</summary>
      MinFilter,

      /// <summary>Only includes rows with a value less than the specified 'Max' property.</summary>
      MaxFilter,

      /// <summary>Only includes rows matching the 'MatchFilter' properties.</summary>
      RangeFilter,

      /// <summary>Only includes rows that match this value.</summary>
      MatchFilter,

      /// <summary>Only includes rows that have some data.</summary>
      NullDataFilter,
   }
}
