using System;

namespace Apex.Extensibility.Device {
   /// <summary>
   /// The available attributes of a method
   /// </summary>
   [Flags()]
   public enum MethodAttributes { 
      /// <summary>
      /// Flags; each attribute uses its own power-of-two bit so attributes can be combined.
      /// </summary>
      ProtocolEditable   = 1,  
      ReadOnly           = 2,
      Hidden             = 4,  
      AllowsWildcards    = 8,
      AffectOthers       = 16,
      LegalValuesAndRange = 32,
      /// <summary>
      /// Takes effect only together with ProtocolEditable.
      /// </summary>
      AutoParseValue     = 64  //used with ProtocolEditable to enable parsing a text string to a value
   }
}
