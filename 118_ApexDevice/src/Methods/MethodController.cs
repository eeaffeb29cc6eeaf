/*
 * Runs one detection method on a Fluoro instrument over the wells chosen in a layout, in either
 * simulated or real mode, and collects the results into a RawDataContainer. In real mode,
 * SetupQueue fills a queue of InstrCmd objects. _queueTimer_Elapsed sends them one at a time, and
 * each response handler restarts the timer, so the queue only moves forward when the previous
 * command has answered. OnResponse counts responses in _curEventNr. ParseResponse turns that count
 * into a cycle and well range, ParseResponseChunk stores the values, and the response numbered
 * EventCount finishes the run. In simulated mode, the data container is filled up front from a
 * file or random numbers, and _simTimer feeds empty responses through the same OnResponse path.
 * The call order is constructor, then Start, then StartReal or StartSimulated; StopSync serialises
 * the queue tick, Stop and the decision to restart the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Apex.Device.Communication;
using Apex.Device.Methods;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Utils;
using Nordanix;
using Nordanix.ResourceReader;
using Nordanix.Utilities;
using GALRARIX.CommonComponents.Logging;
using MeasureType = Apex.Extensibility.Interfaces.MeasureTypes;

namespace Apex.Device.Methods
{
	public class MethodController : MethodControllerBase, ILayoutProvider
	{
		protected DetectMethodBase _mthd;
		protected ICmdConnector _conn;
		protected ILayout _plt;
		protected Fluoro _instr;
		protected RawDataContainer _rdc = null;
		/// <summary>
		/// 1-based number of the response expected next; StartReal and StartSimulationTimer set it
		/// to 1, and OnResponse increments it after each non-error response. When it equals
		/// EventCount, the response is treated as the final one.
		/// </summary>
		protected int _curEventNr = 0;
		/// <summary>
		/// Non-generic queue of InstrCmd objects, built by SetupQueue and consumed one element per
		/// tick of _queueTimer.
		/// </summary>
		protected Queue _cmdQueue;
		/// <summary>
		/// Stopped at the start of every tick and restarted only by a response handler, or by the
		/// 200 ms polling branch of the tick itself.
		/// </summary>
		protected System.Timers.Timer _queueTimer;
		/// <summary>
		/// Last command taken from the queue; OnResponse reads its Detection, EstimatedTime and
		/// IsDone, and in real mode ignores responses while it is null.
		/// </summary>
		protected InstrCmd _curCmd;
		protected System.Timers.Timer _simTimer;
		private Nordanix.ResourceReader.Resources _stringResource;
		/// <summary>
		/// Plate mode only: maps a 1-based logical well index (stored at index-1) to its (column,
		/// row) position, in the serpentine order built by GetCommands.
		/// </summary>
		protected System.Drawing.Point[] _templWells;
		protected bool _simMode = true;
		protected int _simEventDelay = 250;
		protected string _simFile = "";
		/// <summary>
		/// Multiplier applied to estimated times to get command timeouts; the constructor replaces
		/// this default from the application settings.
		/// </summary>
		protected float _timeoutFaktor = 1.5f;
		private MethodPendingEventArgs _pendingArgs;
		/// <summary>
		/// Number of cycles already timed; a response covering exactly cycle _nextCycle + 1 is the
		/// one that gets its cycle time measured.
		/// </summary>
		private int _nextCycle = 0;
		/// <summary>
		/// Reset when the first cycle is timed; every measured cycle time is the elapsed time since
		/// this moment.
		/// </summary>
		private DateTime _startTime = DateTime.Now;
		/// <summary>
		/// Five-second timer created in StartReal; while it is enabled, Stop_Internal returns
		/// without sending anything to the instrument.
		/// </summary>
		private System.Timers.Timer _onFinishedTimer;
		private int _onFinishedParam;
		/// <summary>
		/// True only while Stop holds StopSync; the queue tick checks it to abandon the remaining
		/// queue.
		/// </summary>
		private bool _stopRequested = false;
		/// <summary>
		/// Ensures the kinetic start timestamps are computed only once, at the first kinetic
		/// detection command taken from the queue.
		/// </summary>
		private bool mFirstCommand = true;

		public MethodController(DetectMethodBase method, ILayout lt, IInstrument instr, ICmdConnector connector)
		{
			_plt = lt;
			// The layout is checked before anything else, so a null layout throws before the
			// connector subscription is made.
			if (_plt == null)
			{
				throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("AdjustController_Layoutmustnotbeempty"));
			}

			_mthd = method;
			_conn = connector;
			if (_conn != null)
			{
				// This subscription is removed again in OnFinished and OnError, so async messages
				// only raise errors while a run is alive.
				_conn.ConnectionStatusChanged += ConnOnConnectionStatusChanged;
			}
			// Only Fluoro instruments are accepted; any other IInstrument throws
			// NotSupportedException.
			if (instr is Fluoro)
			{
				_instr = (Fluoro)instr;
			}
			else
			{
				throw new NotSupportedException(Nordanix.ResourceReader.Resources.Text.GetText("AdjustController_TypeInstrumentNotSupported"));
			}
			
			_mthd.PlateFormat = _plt.PlateFormat;
		
			// Initial mode only; Start checks the connection again and picks the mode from its
			// state at that moment.
			if (_instr.Connected)
			{
				_simMode = false;
			}
			else
			{
				_simMode = true;
			}

			// The setting defaults to "250" and gets 1 ms added, so the default simulated delay is
			// 251 ms; a non-numeric value makes int.Parse throw out of the constructor.
			string timeVal = AppSetting.All.Instrument["SimulatedEventDelay(ms)", "250"].ToString();
			if (timeVal.Length > 0)
			{
				_simEventDelay = int.Parse(timeVal) + 1;  // maybe need to be smore than 250ms for bigger plates and bigger wells
			}

			// Parsed with en-US culture, so the decimal separator is a point. Values strictly
			// between 0 and 1 become 20, for example "0.5" gives 20. A value of 0 or a negative
			// value is kept as parsed.
			timeVal = AppSetting.All.Instrument["MethodTimeoutFactor", "5"].ToString();
			try
			{
				if (timeVal.Length > 0)
				{
					_timeoutFaktor = float.Parse(timeVal, new CultureInfo("en-US", false));
					if (_timeoutFaktor > 0 && _timeoutFaktor < 1)
                    {
						_timeoutFaktor = 20;
                    }
				}

				// An ArgumentException from the parse or from this assignment is swallowed. If the
				// parse throws it, ProcessMode is not copied from the layout.
				_mthd.ProcessMode = _plt.MeasurementDirection;
			}
			catch (ArgumentException)
			{
			}

			// Runs after PlateFormat and ProcessMode are set, so the method sees the final layout
			// settings.
			_mthd.OnLayoutChanged(_plt);
			_stringResource = Nordanix.ResourceReader.Resources.Text;
		}

		private void ConnOnConnectionStatusChanged(object sender,
			ConnectionStatusChangedArgs connectionStatusChangedArgs)
		{
			// An async message counts as an error only for a running kinetic method between queue
			// ticks, that is, while _queueTimer is enabled and waiting. The queue is then halted
			// and the message is converted by the instrument into the reported error.
			if (connectionStatusChangedArgs.Status == ConnectionStatus.AsyncMessageReceived
				&& !IsCompleted
				&& _mthd.IsKinetic
				&& _queueTimer != null
				&& _queueTimer.Enabled)
			{
				_queueTimer.Stop();
				this.OnError(
					new RunMethodErrorEventArgs(
						_instr.CheckDeviceMessage(connectionStatusChangedArgs.ErrorMessage)));
			}
		}

   		/// <summary>
         /// If not empty on simulated mode it creates and returns a raw data container if the name is correct and the file does exists 
		 /// if the value is "Random" the data container will be dandomly created.
        /// eg: "C:/ProgramData/Apex Settings/SimulatedFile.asc"
        /// </summary>		
        public string SimulatedDataFile
		{
			get { return _simFile; }
			set { _simFile = value; }
		}

      	public override void Start(ILabware lab, bool automated)
		{
			// A start request in any state other than Ready is ignored silently, without an
			// exception.
			if (State != ControllerState.Ready)
			{
				return;
			}

			Trace.WriteLine("Starting the method on " + System.Threading.Thread.CurrentThread.ManagedThreadId);
			
			Trace.WriteLine(_mthd);

			// The method's technique is intersected with the instrument's supported techniques; an
			// intersection equal to Undefined means the technique is not supported.
			if ((_instr.GetSupportedTechniques(false) & _mthd.MeasTech) == MeasureTech.Undefined)
			{
				throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("DetectTechNotSupported"));
			}
			if (lab == null)
			{
				throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("LabwareNullError"));
			}

			// Hook for derived controllers; it runs after validation and before the mode is
			// chosen.
			PrestartSetup(lab, automated);

			Trace.WriteLine("********************** Instrument: " + _instr.GetType().UnderlyingSystemType.ToString()); // will be MonochromaterInstr, etc

			// In real mode StartReal already sends the first command synchronously, so base.Start
			// runs after the queue has begun.
			if (_instr.Connected == false)
			{
				StartSimulated(lab, automated);
			}
			else
			{
				StartReal(lab, automated);
			}

			_nextCycle = 0;

			base.Start(lab, automated);
		}

		protected virtual void PrestartSetup(ILabware lab, bool automated)
		{
		}

		public override void Stop()
		{
			// The lock is re-entrant on the same thread, so the nested lock in Stop_Internal and
			// the Stop call at the end of a queue tick do not deadlock. The finally clears the
			// flag even if Stop_Internal throws.
			lock(StopSync)
			{
                try
				{
					_stopRequested = true;
					Stop_Internal();
				}
				finally
				{
					_stopRequested = false;
                }      
			}
		}

		private void Stop_Internal()
		{
			Remoting.FWUtils.USBTrace("Stoping the method");

			// In simulated mode a stop halts both timers and is always reported through OnError
			// with the DeviceFluoroError140 exception.
			if (_simMode)
			{
				if (_simTimer != null)
				{
					_simTimer.Stop();
				}
				if (_queueTimer != null)
				{
					_queueTimer.Stop();
				}
				
				DeviceException ex = new DeviceException(Nordanix.ResourceReader.Resources.Text.GetText("DeviceFluoroError140"), Nordanix.ResourceReader.Resources.Text.GetText("N/A"), "140", 0);
				this.OnError(new RunMethodErrorEventArgs(ex));
			}
			else
			{
				lock (StopSync)
				{
					Remoting.FWUtils.USBTrace("Stoping the method - lock entered");
					if (_queueTimer != null)
					{
						_queueTimer.Stop();
					}

					// Nothing is sent once finishing has begun (finish timer running) or the run
					// is already completed.
					if (_onFinishedTimer != null && _onFinishedTimer.Enabled)
					{
						return;
					}

					if (IsCompleted)
					{
						return;
					}

					
					// With no active exchange on the connector, an explicit STOP command is sent
					// and its reply goes through OnResponse; otherwise the connector is asked to
					// stop the current exchange.
					if (!_conn.Active)
					{
						_conn.Send(new InstrCmd("STOP", 1, 5, new CmdResponseEventHandler(OnResponse)), false);
					}
					else
					{
						_conn.Stop();
					}
					base.Stop();
				}
			}
		}

		public override void Resume()
		{
			 base.Resume();
		}

		/// <summary>
		/// expected execution time in seconds
		/// </summary>
		public override float EstimTime
		{
			get
			{
				// In simulated mode the estimate is the event count times the per-event delay, for
				// example 97 events * 251 ms / 1000 = 24.347 s.
				if (_simMode)
				{
					return ((float)EventCount * _simEventDelay) / 1000;
				}
				float shkTime = 0;
				// Two extra seconds are added when the instrument has plate control.
				if (_instr.FluoroConfig.PlateControl)
				{
					shkTime = 2;
				}

				switch (_mthd.ProcessMode)
				{
					// Row-wise runs add kinetic time, shaking, init time and per-row time. For
					// example, a 60 s interval with 5 points, 2 s shaking, 10 s init and 8 rows *
					// 1 * 2 s per row gives 240 + 2 + 10 + 16 = 268 s.
					case ProcModes.Well:
						return Convert.ToSingle((double)_mthd.Kinetic.Interval.Value * (NrOfKineticPoints - 1)
													+ shkTime
													+ _mthd.InitTime
													+ SelectedRows * (int)_mthd.DetectionArea.Y * _mthd.RowTime);
					case ProcModes.Column:
						return Convert.ToSingle((double)_mthd.Kinetic.Interval.Value * (NrOfKineticPoints - 1)
													+ shkTime
													+ _mthd.InitTime
													+ SelectedColumns * (int)_mthd.DetectionArea.X * _mthd.ColTime);
					// Plate mode has no kinetic term here, because every well's values for a run
					// arrive together.
					case ProcModes.Plate:
						return Convert.ToSingle(_mthd.InitTime 
													+ shkTime 
													+ _plt.WellsUsed * _mthd.WellTime * (int)_mthd.DetectionArea.X);
				}


				// Any other mode is estimated like Well mode.
				return Convert.ToSingle((double)_mthd.Kinetic.Interval.Value * (NrOfKineticPoints - 1)
											+ shkTime
											+ _mthd.InitTime
											+ SelectedRows * (int)_mthd.DetectionArea.Y * _mthd.RowTime);
			}
		}

		internal int SelectedColumns
		{
			get
			{
				// Inclusive span of the layout's column range, for example MinCol 3 and MaxCol 5
				// give 3. Unused wells inside the span are counted too.
				return _plt.MaxCol - _plt.MinCol + 1;
			}
		}

		internal int SelectedRows
		{
			get
			{
				return _plt.MaxRow - _plt.MinRow + 1;
			}
		}
		
		public override float RealEstimTime
		{
			get
			{
			  // Computes the real-mode estimate by clearing the flag for one call and restoring it
			  // afterwards.
			  bool save = _simMode;
			  _simMode = false;
			  float ret = this.EstimTime;
			  _simMode = save;
			  return ret;
			}
		}

		public override int EventCount
		{
		   get
		   {
			  int count;
			  // Number of responses expected, for example Well mode with 8 rows, 10 kinetic points
			  // and DetectionArea.Y of 1 gives 80. Plate mode counts WellsUsed * DetectionArea.X
			  // without a kinetic factor.
			  switch (_mthd.ProcessMode)
			  {
			  case ProcModes.Well:
				 count = SelectedRows * NrOfKineticPoints *
							(int)_mthd.DetectionArea.Y;
				 break;
			  case ProcModes.Column:
				 count = SelectedColumns * NrOfKineticPoints *
							(int)_mthd.DetectionArea.X;
				 break;
			  case ProcModes.Plate :
				 count = _plt.WellsUsed *(int)_mthd.DetectionArea.X;
				 break;
			  default:
				 count = SelectedRows * NrOfKineticPoints *
							(int)_mthd.DetectionArea.Y;
				 break;
			  }

			  // Dispense methods produce one response per value per well, so the count is
			  // multiplied by ValuesPerWell.
			  if ((_mthd.MeasType & MeasureType.Dispense) != 0)
			  {
				 count *= _mthd.ValuesPerWell;
			  }

			  // The extra event is the reply to the empty command queued last by SetupQueue; with
			  // 80 events this returns 81, and OnResponse treats event 81 as the finish.
			  return count + 1;
		   }
		}

		public override RawDataContainer Data
		{
	  		get { return _rdc; }
		}

		// Spectrostar need more time after each detection in case of
		// kinetic measurements, at least 0.2 second after each kinetic point
		public override float SequenceAfterMethodTime
		{
			get { return 0.5f; }
		}

		public override IMethod Method
		{
			get { return _mthd; }
		}

		protected virtual void OnResponse(CmdResponseEventArgs args)
		{
			Trace.WriteLine("MethodController::Receiving response for the method@" + DateTime.Now.ToLongTimeString());
			Trace.WriteLine(_curEventNr + " " + args.Message);			

			// An error response marks all collected data as Error and returns before _curEventNr
			// is incremented.
			if (args.Error != null)
			{
				if(_rdc != null && _rdc.HasData)
				{
					_rdc.SetAllDataState(WellStatus.Error);
				}
				this.OnError(new RunMethodErrorEventArgs(args.Error));
				return;
			}

			// In case of an async error response after the execution of a command (e.g. driver error)
			// the method must not try to process the _curCmd which is most probably null. MD-1518
			if (!_simMode && _curCmd == null)
			{
				return;
			}

			// For the final event, the response text plus firmware and PIC versions go into the
			// notes; FluoroNG instruments read these from their own config objects.
			if (_curEventNr == this.EventCount)
			{
				Trace.WriteLine("MethodController::OnResponse()-INFO response received");
				if (_instr is FluoroNG)
				{
					_rdc.Notes = args.Message + "|FW:" + ((FluoroNG)_instr).Config.FWVersion +
					             "|PIC:" + ((FluoroNG)_instr).V2Config.PICVersion;
				}
				else
				{
					_rdc.Notes = args.Message + "|FW:" + _instr.Config.FWVersion +
					             "|PIC:" + _instr.FluoroConfig.PICVersion;
				}
			   this._onFinishedParam = _curEventNr;
			   // Finishing is triggered directly here, with a null sender, instead of waiting for
			   // _onFinishedTimer.
			   _onFinishedTimer_Elapsed(this, null);
			}
			else
			{
				try
				{
					int cycS, cycE, rowS, rowE, colS, colE, xrange, yrange;

					this.ParseResponse(args.Message, out cycS, out cycE, out rowS, out rowE, out colS, out colE, out xrange, out yrange);
					// Only a response covering a single cycle that is the next untimed one gets
					// timed, so each cycle is timed once, at its first response. For cycle 1 the
					// clock is reset, so its time is close to zero.
					if (cycS == cycE && cycS == _nextCycle + 1 && _simMode == false) // estimate cycle time
					{
						if(_nextCycle == 0)
						{
							_startTime = DateTime.Now;
						}
						TimeSpan diff = DateTime.Now.Subtract(_startTime);

						// On instruments other than FluoroNG and FluoroLmb, in a kinetic non-plate
						// detection run, the last cycle gets KineticParkPlateTime added, cut to
						// whole seconds by the int cast.
						if( _curCmd.Detection && _mthd.IsKinetic  && 
							_mthd.ProcessMode != ProcModes.Plate &&
							!(_instr is FluoroNG) && !(_instr is FluoroLmb))
						{
							Trace.WriteLine("TimeSpan TotalSeconds 1: "+diff.TotalSeconds.ToString("0"));
							if(cycS == _rdc.Cycles)
                            {
								// again for last cycle of kinetic to re-correct the delays caused by file saving
								diff = diff.Add(new TimeSpan(0, 0, (int)_mthd.KineticParkPlateTime));
								Trace.WriteLine("TimeSpan TotalSeconds 2: " + diff.TotalSeconds.ToString("0") + " / "+ _mthd.KineticParkPlateTime.ToString("0.0"));
							}
						}

						_nextCycle++;
						// The measured time is rounded to 2 decimals and replaces the nominal time
						// that SetupQueue wrote for this cycle.
						_rdc.CycleDataArray[cycS-1].CycleTime = Math.Round(diff.TotalSeconds,2);
						Trace.WriteLine($"Setting CycleTime {_rdc.CycleDataArray[cycS - 1].CycleTime} for Cycle {cycS}");
						// Compare _curCmd.EstimatedTime * ((int)_curCmd.Tag - 1) to real ElapsedTime (diff.TotalSeconds)
						if(cycS > 1 && _curCmd.Detection && _mthd.IsKinetic && _mthd.ProcessMode != ProcModes.Plate)
						{
							// This solved for example the problem with the missing 2 seconds for Spectrofluor
							// when we had a method programmed with 5 seconds interval time but we were able
							// to start the next point only every 7 seconds because of delays in send and receive
							// of the driver
							// We then adjust here the EarliestTimeToStart of all following kinetic commands in the 
							// queue so that the next ones can start with min. 5 second interval.
							double timeDifference = Math.Round(_curCmd.EstimatedTime * (cycS - 1)
							                  - _rdc.CycleDataArray[cycS-1].CycleTime, 3);
							// Worked case: with a 5 s interval, cycle 3 is expected at 10 s. If it
							// was measured at 10.5 s, timeDifference is -0.5, which exceeds the
							// 0.3 s threshold, so every queued detection command moves 0.5 s
							// earlier.
							Trace.WriteLine($"TimeDifference: Cycle: {cycS} {_curCmd.EstimatedTime * (cycS - 1)} {_rdc.CycleDataArray[cycS-1].CycleTime} diff: {timeDifference}");
							if(Math.Abs(timeDifference) > 0.3f)
                            {
								foreach (InstrCmd team in _cmdQueue)
								{
									if (team.Detection)
                                    {
										string oldStartTime = team.EarliestTimeToStart.ToString("o");
										team.EarliestTimeToStart = team.EarliestTimeToStart.AddSeconds(timeDifference);
										LoggerFactory.Logger.Info($"TimeInfo Corrected {timeDifference.ToString("0.00 sec")}: {team.Tag}" +
										                          $" old: {oldStartTime}" +
										                          $" new: {team.EarliestTimeToStart.ToString("o")}");
									}
								}
							}
						}
					}
					// The data event carries the current event number together with the parsed
					// cycle, row, column and value ranges.
					FireDataEvent(new RunMethodEventArgs(this._curEventNr, true,
								cycS, cycE, rowS, rowE, colS, colE, xrange, yrange, false));
				}
				catch (Exception ex)
				{
					Trace.WriteLine(
						string.Format("UNEXPECTED: {0} while parsing the current response", ex.Message));
				}

				lock (StopSync)
				{
					// The queue resumes only in real mode, when the current command reports done
					// and no stop is in progress; otherwise the next tick waits for a later
					// response or never comes.
					if (_simMode == false &&
					    _curCmd.IsDone() &&
					    State != ControllerState.Stopping)
					{
						_queueTimer.Start();
					}
				}
			}

			_curEventNr++;
			Trace.WriteLine("MethodController::OnResponse()-DONE");
		}

		private void _onFinishedTimer_Elapsed(Object sender, System.Timers.ElapsedEventArgs e)
		{
			// Also reached directly from OnResponse, where _onFinishedTimer can be null in
			// simulated mode.
			if (this._onFinishedTimer != null)
			{
				this._onFinishedTimer.Stop();
			}

			// The closing data event covers cycles 0 to NrOfKineticPoints and is raised before
			// OnFinished.
			this.FireDataEvent(new RunMethodEventArgs(this._onFinishedParam, false,
				0, NrOfKineticPoints, 0, 0, 0, 0, 0, 0, false));

			this.OnFinished();
		}

		protected virtual void FireDataEvent(RunMethodEventArgs arg)
		{
			// Exceptions thrown by data subscribers are traced and swallowed, so they cannot abort
			// response handling.
			try
			{
				this.OnDataReceived(arg);

			}
			catch (Exception ex)
			{
				Trace.WriteLine("UNEXPECTABLE :" + ex.Message);
			}
		}

		// if Event count odered as Well scans <index> will contains well's index for scans
		// if Plate scans it will contain zero
		protected virtual void ParseResponse(string msg, out int cycS, out int cycE, out int rowS, out int rowE,
			out int colS, out int colE, out int xrange, out int yrange)
		{
   			// The ranges are derived only from _curEventNr and the layout and method settings; the
   			// message text is used only by ParseResponseChunk.
   			int ptColumn = 0;
			int ptRow = 0;
            int ptCycles = 0;
			int rowInd;
			int logicalWellInd = 1;
		 	int logicalWellCol = 0;
			int logicalWellRow = 0;
			int ycoord = 0;
			int xcoord = 0;
	
            switch (_mthd.ProcessMode)
		    {
			 case ProcModes.Column:
				    int columns = SelectedColumns;

					if ((_mthd.MeasType & MeasureType.Dispense) != 0)
					{
						// Dispense, column mode: for example, with 3 columns and ValuesPerWell 2,
						// event 5 gives cycle (4/6)+1 = 1, value (4/3)%2+1 = 2, and column 5%3 =
						// 2, counted from MinCol.
						ptCycles = ((_curEventNr - 1) / (columns * _mthd.ValuesPerWell)) + 1;
						ptColumn = ((_curEventNr - 1) / columns) % _mthd.ValuesPerWell + 1;
						rowInd = _curEventNr % columns;

						logicalWellCol = (rowInd > 0) ? rowInd : columns;
						logicalWellCol += _plt.MinCol - 1;

						ptRow = 1;

						colS = colE = logicalWellCol;
						cycS = cycE = ptCycles;

						rowS = _plt.MinRow;
						rowE = _plt.MaxRow;

						xcoord = ptColumn;
						ycoord = 1;
					}
					else
					{
						// Column mode: with 3 columns and DetectionArea.X of 2, event 7 gives
						// cycle (6/6)+1 = 2, point 7%2 = 1, and column ((6/2)+1)%3 = 1, which is
						// MinCol.
						ptCycles = ((_curEventNr - 1) / (columns * (int)_mthd.DetectionArea.X)) + 1;
						rowInd = _curEventNr % (int)_mthd.DetectionArea.X;
						ptColumn = (rowInd > 0) ? rowInd : (int)_mthd.DetectionArea.X;
						rowInd = (((_curEventNr - 1) / (int)_mthd.DetectionArea.X) + 1) % columns;

						logicalWellCol = (rowInd > 0) ? rowInd : columns;
						logicalWellCol += _plt.MinCol - 1;

						colS = colE = logicalWellCol;
						cycS = cycE = ptCycles;

						rowS = _plt.MinRow;
						rowE = _plt.MaxRow;

						// The whole detection area of the column arrives in one response, so the y
						// range spans all of its values.
						ycoord = (int)_mthd.DetectionArea.Y * _mthd.ValuesPerWell;
						xcoord = 1;
					}
					break;
				case ProcModes.Plate:
					if ((_mthd.MeasType & MeasureType.Dispense) != 0)
					{
						// Dispense, plate mode: the logical well is looked up in _templWells, so
						// GetCommands must have filled it before any response is parsed.
						ptCycles = (_curEventNr - 1) / (_plt.WellsUsed * _mthd.ValuesPerWell) + 1;
						ptColumn = (_curEventNr - 1) % _mthd.ValuesPerWell + 1;
						rowInd = (((_curEventNr - 1) / _mthd.ValuesPerWell) + 1) % _plt.WellsUsed;
						logicalWellInd = rowInd > 0 ? rowInd : _plt.WellsUsed;
						logicalWellCol = _templWells[logicalWellInd - 1].X;
						logicalWellRow = _templWells[logicalWellInd - 1].Y;

						ptRow = 1;

						colS = colE = logicalWellCol;
						cycS = cycE = ptCycles;
						rowS = rowE = logicalWellRow;

						xcoord = ptColumn;
						ycoord = 1;
						if (_mthd.IsKinetic)
						{
							cycS = 1;
							cycE = NrOfKineticPoints;
						}
					}
					else
					{
						int state;
						// The per-well point count is DetectionArea.Y for fluorescence or when X
						// is above 1, X when only Y is above 1, and 1 otherwise.
						if ((_mthd.MeasType & MeasureType.Fluorescence) != 0 || (int)_mthd.DetectionArea.X > 1)
						{
							state = (int)_mthd.DetectionArea.Y;
							ycoord = (int)_mthd.DetectionArea.Y;
							xcoord = (int)_mthd.DetectionArea.X;
						}
						else if ((int)_mthd.DetectionArea.Y > 1)
						{
							state = (int)_mthd.DetectionArea.X;
							ycoord = (int)_mthd.DetectionArea.Y;
							xcoord = (int)_mthd.DetectionArea.X;
						}
						else
						{
							state = 1;
							ycoord = 1;
							xcoord = 1;
						}

						// With 4 used wells and a state of 1, event 6 gives cycle (5/4)+1 = 2 and
						// logical well (5+1)%4 = 2, whose position is _templWells[1].
						ptCycles = (_curEventNr - 1) / (_plt.WellsUsed * state) + 1;
						rowInd = _curEventNr % state;
						ptRow = (rowInd > 0) ? rowInd : state;

						rowInd = (((_curEventNr - 1) / state) + 1) % _plt.WellsUsed;
						logicalWellInd = rowInd > 0 ? rowInd : _plt.WellsUsed;
						logicalWellCol = _templWells[logicalWellInd - 1].X;
						logicalWellRow = _templWells[logicalWellInd - 1].Y;

						colS = colE = logicalWellCol;
						// A kinetic plate response carries every cycle of one well, so it reports
						// cycles 1 to NrOfKineticPoints.
						if (_mthd.IsKinetic)
						{
							cycS = 1;
							cycE = NrOfKineticPoints;
						}
						else
						{
							cycS = cycE = ptCycles;
						}

						rowS = rowE = logicalWellRow;
					}
					break;
		        case ProcModes.Well:
		        default:
				    int rows = SelectedRows;
					if ((_mthd.MeasType & MeasureType.Dispense) != 0)
					{
						// Dispense, well mode: with 4 rows and ValuesPerWell 2, event 6 gives
						// cycle (5/8)+1 = 1, value (5/4)%2+1 = 2, and row 6%4 = 2, counted from
						// MinRow.
						ptCycles = ((_curEventNr - 1) / (rows * _mthd.ValuesPerWell)) + 1;
						ptColumn = ((_curEventNr - 1) / rows) % _mthd.ValuesPerWell + 1;
						rowInd = _curEventNr % rows;

						logicalWellRow = (rowInd > 0) ? rowInd : rows;
						logicalWellRow += _plt.MinRow - 1;

						ptRow = 1;

						rowS = rowE = logicalWellRow;
						cycS = cycE = ptCycles;
						colS = _plt.MinCol;
						colE = _plt.MaxCol;

						xcoord = ptColumn;
						ycoord = 1;
					}
					else
					{
						// Well mode: with 8 rows and DetectionArea.Y of 1, event 9 gives cycle
						// (8/8)+1 = 2 and row ((8/1)+1)%8 = 1, which is MinRow.
						ptCycles = ((_curEventNr - 1) / (rows * (int)_mthd.DetectionArea.Y)) + 1;
						rowInd = _curEventNr % (int)_mthd.DetectionArea.Y;
						ptRow = (rowInd > 0) ? rowInd : (int)_mthd.DetectionArea.Y;

						rowInd = (((_curEventNr - 1) / (int)_mthd.DetectionArea.Y) + 1) % rows;

						logicalWellRow = (rowInd > 0) ? rowInd : rows;
						logicalWellRow += _plt.MinRow - 1;

						rowS = rowE = logicalWellRow;
						cycS = cycE = ptCycles;
						colS = _plt.MinCol;
						colE = _plt.MaxCol;

						xcoord = (int)_mthd.DetectionArea.X * _mthd.ValuesPerWell;
						ycoord = 1;
					}
					break;
			}

			// Stores the values of the message before the ranges are reported, so data event
			// subscribers already find them in the container.
			ParseResponseChunk(msg, logicalWellCol, logicalWellRow, ptCycles,
				ptColumn, ptRow);

            switch (_mthd.ProcessMode)
		    {
		        case ProcModes.Well:
					xrange = xcoord;
					yrange = ptRow;
					break;
				case ProcModes.Column:
					xrange = ptColumn;
					yrange = ycoord;
					break;
				case ProcModes.Plate:
					// In plate mode only luminescence reports the x extent of the detection area;
					// other techniques report the point row instead.
					if (_mthd.MeasTech == MeasureTech.Luminescence)
					{
						xrange = xcoord;
					}
					else
					{
						xrange = ptRow;
					}
					yrange = ycoord;
					break;
				default:
					xrange = xcoord;
					yrange = ptRow;
					break;
			}
			Trace.WriteLine(string.Format("Received range:({0}-{1},{2}-{3},{4}-{5})[{6},{7}]", 
				cycS, cycE, colS, colE, rowS, rowE,	xrange , yrange));
		}

		protected virtual WellStatus InterpretSingleDataValue(string dataValue, out double interpretedValue)
		{
            try
			{
				// Non-absorbance values are parsed with the current culture. Absorbance is parsed
				// with en-US culture and scaled down by 1000 to 4 decimals, so "1234" becomes
				// 1.234.
				if (_mthd.MeasTech != MeasureTech.Absorbance)
				{
					interpretedValue = Convert.ToDouble(dataValue);
				}
				else
				{
					interpretedValue =
						Math.Round(double.Parse(dataValue, new CultureInfo("en-US", false)) / 1000, 4);
				}
				// JudgeValue receives the value by reference, so it may change the stored number
				// as well as pick the status.
				return _mthd.JudgeValue(ref interpretedValue);
			}
			catch (Exception)
			{
				// Any parse or judge failure stores NaN with Error status instead of throwing.
				interpretedValue = double.NaN;
				return WellStatus.Error;
			}
		}


		protected virtual void ParseResponseChunk(string msg, int x, int y, int z, int ptCol, int ptRow)
		{
			// Simulated data is already in the container, so response text is ignored in simulated
			// mode.
			if(_simMode == true)
            {
				return;
			}

			double datavalue;
			int offset;
			int nrValues;
			int startIndex;

			string[] result = msg.Split(new char[] { ' ' });

			//Skip the first value as it is the event numbmber 
			if ((_mthd.MeasType & MeasureType.Dispense) != 0)
			{
                // Dispense: each token after the first is one value, and its position selects the
                // well column (Well mode), the well row (Column mode) or the cycle (kinetic Plate
                // mode).
                for (int i = 1, j = 1; j < result.Length; i++, j++)
                {
                    switch (_mthd.ProcessMode)
                    {
                        case ProcModes.Well:
                            x = i;
                            break;
                        case ProcModes.Column:
                            y = i;
                            break;
                        case ProcModes.Plate:
                            if (_mthd.IsKinetic)
                            {
                                z = i;
                            }
                            break;
                        default:
                            x = i;
                            break;
                    }

                    // Unmeasured wells are skipped, but the token index still advances, so later
                    // tokens keep their positions.
                    if (!_plt.MeasureWell(y, x))
						continue;

                    WellStatus state = InterpretSingleDataValue(result[j], out datavalue);

                    StoreDataPoint(x, y, z, ptCol, ptRow, datavalue, state);

                }
			}
			else
			{
				// Kinetic plate mode gets all cycles of one well in one block, one value per
				// cycle.
				if (_mthd.ProcessMode == ProcModes.Plate && _mthd.IsKinetic)
				{
					offset = nrValues = NrOfKineticPoints;
					startIndex = 0;
				}
				else if (_mthd.IsScan)
				{
					if ((_mthd.MeasType & MeasureType.Fluorescence) != 0
					    || _mthd.DetectionArea.Y == 1)
					{
						offset = _mthd.ValuesPerWell * (int) _mthd.DetectionArea.X;
						nrValues = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X;
					}
					else
					{
						offset = _mthd.ValuesPerWell * (int) _mthd.DetectionArea.Y;
						nrValues = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.Y;
    				}
					// Because offset and nrValues are set equal in every branch, startIndex works
					// out to 0, for example 6/2 - 6/2.
					startIndex = (offset / 2) - (nrValues / 2);
				}
				else
				{
					offset = nrValues = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X;
					startIndex = 0;
				}

				int specialAreaOffset = SetSpecialReadArea();
				// The first well index is 1 plus the offset from SetSpecialReadArea, which is 0 in
				// this class.
				int osetttt = 1 + specialAreaOffset;

				// Each pass handles one well: i moves one well, and j skips one block of offset
				// tokens. In Well mode with 2 values per well, the tokens "n a b c d" give a and b
				// to column 1, and c and d to column 2.
				for (int i = osetttt, j = 1; j < result.Length; i++, j += offset)
				{
					switch (_mthd.ProcessMode)
					{
						case ProcModes.Well:
							x = i;
							break;
						case ProcModes.Column:
							y = i;
							break;
						case ProcModes.Plate:
							break;
						default:
							x = i;
							break;
					}

					// A skipped well still consumes its block, because j advances in the loop
					// header.
					if (!_plt.MeasureWell(y, x))
					{
						continue;
					}

					for (int valueNr = 0; valueNr < nrValues; valueNr++)
					{
                        WellStatus state = InterpretSingleDataValue(result[j + startIndex + valueNr], out datavalue);

						switch (_mthd.ProcessMode)
						{
							case ProcModes.Well:
								ptCol = valueNr + 1;
								break;
							case ProcModes.Column:
								ptRow = valueNr + 1;
								break;
							case ProcModes.Plate:
								if (_mthd.IsKinetic)
								{
									z = valueNr + 1;
									ptCol = 1;
								}
								else if (_mthd.IsScan)
								{
									// Wavelength scans and portrait orientations lay the values
									// along rows. On the first value, ptCol takes the incoming
									// ptRow before ptRow is overwritten.
									if ((_mthd.MeasType & MeasureType.WavelengthScan) != 0
									    || _plt.Orientation == PlateOrientation.Portrait
									    ||
									    _plt.Orientation == PlateOrientation.OppositePortrait
									)
									{
										if (valueNr == 0)
										{
											ptCol = ptRow;
										}

										ptRow = valueNr + 1;
									}
									else
									{
										ptCol = valueNr + 1;
									}
								}
								else
									ptCol = valueNr + 1;
								break;
							default:
								ptCol = valueNr + 1;
								break;
						}
						try
						{
							// A failed store is traced per value, so the remaining values of the
							// response are still stored.
							StoreDataPoint(x, y, z, ptCol, ptRow, datavalue, state);
						}
						catch (Exception ex)
						{
							Trace.WriteLine(
								string.Format("UNEXPECTED :{0} while puting a value to raw data container", ex.Message));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Hook returning how many wells to shift the first stored well by; this class returns 0.
		/// </summary>
		protected virtual int SetSpecialReadArea()
		{
			return 0;
		}

		protected virtual void StoreDataPoint(int x, int y, int z, int ptCol, int ptRow, double d, WellStatus s)
		{
			// Coordinates are 1-based on input and 0-based in the container; x is the well column,
			// y the well row, z the cycle, and the point is addressed as (row, column).
			Trace.WriteLine($"Adding:({z},{x},{y})[{ptCol},{ptRow}]={d}");
			_rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].put(ptRow - 1, ptCol - 1, d);
			_rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].putStatus(ptRow - 1, ptCol - 1, s);
		}

		protected virtual int NrOfKineticPoints
		{
			get
			{
				// Number of kinetic cycles of the method, used as the cycle count of the container
				// and for event counting.
				return (int)_mthd.Kinetic.NrCycles;
			}
		}
		
		protected void OnLoadPlateResponse(CmdResponseEventArgs args)
		{
			Trace.WriteLine("MethodController::Receiving load plate response on " + System.Threading.Thread.CurrentThread.ManagedThreadId);
			if (args.Error != null)
			{
				this.OnError(new RunMethodErrorEventArgs(args.Error));
				return;
			}

			// A successful reply only restarts the queue; an error ends the run through OnError.
			_queueTimer.Start();
		}

		protected void OnShakeResponse(CmdResponseEventArgs args)
		{
			Trace.WriteLine("MethodController::Receiving shake response");
			if (args.Error != null)
			{
				this.OnError(new RunMethodErrorEventArgs(args.Error));
				return;
			}

			_queueTimer.Start();
		}

		private void _simTimer_Elapsed(Object sender, System.Timers.ElapsedEventArgs e)
		{
			Trace.WriteLine("MethodController::_simTimer_Tick()");
			// Stopped first so a slow OnResponse cannot overlap with the next tick.
			_simTimer.Stop();

			this.OnResponse(new CmdResponseEventArgs("", _curEventNr, null));
			// With EventCount 81, the response at event 81 finishes the run and increments the
			// counter to 82, so the timer is not restarted.
			if (_curEventNr <= this.EventCount)
			{
				_simTimer.Start();
			}
		}

		/// <summary>
		/// Shared by Stop, Stop_Internal, the queue tick and the queue restart in OnResponse.
		/// </summary>
		private object StopSync = new object();
      
		private void _queueTimer_Elapsed(Object sender, System.Timers.ElapsedEventArgs e)
		{

			lock (StopSync)
			{
				_queueTimer.Stop();
				Trace.Write("MethodController::_queueTimer_Tick()");
				
				// A pending stop clears the queue and reports the DeviceFluoroError140 exception
				// instead of sending anything.
				if (_stopRequested ||
				    State == ControllerState.Stopping)
				{
					_cmdQueue.Clear();
					Trace.WriteLine(" - Stop Requested Queue stopped");

					this.OnError(new RunMethodErrorEventArgs(new DeviceException(Nordanix.ResourceReader.Resources.Text.GetText("DeviceFluoroError140"),
						Nordanix.ResourceReader.Resources.Text.GetText("N/A"), "140", 0)));
					return;
				}

				// A tick with nothing left to send is treated as an error.
				if (_cmdQueue.Count == 0)
				{
					Trace.WriteLine(" - Invalid Operation");
					this.OnError(new RunMethodErrorEventArgs(new System.InvalidOperationException()));
					return;
				}

				 if(((InstrCmd)_cmdQueue.ToArray()[0]).Detection) // Move Commands must not be delayed with "time" logic => E/g. MP96 Toggle=End of run goes to park position
				 {
					// A detection command that is not due yet is polled every 200 ms until its
					// start time passes; other commands skip this wait.
					if(((InstrCmd)_cmdQueue.ToArray()[0]).EarliestTimeToStart.Ticks >= DateTime.Now.Ticks)
					{
						_queueTimer.Interval = 200;
						LoggerFactory.Logger.Info($" - waiting for next start time ..." + ((InstrCmd) _cmdQueue.ToArray()[0]).EarliestTimeToStart.ToString() + " < " + DateTime.Now.ToString());
						Trace.WriteLine($" - waiting for next start time ..." + ((InstrCmd) _cmdQueue.ToArray()[0]).EarliestTimeToStart.ToString() + " < " + DateTime.Now.ToString());
						_queueTimer.Start();
						return;
					}
				 }


				LoggerFactory.Logger.Info("Done. TimeInformation: " + ((InstrCmd) _cmdQueue.ToArray()[0]).EarliestTimeToStart.ToString() + " <= "  + DateTime.Now.ToString());
				Trace.WriteLine("Done. TimeInformation: " + ((InstrCmd) _cmdQueue.ToArray()[0]).EarliestTimeToStart.ToString() + " <= "  + DateTime.Now.ToString());
				_curCmd = (InstrCmd)_cmdQueue.Dequeue();

				// read temp before command with detection

				if (_curCmd.Detection && _instr.TempControl.Installed)
				{
					// Temperature is stored in the cycle given by the command's Tag and reported
					// as a pending event; a failure here is only traced.
					if (!(_mthd.IsKinetic && _mthd.ProcessMode == ProcModes.Plate))
					{ // do not try to get temperature if we do kinetic measurements and the whole plate is measured
						try
						{
							_pendingArgs.Info = _rdc.CycleDataArray[(int)_curCmd.Tag - 1].Temperature = _instr.TempControl.Current;
							this.OnMethodPending(_pendingArgs);
						}
						catch (Exception)
						{
							Trace.WriteLine("!!!!!Exception getting temperature in MethodController::_queueTimer_Tick()");
						}
					}
				}
				// read temp end

				LoggerFactory.Logger.Info("Running Command at : " + _curCmd.EarliestTimeToStart.ToLongTimeString());
				Trace.WriteLine("Running Command at : " + _curCmd.EarliestTimeToStart.ToLongTimeString());

				// Start times are computed from now, cut to whole seconds, plus EstimatedTime *
				// (Tag - 1) plus the instrument start time and the kinetic init time, less 0.125
				// s. For example, a 5 s interval, Tag 3 and a 2 s offset give now + 11.875 s. The
				// current command is already dequeued, so it is not rescheduled.
				if(mFirstCommand && _curCmd.Detection && _mthd.IsKinetic && _mthd.ProcessMode != ProcModes.Plate)
				{
					// TIME logic: Calculate Start Timestamps of Commands with detection
					double initTimeOffset = _instr.TimeToStartMethode + _mthd.KineticAddInitTime;
					foreach (InstrCmd nextCmd in _cmdQueue)
					{
						if (nextCmd.Detection)
						{
							DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 
								DateTime.Now.Minute, DateTime.Now.Second, 0);
							nextCmd.EarliestTimeToStart = now.AddSeconds((nextCmd.EstimatedTime * ((int)nextCmd.Tag - 1))
								                           + initTimeOffset - 0.125);
							LoggerFactory.Logger.Info("TimeInfo: " + nextCmd.Tag + ": " 
							                          + nextCmd.EarliestTimeToStart.ToString()
							                          + " (Now: " + DateTime.Now.ToString() + ")");
							Trace.WriteLine("TimeInfo: " + nextCmd.Tag + ": " 
							                          + nextCmd.EarliestTimeToStart.ToString()
							                          + " (Now: " + DateTime.Now.ToString() + ")");
							mFirstCommand = false;
						}
					}
				}

				// Only sets the delay for the next tick; the timer itself is restarted by the
				// response handler.
				_queueTimer.Interval = _curCmd.NextCmdDelay;

					try
					{
						// When an INFO reply has already arrived for the empty closing command, it
						// is processed in place of sending.
						if (CheckIfInfoAlreadyReceived())
						{
							return;
						}

						_conn.Send(_curCmd, false);
				}
					catch (Exception ex)
					{
						Trace.WriteLine("!!!!!Exception on command in MethodController::_queueTimer_Tick(): " + ex.Message);
						this.OnError(new RunMethodErrorEventArgs(ex));
						return;
				}
			}

			// Runs after the lock is released, so a Stop that came in meanwhile is applied here.
			System.Threading.Thread.Sleep(100); // wait a bit for stop
			if (_stopRequested)
           {
	           Stop();
           }
		}

		private bool CheckIfInfoAlreadyReceived()
		{
			// Applies only to commands with exactly one part; a null _curCmd also returns false.
			if (_curCmd?.Commands.Length != 1)
			{
				return false;
			}

			if (_curCmd.Commands[0] == string.Empty
			    && _conn.UndeliveredResponse.Contains("INFO:"))
			{
				_conn.ProcessUndeliveredResponse(_curCmd);
				return true;
			}

			return false;
		}

		virtual protected void SetupQueue()
        {
			_cmdQueue = new Queue();
			int cmdDelay = 0;
			if (_mthd.IsKinetic)
			{
				// Kinetic delay is the interval above its minimum in milliseconds plus 100; for
				// example, a 60 s interval with a 10 s minimum gives 50100 ms. Non-kinetic runs
				// and non-positive results use 100 ms.
				cmdDelay = ((int)_mthd.Kinetic.Interval - (int)_mthd.Kinetic.Interval.Min) * 1000 + 100;
			}
			else
			{
				cmdDelay = 100;
			}

			if (cmdDelay <= 0)
			{
				cmdDelay = 100;
			}

			bool doneWithLoop = false;

			Trace.WriteLine("Starting the method, cmdDelay time: " + cmdDelay.ToString());

			// Special commands such as the gain setting are queued before any measurement.
			SpecialReadingSetup(_cmdQueue);

			// One pass per kinetic cycle, counting eventsLeft down. GetCommands reports done when
			// eventsLeft is 1, and always in Plate mode, so Plate mode queues a single detection
			// command.
			int eventsLeft = (int)_mthd.Kinetic.NrCycles;
			int ord = 1;
			InstrCmd pCmd;
			while (eventsLeft > 0 && !doneWithLoop)
			{
				// A shake command is queued before every cycle except the first; its timeout is
				// the shaker estimate times the timeout factor plus 10.
				if (_mthd.CanShake && (int)_mthd.Shaking.Duration > 0 && (ord > 1))
				{
					_instr.Shaker.Type = _mthd.Shaking.Type;
					_instr.Shaker.Intensity = (ShakeIntensity)_mthd.Shaking.Intensity.Value;
					_instr.Shaker.Duration = (int)_mthd.Shaking.Duration;

					InstrCmd shkCmd = new InstrCmd(_instr.Shaker.GetInstrumentCommand(), 1,
						(int)(_instr.Shaker.EstimTime * _timeoutFaktor + 10), new CmdResponseEventHandler(OnShakeResponse));
					shkCmd.NextCmdDelay = 100;

					_cmdQueue.Enqueue(shkCmd);
				}

				pCmd = GetCommands(eventsLeft, out doneWithLoop);
				if (doneWithLoop)
				{
					pCmd.NextCmdDelay = 100;
				}
				else
				{
					pCmd.NextCmdDelay = cmdDelay;
				}

				// EstimatedTime and Tag are what the queue tick uses to compute start times and
				// pick the temperature cycle.
				pCmd.EstimatedTime = (double)_mthd.Kinetic.Interval;
				pCmd.Tag = ord;

				_cmdQueue.Enqueue(pCmd);

				if (doneWithLoop)
				{
					// The empty closing command produces the last counted response (the +1 in
					// EventCount), and CheckIfInfoAlreadyReceived looks for it.
					_cmdQueue.Enqueue(new InstrCmd("", 1, 80, new CmdResponseEventHandler(OnResponse)));
				}
				eventsLeft--;
				ord++;
			}

			// Nominal cycle times i * interval are written first and replaced by measured times in
			// OnResponse; _rdc must already exist.
			for (var i= 0; i < NrOfKineticPoints; i++)
            {
				_rdc.CycleDataArray[i].CycleTime = (double)i * (double)_mthd.Kinetic.Interval.Value;
			}
		}

		virtual protected InstrCmd GetCommands(int ordKin, out bool done)
		{
			// ordKin is the number of cycles still to queue, so the last one, 1, ends the loop in
			// SetupQueue.
			if (ordKin == 1)
			{
				done = true;
			}
			else
			{
				done = false;
			}

			string[] cmd;
			int offset;

			switch (_mthd.ProcessMode)
			{
				case ProcModes.Well:
					cmd = _mthd.GetCommands(_plt.MinRow, _plt.MaxRow, 1, ordKin);
					// Offset is the number of events per cycle, for example (81 - 1) / 10 = 8.
					offset = ((EventCount - 1) / NrOfKineticPoints);
					break;
				case ProcModes.Column:
					cmd = _mthd.GetCommands(_plt.MinCol, _plt.MaxCol, 1, ordKin);
					offset = ((EventCount - 1) / NrOfKineticPoints);
					break;
				case ProcModes.Plate:
					int logicalwell = _plt.WellsUsed;
					_templWells = new System.Drawing.Point[logicalwell];
					ArrayList commands = new ArrayList(logicalwell);
					bool direction = true;

					// Used wells are collected in serpentine order: odd rows left to right, even
					// rows right to left. With 2 rows and 3 columns all used, the (column, row)
					// order is (1,1), (2,1), (3,1), (3,2), (2,2), (1,2).
					for (int r = 1; r <= _plt.Rows; r++)
					{
						if (direction)
						{
							for (int c = 1; c <= _plt.Cols; c++)
							{
								if (_plt.Wells.IsUsed(r, c))
								{
									string[] buf = _mthd.GetCommands(c, r, logicalwell, ordKin);
									commands.AddRange(buf);
									// logicalwell counts down from WellsUsed, so the first used
									// well lands at index 0 and the last at WellsUsed - 1.
									_templWells[_plt.WellsUsed - logicalwell] = new Point(c, r);
									logicalwell--;
								}
							}
						}
						else
						{
							for (int c = _plt.Cols; c > 0; c--)
							{
								if (_plt.Wells.IsUsed(r, c))
								{
									string[] buf = _mthd.GetCommands(c, r, logicalwell, ordKin);
									commands.AddRange(buf);
									_templWells[_plt.WellsUsed - logicalwell] = new Point(c, r);
									logicalwell--;
								}
							}
						}
						direction = !direction;
					}

					cmd = (string[])commands.ToArray(typeof (string));;
					done = true;
					offset = EventCount - 1;
					break;
				default:
					cmd = _mthd.GetCommands(_plt.MinRow, _plt.MaxRow, 1, ordKin);
					offset = ((EventCount - 1) / NrOfKineticPoints);
					break;
			}
           
   			// The timeout is the whole estimated run time times the timeout factor, cut to whole
   			// units by the int cast.
   			return new InstrCmd(cmd, offset, (int)(this.EstimTime * this._timeoutFaktor), 
				new CmdResponseEventHandler(this.OnResponse), true);
		}

		#region ILayoutProvider Members

		public ILayout Layout
		{
			get { return _plt; }
		}

		#endregion ILayout Members

		// This tries to read the simulation file value(s)
		protected void StartSimulated(ILabware lab, bool automated)
		{
			Trace.WriteLine("Simulated mode!!!!!");
			_simMode = true;
			string fileName = GetSimulationFileName();

			// A non-empty SimulatedDataFile replaces the default file chosen by technique.
			if (_simFile != null && _simFile != "")
			{
				fileName = _simFile;
			}

			bool failed = false;

			// "Random", an empty name or a file that fails to load or match all lead to random
			// data.
			if (fileName != "Random" && fileName.Length > 0)
			{
				failed = !TryToReadSimFile(lab, fileName);
			}
			else
			{
				failed = true; // Random
			}

			if (failed)
			{
				DateTime operationStart = DateTime.Now;
				CreateRandomDataContainer();
				TimeSpan ts = DateTime.Now.Subtract(operationStart);
				Trace.WriteLine(
					"Time to create raw data container for simulation: " + $" - {ts.TotalMilliseconds.ToString("0")} ms");
			}

			// The returned command is discarded; the call is needed so _templWells exists for
			// Plate mode parsing.
			GetCommands(1, out var done);

		    StartSimulationTimer();
		}

		protected virtual void CreateRandomDataContainer()
		{
			int divisor;
			int max = GetSimulationMaxValue(out divisor);

			// Seeded with the current second, so runs started in the same second of a minute get
			// the same numbers.
			System.Random rand = new System.Random(DateTime.Now.Second);
			_rdc = new RawDataContainer(NrOfKineticPoints,
				_plt.Rows, _plt.Cols, (int)_mthd.DetectionArea.Y,
				_mthd.ValuesPerWell * (int)_mthd.DetectionArea.X, false, _mthd.MeasType, _mthd.MeasTech);

			double timeForStart;
			int cycleAfterSpecCalc = StaticMethodsForInjectCommand.GetBaslineAndDelayTime(_mthd, out timeForStart);
			for (int z = 1; z <= NrOfKineticPoints; z++)
			{
				for (int r = _plt.MinRow; r <= _plt.MaxRow; r++)
				{
					for (int c = _plt.MinCol; c <= _plt.MaxCol; c++)
					{
						if (_plt.MeasureWell(r, c))
						{
							_rdc.WellIsUsed[r - 1, c - 1] = true;

							for (int x = 0; x < (_mthd.ValuesPerWell * (int)_mthd.DetectionArea.X); x++)
							{
								for (int y = 0; y < (int)_mthd.DetectionArea.Y; y++)
								{
									// For absorbance, 2500 / 1000 gives 2.5; other techniques use
									// whole counts below 4000000.
									double value = (double)rand.Next(max) / divisor;
									_rdc.CycleDataArray[z - 1].WellArray[r - 1, c - 1].put(y, x, value);
									_rdc.CycleDataArray[z - 1].WellArray[r - 1, c - 1].putStatus(y, x, 
										WellStatus.OK);
								}
							}
						}
						else
						{
							// Unmeasured wells in the selected span get Underflow at point (0,0);
							// wells outside the span are left untouched.
							_rdc.CycleDataArray[z - 1].WellArray[r - 1, c - 1].putStatus(0, 0, WellStatus.Underflow);
						}
					}
				}
				// Cycle time is (z - 1) * interval, plus timeForStart from cycle index
				// cycleAfterSpecCalc onward. For example, with a 30 s interval, cycleAfterSpecCalc
				// 2 and timeForStart 5, z = 3 gives 60 + 5 = 65, while z = 2 gives 30.
				_rdc.CycleDataArray[z - 1].CycleTime =
					(double)(z - 1) * (double)_mthd.Kinetic.Interval.Value +  ((z - 1) >= cycleAfterSpecCalc ? timeForStart : 0);
			}
		}

		//to work sim mode properly - the simfile must exactly match with used labware rows columns
		private bool TryToReadSimFile(ILabware lab, string simulationFile)
		{
			// Any exception during loading counts as failure, and the caller then builds random
			// data.
			try
			{
				FileReader fr = new FileReader(simulationFile, true, false); // don't clear filter informations for sim
				_rdc = fr.LoadDataContainer(NrOfKineticPoints, lab.Wells_X, lab.Wells_Y,
					_mthd.DetectionArea.X.ToInt32() * _mthd.ValuesPerWell,
					(int)_mthd.DetectionArea.Y, _mthd.MeasTech, _mthd.MeasType);
				fr.Dispose();
			}
			catch
			{
				// read sim file procedure failed
				return false;
			}

			// is everything correct? sim file matches chosen labware settings, method programmed (number of kinetics) etc.
			if (_rdc.Cycles < NrOfKineticPoints ||
				_rdc.CycleDataArray[0].Rows != lab.Wells_Y ||
				_rdc.CycleDataArray[0].Columns != lab.Wells_X ||
				_rdc.CycleDataArray[0].WellArray[0, 0].Rows != _mthd.DetectionArea.Y.ToInt32() ||
				_rdc.CycleDataArray[0].WellArray[0, 0].Columns != _mthd.DetectionArea.X.ToInt32() * _mthd.ValuesPerWell)
			{
				return false;
			}

			// Only statuses are written here; the values come from the file, and unmeasured wells
			// are marked Underflow.
			for (int z = 1; z <= NrOfKineticPoints; z++)
			{
				for (int r = _plt.MinRow; r <= _plt.MaxRow; r++)
				{
					for (int c = _plt.MinCol; c <= _plt.MaxCol; c++)
					{
						if (_plt.MeasureWell(r, c))
						{
							_rdc.WellIsUsed[r - 1, c - 1] = true;
							_rdc.CycleDataArray[z - 1].WellArray[r - 1, c - 1].putStatus(0, 0, WellStatus.OK);
						}
						else
						{
							_rdc.CycleDataArray[z - 1].WellArray[r - 1, c - 1].putStatus(0, 0, WellStatus.Underflow);
						}
					}
				}
			}

			return true;
		}

		protected int GetSimulationMaxValue(out int divisor)
		{
			// Absorbance values range below 4.0 after division by 1000; every other technique
			// ranges below 4000000 with no division.
			switch (_mthd.MeasTech)
			{
				case MeasureTech.Absorbance:
					divisor = 1000;
					return 4000;
				case MeasureTech.Luminescence:
				case MeasureTech.LuminescenceFlash:
				case MeasureTech.AlphaScreen:
				case MeasureTech.TimeResolvedFluorescence:
				default:
					divisor = 1;
					return 4000000;
				case MeasureTech.FluorescenceIntensityBottom:
				case MeasureTech.FluorescenceIntensityDual:
				case MeasureTech.FluorescenceIntensityTop:
					divisor = 1;
					return 4000000;
			}
		}


		protected string GetSimulationFileName()
		{
			// Picks the settings key by technique; absorbance has its own key, and every other
			// technique maps to one of the other two.
			switch (_mthd.MeasTech)
			{
				case MeasureTech.Absorbance:
					return Nordanix.ResourceReader.DirectoryLookup.GetSimulationFile("SimulatedFileAbsorbance");
				case MeasureTech.Luminescence:
				case MeasureTech.LuminescenceFlash:
				case MeasureTech.AlphaScreen:
				case MeasureTech.TimeResolvedFluorescence:
				default:
					return Nordanix.ResourceReader.DirectoryLookup.GetSimulationFile("SimulatedFileFluorescence");
				case MeasureTech.FluorescenceIntensityBottom:
				case MeasureTech.FluorescenceIntensityDual:
				case MeasureTech.FluorescenceIntensityTop:
					return Nordanix.ResourceReader.DirectoryLookup.GetSimulationFile("SimulatedFileLuminescence");
			}
		}

		protected void StartSimulationTimer()
		{
			// A new timer is created on every call, and the event counter is reset so the first
			// simulated response is event 1.
			_simTimer = new System.Timers.Timer();
			_simTimer.Elapsed += this._simTimer_Elapsed;
			_simTimer.Interval = _simEventDelay;
			_curEventNr = 1;
			_simTimer.Start();
		}

		private void StartReal(ILabware lab, bool automated)
		{
			_simMode = false;

			if (lab.isMeasureTechSupported(_mthd.MeasTech) == false)
			{
				throw new ArgumentException(
					Nordanix.ResourceReader.Resources.Text.GetText("LabIncompatWithMethod"));
			}

			// The labware is applied before the used-well check and before the data container is
			// built.
			SetLabware(lab);

			if (_plt.WellsUsed == 0)
			{
				throw new ArgumentException(
					Nordanix.ResourceReader.Resources.Text.GetText("YouMustSelect1WellAtMinimum"));
			}

			// The container must exist before SetupQueue, which writes nominal cycle times into
			// it.
			CreateDataContainer();

			_instr.CheckSetFilters(_mthd); // don't trigger if real filter not used in sim mode

			// Created before the first tick, because the tick reports temperature through these
			// arguments.
			_pendingArgs = new MethodPendingEventArgs(MethodPendingReason.Tempering, 0.00, _mthd);
			_curEventNr = 1;
			SetupQueue();
			_queueTimer = new System.Timers.Timer();
			_queueTimer.Elapsed += new System.Timers.ElapsedEventHandler(_queueTimer_Elapsed);

			_onFinishedTimer = new System.Timers.Timer(5000);
			_onFinishedTimer.Elapsed += this._onFinishedTimer_Elapsed;
			Trace.WriteLine("Starting the method, estimated time: " + this.EstimTime.ToString());

			// The first tick runs synchronously on the caller's thread and sends the first
			// command, or reports an error.
			this._queueTimer_Elapsed(null, null);
		}

		protected virtual void SetLabware(ILabware lab)
		{
			_instr.SetCurrentLabware(lab, _plt, _mthd);
		}

		protected virtual void CreateDataContainer()
		{
			// The container spans the full plate; only measured wells inside the selected span are
			// flagged as used.
			_rdc = new RawDataContainer(
				NrOfKineticPoints,
				_plt.Rows,
				_plt.Cols,
				(int)_mthd.DetectionArea.Y,
				_mthd.ValuesPerWell * (int)_mthd.DetectionArea.X,
				false,
				_mthd.MeasType, _mthd.MeasTech);

			for (int r = _plt.MinRow; r <= _plt.MaxRow; r++)
			{
				for (int c = _plt.MinCol; c <= _plt.MaxCol; c++)
				{
					if (_plt.MeasureWell(r, c))
					{
						_rdc.WellIsUsed[r - 1, c - 1] = true;
					}
				}
			}
		}
		




		#region SpecialReadingSetup

		protected virtual void SpecialReadingSetup(Queue cmdQueue)
		{
			// The gain command is queued only when the method has a gain setting; its reply
			// restarts the queue after 50 ms.
			if (_mthd.PmtGain != null)
			{
				cmdQueue.Enqueue(new InstrCmd(_mthd.PmtGain.GetCommand(),
					1, 120, new CmdResponseEventHandler(OnSetGainResponse))
				{
					NextCmdDelay = 50
				});
			}
		}

		protected void OnSetGainResponse(CmdResponseEventArgs args)
		{
			Trace.WriteLine("MethodController::Receiving set gain response");
			if (args.Error != null)
			{
				this.OnError(new RunMethodErrorEventArgs(args.Error));
				return;
			}

			_queueTimer.Start();
		}

		#endregion

		internal bool IsSimulating
		{
			get { return _simMode; }
		}

		protected override void OnFinished()
		{
			// The connector subscription is removed after the base handlers run, so later async
			// messages no longer raise errors.
			base.OnFinished();

			if (_conn != null)
			{
				_conn.ConnectionStatusChanged -= ConnOnConnectionStatusChanged;
			}
		}

		protected override void OnError(RunMethodErrorEventArgs arg)
		{
			// Also unsubscribes on error, so one failure does not produce further async errors.
			base.OnError(arg);

			if (_conn != null)
			{
				_conn.ConnectionStatusChanged -= ConnOnConnectionStatusChanged;
			}
		}

		// NOT thread safe!
		internal List<InstrCmd> GetCommandQueueContent()
		{
			// With no queue yet, the container and queue are built so the commands can be
			// inspected before Start.
			if (_cmdQueue == null)
			{
				CreateDataContainer();
				SetupQueue();
			}

			List<InstrCmd> commandList = new List<InstrCmd>(_cmdQueue.Count);
			// Iterates a ToArray snapshot, so the queue itself is not changed.
			foreach (object _ in _cmdQueue.ToArray())
			{
				commandList.Add(_ as InstrCmd);
			}

			return commandList;
		}
	}
}
