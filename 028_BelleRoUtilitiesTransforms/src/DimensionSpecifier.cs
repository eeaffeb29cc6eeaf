namespace BelleRo.Utilities.Transforms {
   /// <summary>
   /// How a dimension (of a plane location, the z step, time point, etc) is specified.
   /// </summary>
   public enum DimensionSpecifier {
      /// <summary>Specifies the current position, set by the user in BelleRo</summary>
      Current,

      /// <summary>Specifies the first location</summary>
      First,

      /// <summary>Specifies the last location</summary>
      Last,

      /// <summary>Specifies a location relative to the current one</summary>
      Relative,

      /// <summary>Specifies an absolute position in the plane location</summary>
      Specified
   }
}
