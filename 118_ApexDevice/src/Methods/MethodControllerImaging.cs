using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using Apex.Device;
using Apex.Device.Communication;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Creates and runs method on the level of instrument driver
    /// </summary>
    public class MethodControllerImaging : MethodControllerV2, IPartialProcessing, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Set to true by Dispose after the first Dispose(true) call, so later calls do nothing.
        /// </summary>
        private bool mDisposed;
        /// <summary>
        /// Set when any well response arrives after the last ReadWell; EndRead uses it to choose
        /// between sending END and calling Stop.
        /// </summary>
        private bool mReadWellRespnseReceived = false;
        /// <summary>
        /// Guards ReadWell, EndRead and Stop so that starting, sending a single-well command and
        /// stopping do not interleave.
        /// </summary>
        private object mSyncObject = new object();

        #endregion

        /// <summary>
        /// Construct object with method, layout, instrument and communication instances
        /// </summary>
        /// <param name="method">Method instance</param>
        /// <param name="lt">Layout instance</param>
        /// <param name="instr">Instrument</param>
        /// <param name="connector">Communication connector instance</param>
        public MethodControllerImaging(DetectionMethodV2 method, ILayout lt, FluoroNG instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
        }

        #region Destructor

        /// <summary>
        /// Destructor
        /// </summary>
        ~MethodControllerImaging()
        {
            // An exception escaping a finalizer ends the process, so it is only traced here.
            try
            {
                // Dispose(false) calls EndRead, which can send END or stop the run from the
                // finalizer thread.
                Dispose(false);
            }
            catch (Exception ex) { Trace.WriteLine("~MethodControllerImaging error: " + ex.Message); }
        }

        #endregion

        #region Overriden

        /// <summary>
        /// Process response on the command and do corresponding actions 
        /// </summary>
        /// <param name="args">Response event arguments</param>
        protected override void OnResponse(CmdResponseEventArgs args)
        {
            // Exceptions are only traced so that a bad response does not propagate into the
            // connector that raised the event.
            try
            {
                ProcessReaderResponse(args);
            }
            catch (Exception e)
            {
                Trace.WriteLine("MethodControllerImaging:OnResponse() error: " + e.Message);
                return;
            }
        }

        private void ProcessReaderResponse(CmdResponseEventArgs args)
        {
            Trace.WriteLine("MethodControllerImaging::Receiving response for the method@" + DateTime.Now.ToLongTimeString());
            Trace.WriteLine(_curEventNr.ToString() + " " + args.Message);

            // On an error response, any data already held is marked as Error and no event counting
            // happens.
            if (CheckErrorAndNotifySubscribers(args))
                return;

            // In real mode, a response with no current command has nothing to belong to and is
            // dropped. In simulation mode it is still counted.
            if (!_simMode && _curCmd == null)
                return;      // shouldnt reach here in real mode

            // The final expected event closes the run. Its message is stored as the run notes
            // together with the firmware versions.
            if (_curEventNr == EventCount)
            {
                Trace.WriteLine("MethodControllerMethodControllerImaging::OnResponse()-INFO response received");

                if (_instr is FluoroNG)
                {
                    _rdc.Notes = args.Message + "|FW:" + (_instr as FluoroNG).Config.FWVersion + "|PIC:" + (_instr as FluoroNG).V2Config.PICVersion;
                }
                else
                {
                    _rdc.Notes = args.Message + "|FW:" + _instr.Config.FWVersion + "|PIC:" + _instr.FluoroConfig.PICVersion;  // Udpate the FirmwareVersions
                }
                
                FireDataEvent(new RunMethodEventArgs(_curEventNr, false, 1, 1, 1));
                OnFinished();
            }
            else
            {
                // This is an intermediate well response. The flag lets EndRead know that END is
                // needed rather than a plain Stop.
                mReadWellRespnseReceived = true;
                FireDataEvent(new RunMethodEventArgs(_curEventNr, false, 1, 1, 1));
                // When the current command is already done, the event number is not advanced, so
                // the next response reuses the same number.
                if (!_simMode && _curCmd.IsDone())
                    return;
            }
            _curEventNr++;

        }

        private void ProcessEndReadResponse(CmdResponseEventArgs args)
        {
            Trace.WriteLine("MethodControllerImaging::Receiving response for the EndRead" + DateTime.Now.ToLongTimeString());
            try
            {
                if (CheckErrorAndNotifySubscribers(args))
                    return;

                // The event number is forced to a fixed value before the closing data event,
                // whatever count was reached during single-well reads.
                _curEventNr = 2; 
 
                FireDataEvent(new RunMethodEventArgs(_curEventNr, false, 1, 1, 1));
                OnFinished();
            }
            catch (Exception e)
            {
                Trace.WriteLine("MethodControllerImaging:OnResponse() error: " + e.Message);
                return;
            }
        }

        /// <summary>
        /// Returns true when the response carries an error, after subscribers have been told.
        /// Callers must then stop processing that response.
        /// </summary>
        private bool CheckErrorAndNotifySubscribers(CmdResponseEventArgs args)
        {
            if (args.Error != null)
            {
                if (_rdc != null && _rdc.HasData)
                    _rdc.SetAllDataState(WellStatus.Error);
                OnError(new RunMethodErrorEventArgs(args.Error));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Generate data container that corresponds adequatly to method
        /// </summary>
        protected override void CreateDataContainer()
        {
            // One Z layer is allocated per kinetic cycle. The container also spans the full plate,
            // not only the measured range.
            _rdc = new RawDataContainer(_mthd.Kinetic.NrCycles, _plt.Rows, _plt.Cols, 1, _mthd.ValuesPerWell, false, _mthd.MeasType, _mthd.MeasTech, 0);

            for (int row = _plt.MinRow; row <= _plt.MaxRow; row++)
                for (int col = _plt.MinCol; col <= _plt.MaxCol; col++)
                    if (_plt.MeasureWell(row, col))
                        _rdc.WellIsUsed[row - 1, col - 1] = true;                        

        }

        /// <summary>
        /// Creates queue of commands corresponding to this type of method 
        /// </summary>
        protected override void SetupQueue()
        {
            // The base queue is built first. This override only rewrites its tail, and
            // cuvette-integration queues are left unchanged.
            base.SetupQueue();

            if (_mthd.ProcessMode == ProcModes.CuvetteIntegration)
                return;

            object[] commands = _cmdQueue.ToArray();

            // At least two commands are assumed here, because both the last and the second-to-last
            // entries are read.
            InstrCmd lastCmd = commands[commands.Length - 1] as InstrCmd;

            // A last command with an empty first string is treated as a placeholder. It is
            // replaced below by a closing command.
            if (lastCmd.Commands[0] != string.Empty) // last command is filter changer closer, so we dont need to add one
                return;

            Queue queueWithCloseFilterLid = new Queue();

            // Both of the last two entries are left out. For example, with 5 queued commands,
            // entries 0 to 2 are kept and entry 3 is re-added as a copy.
            for (int i = 0; i < commands.Length - 2; i++)
            {
                queueWithCloseFilterLid.Enqueue(commands[i]);

            }

            InstrCmd cmdFW = commands[commands.Length - 2] as InstrCmd;

            // The copy keeps the same command strings, timeout and handler but expects one more
            // response than the original.
            InstrCmd cmdCloser = new InstrCmd(cmdFW.Commands, cmdFW.RespNr + 1, cmdFW.TimeOut, cmdFW.EventHandler);

            queueWithCloseFilterLid.Enqueue(cmdCloser);

            _cmdQueue = queueWithCloseFilterLid;
        }
 
        /// <summary>
        /// Translates commands of particular method into low level 
        /// </summary>
        /// <param name="ordKin">Ordinal kinetic number (used for kinetic only)</param>
        /// <param name="done">True means whole method has been translated and sent to reader correctly</param>
        /// <returns>Array of instrument commands</returns>
        protected override InstrCmd GetCommands(int ordKin, out bool done)
        {
            // Only cuvette integration builds its own single command here. Every other mode uses
            // the base translation.
            if (_mthd.ProcessMode != ProcModes.CuvetteIntegration)
                return base.GetCommands(ordKin, out done);

            int usedWells = _plt.WellsUsed;
            int onePassWellsUsed = usedWells;

            // This holds the column and row of each used well, in the order the commands are sent,
            // so responses can be mapped back to wells by their sequence number.
            _templWells = new Point[usedWells];


            ArrayList methodSequence = new ArrayList(usedWells);

            // Rows are walked in a serpentine pattern. Row 1 goes left to right, row 2 goes right
            // to left, and so on.
            bool leftToRight = true;

            for (int row = 1; row <= _plt.Rows; row++)
            {
                if (leftToRight)
                {
                    for (int col = 1; col <= _plt.Cols; col++)
                    {
                        if (!_plt.Wells.IsUsed(row, col)) continue;
                        // The third argument counts down from WellsUsed+1 to 2. For example, with
                        // 3 wells the values are 4, 3, 2, so the last well always gets 2, the same
                        // value ReadWell passes for a single well.
                        var mcmd = _mthd.GetCommands(col, row, onePassWellsUsed + 1, ordKin);
                        methodSequence.AddRange(mcmd);
                        // WellsUsed - onePassWellsUsed runs from 0 up to WellsUsed-1, giving the
                        // send order as the array index.
                        _templWells[_plt.WellsUsed - onePassWellsUsed] = new Point(col, row);
                        onePassWellsUsed--;
                    }
                }
                else
                {
                    for (int col = _plt.Cols; col > 0; col--)
                    {
                        if (!_plt.Wells.IsUsed(row, col)) continue;

                        var mcmd = _mthd.GetCommands(col, row, onePassWellsUsed + 1, ordKin);
                        methodSequence.AddRange(mcmd);
                        _templWells[_plt.WellsUsed - onePassWellsUsed] = new Point(col, row);
                        onePassWellsUsed--;
                    }
                }

                leftToRight = !leftToRight;
            }

            // All wells go out in one command, which expects EventCount-1 responses. done is
            // always true, because nothing is left to send afterwards.
            int respNr = EventCount - 1;
            var mcmd1 = (string[])methodSequence.ToArray(typeof(string));
            done = true;
            // The timeout is the estimated run time scaled by the timeout factor.
            var ret = new InstrCmd(mcmd1, respNr, (int)(EstimTime * _timeoutFaktor), OnResponse, true);
            return ret;
        }

        /// <summary>
        /// Prepare labware and send "start of method" event to subscribers (through data event)
        /// </summary>
        /// <param name="lab">Labware to prepare and start</param>
        /// <param name="automated">True means labware is loaded and started in automated mode (through middleware)</param>
        protected override void PrestartSetup(ILabware lab, bool automated)
        {
            base.PrestartSetup(lab, automated);

            // This is sent with no handler after the base preparation, so its reply is not tracked
            // by this controller.
            SendReaderCommand("GTIMEOFF", 2, null);
        }

        #endregion

        #region IPartialProcessing Members

        /// <summary>
        /// Returns supported method types for this controller and instrument
        /// </summary>
        public ProcModes SupportedProcessingModes
        {
            get { return ProcModes.CuvetteIntegration; }
        }

        /// <summary>
        /// Reads well with specified row and col number
        /// </summary>
        /// <param name="labware">Labware to process</param>
        /// <param name="row">Row number</param>
        /// <param name="col">Column number</param>
        public void ReadWell(ILabware labware, int row, int col)
        {
            // Every read clears the received flag, so EndRead only sends END if this or a later
            // well actually answered.
            lock (mSyncObject)
            {
                mReadWellRespnseReceived = false;
                // When idle, the layout is reduced to the one requested well and a full start is
                // made, in automated mode.
                if (State == ControllerState.Ready)
                {
                    _plt.Wells.Clear();
                    _plt.Wells.Add(row, col, "S", 1);
                    _plt.SetMinMax();

                    Start(labware, true);
                }
                else
                {
                    // While a run is active, only the first command string for the well is sent
                    // directly, with a fixed timeout of 45.
                    string[] methodSequence = _mthd.GetCommands(col, row, 2, 1);
                    SendReaderCommand(methodSequence[0], 45, OnResponse);
                }
            }
               
        }

        /// <summary>
        /// Finishes partial processing
        /// </summary>
        public void EndRead()
        {
            lock (mSyncObject)
            {
                // Only an active or paused run needs ending. In other states this does nothing.
                if (State == ControllerState.Running || State == ControllerState.Paused)
                {
                    // END is sent only after at least one well response; otherwise the run is
                    // stopped without it.
                    if (mReadWellRespnseReceived)
                        SendReaderCommand("END", (int)(EstimTime * _timeoutFaktor), ProcessEndReadResponse);
                    else
                        Stop();
                }
            }
        }
        #endregion

        #region IMethodController Members
        /// <summary>
        /// Return instance of partial processing controller
        /// </summary>
        /// <returns>Instance of partial processng controller</returns>
        public override IPartialProcessing GetPartialProcessingController()
        {
            return this;
        }

        /// <summary>
        /// Stop takes the same lock, so it cannot run in the middle of ReadWell or EndRead. EndRead
        /// can call it while holding the lock because Monitor locks are re-entrant.
        /// </summary>
        public override void Stop()
        {
            lock (mSyncObject)
            {
                base.Stop();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the object by calling virtual Dispose method if instance is not
        /// been disposed already
        /// </summary>
        public void Dispose()
        {
            if (!mDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                mDisposed = true;
            }
        }

        /// <summary>
        /// Performs disposing logic
        /// </summary>
        /// <param name="disposing">Indicates whether object is beeing explicitly
        /// disposed by the user</param>
        protected void Dispose(bool disposing)
        {
            // The disposing flag is ignored, so both the explicit and the finalizer paths end a
            // pending partial read.
            EndRead();
        }

        #endregion

        /// <summary>
        /// Sends reader dedicated comand
        /// </summary>
        /// <param name="command"></param>
        /// <param name="timeout"></param>
        /// <param name="commandEventHandler"></param>
        private void SendReaderCommand(string command, int timeout, CmdResponseEventHandler commandEventHandler)
        {
            try
            {
                // Without a handler, nrOfActions is 0 and Send receives true. With a handler, it
                // receives false.
                var nrOfActions = (commandEventHandler == null) ? 0 : -1;
                var cmd1 = new InstrCmd(command, 1 /* single response */, timeout, commandEventHandler);
                _conn.Send(cmd1, nrOfActions != -1);
            }
            catch (Exception e)
            {
                // Send failures are traced and reported through OnError instead of being thrown to
                // the caller.
                Trace.WriteLine("!!!!!Exception on command in MethodControllerImaging::SendReaderCommand(): " + e.Message);
                OnError(new RunMethodErrorEventArgs(e));
            }
            
        }

    }

}
