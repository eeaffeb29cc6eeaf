/*
 * Runs an absorbance detection method on a plate reader, either by sending a timed queue of
 * instrument commands or, when no instrument is connected, by simulating responses from a fast
 * timer. Both paths pass each response to OnResponse, which counts responses in blocks of 97 per
 * command: 96 well readings followed by one checksum response. Each reading is XORed into a
 * running checksum, converted to an absorbance, stored in the raw data container by cycle, well
 * and value index, and announced as a data event. After a checksum response the queue timer is
 * restarted for the next command, and the final checksum response fires the held-back last data
 * event and then completion. Stop sets a flag and, for a real run, shortens the queue timer so
 * that the next tick turns the flag into a cancellation error.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Timers;
using static Nordanix.ResourceReader.Resources;
using Nordanix.Utilities;
using Apex.Device.Communication;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Device.Methods
{
    using System.Collections.Generic;

    /// <summary>
    /// MethodController2010 class
    /// </summary>
    public class MethodController2010 : MethodControllerBase
    {
        #region Fields

        private readonly IDetectMethod mDetectMethod;
        private readonly ILayout mLayout;
        private readonly IInstrument mInstrument;
        private RawDataContainer mDataContainer;
        private readonly ICmdConnector mCmdConnector;
        /// <summary>
        /// Drives the real run: each tick sends at most one queued command, and the timer stays
        /// stopped while a command is being answered until OnResponse restarts it.
        /// </summary>
        private Timer mQueueTimer;
        /// <summary>
        /// Drives simulation: each tick fakes one response and restarts the timer until
        /// TotalNrOfResponses responses have been handled.
        /// </summary>
        private Timer mSimulationTimer;
        /// <summary>
        /// 1-based count of responses handled, checksum responses included; it decides whether a
        /// response is a reading or a checksum (every 97th) and where a reading is stored.
        /// </summary>
        private int mCurEventNr;
        /// <summary>
        /// 1-based number given to each data event; it rises only on readings, so the last reading
        /// of the run is numbered EventCount.
        /// </summary>
        private int mFireDataEventNr;
        /// <summary>
        /// Command currently being answered; it stays null until the first dequeue, so OnResponse
        /// ignores earlier responses from a connected instrument.
        /// </summary>
        private InstrCmd mCurCmd;
        private Queue<InstrCmd> mCmdQueue;
        /// <summary>
        /// Multiplies AbsMethod2010.MinimumInterval to give each command's response timeout.
        /// </summary>
        private const double TimeoutFaktor = 1.2;
        /// <summary>
        /// Set once at construction and false whenever no instrument is connected, so simulated
        /// checksum responses are never checked.
        /// </summary>
        private readonly bool mValidateChecksum;
        /// <summary>
        /// XOR of every character of every reading since the last checksum response; reset to 0
        /// after each checksum response is accepted.
        /// </summary>
        private byte mCheckSum;
        private bool mStopRequested;
        /// <summary>
        /// Serialises a queue timer tick with Stop's restart of the same timer.
        /// </summary>
        private readonly object mStopSync = new object();
        /// <summary>
        /// Cleared once the first detection command has rescheduled the start times of the later
        /// cycles.
        /// </summary>
        private bool mFirstCommand = true;
        /// <summary>
        /// Absorbance ceiling: overflow readings are stored as this value and parsed readings are
        /// capped at it.
        /// </summary>
        private const double MaxReadValue = 3.3;
        /// <summary>
        /// Last reading of the run, stored without raising its event until the final checksum
        /// response has passed.
        /// </summary>
        private RunMethodEventArgs mLastDataEvent;

        #endregion

        #region Construction

        /// <summary>
        /// generates the method controller
        /// </summary>
        public static IMethodController Generate(IDetectMethod method, ILayout lt, IInstrument instr,
                                                 ICmdConnector connector)
        {
            // Only absorbance methods are accepted; any other measurement technique throws before
            // a controller is created.
            if (method.MeasTech != MeasureTech.Absorbance)
            {
                throw new InvalidOperationException(Text.GetText("DetectTechNotSupported"));
            }

            return new MethodController2010(method, lt, instr, connector);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private MethodController2010(IDetectMethod method, ILayout lt, IInstrument instr, ICmdConnector connector)
        {
            mDetectMethod = method;
            mLayout = lt;
            mInstrument = instr;
            mCmdConnector = connector;

            // Checksum checking needs both a connected instrument and the ValidateChecksum
            // setting, which is read with true as its default.
            mValidateChecksum = mInstrument.Connected && bool.Parse(AppSetting.All.Instrument["ValidateChecksum", true].ToString());
        }

        #endregion

        /// <summary>
        /// Getter for the number of events the controller will raise(NOT supported by the ICS Main-Version)
        /// </summary>
        public override int EventCount
        {
            // One reading per well for 96 wells on each pass, so 2 values per well and 3 cycles
            // give 96 × 2 × 3 = 576 data events; checksum responses are not counted.
            get { return 96 * mDetectMethod.ValuesPerWell * (int) mDetectMethod.Kinetic.NrCycles; }
        }

        /// <summary>
        /// Getter for the estimated time the method will take to complete
        /// </summary>
        public override float EstimTime
        {
            get
            {
                // Kinetic runs take cycles × values per well × interval, e.g. 5 × 2 × 30 = 300;
                // otherwise the minimum interval stands in for the cycle count.
                return mDetectMethod.IsKinetic
                    ? ((int) mDetectMethod.Kinetic.NrCycles * mDetectMethod.ValuesPerWell * (int) mDetectMethod.Kinetic.Interval)
                    : (AbsMethod2010.MinimumInterval * mDetectMethod.ValuesPerWell * (int) mDetectMethod.Kinetic.Interval);
            }
        }

        /// <summary>
        /// Execute the method
        /// </summary>
        /// <param name="lab">Labware on which apply the method</param>
        /// <param name="automated">Indicates whether this method is run automatically</param>
        public override void Start(ILabware lab, bool automated)
        {
            // A call in any state other than Ready is ignored without an error.
            if (State != ControllerState.Ready)
            {
                return;
            }

            if (mLayout.WellsUsed == 0)
            {
                throw new ArgumentException(Text.GetText("YouMustSelect1WellAtMinimum"));
            }

            Trace.WriteLine("Starting the method: " + mDetectMethod);
            mStopRequested = false;

            // The container must exist before either path starts, because responses are stored
            // into it.
            CreateDataContainer();

            if (mInstrument.Connected)
            {
                StartReal(lab);
            }
            else
            {
                StartSimulated();
            }

            base.Start(lab, automated);
        }

        /// <summary>
        /// Cancels the method.
        /// </summary>
        public override void Stop()
        {
            Trace.WriteLine("Stopping the method");

            if (IsCompleted)
            {
                return;
            }

            // The flag is read by the next tick of whichever timer is running, and that tick
            // raises the cancellation error.
            mStopRequested = true;

            // Nothing more is needed in simulation, because the simulation timer ticks every 10
            // ms.
            if (!mInstrument.Connected)
            {
                return;
            }

            // While the connector is active, the queue timer is restarted by OnResponse once the
            // command is done; a 200 ms interval makes that next tick come soon so it can cancel.
            if (mCmdConnector.Active)
            {
                mQueueTimer.Interval = 200;
                return;
            }

            // If a tick currently holds the lock, Stop leaves the timer alone.
            if (!System.Threading.Monitor.TryEnter(mStopSync))
            {
                return;
            }

            // Restarting with 200 ms makes the next tick pick up the stop flag soon instead of
            // waiting out a long delay between cycles.
            mQueueTimer.Stop();
            mQueueTimer.Interval = 200;
            mQueueTimer.Start();
            System.Threading.Monitor.Exit(mStopSync);
        }

        #region System.Timers.Timer management

        /// <summary>
        /// Called when method was canceled by the user
        /// </summary>
        private void FireCanceldByUser()
        {
            // Cancellation is reported through the error event with code 140.
            DeviceException ec = new DeviceException(Text.GetText("DeviceFluoroError140"), Text.GetText("N/A"), "140", 0);
            OnError(new RunMethodErrorEventArgs(ec));
        }

        /// <summary>
        /// runs the method on the device
        /// </summary>
        /// <param name="lab">labware to use</param>
        private void StartReal(ILabware lab)
        {
            // Check for errors
            string errorMessage = Config2010.CheckInstrumentErrors(mInstrument);
            // Any pending instrument error prevents the run from starting.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new ApplicationException(Text.GetText(errorMessage));
            }

            mInstrument.CheckFilters(mDetectMethod, false, false, true);
            // Both counters start at 1 for a new run.
            mFireDataEventNr = mCurEventNr = 1;
            SetupQueue();

            mQueueTimer = new Timer();
            mQueueTimer.Elapsed += QueueTimerOnElapsed;
            mQueueTimer.Interval = 200;

            Trace.WriteLine("Starting the method, estimated time: " + EstimTime);
            mQueueTimer.Start();
        }

        /// <summary>
        /// callback for each command in queue
        /// </summary>
        private void QueueTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            lock (mStopSync)
            {
                // Stopped at the start of every tick; it restarts here only while waiting for a
                // start time, otherwise through OnResponse after the sent command is done, or
                // through Stop.
                mQueueTimer.Stop();

                if (mStopRequested)
                {
                    FireCanceldByUser();
                    // The cancellation error is raised before base.Stop is called.
                    base.Stop();
                    return;
                }

                Trace.Write("MethodController2010::_queueTimer_Tick()");
                // An empty queue means a tick arrived after every command had been sent, which is
                // reported as an error.
                if (mCmdQueue.Count == 0)
                {
                    Trace.WriteLine(" - Invalid Operation");
                    OnError(new RunMethodErrorEventArgs(new InvalidOperationException()));
                    return;
                }

                var msg = string.Empty;

                // Wait for the start time of the next detection command to arrive
                if (mCmdQueue.ToArray()[0].Detection && mCmdQueue.ToArray()[0].EarliestTimeToStart.Ticks >= DateTime.Now.Ticks)
                {
                    // A detection command whose start time is still ahead is polled every 200 ms
                    // without being dequeued; commands that are not detection commands are never
                    // held back.
                    mQueueTimer.Interval = 200;

                    msg = string.Format(" - waiting for next start time ... {0} < {1}", mCmdQueue.ToArray()[0].EarliestTimeToStart.ToString(CultureInfo.InvariantCulture), DateTime.Now.ToString(CultureInfo.InvariantCulture));
                    LoggerFactory.Logger.Info(msg);
                    mQueueTimer.Start();
                    return;
                }

                msg = string.Format("Done. TimeInformation: {0} <= {1}", mCmdQueue.ToArray()[0].EarliestTimeToStart.ToString(CultureInfo.InvariantCulture), DateTime.Now.ToString(CultureInfo.InvariantCulture));
                LoggerFactory.Logger.Info(msg);

                // mCurCmd is set before sending so that OnResponse accepts this command's
                // responses.
                mCurCmd = mCmdQueue.Dequeue();
                LoggerFactory.Logger.Info("Running Command at : " + mCurCmd.EarliestTimeToStart.ToLongTimeString());

                if (mFirstCommand)
                {
                    // The initial cycle run might take longer than expected,
                    // update the subsequent commands accordingly
                    if (mCurCmd.Detection && mDetectMethod.IsKinetic && mDetectMethod.ProcessMode != ProcModes.EndPoint)
                    {
                        DateTime timeStamp = default(DateTime);
                        int tag = -1;
                        foreach (var t in mCmdQueue)
                        {
                            if (t.Detection)
                            {
                                // Tag holds the 1-based cycle number from SetupQueue; commands of
                                // one cycle share a single start time.
                                int think = int.Parse(t.Tag.ToString());
                                if (tag != think)
                                {
                                    tag = think;
                                    // Current time truncated to whole seconds plus interval ×
                                    // (cycle − 1) + 0.875 s: with a 30 s interval at 10:00:00.6,
                                    // cycle 3 gets 10:00:00 + 60 s + 0.875 s = 10:01:00.875, and
                                    // remaining cycle 1 commands get 10:00:00.875.
                                    timeStamp = t.EarliestTimeToStart = new DateTime(DateTime.Now.Year,
                                                                                     DateTime.Now.Month,
                                                                                     DateTime.Now.Day,
                                                                                     DateTime.Now.Hour,
                                                                                     DateTime.Now.Minute,
                                                                                     DateTime.Now.Second, 0).AddSeconds(t.EstimatedTime * (think - 1) + 1 - 0.125);
                                }
                                else
                                {
                                    t.EarliestTimeToStart = timeStamp;
                                }

                                msg = string.Format("TimeInfo: {0}: {1} (Now: {2})", t.Tag, t.EarliestTimeToStart.ToString(CultureInfo.InvariantCulture), DateTime.Now.ToString(CultureInfo.InvariantCulture));
                                LoggerFactory.Logger.Info(msg);

                                // Cleared only if a detection command was found among the
                                // remaining commands.
                                mFirstCommand = false;
                            }
                        }
                    }
                }

                // This delay runs only after OnResponse restarts the timer when the command is
                // done, so it is the pause after the command's last response.
                mQueueTimer.Interval = mCurCmd.NextCmdDelay;

                try
                {
                    // A send failure is reported through the error event and leaves the queue
                    // timer stopped.
                    mCmdConnector.Send(mCurCmd, false);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("!!!!!Exception on command in MethodController::_queueTimer_Tick(): " + e.Message);
                    OnError(new RunMethodErrorEventArgs(e));
                    return;
                }
            }

            // It is good have a slight delay between mQueueTimer.Stop() and mQueueTimer.Start()         
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Builds an empty result container with one cycle per kinetic cycle, the layout's rows and
        /// columns and ValuesPerWell values per well, then marks measured wells and sets each
        /// cycle's start time.
        /// </summary>
        protected void CreateDataContainer()
        {
            mDataContainer = new RawDataContainer((int) mDetectMethod.Kinetic.NrCycles.Value,
                                                  mLayout.Rows,
                                                  mLayout.Cols,
                                                  1,
                                                  mDetectMethod.ValuesPerWell,
                                                  false,
                                                  mDetectMethod.MeasType,
                                                  mDetectMethod.MeasTech,
                                                  0);

            for (int row = mLayout.MinRow; row <= mLayout.MaxRow; row++)
            {
                for (int col = mLayout.MinCol; col <= mLayout.MaxCol; col++)
                {
                    if (mLayout.MeasureWell(row, col))
                    {
                        // Layout coordinates are 1-based, container indexes 0-based.
                        mDataContainer.WellIsUsed[row - 1, col - 1] = true;
                    }
                }
            }

            // cycle no is zero based
            for (int cycleNo = 0; cycleNo < (int) mDetectMethod.Kinetic.NrCycles; cycleNo++)
            {
                // With a 60 s interval, cycle 0 starts at 0 s and cycle 2 at 120 s.
                mDataContainer.CycleDataArray[cycleNo].CycleTime = cycleNo*(double) mDetectMethod.Kinetic.Interval.Value;
            }
        }

        #endregion

        #region Simulation mode

        /// <summary>
        /// simulates the method on the device
        /// </summary>
        private void StartSimulated()
        {
            mSimulationTimer = new Timer();
            mSimulationTimer.Elapsed += SimulationTimerOnElapsed;
            // A 10 ms tick lets a simulated run finish much faster than a real one.
            mSimulationTimer.Interval = 10;
            mFireDataEventNr = mCurEventNr = 1;
            mSimulationTimer.Start();
        }

        /// <summary>
        /// Callback for each data response
        /// </summary>
        private void SimulationTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Stopped first so each tick produces exactly one response before deciding whether to
            // continue.
            mSimulationTimer.Stop();

            if (mStopRequested)
            {
                // Raises the cancellation error and leaves the simulation timer stopped.
                FireCanceldByUser();
                return;
            }

            if (IsChecksumResponse)
            {
                // Checksum responses get a fixed message, which is never validated because
                // mValidateChecksum is false without an instrument.
                OnResponse(new CmdResponseEventArgs("CL", mCurEventNr, null)); //zero checksum
            }
            else
            {
                // Fake readings put the well number in the tens and the cycle (kinetic) or 0-based
                // block index in the units: well 13 of kinetic cycle 1 gives 131, sent as "0131"
                // and stored as 0.131; the 3300 cap equals MaxReadValue after division by 1000.
                int nn = DataEventNrInPlate*10;
                nn += (mDetectMethod.IsKinetic ? (PlateIndex/mDetectMethod.ValuesPerWell) + 1 : PlateIndex);
                nn = Math.Min(nn, 3300);
                OnResponse(new CmdResponseEventArgs(nn.ToString("D4", CultureInfo.InvariantCulture), mCurEventNr, null));
            }


            // OnResponse has already advanced mCurEventNr, so ticking ends once response number
            // TotalNrOfResponses has been handled.
            if (mCurEventNr <= TotalNrOfResponses)
            {
                mSimulationTimer.Start();
            }
        }

        #endregion

        /// <summary>
        /// Called when a response was received by the instrument
        /// </summary>
        /// <param name="args">Response</param>
        protected void OnResponse(CmdResponseEventArgs args)
        {
            // Handles every response of both paths in order; mCurEventNr decides between checksum
            // and reading and is advanced at the end unless an early return skips it.
            Trace.WriteLine("MethodController2010::Receiving response for the method@" + DateTime.Now.ToLongTimeString());
            Trace.WriteLine(mCurEventNr + " " + args.Message);

            // Error occurred?
            if (args.Error != null)
            {
                // An error response marks stored data as Error and returns without advancing the
                // event counter.
                SetAllDataToError();
                OnError(new RunMethodErrorEventArgs(args.Error));
                return;
            }

            if (mInstrument.Connected && mCurCmd == null)
            {
                // Ignore responses from the keep Alive
                return;
            }

            if (IsChecksumResponse)
            {
                // A mismatch marks all data as Error and reports it; the simulation timer, if any,
                // is stopped as well.
                if(mValidateChecksum && !ValidateChecksum(args.Message))
                {
                    SetAllDataToError();
                    OnError(new RunMethodErrorEventArgs(new ApplicationException(Text.GetText("ChecksumValidationFailed"))));
                    if (mSimulationTimer != null)
                    {
                        mSimulationTimer.Stop();
                    }
                    return;
                }

                // Instrument errors are checked again after every command's checksum response.
                string errorMessage = Config2010.CheckInstrumentErrors(mInstrument);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    SetAllDataToError();
                    OnError(new RunMethodErrorEventArgs(new ApplicationException(Text.GetText(errorMessage))));
                    return;
                }

                // Each command's checksum starts again from zero.
                mCheckSum = 0;
                // Final response of the run: the held-back last reading is announced only now,
                // followed by completion.
                if (mCurEventNr == TotalNrOfResponses)
                {
                    if (mLastDataEvent != null)
                    {
                        FireDataEvent(mLastDataEvent);
                    }
                    OnFinished();
                }
                else
                {
                    // Done with one command and no more events will come
                    // -> Start timer for next command
                    if (mInstrument.Connected && mCurCmd.IsDone())
                    {
                        // The interval was already set to the command's NextCmdDelay when it was
                        // sent.
                        mQueueTimer.Start();
                    }
                }
            }
            else
            {
                // The second-to-last response is the run's last reading; consumers receive its
                // event only after the final checksum has passed.
                if (mCurEventNr == TotalNrOfResponses - 1)
                {
                    mLastDataEvent = ParseAndStoreValue(args.Message, true);
                }
                else
                {
                    ParseAndStoreValue(args.Message);
                }
            }

            mCurEventNr++;
            Trace.WriteLine("MethodController2010::OnResponse()-DONE");
        }

        /// <summary>
        /// Sets all well data in data container to ERROR state
        /// </summary>
        private void SetAllDataToError()
        {
            // Only a container that already holds data is changed.
            if (mDataContainer != null && mDataContainer.HasData)
            {
                mDataContainer.SetAllDataState(WellStatus.Error);
            }
        }

        /// <summary>
        /// Finishes the running XOR with the character C, turns the resulting byte into a character
        /// and compares it with the second character of the reader's response; a running value of
        /// 0x41 XOR 'C' (0x43) gives 0x02.
        /// </summary>
        private bool ValidateChecksum(string cs)
        {
            AddToChecksum("C");
            var calcVal = char.ConvertFromUtf32(mCheckSum);
            string msg =
                string.Format(
                    "ValidateChecksum() - calculated checksum (C{0}) / reader checksum  ({1})",
                    calcVal, cs);

            Trace.WriteLine(msg);
            LoggerFactory.Logger.Info(msg);

            return (calcVal[0] == cs[1]);
        }

        private void AddToChecksum(string val)
        {
            char[] chars = val.ToCharArray();
            foreach (var c in chars)
            {
                // Each character is cut to its low byte before the XOR.
                mCheckSum ^= (byte)c;
            }
        }

        private int DataEventNrInPlate
        {
            // 1 to 96 for readings, 0 for the checksum response that ends each block.
            get { return mCurEventNr % 97; }
        }

        private int PlateIndex
        {
            // 0-based index of the 97-response block, i.e. of the command: events 1–97 give 0,
            // events 98–194 give 1.
            get { return ((mCurEventNr - 1) / 97); }
        }

        private RunMethodEventArgs ParseAndStoreValue(string val, bool doNotNotify = false)
        {
            RunMethodEventArgs args = null;

            try
            {
                AddToChecksum(val);

                // DataEventNr is 1 based!
                int wellIndex = DataEventNrInPlate - 1;
                // Blocks run value by value within a cycle: with 2 values per well, event 110 lies
                // in block 1, so cycle 1 / 2 + 1 = 1 and value 1 % 2 + 1 = 2, while well index 110
                // % 97 − 1 = 12 gives row 2, column 1.
                int plateIndex = PlateIndex / mDetectMethod.ValuesPerWell + 1;
                int wavelengthPhaseIndex = PlateIndex % mDetectMethod.ValuesPerWell + 1;

                // Wells are numbered row by row on a 12-column plate.
                int row = (wellIndex / 12) + 1;
                int col = (wellIndex % 12) + 1;
                const int plateNo = 1;

                // Event args are built for every reading, so mFireDataEventNr advances even for
                // wells the layout does not measure; only measured wells are stored.
                args = new RunMethodEventArgs(mFireDataEventNr++, false, plateIndex, plateIndex, row, row, col, col, wavelengthPhaseIndex, plateNo, false);
                if (mLayout.MeasureWell(row, col))
                {
                    double value;
                    WellStatus state = InterpretSingleDataValue(val, out value);
                    StoreDataPoint(col, row, plateIndex, wavelengthPhaseIndex, plateNo, value, state);
                }

                if (!doNotNotify)
                {
                    FireDataEvent(args);
                }
            }
            catch (Exception exc)
            {
                // Parse failures are only traced; the response still counts and null may be
                // returned.
                Trace.WriteLine(string.Format("UNEXPECTED: {0} while parsing the current response", exc.Message));
            }

            return args;
        }

        private int TotalNrOfResponses
        {
            // ValuesPerWell × cycles blocks of 97 responses, i.e. the EventCount readings plus one
            // checksum per block: 2 × 3 + 576 = 582 = 6 × 97.
            get { return mDetectMethod.ValuesPerWell * (int)mDetectMethod.Kinetic.NrCycles + EventCount; }
        }

        private void FireDataEvent(RunMethodEventArgs arg)
        {
            try
            {
                // Exceptions from event subscribers are traced and swallowed so response handling
                // continues.
                OnDataReceived(arg);
            }
            catch (Exception e)
            {
                Trace.WriteLine("UNEXPECTABLE :" + e.Message);
            }
        }

        private void StoreDataPoint(int x, int y, int z, int ptCol, int ptRow, double d, WellStatus s)
        {
            Trace.WriteLine(string.Format("Adding:({0},{1},{2})[{4},{5}]={3}", z, x, y, d, ptCol, ptRow));
            // x is the column, y the row and z the 1-based cycle; for this controller the point
            // lands at [0, value index − 1].
            mDataContainer.CycleDataArray[z - 1].WellArray[y - 1, x - 1].put(ptRow - 1, ptCol - 1, d);
            mDataContainer.CycleDataArray[z - 1].WellArray[y - 1, x - 1].putStatus(ptRow - 1, ptCol - 1, s);
        }

        private WellStatus InterpretSingleDataValue(string dataValue, out double interpretedValue)
        {
            try
            {
                // The reading 8888 is stored as NaN with Error status.
                if (dataValue == "8888")
                {
                    interpretedValue = double.NaN;
                    return WellStatus.Error;
                }

                // The reading 9999 is stored as the 3.3 ceiling with Overflow status.
                if (dataValue == "9999")
                {
                    interpretedValue = MaxReadValue;
                    return WellStatus.Overflow;
                }

                // Readings are thousandths: "1234" becomes 1.234, rounded to 4 decimals, while
                // "3500" becomes 3.5 and is capped at 3.3 but still marked OK; en-US parsing keeps
                // the result independent of the machine's culture.
                interpretedValue = Math.Min(Math.Round(double.Parse(dataValue, new CultureInfo("en-US", false)) / 1000, 4), MaxReadValue);
                return WellStatus.OK;
            }
            catch (Exception)
            {
                // Any reading that cannot be parsed is stored as NaN with Error status.
                interpretedValue = Double.NaN;
                return WellStatus.Error;
            }
        }

        protected void SetupQueue()
        {
            // Fills the queue with the commands from AbsMethod2010.GenerateMeasCmd, regenerated
            // for every cycle and tagged with its 1-based cycle number.
            mCmdQueue = new Queue<InstrCmd>();

            int nrOfCyclesLeft = (int) mDetectMethod.Kinetic.NrCycles;
            int cycleNr = 1;
            while (nrOfCyclesLeft > 0)
            {
                int delay = 100;
                // Milliseconds: one cycle interval plus 100 ms, from which each command of the
                // cycle then subtracts Interval.Min.
                int estimatedTimeDiff = ((int) mDetectMethod.Kinetic.Interval*1000) + 100;

                // The actual command sequence for a single cycle
                string[] meas = AbsMethod2010.GenerateMeasCmd(mDetectMethod);

                for (int i = 0; i < meas.Length; i++)
                {

                    //Assuming that there is no delay after the last command we must compensate for having waited too long
                    //by reducing the delay with one cycle time subtracted for each command executed during the cycle

                    estimatedTimeDiff -= (int) mDetectMethod.Kinetic.Interval.Min*1000;

                    // Set next delay after one complete cycle
                    if ((i + 1) == meas.Length)
                    {
                        // With a 30 s interval, Interval.Min of 10 and two commands, 30 100 − 10
                        // 000 − 10 000 = 10 100 ms becomes the delay after the cycle's last
                        // command; earlier commands keep 100 ms.
                        delay = estimatedTimeDiff;
                    }

                    // No delay is shorter than 100 ms, even if the subtraction went negative.
                    delay = delay < 100 ? 100 : delay;

                    // Each command expects 97 responses (96 readings and the checksum) within
                    // MinimumInterval × 1.2, truncated to an integer.
                    var cycleCmd = new InstrCmd(new[] {meas[i]}, 97, (int) (AbsMethod2010.MinimumInterval*TimeoutFaktor),
                                                new CmdResponseEventHandler(OnResponse), true)
                        {
                            // Commands of the last cycle always wait only 100 ms.
                            NextCmdDelay = nrOfCyclesLeft == 1 ? 100 : delay,
                            EstimatedTime = (double) mDetectMethod.Kinetic.Interval,
                            Tag = cycleNr
                        };
                    mCmdQueue.Enqueue(cycleCmd);
                }

                nrOfCyclesLeft--;
                cycleNr++;
            }
        }

        #region IMethodController Members

        /// <summary>
        /// Getter for the datacontainer with the results of the method
        /// </summary>
        public override RawDataContainer Data
        {
            get { return mDataContainer; }
        }

        /// <summary>
        /// Gets the time (in seconds) used by the instrument to execute the taskspecified at the end of the method
        /// </summary>
        public override float SequenceAfterMethodTime
        {
            get { return 0; }
        }

        /// <summary>
        /// Getter for the REAL estimated time the method will take to complete
        /// </summary>
        public override float RealEstimTime
        {
            get { return EstimTime; }
        }

        /// <summary>
        /// Getter for the method.
        /// </summary>
        public override IMethod Method
        {
            get { return mDetectMethod; }
        }

        #endregion

        public bool IsChecksumResponse
        {
            get
            {
                // After 96 readings, every 97th response is the command's checksum response.
                return ((mCurEventNr % 97) == 0);
            }
        }
    }
}
