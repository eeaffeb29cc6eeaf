/*
 * Manages a list of stage positions (X, Y, Z, Z2 and focus stabilizer data) and steps an
 * acquisition protocol through them as an outer loop around an optional inner series. The
 * constructor builds the position collection, the commands that add, update, move to, focus and
 * remove positions, and a set of state-access gates that decide when each of them is editable; it
 * then seeds one position from the current motor readings. During a run, MoveToInitialPosition
 * must be called first to reset the step and push the first position onto the protocol queue.
 * MoveToNextPosition then advances the inner series and moves the stage only after that series
 * reports a full cycle. _currentStageStep is the shared cursor used by these paths and by the
 * direct jump in MoveToPosition, while Shutdown and FromXml detach and reattach the dependencies
 * and event handlers set up here.
 */
namespace BelleRo.Acquisition
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  using BelleRo.DeviceWrapper;
  using BelleRo.ErrorHandling;
  using BelleRo.Globals;
  using BelleRo.Utilities;
  using BelleRo.Utilities.BaseTypes;
  using BelleRo.Utilities.Core;
  using BelleRo.Utilities.Parameters;
  using BelleRo.Utilities.Parameters.Windows;

  using CommandParameter = Utilities.Parameters.Windows.CommandParameter;
  using System.Xml.Linq;
  using ParameterFacetId = BelleRo.Utilities.Parameters.Facets;

  /// <summary>
  /// A protocol series whose steps are stage positions; NumberOfSteps is kept equal to the number
  /// of entries in StagePositions by the collection-changed handler.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class StageSeries : ProtocolSeriesBase, IProtocolSeriesInternal
    {
        #region Private Members

        /// <summary>
        /// Parameter IDs. ZPosition, Z2Position, IsTravelOffsetUsed and FocusStabilizerOffsetID are
        /// compared with the IDs of each stage position's parameters in
        /// _AddStagePositionDependencies, so a gate is attached only where they match those IDs
        /// exactly.
        /// </summary>
        private const string AcquireStateAccessID = "AcquireStateAccess";
        private const string AddStagePositionID = "AddStagePosition";
        /// <summary>
        /// Prefix for generated labels; _GetNextDefaultName appends a counter to it, giving names
        /// such as Stage1 and Stage2.
        /// </summary>
        private const string DefaultStagePositionLabelPrefix = "Stage";
        private const string EnableStateAccessID = "EnableStateAccess";
        private const string IsTravelOffsetUsed = "IsTravelOffsetUsed";
        private const string RemoveStagePositionID = "RemoveStagePosition";
        private const string SnapStateAccessID = "SnapStateAccess";
        private const string StagePositionCollectionID = "StagePositions";
        private const string StageSeriesID = "StageSeriesForProtocol";
        private const string TravelOffsetID = "TravelOffsetID";
        private const string TravelOffsetStateAccessID = "TravelOffsetStateAccess";
        private const string Z2MotorStateAccessID = "Z2MotorStateAccess";
        private const string FocusStabilizerOffsetID = "FocusStabilizer";
        private const string FocusStabilizerStateAccessID = "FocusStabilizerStateAccess";
        private const string FocusStabilizerMemorizedPositionStateAccessID = "FocusStabilizerMemorizedPositionStateAccess";
        private const string UpdateStagePositionID = "UpdateStagePosition";
        private const string SetStagePositionFocusID = "SetStagePositionFocus";
        private const string UpdateSelectedStagePositionID = "UpdateSelectedStagePosition";
        private const string MoveToSelectedStagePositionID = "MoveToSelectedStagePosition";
        private const string RemoveSelectedStagePositionID = "RemoveSelectedStagePosition";
        private const string Z2Position = "Z2Position";
        private const string ZMotorStateAccessID = "ZMotorStateAccess";
        private const string ZPosition = "ZPosition";

        private const string ResourceFacilityName = "StageSeries";

        /// <summary>
        /// Shared by all instances and used to report failures of the background set-focus job.
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper("StageSeries");

        /// <summary>
        /// Source of the protocol queue, the running-state flags and the focus stabilizer runner;
        /// the constructor rejects null.
        /// </summary>
        private readonly IAcquisitionProtocol _acquisitionProtocol;

        /// <summary>
        /// Index into StagePositions of the position most recently pushed onto the protocol queue;
        /// MoveToInitialPosition resets it to 0 and _AdvanceStageStep moves it forward modulo
        /// NumberOfSteps.
        /// </summary>
        private int _currentStageStep;
        /// <summary>
        /// Next number tried for a default label. It only ever increases, so a generated label
        /// never reuses a number the counter has already passed, even after positions are removed.
        /// </summary>
        private int _newStageCounter = 1;

        /// <summary>
        /// Runs requests from the SetStagePositionFocus command on a job runner, so that command
        /// returns without waiting for the focus calculation.
        /// </summary>
        private readonly BackgroundJobRunner _setPositionFocusJob;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Builds the parameters, commands and gates, then seeds the first stage position; throws
        /// ArgumentNullException when protocol is null.
        /// </summary>
        public StageSeries(IAcquisitionProtocol protocol)
      : base(StageSeriesID)
    {
      if (protocol == null)
      {
        throw new ArgumentNullException("protocol");
      }

      // TravelOffset starts at 0.0 and is applied to a position only when the travel-offset motor
      // is connected and that position's IsTravelOffsetUsed flag is set.
      TravelOffset = ValueParameter<double>.Create(this, TravelOffsetID, UserStrings.TravelOffsetDisplayName, UserStrings.TravelOffsetDescription, Facets.DefaultFlags, 0.0, null);

      IsSeriesUsed.SetIsPersistent(true);
      StagePositions = SelectableCollectionParameter<StagePosition>.Create(this, StagePositionCollectionID, UserStrings.StagePositionsDisplayName, UserStrings.StagePositionsDescription);
      // The selection is not persisted, so which position is selected is not saved with the rest
      // of the series.
      StagePositions.IsSelectionPersisted = false;

      // Commands are created without an owner. Their handlers receive the command argument, which
      // the non-selected variants treat as the target StagePosition.
      AddStagePosition = CommandParameter.Create(null, AddStagePositionID, UserStrings.AcquisitionAddStagePositionDisplayName, UserStrings.AcquisitionAddStagePositionDescription, _AddStagePositionSynchronous);
      RemoveStagePosition = CommandParameter.Create(null, RemoveStagePositionID, UserStrings.AcquisitionRemoveStagePositionDisplayName, UserStrings.AcquisitionRemoveStagePositionDescription, _RemoveStagePosition);
      RemoveSelectedStagePosition = CommandParameter.Create(null, RemoveSelectedStagePositionID, UserStrings.AcquisitionRemoveStagePositionDisplayName, UserStrings.AcquisitionRemoveStagePositionDescription, _RemoveSelectedStagePosition);
      UpdateSelectedStagePosition = CommandParameter.Create(null, UpdateSelectedStagePositionID, UserStrings.AcquisitionUpdateStagePositionDisplayName, UserStrings.AcquisitionUpdateStagePositionDescription, _UpdateSelectedStagePosition);
      MoveToSelectedStagePosition = CommandParameter.Create(null, MoveToSelectedStagePositionID, UserStrings.AcquisitionMoveToStagePositionDisplayName, UserStrings.AcquisitionMoveToStagePositionDescription, _MoveToSelectedStagePosition);
      // Both focus commands recalculate the same focus data. SetStagePositionFocus queues the work
      // on _setPositionFocusJob, while SetStagePositionFocusSynchronous runs it in the caller.
      SetStagePositionFocus = CommandParameter.Create(null, SetStagePositionFocusID, UserStrings.SetStagePositionFocusDisplayName, UserStrings.SetStagePositionFocusDescription, _SetFocusAsynchronous);
      SetStagePositionFocusSynchronous = CommandParameter.Create(null, SetStagePositionFocusID, UserStrings.SetStagePositionFocusDisplayName, UserStrings.SetStagePositionFocusDescription, _SetFocusSynchronous);

      UpdateStagePosition = CommandParameter.Create(null, UpdateStagePositionID, UserStrings.AcquisitionUpdateStagePositionDisplayName, UserStrings.AcquisitionUpdateStagePositionDescription, _UpdateStagePositionSynchronous);

      _acquisitionProtocol = protocol;

      _EnableStateAccess = StateAccessParameter.Create(this, EnableStateAccessID, Facets.DefaultFlags);
      _ZMotorStateAccess = StateAccessParameter.Create(this, ZMotorStateAccessID, Facets.DefaultFlags);
      _Z2MotorStateAccess = StateAccessParameter.Create(this, Z2MotorStateAccessID, Facets.DefaultFlags);
      _TravelOffsetStateAccess = StateAccessParameter.Create(this, TravelOffsetStateAccessID, Facets.DefaultFlags);
      AcquireStateAccess = StateAccessParameter.Create(this, AcquireStateAccessID, Facets.DefaultFlags);
      SnapStateAccess = StateAccessParameter.Create(this, SnapStateAccessID, Facets.DefaultFlags);
      // Unlike the other gates, these two are created without an owner. The memorized-position
      // gate can be modified only while the focus stabilizer gate allows it.
      FocusStabilizerStateAccess = StateAccessParameter.Create(null, FocusStabilizerStateAccessID, Facets.DefaultFlags);
      MemorizedPositionStateAccess = StateAccessParameter.Create(null, FocusStabilizerMemorizedPositionStateAccessID, Facets.DefaultFlags);
      MemorizedPositionStateAccess.AddModifiableDependencyOn(FocusStabilizerStateAccess);

      // The enable gate follows IsSeriesUsed through _HandleIsSeriesUsedChanged rather than
      // through a plain modifiable dependency.
      _EnableStateAccess.AddDependencyOn(IsSeriesUsed, _HandleIsSeriesUsedChanged);

      // The Z, Z2 and travel-offset gates each follow whether a client is connected to the
      // matching motor parameter. They later gate the corresponding parameters of every position.
      _ZMotorStateAccess.AddModifiableDependencyOn(AcquisitionManager.Manager.ActiveZPosition.ClientConnectedStateAccess);
      _Z2MotorStateAccess.AddModifiableDependencyOn(AcquisitionManager.Manager.ActiveZ2Position.ClientConnectedStateAccess);
      _TravelOffsetStateAccess.AddModifiableDependencyOn(AcquisitionManager.Manager.TravelOffsetZMotor.ClientConnectedStateAccess);
      
      // AcquireStateAccess gates editing the list and most commands. Moving to a position and
      // changing the travel offset are gated by SnapStateAccess instead.
      IsSeriesUsed.AddModifiableDependencyOn(AcquireStateAccess);
      StagePositions.AddModifiableDependencyOn(AcquireStateAccess);
      AddStagePosition.AddModifiableDependencyOn(AcquireStateAccess);
      RemoveStagePosition.AddModifiableDependencyOn(AcquireStateAccess);
      RemoveSelectedStagePosition.AddModifiableDependencyOn(AcquireStateAccess);
      MoveToSelectedStagePosition.AddModifiableDependencyOn(SnapStateAccess);
      UpdateSelectedStagePosition.AddModifiableDependencyOn(AcquireStateAccess);
      UpdateStagePosition.AddModifiableDependencyOn(AcquireStateAccess);
      SetStagePositionFocus.AddModifiableDependencyOn(AcquireStateAccess);
      SetStagePositionFocusSynchronous.AddModifiableDependencyOn(AcquireStateAccess);
      // The focus commands also need the focus stabilizer gate to be open.
      SetStagePositionFocus.AddModifiableDependencyOn(FocusStabilizerStateAccess);
      SetStagePositionFocusSynchronous.AddModifiableDependencyOn(FocusStabilizerStateAccess);
      TravelOffset.AddModifiableDependencyOn(SnapStateAccess);

      // Everything that edits or uses positions is also disabled while the series is not in use or
      // not available.
      StagePositions.AddModifiableDependencyOn(_EnableStateAccess);
      AddStagePosition.AddModifiableDependencyOn(_EnableStateAccess);
      UpdateSelectedStagePosition.AddModifiableDependencyOn(_EnableStateAccess);
      UpdateStagePosition.AddModifiableDependencyOn(_EnableStateAccess);
      MoveToSelectedStagePosition.AddModifiableDependencyOn(_EnableStateAccess);
      RemoveStagePosition.AddModifiableDependencyOn(_EnableStateAccess);
      RemoveSelectedStagePosition.AddModifiableDependencyOn(_EnableStateAccess);
      SetStagePositionFocus.AddModifiableDependencyOn(_EnableStateAccess);
      SetStagePositionFocusSynchronous.AddModifiableDependencyOn(_EnableStateAccess);
      TravelOffset.AddModifiableDependencyOn(_EnableStateAccess);

      TravelOffset.AddModifiableDependencyOn(_TravelOffsetStateAccess);

      // Subscribed before the first position is added, so NumberOfSteps and the remove commands
      // are already updated by the very first insert.
      StagePositions.CollectionChanged += _HandleStagePositionsChanged;

      //We start with one stage position, that is the current XPosition and YPosition.
      _AddStagePositionSynchronous(null);

      _setPositionFocusJob = ThreadManager.CreateJobRunner("Set Position Focus");
      
      // Losing either the X or the Y client makes the series unavailable; a reconnect rechecks
      // both axes.
      AcquisitionManager.Manager.ActiveXPosition.ClientParameterConnectionChanged += _HandleActiveXClientParameterChanged;
      AcquisitionManager.Manager.ActiveYPosition.ClientParameterConnectionChanged += _HandleActiveYClientParameterChanged;

      // IsSeriesUsed can be modified only while clients are connected to both the X and the Y
      // position.
      IsSeriesUsed.AddModifiableDependencyOn(AcquisitionManager.Manager.ActiveXPosition.ClientConnectedStateAccess);
      IsSeriesUsed.AddModifiableDependencyOn(AcquisitionManager.Manager.ActiveYPosition.ClientConnectedStateAccess);

      // Availability is computed once from the current X/Y connections, and the enable gate is set
      // directly by calling its handler with the Value facet.
      _UpdateStageSeriesAvailable();

      _HandleIsSeriesUsedChanged(ParameterFacetId.Value);
    }

    /// <summary>
    /// Completion callback of the set-focus job. An exception thrown by the calculation arrives in
    /// e.Error and is reported as notification 1702 with its text.
    /// </summary>
    private void _HandleSetPositionFocusRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if(e.Error != null)
      {
        s_notificationHelper.Error(1702, new[] { e.Error.ToString() });
      }
    }

    /// <summary>
    /// Job body; e.Argument is the object that _SetFocusAsynchronous passed to BeginJob.
    /// </summary>
    private void _HandleSetPositionFocusRunnerJob(object sender, DoWorkEventArgs e)
    {
      _SetFocusSynchronous(e.Argument);
    }

    /// <summary>
    /// Recalculates focus stabilizer data for one position; arguments that are not a StagePosition
    /// are ignored.
    /// </summary>
    private void _SetFocusSynchronous(object position)
    {
      var stagePosition = position as StagePosition;
      if (stagePosition != null)
      {
        _UpdateStagePositionFocusStabilizerOffset(stagePosition, true);
      }
    }

    /// <summary>
    /// Hands the position to the job runner and returns at once; errors surface only through the
    /// completion callback.
    /// </summary>
    private void _SetFocusAsynchronous(object stagePosition)
    {
      _setPositionFocusJob.BeginJob(_HandleSetPositionFocusRunnerJob, _HandleSetPositionFocusRunnerJobCompleted, stagePosition);
    }

    /// <summary>
    /// Command handler for AddStagePosition. The argument is the position to insert before;
    /// anything not found in the list makes the new position go at the end.
    /// </summary>
    private void _AddStagePositionSynchronous(object stagePosition)
    {
      _AddPositionSynchronous(stagePosition);
    }
    #endregion Constructor

    #region Public Members

    public SelectableCollectionParameter<StagePosition> StagePositions { get; private set; }

    public CommandParameter AddStagePosition { get; private set; }

    public CommandParameter UpdateStagePosition { get; private set; }

    public CommandParameter UpdateSelectedStagePosition { get; private set; }

        public CommandParameter MoveToSelectedStagePosition { get; private set; }

    public CommandParameter SetStagePositionFocus { get; private set; }

    public CommandParameter SetStagePositionFocusSynchronous { get; private set; }

    public CommandParameter RemoveStagePosition { get; private set; }

    public CommandParameter RemoveSelectedStagePosition { get; private set; }

    /// <summary>
    /// Gates all position commands and per-position parameters on IsSeriesUsed being both available
    /// and set.
    /// </summary>
    private StateAccessParameter _EnableStateAccess { get; set; }

    private StateAccessParameter _ZMotorStateAccess { get; set; }
    private StateAccessParameter _Z2MotorStateAccess { get; set; }

    private StateAccessParameter _TravelOffsetStateAccess { get; set; }

    public StateAccessParameter AcquireStateAccess { get; private set; }
        
    public StateAccessParameter SnapStateAccess { get; private set; }

    public StateAccessParameter FocusStabilizerStateAccess { get; private set; }

    public StateAccessParameter MemorizedPositionStateAccess { get; private set; }

    public ValueParameter<double> TravelOffset { get; private set; }

    /// <summary>
    /// Series driven inside this one; it is advanced on every step, and the stage moves only when
    /// it reports a completed cycle.
    /// </summary>
    public override ProtocolSeriesBase InnerSeries { get; set; }

    #endregion Public Members

    #region Static Methods

    /// <summary>
    /// Chooses the Z reading used as the centre for the Z series. It returns 0.0 when the Z-series
    /// motor is not connected, the Z2 reading when the active Z2 device is the Z-series motor, and
    /// otherwise the Z reading. Example: zMotorPosition 10 and z2MotorPosition 3, with Z2 on the
    /// Z-series device, gives 3.
    /// </summary>
    internal static double GetCenterZ(double zMotorPosition, double z2MotorPosition)
    {
      if (AcquisitionManager.Manager.ZSeriesZMotor.IsConnected)
      {
        double center = zMotorPosition;

        //if we have more than one z motor and we are using the Z2(similar to modulation) motor, use the z2 position for the center.
        if (AcquisitionManager.Manager.ActiveZ2Position.DeviceName == AcquisitionManager.Manager.ZSeriesZMotor.DeviceName)
        {
          center = z2MotorPosition;
        }
        return center;
      }

      return 0.0;
    }

    /// <summary>
    /// Makes the same choice as GetCenterZ but against the autofocus motor. It returns 0.0 when
    /// that motor is disconnected, the Z2 reading when it is the active Z2 device, and otherwise
    /// the Z reading.
    /// </summary>
    internal static double GetAutofocusCenter(double zMotorPosition, double z2MotorPosition)
    {
      // Gated on the autofocus motor; the Z2 choice also compares against the autofocus motor.
      if (AcquisitionManager.Manager.AutofocusZMotor.IsConnected)
      {
        double center = zMotorPosition;

        //if we have more than one z motor and we are using the Z2(similar to modulation) motor, use the z2 position for the center.
        if (AcquisitionManager.Manager.ActiveZ2Position.DeviceName == AcquisitionManager.Manager.AutofocusZMotor.DeviceName)
        {
          center = z2MotorPosition;
        }
        return center;
      }

      return 0.0;
    }

    #endregion  Static Methods

    #region Acquisition Protocol Members

    /// <summary>
    /// Resets the cursor and the queue's stage step, resets the inner series first, and then, when
    /// the series is used, pushes position 0 onto the queue. CenterZ stays 0 unless a centre is
    /// found: from position 0 when the series is used, or from the Z-series motor's current value
    /// when it is not.
    /// </summary>
    public override void MoveToInitialPosition()
    {
      _currentStageStep = 0;
      var zcenter = 0d;
      var planeLocation = _acquisitionProtocol.ProtocolQueue.PlaneLocation;
      planeLocation.StageStep = 0;

      if (InnerSeries != null)
      {
        InnerSeries.MoveToInitialPosition();
      }

      if (IsSeriesUsed.GetIsAvailable() && IsSeriesUsed.GetValue())
      {
        _acquisitionProtocol.AcquisitionRunningState.IsAtStartOfStagePosition = true;

        Array.ForEach(StagePositions.ToArray(), stagePosition => stagePosition.PushToRunTimeValues());

        var xpos = StagePositions[_currentStageStep].XPosition.GetValue();
        var ypos = StagePositions[_currentStageStep].YPosition.GetValue();
        var zpos = StagePositions[_currentStageStep].ZPosition.GetValue();
        var z2pos = StagePositions[_currentStageStep].Z2Position.GetValue();

        // The travel offset is applied only with the travel-offset motor connected and the first
        // position's flag set; otherwise 0 is pushed.
        double travelOffset = 0;
        if (AcquisitionManager.Manager.TravelOffsetZMotor.IsConnected)
        {
          if (StagePositions[0].IsTravelOffsetUsed.GetValue())
          {
            travelOffset = TravelOffset.GetValue();
          }
        }

        // The first push passes the stored Z and Z2 of position 0, whereas _AdvanceStageStep reads
        // the autofocus-derived values.
        var stagePositionItem = new StagePositionSettingItem(xpos, ypos, _acquisitionProtocol.ProtocolQueue.CalculateZPosition, zpos, z2pos, travelOffset);

        _acquisitionProtocol.ProtocolQueue.Push(stagePositionItem);

        zcenter = GetCenterZ(zpos, z2pos);

        // The queue's TravelOffset is set whenever the motor is connected, independent of the
        // per-position flag checked above.
        if (AcquisitionManager.Manager.TravelOffsetZMotor.IsConnected)
        {
          _acquisitionProtocol.ProtocolQueue.TravelOffset = TravelOffset.GetValue();
        }
      }
      else
      {
        // When the stage series is not used, the Z-series motor's live value becomes the centre.
        if (AcquisitionManager.Manager.ZSeriesZMotor.IsConnected)
        {
          zcenter = (double)AcquisitionManager.Manager.ZSeriesZMotor.ClientParameter.Value;
        }
      }

      _acquisitionProtocol.ProtocolQueue.CenterZ = zcenter;
    }

    /// <summary>
    /// Returns true once this series has wrapped back to its first step. The inner series is
    /// advanced first; while it returns false, this series stays where it is and also returns
    /// false, so the stage changes only after the inner series completes a cycle. When the series
    /// is not used, true is returned.
    /// </summary>
    public override bool MoveToNextPosition()
    {
      if (InnerSeries != null)
      {
        if (!InnerSeries.MoveToNextPosition())
        {
          return false;
        }
      }
      if (IsSeriesUsed.GetIsAvailable() && IsSeriesUsed.GetValue())
      {
        // Marks the end of the current position before the move; _AdvanceStageStep then flags the
        // start of the next one.
        _acquisitionProtocol.AcquisitionRunningState.IsAtEndOfStagePosition = true;
        return _AdvanceStageStep();
      }
      return true;
    }

    /// <summary>
    /// Jumps directly to position.StageStep, which must lie in 0..NumberOfSteps-1 or
    /// AcquisitionFailureException is thrown. It sets the cursor one step behind and lets
    /// _AdvanceStageStep move forward, so the normal push path is reused. Example with 3 steps:
    /// target 0 sets the cursor to 2 and (2+1)%3 gives 0; target 2 sets it to 1 and advances to 2.
    /// </summary>
    [AgentSmithIgnore]
    void IProtocolSeriesInternal.MoveToPosition(PlaneLocation position)
    {
      if (position.StageStep < 0 || position.StageStep >= NumberOfSteps.GetValue())
      {
        throw new AcquisitionFailureException("MoveToPosition StageStep is out-of-range.");
      }

      // The inner series is positioned before this one, as in the other movement methods.
      var internalSeries = InnerSeries as IProtocolSeriesInternal;
      if (internalSeries != null)
      {
        internalSeries.MoveToPosition(position);
      }

      if (IsSeriesUsed.GetIsAvailable() && IsSeriesUsed.GetValue())
      {
        _acquisitionProtocol.AcquisitionRunningState.IsAtStartOfStagePosition = true;

        _currentStageStep = position.StageStep - 1;
        if (_currentStageStep < 0)
        {
          _currentStageStep = NumberOfSteps.GetValue() - 1;
        }

        _AdvanceStageStep();
      }
    }

    /// <summary>
    /// Only forwards completion to the inner series, and only when it implements the internal
    /// interface.
    /// </summary>
    [AgentSmithIgnore]
    void IProtocolSeriesInternal.AcquisitionComplete()
    {
      var internalSeries = InnerSeries as IProtocolSeriesInternal;
      if (internalSeries != null)
      {
        internalSeries.AcquisitionComplete();
      }
    }

    /// <summary>
    /// Y connection handler: a connect rechecks both axes, and a disconnect marks the series
    /// unavailable.
    /// </summary>
    private void _HandleActiveYClientParameterChanged(object sender, ClientParameterConnectionChangedEventArgs e)
    {
      if (e.IsClientParameterConnected)
      {
        _UpdateStageSeriesAvailable();
      }
      else
      {
        if (IsSeriesUsed.GetIsAvailable()) IsSeriesUsed.SetIsAvailable(false);
      }
    }

    /// <summary>
    /// The series is available only while both the active X and the active Y position are
    /// connected.
    /// </summary>
    private void _UpdateStageSeriesAvailable()
    {
      if (AcquisitionManager.Manager.ActiveXPosition.IsConnected && AcquisitionManager.Manager.ActiveYPosition.IsConnected)
      {
        IsSeriesUsed.SetIsAvailable(true);
      }
      else
      {
        IsSeriesUsed.SetIsAvailable(false);
      }
    }

    /// <summary>
    /// X connection handler, matching the Y handler: a connect rechecks both axes, and a disconnect
    /// marks the series unavailable.
    /// </summary>
    private void _HandleActiveXClientParameterChanged(object sender, ClientParameterConnectionChangedEventArgs e)
    {
      if (e.IsClientParameterConnected)
      {
        _UpdateStageSeriesAvailable();
      }
      else
      {
        IsSeriesUsed.SetIsAvailable(false);
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Keeps NumberOfSteps equal to the position count and allows removal only while more than one
    /// position remains, matching the check in _RemoveStagePosition.
    /// </summary>
    private void _HandleStagePositionsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      RemoveStagePosition.SetIsModifiable(StagePositions.Count > 1);
      RemoveSelectedStagePosition.SetIsModifiable(StagePositions.Count > 1);
      NumberOfSteps.SetValue(StagePositions.Count);
    }

    /// <summary>
    /// Only Value and Available changes matter. The enable gate is open only when the series is
    /// both available and switched on.
    /// </summary>
    private void _HandleIsSeriesUsedChanged(Facets facets)
    {
      if (facets == ParameterFacetId.Value || facets == ParameterFacetId.Available)
      {
        _EnableStateAccess.SetIsModifiable(IsSeriesUsed.GetIsAvailable() && IsSeriesUsed.GetValue());
      }
    }

    /// <summary>
    /// Removes the given position after detaching its parameter dependencies and closing it. It
    /// throws when only one position is left, and this check comes before the argument is examined,
    /// so even a null argument throws then. A non-StagePosition argument is otherwise ignored, and
    /// a StagePosition not in the list throws.
    /// </summary>
    private void _RemoveStagePosition(object obj)
    {
      if (StagePositions.Count == 1)
      {
        throw new ArgumentException("Cannot remove the last stage position ");
      }

      var stagePosition = obj as StagePosition;
      if (stagePosition != null)
      {
        if (StagePositions.Contains(stagePosition))
        {
          _RemoveAllDependenciesOnStagePosition(stagePosition);
          stagePosition.Close();
          // The removal raises CollectionChanged, which updates NumberOfSteps and the remove
          // commands.
          StagePositions.Remove(stagePosition);
        }
        else
        {
          throw new ArgumentException("Cannot remove the stage position because it does not exist ");
        }
      }
    }

    /// <summary>
    /// Acts on the current selection; the command argument is ignored.
    /// </summary>
    private void _RemoveSelectedStagePosition(object ignoredObject)
    {
      _RemoveStagePosition(StagePositions.SelectedParameter);
    }

    /// <summary>
    /// Throws ArgumentException when index is not below the count; otherwise it delegates, so the
    /// single-position rule still applies.
    /// </summary>
    public void RemoveStagePositionByIndex(int index)
    {
      if (index >= (StagePositions.Count))
      {
        throw new ArgumentException("Cannot remove the stage position because it does not exist ");
      }
      _RemoveStagePosition(StagePositions[index]);
    }

    /// <summary>
    /// Removes the first position whose label equals name by string equality. Throws
    /// ArgumentNullException for a null or empty name and ArgumentException when no label matches.
    /// </summary>
    public void RemoveStagePositionByName(string name)
    {
      if(string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name");
      }

      var stagePosition = StagePositions.FirstOrDefault(position => position.Label.GetValue().Equals(name));

      if(stagePosition != null)
      {
        _RemoveStagePosition(stagePosition);
      }
      else
      {
        throw new ArgumentException("Cannot remove the stage position because it does not exist ");
      }
    }

    /// <summary>
    /// A stage position is enumerated as its parameters. Each one must be a ParameterBase for the
    /// cast to succeed, and each loses all of its dependencies.
    /// </summary>
    private static void _RemoveAllDependenciesOnStagePosition(IEnumerable<IParameterBase> stagePosition)
    {
      foreach (var parameter in stagePosition)
      {
        var param = (ParameterBase)parameter;
        param.ClearAllDependencies();
      }
    }

    /// <summary>
    /// Refreshes the selected position from the current motor readings; the command argument is
    /// ignored.
    /// </summary>
    private void _UpdateSelectedStagePosition(object ignoreObject)
    {
      _UpdateStagePositionSynchronous(StagePositions.SelectedParameter);
    }

    /// <summary>
    /// Overwrites a position's coordinates with the live readings of connected motors only; axes
    /// whose motor is disconnected keep their stored values. It then refreshes the focus stabilizer
    /// data without running a new calculation.
    /// </summary>
    private void _UpdateStagePositionSynchronous(object position)
    {
      var stagePosition = position as StagePosition;

      if(stagePosition != null)
      {
        if (AcquisitionManager.Manager.ActiveXPosition.IsConnected)
        {
          stagePosition.XPosition.SetValue((double)AcquisitionManager.Manager.ActiveXPosition.Value);
        }

        if (AcquisitionManager.Manager.ActiveYPosition.IsConnected)
        {
          stagePosition.YPosition.SetValue((double)AcquisitionManager.Manager.ActiveYPosition.Value);
        }

        if (AcquisitionManager.Manager.ActiveZPosition.IsConnected)
        {
          stagePosition.ZPosition.SetValue((double)AcquisitionManager.Manager.ActiveZPosition.Value);
        }

        if (AcquisitionManager.Manager.ActiveZ2Position.IsConnected)
        {
          stagePosition.Z2Position.SetValue((double)AcquisitionManager.Manager.ActiveZ2Position.Value);
        }

        _UpdateStagePositionFocusStabilizerOffset(stagePosition, false);
      }
    }

    /// <summary>
    /// Stores focus stabilizer data on a position. When shouldRunCalculateFocus is true, the runner
    /// calculates fresh values; otherwise the runner's current setting is copied. Nothing happens
    /// without a runner, and the branch taken depends on which of the one-shot, memorized-position
    /// and focus stabilizer gates are available.
    /// </summary>
    private void _UpdateStagePositionFocusStabilizerOffset(StagePosition stagePosition, bool shouldRunCalculateFocus)
    {
      if (_acquisitionProtocol.FocusStabilizerRunner == null)
      {
        return;
      }
      var focusStabilizerRunner = _acquisitionProtocol.FocusStabilizerRunner;
      var focusStabilizer = focusStabilizerRunner.FocusStabilizerSetting;
      // When the one-shot gate is not available, either a memorized-position identifier or a
      // continuous offset is stored.
      if(!focusStabilizer.OneShotStateAccess.GetIsAvailable())
      {
        if (MemorizedPositionStateAccess.GetIsAvailable())
        {
          if (FocusStabilizerStateAccess.GetIsAvailable())
          {
            // Only a recalculation with the stabilizer gate available stores a new identifier.
            // Every other path through this branch, including plain updates and adds, clears the
            // identifier to an empty string.
            if (shouldRunCalculateFocus)
            {
              var memorizedFocusIdentifier = focusStabilizerRunner.CalculateMemorizedPositionSynchronous();
              stagePosition.MemorizedFocusStabilizerIdentifier.SetValue(memorizedFocusIdentifier);
              return;
            }
          }

          //In case the user turns off focus stabilizer offset, do not store the offset.
          stagePosition.MemorizedFocusStabilizerIdentifier.SetValue(string.Empty);
        }
        else if (FocusStabilizerStateAccess.GetIsAvailable())
        {
          double focusStabilizerOffset;
          // A new continuous offset is searched for only when recalculating with the find gate
          // available; otherwise the setting's current continuous offset is copied.
          if(focusStabilizer.FindContinuousOffsetStateAccess.GetIsAvailable() && shouldRunCalculateFocus)
          {
            focusStabilizerOffset = focusStabilizerRunner.FindContinuousFocusOffsetSynchronous();
          }
          else
          {
            focusStabilizerOffset = focusStabilizer.ContinuousOffset.GetValue();
          }
          stagePosition.FocusStabilizerOffset.SetValue(focusStabilizerOffset);
        }
      }
      else
      { // One Shot :
        // The offset is either computed now or copied from the setting's current one-shot offset;
        // nothing is stored while the stabilizer gate is closed.
        if (FocusStabilizerStateAccess.GetIsAvailable())
        {
          var focusStabilizerOffset = shouldRunCalculateFocus ? focusStabilizerRunner.CalculateOneShotOffsetSynchronous()
                                                         : focusStabilizer.OneShotOffset.GetValue();
          stagePosition.FocusStabilizerOffset.SetValue(focusStabilizerOffset);
        }
      }
    }

    /// <summary>
    /// Creates a position from the live readings of connected motors and a fresh default label, and
    /// attaches its gates. It inserts the position before the given one, or appends it when IndexOf
    /// gives -1.
    /// </summary>
    private void _AddPositionSynchronous(object stagePosition)
    {
      var index = StagePositions.IndexOf(stagePosition as StagePosition);
      var newStage = new StagePosition();
      var label = _GetNextDefaultName();
      newStage.Label.SetValue(label);

      if (AcquisitionManager.Manager.ActiveXPosition.IsConnected)
      {
        newStage.XPosition.SetValue((double)AcquisitionManager.Manager.ActiveXPosition.Value);
      }

      if (AcquisitionManager.Manager.ActiveYPosition.IsConnected)
      {
        newStage.YPosition.SetValue((double)AcquisitionManager.Manager.ActiveYPosition.Value);
      }

      if (AcquisitionManager.Manager.ActiveZPosition.IsConnected)
      {
        newStage.ZPosition.SetValue((double)AcquisitionManager.Manager.ActiveZPosition.Value);
      }

      if (AcquisitionManager.Manager.ActiveZ2Position.IsConnected)
      {
        newStage.Z2Position.SetValue((double)AcquisitionManager.Manager.ActiveZ2Position.Value);
      }

      // The seed position added by the constructor skips focus data, because it is added while the
      // list is still empty.
      if(StagePositions.Count >= 1) // not the first Stage Position :
      {
        _UpdateStagePositionFocusStabilizerOffset(newStage, false);
      }

      // Dependencies are attached before the insert, so the position is already gated when
      // CollectionChanged observers see it.
      _AddStagePositionDependencies(newStage);

      if(index == -1)
      {
        StagePositions.Add(newStage);
      }
      else
      {
        StagePositions.Insert(index, newStage);
      }
    }

    /// <summary>
    /// Every parameter of a position follows the enable and snap gates. Parameters whose ID matches
    /// ZPosition, Z2Position, IsTravelOffsetUsed or FocusStabilizer also follow the matching motor
    /// or stabilizer gate, and a parameter that is not a ParameterBase makes the cast throw.
    /// </summary>
    private void _AddStagePositionDependencies(IEnumerable<IParameterBase> newStage)
    {
      foreach (var parameter in newStage)
      {
        var param = (ParameterBase)parameter;
        param.AddModifiableDependencyOn(_EnableStateAccess);
        param.AddModifiableDependencyOn(SnapStateAccess);

        if (param.ID.Equals(ZPosition))
        {
          param.AddModifiableDependencyOn(_ZMotorStateAccess);
        }

        if (param.ID.Equals(Z2Position))
        {
          param.AddModifiableDependencyOn(_Z2MotorStateAccess);
        }

        if (param.ID.Equals(IsTravelOffsetUsed))
        {
          param.AddModifiableDependencyOn(_TravelOffsetStateAccess);
        }

        if (param.ID.Equals(FocusStabilizerOffsetID))
        {
          param.AddModifiableDependencyOn(FocusStabilizerStateAccess);
        }
      }
    }

    /// <summary>
    /// Delegates to the selected position's own move command; it does nothing when no position is
    /// selected.
    /// </summary>
    private void _MoveToSelectedStagePosition(object ignoreObject)
    {
      var selectedStagePosition = StagePositions.SelectedParameter;

      if (selectedStagePosition != null)
      {
        selectedStagePosition.MoveToStagePosition.Execute(null);
      }
    }

    /// <summary>
    /// Builds Stage plus the counter, incrementing the counter on each try until no position uses
    /// the label. Example: counter 1 with Stage1 and Stage2 taken tries Stage1 and Stage2, then
    /// returns Stage3 and leaves the counter at 4.
    /// </summary>
    private string _GetNextDefaultName()
    {
      var label = DefaultStagePositionLabelPrefix + _newStageCounter++;

      var names = StagePositions.Select(stagePosition => stagePosition.Label.GetValue());

      //Check to see if the label already in use. 
      while (names.Contains(label))
      {
        label = DefaultStagePositionLabelPrefix + _newStageCounter++;
      }
      return label;
    }

    /// <summary>
    /// Detaches this series from the X/Y connection events and clears dependencies on its commands,
    /// series parameters and the enable and focus gates.
    /// </summary>
    public void Shutdown()
    {
      StagePositions.CollectionChanged -= _HandleStagePositionsChanged;
      RemoveStagePosition.ClearAllDependencies();
      RemoveSelectedStagePosition.ClearAllDependencies();
      MoveToSelectedStagePosition.ClearAllDependencies();
      UpdateSelectedStagePosition.ClearAllDependencies();
      AddStagePosition.ClearAllDependencies();
      UpdateStagePosition.ClearAllDependencies();
      SetStagePositionFocus.ClearAllDependencies();
      SetStagePositionFocusSynchronous.ClearAllDependencies();

      StagePositions.ClearAllDependencies();
      NumberOfSteps.ClearAllDependencies();
      IsSeriesUsed.ClearAllDependencies();
      TravelOffset.ClearAllDependencies();

      _EnableStateAccess.ClearAllDependencies();
      FocusStabilizerStateAccess.ClearAllDependencies();
      MemorizedPositionStateAccess.ClearAllDependencies();
      AcquisitionManager.Manager.ActiveXPosition.ClientParameterConnectionChanged -= _HandleActiveXClientParameterChanged;
      AcquisitionManager.Manager.ActiveYPosition.ClientParameterConnectionChanged -= _HandleActiveYClientParameterChanged;
    }

    /// <summary>
    /// Records an autofocus result for one stage step. Starting from the stored Z and Z2, it
    /// replaces only a value whose motor is the autofocus device and whose gate is UI-modifiable,
    /// then hands both values to the position for _AdvanceStageStep to read. Example: autofocus on
    /// the active Z2 device with its gate open and zPosition 12 keeps Z as stored and sets Z2 to
    /// 12.
    /// </summary>
    internal void SetStageZPositionFromAutofocus(int stageStep, double zPosition)
    {
      // Throws AcquisitionFailureException when there is no autofocus motor or stageStep is not
      // below the position count.
      if (AcquisitionManager.Manager.AutofocusZMotor == null)
      {
        throw new AcquisitionFailureException(" Autofocus motor is null");
      }

      if (stageStep >= StagePositions.Count)
      {
        throw new AcquisitionFailureException(" Incorrect stage step");
      }

      var zpos = StagePositions[stageStep].ZPosition.GetValue();
      var z2pos = StagePositions[stageStep].Z2Position.GetValue();
      if (_ZMotorStateAccess.UiIsModifiable && AcquisitionManager.Manager.AutofocusZMotor.DeviceName == AcquisitionManager.Manager.ActiveZPosition.DeviceName)
      {
        zpos = zPosition;
      }
      if (_Z2MotorStateAccess.UiIsModifiable && AcquisitionManager.Manager.AutofocusZMotor.DeviceName == AcquisitionManager.Manager.ActiveZ2Position.DeviceName)
      {
        z2pos = zPosition;
      }

      StagePositions[stageStep].SetZPositionFromAutofocus(zpos, z2pos);
    }

    /// <summary>
    /// Moves the cursor one step forward, wrapping to 0 after the last position. It pushes that
    /// position, with its autofocus-derived Z values, onto the protocol queue and records the step
    /// in the queue's plane location. Returns true when the wrap to 0 happened. Example with 3
    /// steps: cursor 2 becomes (2+1)%3 = 0 and the result is true.
    /// </summary>
    private bool _AdvanceStageStep()
    {
      var numSteps = NumberOfSteps.GetValue();
      _currentStageStep = (_currentStageStep + 1) % numSteps;
      _acquisitionProtocol.AcquisitionRunningState.IsAtStartOfStagePosition = true;
      if (_currentStageStep >= numSteps)
      {
        throw new AcquisitionFailureException("stage step exceeded max number of steps");
      }

      var xpos = StagePositions[_currentStageStep].XPosition.GetValue();
      var ypos = StagePositions[_currentStageStep].YPosition.GetValue();
      double zpos;
      double z2pos;
      StagePositions[_currentStageStep].GetZPositionFromAutofocus(out zpos, out z2pos);

      double travelOffset = 0;
      if (AcquisitionManager.Manager.TravelOffsetZMotor.IsConnected)
      {
        if (StagePositions[_currentStageStep].IsTravelOffsetUsed.GetValue())
        {
          travelOffset = TravelOffset.GetValue();
        }
      }

      // Move to the X,Y position and set Z position to last Autofocus Z position for this particular stageStep, or
      // if no autofocus was performed set it to the same z position that was previously used.
      var stagePositionItem = new StagePositionSettingItem(xpos, ypos, _acquisitionProtocol.ProtocolQueue.CalculateZPosition, zpos, z2pos, travelOffset);

      // The centre uses the autofocus-derived values, so a recorded autofocus result for this step
      // also moves the centre.
      _acquisitionProtocol.ProtocolQueue.CenterZ = GetCenterZ(zpos, z2pos);
      _acquisitionProtocol.ProtocolQueue.Push(stagePositionItem);

      var planeLocation = _acquisitionProtocol.ProtocolQueue.PlaneLocation;
      planeLocation.StageStep = _currentStageStep;

      return (_currentStageStep == 0);
    }

    /// <summary>
    /// Reloads the series from XML. Dependencies on the existing positions are removed before the
    /// base load, availability and the enable gate are recomputed, and then gates are attached to
    /// the positions the list holds after loading.
    /// </summary>
    public override void FromXml(XElement xmlElement)
    {
      foreach (var stagePosition in StagePositions)
      {
        _RemoveAllDependenciesOnStagePosition(stagePosition);
      }

      base.FromXml(xmlElement);

      _UpdateStageSeriesAvailable();
      _HandleIsSeriesUsedChanged(ParameterFacetId.Value);
      foreach (var stagePosition in StagePositions)
      {
        _AddStagePositionDependencies(stagePosition);
      }
    }

    #endregion Private Methods
  }
}
