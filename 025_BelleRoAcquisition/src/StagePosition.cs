/*
 * A stage position is a parameter suite that holds a labelled X/Y/Z/Z2 target, focus-stabilizer
 * settings and two commands that drive the acquisition manager's connected hardware to that
 * target. The asynchronous command queues the move on one background job runner that all instances
 * share, and it drops the request if a move is already running. The synchronous command and
 * GoToPosition run the move on the caller's thread. Both paths end in the same static move
 * routine, which reads the active protocol and its stage series again on each call. Separately,
 * running Z values and an image focus shift let autofocus adjust Z during a run:
 * PushToRunTimeValues seeds them from the stored Z values and PopFromRunTimeValues writes changed
 * values back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ErrorHandling;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.Acquisition
{
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class StagePosition : ParameterSuite
  {
    #region Construction / Initialization

    /// <summary>
    /// A new GUID string is passed to the base constructor, so each instance gets a different value
    /// there.
    /// </summary>
    public StagePosition() : base(Guid.NewGuid().ToString())
    {
      // Every parameter and command property below is null until _Initialize has run.
      _Initialize();
    }

    #endregion Construction / Initialization
    #region Public Interface
    /// <summary>
    /// Name of the stage position
    /// </summary>
    [Scriptable]
    public ValueParameter<string> Label
    {
      get; private set;
    }
    /// <summary>
    /// X position
    /// </summary>
    [Scriptable]
    public ValueParameter<double> XPosition
    {
      get; private set;
    }
    /// <summary>
    /// Y position
    /// </summary>
    [Scriptable]
    public ValueParameter<double> YPosition
    {
      get; private set;
    }
    /// <summary>
    /// Z position
    /// </summary>
    [Scriptable]
    public ValueParameter<double> ZPosition
    {
      get; private set;
    }
    /// <summary>
    ///  Secondary Z position. Does not reflect an actual hardware device.
    /// </summary>
    public ValueParameter<double> Z2Position
    {
      get; private set;
    }
    /// <summary>
    /// Seeting of the focus stabilizer for this positiion
    /// </summary>
    public ValueParameter<double> FocusStabilizerOffset
    {
      get; private set;
    }
    /// <summary>
    /// When true, the move first raises the travel-offset Z motor by the active stage series'
    /// TravelOffset, before any axis moves.
    /// </summary>
    [Scriptable]
    public ValueParameter<bool> IsTravelOffsetUsed
    {
      get; private set;
    }
    /// <summary>
    /// Parameter that, if executed, will initiate movement of all attached hardware devices to the positions
    /// described in this instance
    /// </summary>
    public CommandParameter MoveToStagePosition
    {
      get; private set;
    }
    /// <summary>
    /// Similar as <see cref="MoveToStagePosition"/>, but runs synchronously
    /// </summary>
    public CommandParameter MoveToStagePositionSynchronous
    {
      get; private set;
    }

    [Scriptable]
    public ValueParameter<string> MemorizedFocusStabilizerIdentifier
    {
      get; private set;
    }

    /// <summary>
    /// Only the running fields change here; ZPosition and Z2Position keep their stored values until
    /// PopFromRunTimeValues copies these back.
    /// </summary>
    internal void SetZPositionFromAutofocus(double z1, double z2)
    {
      _runningZ1 = z1;
      _runningZ2 = z2;
    }

    internal void GetZPositionFromAutofocus(out double z1, out double z2)
    {
      z1 = _runningZ1;
      z2 = _runningZ2;
    }

    /// <summary>
    /// The shift is kept next to the running Z values, and PushToRunTimeValues resets it to 0.
    /// </summary>
    internal void SetImageFocusShift(double shift)
    {
      _runningImageFocusShift = shift;
    }

    internal double GetImageFocusShift()
    {
      return _runningImageFocusShift;
    }

    /// <summary>
    /// Internal method, do not use.
    /// </summary>
    internal void PushToRunTimeValues()
    {
      // Seeding from the stored values means GetZPositionFromAutofocus returns them unchanged if
      // no autofocus result arrives before the pop.
      _runningZ1 = ZPosition.GetValue();
      _runningZ2 = Z2Position.GetValue();
      _runningImageFocusShift = 0;
    }

    /// <summary>
    /// Internal method, do not use.
    /// </summary>
    internal void PopFromRunTimeValues()
    {
      // A value is written back only if the UI may modify it and it differs. The Equals check is
      // exact, so 10.0 against 10.0000001 still writes. The image focus shift is never written
      // back.
      if (ZPosition.UiIsModifiable && (!_runningZ1.Equals(ZPosition.GetValue())))
      {
        ZPosition.SetValue(_runningZ1);
      }
      if (Z2Position.UiIsModifiable && (!_runningZ2.Equals(Z2Position.GetValue())))
      {
        Z2Position.SetValue(_runningZ2);
      }

    }

    [Scriptable]
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public void GoToPosition()
    {
      // The null argument is ignored, because _DoMoveToStagePositionSynchronous always moves this
      // instance. The call blocks until the hardware assignments return.
      MoveToStagePositionSynchronous.Execute(null);
    }
    #endregion Public Interface
    #region Private Implementation
    private void _Initialize()
    {
      Label = ValueParameter<string>.Create(this, StagePositionLabelID,
        UserStrings.StagePositionLabelDisplayName,
        UserStrings.StagePositionLabelDescription,
         Facets.All, "< None >");

      XPosition = ValueParameter<double>.Create(this, XPositionID,
        UserStrings.XPositionDisplayName,
        UserStrings.XPositionDescription,
         Facets.All, 0.0);

      YPosition = ValueParameter<double>.Create(this, YPositionID,
        UserStrings.YPositionDisplayName,
        UserStrings.YPositionDescription,
         Facets.All, 0.0);

      ZPosition = ValueParameter<double>.Create(this, ZPositionID,
        UserStrings.ZPositionDisplayName,
        UserStrings.ZPositionDescription,
         Facets.All, 0.0);

      Z2Position = ValueParameter<double>.Create(this, Z2PositionID,
        UserStrings.Z2PositionDisplayName,
        UserStrings.Z2PositionDescription,
         Facets.All, 0.0);

      // The ID serves as name, display name and description. The parameter is hidden from the UI,
      // and its empty default makes the move skip the memorized-position step.
      MemorizedFocusStabilizerIdentifier = ValueParameter<string>.Create(this, MemorizedPositionID,
        MemorizedPositionID,
        MemorizedPositionID,
        Facets.All, string.Empty);
      MemorizedFocusStabilizerIdentifier.SetIsVisible(false);

      FocusStabilizerOffset = ValueParameter<double>.Create(this, FocusStabilizerOffsetID,
        UserStrings.StagePositionFocusStabilizerOffsetDisplayName,
        UserStrings.StagePositionFocusStabilizerOffsetDescription,
         Facets.All, 0.0);

      IsTravelOffsetUsed = ValueParameter<bool>.Create(this, IsTravelOffsetUsedID,
        UserStrings.IsTravelOffsetUsedDisplayName,
        UserStrings.IsTravelOffsetUsedDescription,
         Facets.All, false);

      // Both commands get only the UiModifiable and Scriptable facets and share the same display
      // strings, unlike the value parameters, which use Facets.All.
      MoveToStagePosition = CommandParameter.Create(this, "MoveStagePosition",
        UserStrings.AcquisitionMoveToStagePositionDisplayName,
        UserStrings.AcquisitionMoveToStagePositionDescription,
        _MoveToStagePosition,
        Facets.UiModifiable | Facets.Scriptable);

      MoveToStagePositionSynchronous = CommandParameter.Create(this, "MoveStagePositionSynchronous",
        UserStrings.AcquisitionMoveToStagePositionDisplayName,
        UserStrings.AcquisitionMoveToStagePositionDescription,
         _DoMoveToStagePositionSynchronous,
         Facets.UiModifiable | Facets.Scriptable);

      // The first instance constructed creates the runner, and every later instance reuses it.
      if (s_moveToPositionJob == null)
      {
        s_moveToPositionJob = ThreadManager.CreateJobRunner("Move To Position");
      }

    }

    private void _DoMoveToStagePositionSynchronous(object obj)
    {
      _MoveToStagePositionSynchronous(this);
    }

    // only this one executes hardware connections to the position
    private static void _MoveToStagePositionSynchronous(StagePosition position)
    {
      AcquisitionManager acqManager = AcquisitionManager.Manager;
      IAcquisitionProtocol activeProtocol = acqManager.ProtocolManager.ActiveProtocol;
      // With no active protocol nothing moves and no error is reported.
      if (activeProtocol == null)
      {
        return;
      }
      // Example: motor at 100 with TravelOffset 50 is set to 150 here. The Z moves below then set
      // it to this position's stored value.
      if (position.IsTravelOffsetUsed.GetValue())
      {
        if (acqManager.TravelOffsetZMotor.IsConnected)
        {
          StageSeries activeStageSeries = activeProtocol.StageSeries;
          if (activeStageSeries != null)
          {
            double travelOffset = activeStageSeries.TravelOffset.GetValue();
            // The offset lifts this motor from its current value for the XY travel. The motor is
            // the Z1 or Z2 motor, which the Z moves below then set to this position's stored value.
            acqManager.TravelOffsetZMotor.Value = (double)acqManager.TravelOffsetZMotor.Value + travelOffset;
          }
        }
      }
      IFocusStabilizerRunner focusStabilizer = activeProtocol.FocusStabilizerRunner;
      // Continuous stabilization is switched off before any axis moves. This routine does not
      // leave it on again.
      if (focusStabilizer.ContinuousIsOn.GetValue())
      {
        focusStabilizer.EnableContinuousSynchronous(false);
      }
      // The axes are set in the order X, Y, Z, Z2, and each unconnected axis is skipped without
      // notice.
      if (acqManager.ActiveXPosition.IsConnected)
      {
        acqManager.ActiveXPosition.Value = position.XPosition.Value;
      }
      if (acqManager.ActiveYPosition.IsConnected)
      {
        acqManager.ActiveYPosition.Value = position.YPosition.Value;
      }
      if (acqManager.ActiveZPosition.IsConnected)
      {
        acqManager.ActiveZPosition.Value = position.ZPosition.Value;
      }
      if (acqManager.ActiveZ2Position.IsConnected)
      {
        AcquisitionManager.Manager.ActiveZ2Position.Value = position.Z2Position.Value;
      }

      // One strategy is used: a one-shot if available; otherwise a continuous-offset lock when
      // memorized positions are unavailable; otherwise the memorized position when its identifier
      // is not empty.
      if (position._DoesFocusStabilizerRunInAcquisition())
      {
        FocusStabilizerSetting fse = focusStabilizer.FocusStabilizerSetting;
        if (fse.OneShotStateAccess.GetIsAvailable())
        {
          fse.OneShotOffset.SetValue(position.FocusStabilizerOffset.GetValue());
          focusStabilizer.RunOneShotSynchronous(fse.OneShotOffset.GetValue());
        }
        else
        {
          if (!position._IsMemorizedPositionUsedInAcquisition())
          {
            // this is the old way of doing focus regulator lock at position
            fse.ContinuousOffset.SetValue(position.FocusStabilizerOffset.GetValue());
            // Enabling and at once disabling continuous mode with the new offset locks focus once
            // at this position and leaves continuous mode off, as it was after the earlier
            // switch-off.
            focusStabilizer.EnableContinuousSynchronous(true);
            focusStabilizer.EnableContinuousSynchronous(false);
          }
          else
          {
            // An empty identifier skips focus stabilization for this position entirely, with no
            // notification.
            if (!string.IsNullOrEmpty(position.MemorizedFocusStabilizerIdentifier.GetValue()))
            {
              fse.MemorizedPosition.SetValue(position.MemorizedFocusStabilizerIdentifier.GetValue());
              focusStabilizer.GoToMemorizedPositionSynchronous();
            }
          }
        }
      }

    }

    /// <summary>
    /// An exception thrown by the move reaches this handler as e.Error and is reported as
    /// notification 1701, not rethrown.
    /// </summary>
    private static void _HandleMoveToPositionRunnerJobCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (e.Error != null)
      {
        s_notificationHelper.Error(1701, e.Error.ToString());
      }
    }

    private static void _HandleMoveToPositionRunnerJob(object sender, DoWorkEventArgs e)
    {
      // The argument is the instance passed to BeginJob by _MoveToStagePosition.
      StagePosition position = e.Argument as StagePosition;
      _MoveToStagePositionSynchronous(position);
    }

    private const string IsTravelOffsetUsedID = "IsTravelOffsetUsed";
    private const string StagePositionLabelID = "StagePositionLabel";
    private const string XPositionID = "XPosition";
    private const string YPositionID = "YPosition";
    private const string Z2PositionID = "Z2Position";
    private const string ZPositionID = "ZPosition";

    private const string MemorizedPositionID = "MemorizedFocusStabilizerIdentifier";
    private const string FocusStabilizerOffsetID = "FocusStabilizer";
    private const string ResourceFacilityName = "StageSeries";

    /// <summary>
    /// A single static notifier, created under the facility name StageSeries, serves every
    /// instance.
    /// </summary>
    private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);

    /// <summary>
    /// Both helpers return false when there is no active protocol or no stage series, and they read
    /// the protocol at call time, not at construction.
    /// </summary>
    private bool _IsMemorizedPositionUsedInAcquisition()
    {
      IAcquisitionProtocol protocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
      if (protocol == null || protocol.StageSeries == null)
        return false;
      return protocol.StageSeries.MemorizedPositionStateAccess.GetIsAvailable();
    }

    private bool _DoesFocusStabilizerRunInAcquisition()
    {
      IAcquisitionProtocol protocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
      if (protocol == null || protocol.StageSeries == null)
        return false;
      return protocol.StageSeries.FocusStabilizerStateAccess.GetIsAvailable();
    }

    private void _MoveToStagePosition(object obj)
    {
      // A request made while a move is running is dropped, not queued. Because the runner is
      // static, a move of any position blocks moves of all others.
      if (!s_moveToPositionJob.IsBusy)
      {
        s_moveToPositionJob.BeginJob(_HandleMoveToPositionRunnerJob,
          _HandleMoveToPositionRunnerJobCompleted, this);
      }
    }

    /// <summary>
    /// These running values are plain fields, not parameters, so they are not part of the suite's
    /// parameters.
    /// </summary>
    private double _runningZ1;
    private double _runningZ2;
    private double _runningImageFocusShift;
    private static BackgroundJobRunner s_moveToPositionJob;

    #endregion Private Implementation
    #region Unused
    /// <summary>
    /// This method does nothing.
    /// </summary>
    public void Close()
    {
    }
    #endregion Unused

  }

}
