namespace Apex.Extensibility.Device {

   /// <summary>
   /// Enumeration for the ParameterList to EditMode.
   /// </summary>
   public enum ParameterListEditModes {
      /// <summary>
      /// Hides all ProtocolEditable parameters.
      /// </summary>
      HideProtocolEditable,
      /// <summary>
      /// Shows all Protocol Editable parameters as well.
      /// </summary>
      ShowProtocolEditable,
      /// <summary>
      /// Shows only ProtocolEditable parameters.
      /// </summary>
      ShowOnlyProtocolEditable,
   }
}
