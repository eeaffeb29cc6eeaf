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
      AutoParseValue     = 64, //used with ProtocolEditable to enable parsing a text string to a value
      SaveLastValue = 0x80, FilterWavelength = 0x100, Recalculate = 0x200, RequiredAttention = 0x400, EvenValueOnly = 0x800, Tunable = 0x1000, Optimize = 0x2000, OnlyConstRange = 0x4000, Advanced = 0x8000, WriteMode = 0x10000, Measure = 0x20000, IsEditableInAdvanced = 0x40000, Info = 0x80000, Instrument = 0x100000, TimeResAtuneLimits = 0x200000, Service = 0x400000, Mandatory = 0x800000, LimitedEdit = 0x1000000, ExtraTime = 0x2000000, Custom = 0x4000000, Sorted = 0x8000000, SkipInMethodNames = 0x10000000, SkipInExcel = 0x20000000, Restricted = 0x40000000, Normal = 0,
   }
}
