using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BelleRo.Utilities.Parameters
{
  [Flags]
  [SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags",
    Justification = "Needs refactoring, but not right now.")]
  public enum Facets
  {
    /// <summary>
    /// Flag values combine with bitwise OR. For example, Value | Visible is 0x05.
    /// </summary>
    [EnumMember] None = 0x0,
    [EnumMember] Value = 0x01,
    [EnumMember] Modifiable = 0x02,
    [EnumMember] Visible = 0x04,
    [EnumMember] Available = 0x08,
    /// <summary>
    /// 0x42 includes the Modifiable bit 0x02, so a HasFlag(Modifiable) test is also true for
    /// LocalModifiable.
    /// </summary>
    [EnumMember] LocalModifiable = 0x42,
    [EnumMember] Persistent = 0x10,
    [EnumMember] Overridable = 0x20,

    // Combinations the display code names. DefaultFlags is a parameter's default set; the saved
    // kinds add Persistent; AppearanceFacet is the facet a value change reports to dependents.
    DefaultFlags = Modifiable | Visible | Available | Overridable,
    DefaultParameter = DefaultFlags,
    Metadata = DefaultFlags,
    Saveable = Persistent,
    SaveFacet = Persistent,
    ReadWriteSerialize = DefaultFlags | Persistent,
    DisplaySettingsFacet = DefaultFlags | Persistent,
    AppearanceFacet = Value
  }
}
