/*
 * Runs one preparation step (wait, temper, pause, shake, load or eject) on a Fluoro instrument,
 * either simulated or against the connected device. The constructor binds the method, layout,
 * instrument and connector, and sets the method's plate format and process mode from the layout.
 * Start then calls StartSimulated or StartReal, depending on whether the instrument is connected
 * at that moment. Shake, Eject and Load send one InstrCmd and finish in OnResponse; Wait, Temper
 * and Pause are driven by _queueTimer, whose ticks raise pending events until the step ends. Each
 * path ends by raising data, finished or error events through the base controller, and Resume and
 * Stop can cut a step short.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Data;
using Apex.Device.Communication;

using Nordanix.ResourceReader;

namespace Apex.Device.Methods
{
    //--------------------------------------------------------------------------------------
    public class PrepMethodController : MethodControllerBase
    {
        //--------------------------------------------------------------------------------------
        protected Apex.Device.Methods.PreparationMethodBase _mthd;
        /// <summary>
        /// Sends InstrCmd objects for Shake, Eject and Load only; Stop also tells it to stop during
        /// a Shake step.
        /// </summary>
        protected Apex.Device.Communication.ICmdConnector _conn;
        protected Apex.Extensibility.Interfaces.ILayout _plt;
        /// <summary>
        /// Assigned only when the constructor's instrument is a Fluoro, because any other type
        /// throws, so later members use it without a null check.
        /// </summary>
        protected Apex.Device.Fluoro _instr;
        protected Apex.Extensibility.Data.RawDataContainer _rdc;
        /// <summary>
        /// Real-mode response counter: StartReal resets it to 1 and OnResponse post-increments it.
        /// </summary>
        protected int _curEventNr;
        /// <summary>
        /// Polling timer for Wait, Temper and Pause. StartReal creates a new one each time it runs,
        /// so it stays null until a real-mode start.
        /// </summary>
        protected System.Windows.Forms.Timer _queueTimer;
        protected Apex.Device.InstrCmd _curCmd;
        protected System.Windows.Forms.Timer _simTimer;
        /// <summary>
        /// Simulated-mode event counter: StartSimulated resets it to 1 and _simTimer_Tick advances
        /// it.
        /// </summary>
        protected int _curEvent;

        private Nordanix.ResourceReader.Resources _stringResource;
        /// <summary>
        /// Pending-event payload shared by StartReal and _queueTimer_Tick. It is created for Wait
        /// and Pause, but for Temper only when waiting is still needed, so the Temper tick checks
        /// it for null.
        /// </summary>
        private Apex.Extensibility.Interfaces.MethodPendingEventArgs _pendingArgs;
        /// <summary>
        /// Remaining countdown of a Wait step, lowered by one on each 1000 ms tick.
        /// </summary>
        private int _cntdown;


        /// <summary>
        /// The constructor overwrites this from the instrument's connection state, and
        /// StartSimulated or StartReal set it again. Stop, Resume and EstimTime branch on it.
        /// </summary>
        protected bool _simMode = true;
        protected int _simEventDelay = 250; //ms

        //----------------------------------------------------------------------------------
        public PrepMethodController(Apex.Device.Methods.PreparationMethodBase method,
                                      Apex.Extensibility.Interfaces.ILayout lt,
                                      Apex.Extensibility.Interfaces.IInstrument instr,
                                      ICmdConnector connector)
        {
            // The layout is checked first because the plate format and process mode below are read
            // from it.
            if (lt == null)
                throw new System.ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("AdjustController_Layoutmustnotbeempty"));
            _plt = lt;
            _mthd = method;
            _conn = connector;
            if (instr is Apex.Device.Fluoro)
            {
                _instr = (Apex.Device.Fluoro)instr;
            }
            else
            {
                throw new System.NotSupportedException(Nordanix.ResourceReader.Resources.Text.GetText("AdjustController_TypeInstrumentNotSupported"));
            }
            // Only 12, 24 and 48 columns map to a format; any other column count leaves the
            // method's current PlateFormat as it is.
            switch (_plt.Cols)
            {
                case 12:
                    _mthd.PlateFormat = PlateFormats.P12;
                    break;
                case 24:
                    _mthd.PlateFormat = PlateFormats.P24;
                    break;
                case 48:
                    _mthd.PlateFormat = PlateFormats.P48;
                    break;
            }
            if (_instr.Connected)
            {
                _simMode = false;
            }
            else
            {
                _simMode = true;
            }

            // The setting defaults to "250". A non-empty value is parsed and one is added, so 250
            // becomes 251. A non-numeric setting makes int.Parse throw FormatException, and
            // construction fails.
            string sd = Nordanix.Utilities.AppSetting.All.Instrument["SimulatedEventDelay(ms)", "250"].ToString();
            if (sd.Length > 0)
            {
                _simEventDelay = int.Parse(sd) + 1;
            } 

            // ProcessMode throws ArgumentException for a mode outside the method's allowed set.
            // That exception is ignored here, so the method keeps its previous mode and
            // construction still succeeds.
            try
            {
                _mthd.ProcessMode = _plt.MeasurementDirection;
            }
            catch (System.ArgumentException)
            {
            }

            _stringResource = Nordanix.ResourceReader.Resources.Text;
        }

        //----------------------------------------------------------------------------------
        public override void Start(Apex.Extensibility.Interfaces.ILabware lab, bool automated)
        {
            // Start does nothing unless the controller is Ready, so a second call while a step
            // runs has no effect.
            if (this.State != ControllerState.Ready)
                return;

            Trace.WriteLine("Starting the preparation method ");
            base.Start(lab, automated);
            // The mode is chosen from the live connection state at this point, not from the
            // _simMode value set in the constructor.
            if (!_instr.Connected)
            {
                StartSimulated(lab, automated);
                return;
            }
            StartReal(lab, automated);
        }

        //-----------------------------------------------
        public override void Stop()
        {
            Trace.WriteLine("Stoping the method");
            // In simulation, stopping halts the tick timer and reports the stop as a device error
            // with code 140 rather than as a finish.
            if (_simMode)
            {
                if (_simTimer != null)
                    _simTimer.Stop();
                Apex.Extensibility.Device.DeviceException cde = new Apex.Extensibility.Device.DeviceException(Nordanix.ResourceReader.Resources.Text.GetText("DeviceFluoroError140"), Nordanix.ResourceReader.Resources.Text.GetText("N/A"), "140", 0);
                this.OnError(new RunMethodErrorEventArgs(cde));
                return;
            }
            // Real-mode stop depends on the step type. Wait, Eject, Load, Pause and Temper stop
            // _queueTimer and raise the same error 140; Shake also stops the connector and raises
            // no error here. This relies on StartReal having created _queueTimer.
            switch (_mthd.PrepType)
            {
                case PreparationTypes.Wait:
                case PreparationTypes.Eject:
                case PreparationTypes.Load:
                case PreparationTypes.Pause:
                case PreparationTypes.Temper:
                    _queueTimer.Stop();
                    Apex.Extensibility.Device.DeviceException cde = new Apex.Extensibility.Device.DeviceException(Nordanix.ResourceReader.Resources.Text.GetText("DeviceFluoroError140"), Nordanix.ResourceReader.Resources.Text.GetText("N/A"), "140", 0);
                    this.OnError(new RunMethodErrorEventArgs(cde));
                    break;
                case PreparationTypes.Shake:
                    _queueTimer.Stop();
                    _conn.Stop();
                    break;
            }
        }

        //----------------------------------------------------
        public override void Resume()
        {
            // Resume does nothing while Running. Otherwise it ends the step at once: it stops
            // whichever timer is polling, reports event 1 in real mode, and raises OnFinished in
            // both modes.
            if (State == ControllerState.Running)
                return;
            base.Resume();

            Trace.WriteLine("Resuming the method");
            if (_simMode)
            {
                if (_simTimer != null)
                    _simTimer.Stop();
            }
            else
            {
                // Only the timer-driven steps need their timer stopped. For example, a Wait with
                // 30 counts left finishes immediately instead of counting down.
                switch (_mthd.PrepType)
                {
                    case PreparationTypes.Wait:
                    case PreparationTypes.Temper:
                    case PreparationTypes.Pause:
                        _queueTimer.Stop();
                        break;
                }
                OnDataReceived(new RunMethodEventArgs(1, false));
            }
            this.OnFinished();
        }

        //----------------------------------------------------------------------
        public override float EstimTime
        {
            get
            {
                // In simulation the estimate is EventCount / 10, which is 0.1 for the single
                // event.
                if (_simMode)
                {
                    return this.EventCount / 10f;
                }
                else
                {
                    // Real estimates: Eject and Load are fixed at 10, Pause and Temper at 0, Shake
                    // defers to the shaker, and Wait returns its first parameter converted to int.
                    switch (_mthd.PrepType)
                    {
                        case PreparationTypes.Eject:
                            return 10;
                        case PreparationTypes.Load:
                            return 10;
                        case PreparationTypes.Pause:
                            return 0;
                        case PreparationTypes.Temper:
                            return 0;
                        case PreparationTypes.Shake:
                            // Reading the Shake estimate writes type, intensity and duration from
                            // parameters 0 to 2 into the instrument's shaker, so this getter
                            // changes instrument state.
                            _instr.Shaker.Type = (ShakeTypes)_mthd.Parameters[0].Value;
                            _instr.Shaker.Intensity = (ShakeIntensity)_mthd.Parameters[1].Value;
                            _instr.Shaker.Duration = (int)_mthd.Parameters[2];
                            return _instr.Shaker.EstimTime;
                        case PreparationTypes.Wait:
                            return (int)_mthd.Parameters[0];
                        default:
                            return 0;
                    }
                }
            }
        }

        //----------------------------------------------------------------------
        public override float RealEstimTime
        {
            get
            {
                // Clears _simMode just long enough to read the real-mode estimate, then restores
                // it, so callers get device timing even for a simulated run.
                bool oriSimMode = _simMode;
                _simMode = false;
                float ret = EstimTime;
                _simMode = oriSimMode;
                return ret;
            }
        }


        //----------------------------------------------------
        public override int EventCount
        {
            get 
            {
                return 1;
            }
        }

        //----------------------------------------------------
        public override RawDataContainer Data
        {
            get { return _rdc; }
        }

        //----------------------------------------------------
        public override float SequenceAfterMethodTime
        {
            get { return 0.3f; }
        }

        //---------------------------------------------------
        public override IMethod Method 
        { 
            get { return _mthd; }
        }

        //----------------------------------------------------
        protected void OnResponse(CmdResponseEventArgs args)
        {
            Trace.WriteLine("PreparationController::Receiving response for the method@" + System.DateTime.Now.ToLongTimeString());
            Trace.WriteLine(_curEventNr.ToString() + " " + args.Message);

            // Responses that arrive when the controller is no longer Running are dropped.
            if (State != ControllerState.Running) 
                return; 

            if (args.Error != null)
            {
                OnError(new RunMethodErrorEventArgs(args.Error));
                return;
            }
            OnDataReceived(new RunMethodEventArgs(_curEventNr, false));
            // The post-increment compares before adding. _curEventNr starts at 1 and EventCount is
            // 1, so the first successful response finishes the step and leaves the counter at 2.
            if (_curEventNr++ == this.EventCount)
                OnFinished();

        }


        #region Simulated handlers
        /// <summary>
        /// Each 100 ms tick reports one simulated event. With EventCount 1, the first tick sees
        /// _curEvent 1, stops the timer and raises OnFinished, then still reports event 1 and moves
        /// the counter to 2.
        /// </summary>
        private void _simTimer_Tick(object sender, System.EventArgs e)
        {
            Trace.WriteLine("MethodController::_simTimer_Tick()");

            if (_curEvent == EventCount)
            {
                _simTimer.Stop();
                OnFinished();
            }

            OnDataReceived(new RunMethodEventArgs(_curEvent, false));

            _curEvent++;
        }
        #endregion

        #region Real mode handlers
        //-------------------------------------------------------
        private void _queueTimer_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped on entry and restarted at the end only if the step is not done.
            // No further tick arrives until this one has decided, and a finished step leaves the
            // timer stopped.
            _queueTimer.Stop();
            bool doFinish = false;
            bool reqDataUpdate = false;

            Trace.WriteLine("PreparationController::_queueTimer_Tick()");
            try
            {
                switch (_mthd.PrepType)
                {
                    case PreparationTypes.Wait:
                        // One decrement per tick. With a wait of 3 and 1000 ms ticks, the values
                        // go 2, 1, 0, and the third tick finishes. A countdown that starts at 0
                        // drops to -1 on its first tick and is clamped back to 0.
                        if (--_cntdown <= 0)
                        {
                            _cntdown = 0;
                            _pendingArgs.Resuming = true;
                            doFinish = reqDataUpdate = true;
                        }
                        // Info and the pending event are refreshed on every tick, including the
                        // last one, which carries Resuming.
                        _pendingArgs.Info = _cntdown;
                        OnMethodPending(_pendingArgs);
                        break;
                    case PreparationTypes.Temper:
                        // Polls only when parameter 1 asks to wait and StartReal created pending
                        // args; otherwise the step finishes on the first tick. While polling, the
                        // pending event is re-raised each tick, then raised once more with
                        // Resuming when the setpoint is reached.
                        if ((bool)_mthd.Parameters[1] && _pendingArgs != null)
                        {
                            OnMethodPending(_pendingArgs);
                            if (_instr.TempControl.IsReached)
                            {
                                _pendingArgs.Resuming = true;
                                OnMethodPending(_pendingArgs);
                                doFinish = reqDataUpdate = true;
                            }
                        }
                        else
                        {
                            doFinish = reqDataUpdate = true;
                        }
                        // While pending args exist and an error has occurred, this returns early.
                        // That skips OnFinished and never restarts the timer, so temperature
                        // polling stops after an error.
                        if (_pendingArgs != null && this.State == Apex.Extensibility.Interfaces.ControllerState.Error)
                            return;
                        break;
                    case PreparationTypes.Pause:
                        // Pause never finishes from the timer. It re-raises its pending event each
                        // tick until Resume or Stop ends it.
                        OnMethodPending(_pendingArgs);
                        break;
                }
            }
            catch (System.Exception)
            {
                // The exception is traced and swallowed. Flags not yet set stay false, so the
                // timer restarts and the step is tried again on the next tick.
                Trace.WriteLine("!!!!!Exception in MethodController::_queueTimer_Tick()");
            }

            // A finishing step reports event 1 before OnFinished, the same order that a command
            // response uses.
            if (reqDataUpdate)
            {
                OnDataReceived(new RunMethodEventArgs(1, false));
            }

            if (doFinish)
            {
                OnFinished();
            }
            else
            {
                _queueTimer.Start();
                Trace.WriteLine("!!!!!Still not done in MethodController::_queueTimer_Tick()");
            }
        }
        #endregion

        #region Mode specific starter functions
        //------------------------------
        private void StartSimulated(Apex.Extensibility.Interfaces.ILabware lab, bool automated)
        {
            Trace.WriteLine("Simulated mode!!!!!");
            _simMode = true;
            // Each simulated start builds a new timer with a 100 ms interval and resets the event
            // counter to 1.
            _simTimer = new System.Windows.Forms.Timer();
            _simTimer.Tick +=new EventHandler(_simTimer_Tick);
            _simTimer.Interval = 100;
            _curEvent = 1;
            _simTimer.Start();
        }

        //-------------------------------
        protected virtual void StartReal(Apex.Extensibility.Interfaces.ILabware lab, bool automated)
        {
            _simMode = false;
            _curEventNr = 1;

            // A new timer is built for each real start. It is started at the end only for types
            // that reach that line, because the command types return earlier.
            _queueTimer = new System.Windows.Forms.Timer();
            _queueTimer.Tick += new EventHandler(_queueTimer_Tick);
            Trace.WriteLine("Starting the method, estimated time: " + EstimTime.ToString());

            switch (_mthd.PrepType)
            {
                case PreparationTypes.Wait:
                    // Wait takes its countdown from parameter 0 and passes it to the pending event
                    // as info.
                    _cntdown = (int)_mthd.Parameters[0];
                    _pendingArgs = new MethodPendingEventArgs(MethodPendingReason.Waiting, _cntdown, _mthd);
                    if (_cntdown <= 0)
                    {
                        //immediately needs to cause a requery i.e. to reset the class property Resuming
                        _queueTimer.Interval = 1;
                    }
                    else
                    {
                        // A positive countdown raises the first pending event now, then ticks once
                        // per second.
                        _queueTimer.Interval = 1000; //countdown timer interval
                        OnMethodPending(_pendingArgs);
                    }
                    break;
                case PreparationTypes.Temper:
                    // Temper always writes the setpoint from parameter 0. Parameter 1 decides
                    // whether the step waits until IsReached.
                    _instr.TempControl.SetTemp = (int)_mthd.Parameters[0];
                    if ((bool)_mthd.Parameters[1] && !_instr.TempControl.IsReached)
                    {
                        // Pending args are created only on this branch, which is why the Temper
                        // tick checks them for null.
                        _pendingArgs = new MethodPendingEventArgs(MethodPendingReason.Tempering, null, _mthd);
                        OnMethodPending(_pendingArgs);
                        _queueTimer.Interval = 5000; //temperature timer interval
                    }
                    else
                    {
                        //immediately needs to cause a requery i.e. to reset the class property Resuming
                        _queueTimer.Interval = 100;
                    }
                    break;
                case PreparationTypes.Shake:
                    // The shaker gets the labware first, then type, intensity and duration from
                    // parameters 0 to 2. The command text is then taken from the configured
                    // shaker.
                    _instr.Shaker.OnLabwareChanged(lab);
                    _instr.Shaker.Type = (ShakeTypes)_mthd.Parameters[0].Value;
                    _instr.Shaker.Intensity = (ShakeIntensity)_mthd.Parameters[1].Value;
                    _instr.Shaker.Duration = (int)_mthd.Parameters[2];
                    // The third argument is 2.5 times the shaker's estimate, cast to int; an
                    // estimate of 60 gives 150.
                    _curCmd = new InstrCmd(_instr.Shaker.GetInstrumentCommand(), 1, (int)(_instr.Shaker.EstimTime * 2.5f), new CmdResponseEventHandler(OnResponse));
                    _curCmd.NextCmdDelay = 1;
                    _conn.Send(_curCmd, false);
                    // Command steps return here without starting _queueTimer; they end in
                    // OnResponse.
                    return;
                case PreparationTypes.Eject:
                    // Eject and Load send fixed command strings, each with its own third argument
                    // and the same NextCmdDelay of 1.
                    _curCmd = new InstrCmd("E P", 1, 30, new CmdResponseEventHandler(OnResponse));
                    _curCmd.NextCmdDelay = 1;
                    _conn.Send(_curCmd, false);
                    return;
                case PreparationTypes.Load:
                    _curCmd = new InstrCmd("L P", 1, 25, new CmdResponseEventHandler(OnResponse));
                    _curCmd.NextCmdDelay = 1;
                    _conn.Send(_curCmd, false);
                    return;
                case PreparationTypes.Pause:
                    // Pause passes its notes text from parameter 0 as the pending info, then polls
                    // every 5000 ms.
                    _pendingArgs = new MethodPendingEventArgs(MethodPendingReason.Paused, _mthd.Parameters[0].Value.ToString(), _mthd);
                    OnMethodPending(_pendingArgs);
                    _queueTimer.Interval = 5000; //pending timer interval
                    break;
            }
            // Reached by Wait, Temper, Pause and any type not listed above.
            _queueTimer.Start();
        }
        #endregion
    }
    //--------------------------------------------------------------------------------------

}
