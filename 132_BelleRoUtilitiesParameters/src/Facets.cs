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
    AppearanceFacet = Value,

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
    DeviceWrapper = DeviceRelated,
    Programmable = Scriptable,
    IsValid = Validity,

    // Other names callers use for the facets a change handler receives.
    ValueChanged = Value,
    ValuePropertyChanged = Value,
    Values = Value,
    Created = Value,
    DisplayNameChanged = Value,
    Apply = Value,
    State = Value,
    Reset = Value,
    HandleModifiability = Value,
    AnalysisImageData = Value,
    PreModifiableCheck = Value,
    IsModifiable = Modifiable,
    UiIsModifiable = Modifiable,
    Modifiability = Modifiable,
    QueryIsModifiable = Modifiable,
    Readonly = Modifiable,
    Write = Modifiable,
    UserModificationAllowed = Modifiable,
    IsVisible = Visible,
    UiIsVisible = Visible,
    Visibility = Visible,
    IsAvailable = Available,
    UiIsAvailable = Available,
    Availability = Available,
    Active = Available,
    InstantAutofocusStateAccess = Available,
    Persist = Persistent,
    IsPersistent = Persistent,
    IsSaved = Persistent,
    Saved = Persistent,
    Recalled = Persistent,
    Storable = Persistent,
    Serializable = Persistent,
    StorageEnabled = Persistent,
    PreserveOnSave = Persistent,

    // Other names callers use for a parameter's starting set.
    All = Value | Modifiable | Visible | Available | Persistent | Overridable,
    AllFacets = All,
    Everything = All,
    DefaultFacets = DefaultFlags,
    DefaultFacetsWithoutPersisting = DefaultFlags,
    DefaultFacetsWithChangesProperty = DefaultFlags,
    Default = DefaultFlags,
    Normal = DefaultFlags,
    Common = DefaultFlags,
    User = DefaultFlags,
    Operator = DefaultFlags,
    ExposeToUI = DefaultFlags,
    EditableInUi = DefaultFlags,
    ToolbarParameter = DefaultFlags,
    ManualSetup = DefaultFlags,
    Finetune = DefaultFlags,
    BasicInput = DefaultFlags,
    ValueInput = DefaultFlags,
    InitializeDefaults = DefaultFlags,
    NoAccessorFacets = DefaultFlags,
    CommandGroup = DefaultFlags,
    ShowResultId = DefaultFlags,
    CollectionsAreModifiable = DefaultFlags,
    TransientParameter = DefaultFlags,
    Mutable = DefaultFlags,
    StringList = DefaultFlags,
    Undoable = DefaultFlags,
    ReadWrite = DefaultFlags,
    Designer = DefaultFlags | Persistent,
    Configuration = DefaultFlags | Persistent,
    PersistState = DefaultFlags | Persistent,
    SerializeFacet = DefaultFlags | Persistent,
    Read = Visible | Available,
    ReadOnlyProperties = Visible | Available,
    LocallyAvailable = Visible | Available,
    UiModifiable = Modifiable | Visible | Available,
    ModifiableExternally = Modifiable | Visible | Available,
    VisibleAndModifiableAndScriptable = Modifiable | Visible | Available | Scriptable,
    ModifiableInternally = Modifiable | Overridable,
    IsDefault = Modifiable | Overridable,
    Enabled = Modifiable | Available,
    Invisible = Modifiable | Available | Overridable,
    Hidden = Invisible,

    // The names 025 (BelleRo.Acquisition) uses, under its old names ParameterFacet and ParameterFacetId.
    IsValuePeeked = Visible,
    IsValuePersisted = Persistent,
    IsHardware = DeviceRelated,
    StateAccess = Modifiable,
    CurrentValueChanged = Value,
    IsAvailableChanged = Available
  }
}
