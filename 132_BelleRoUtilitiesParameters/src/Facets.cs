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
    // kind adds Persistent.
    DefaultFlags = Modifiable | Visible | Available | Overridable,
    ReadWriteSerialize = DefaultFlags | Persistent,

    // Marker flags that callers set at creation; they carry no behaviour of their own here.
    // 0x40 is taken by LocalModifiable.
    DeviceRelated = 0x80,
    Scriptable = 0x100,
    IsLogged = 0x200,
    Validity = 0x400,
    Alert = 0x800,
    Optional = 0x1000,
    Limits = 0x2000,
    GreaterThanZero = 0x4000,
    AllowArbitraryText = 0x8000,
    Experiment = 0x10000,
    Operational = 0x20000,
    PreserveOnUiChange = 0x40000,
    BehaviorAggregate = 0x80000,

    // Other sets callers start a parameter with.
    All = Value | Modifiable | Visible | Available | Persistent | Overridable,
    Read = Visible | Available,
    UiModifiable = Modifiable | Visible | Available,
    VisibleAndModifiableAndScriptable = Modifiable | Visible | Available | Scriptable,
    ModifiableInternally = Modifiable | Overridable,
    Enabled = Modifiable | Available,
    Invisible = Modifiable | Available | Overridable
  }
}
