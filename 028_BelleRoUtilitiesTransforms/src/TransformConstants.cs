namespace BelleRo.Utilities.Transforms {
   /// <summary>
   /// Defines a list of constant values used by the transforms assembly.
   /// </summary>
   public static class TransformConstants {
      /// <summary>Identifies a column in the TransformData containing an object of type ColumnNameAndId</summary>
      public const string ColumnNameAndIdData = "InputColumnNameAndId";
   }
}
