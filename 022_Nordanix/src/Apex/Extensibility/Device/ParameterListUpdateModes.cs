namespace Apex.Extensibility.Device {
   /// <summary>
   /// Options for behavior of the ParameterList while updating.
   /// </summary>
   public enum ParameterListUpdateModes {
      /// <summary>
      /// Only updates fields that are marked as "AffectOthers" if the method told
      /// the ParameterList that this needs to be done.
      /// </summary>
      OnlyUpdateIfAffectOthers = 0,
      /// <summary>
      /// Updates all items always. Only use with CAUTION!
      /// </summary>
      AlwaysUpdate,
   }
}
