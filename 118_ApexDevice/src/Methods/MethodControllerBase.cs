/*
 * Tracks a run's controller state and a manual-reset event that never resets, and exposes them
 * through IMethodController and the IAsyncResult members. Start and Resume set Running, Stop sets
 * Stopped, and the protected OnError and OnFinished helpers set Error or Finished and signal the
 * event behind AsyncWaitHandle and IsCompleted. PartialProcessingControllerBase reports no
 * supported modes and throws on every read call. MethodControllerMembraneScan extends
 * MethodControllerV2: before a run it swaps the labware for a copy whose wells are the pixels of
 * the detection area. It queues a dummy command whose reply tunes method parameters and starts the
 * queue timer, then writes parsed or simulated pixel values into the raw data container.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Nordanix.Utilities;

using Apex.Extensibility.Device;
using Apex.Extensibility;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.LabwareLib;
using Apex.Device.Filters;

using GALRARIX.CommonComponents.Logging;

namespace Apex.Device.Methods {
	public abstract class MethodControllerBase : IMethodController {
		/// <summary>
		/// The done event starts unsignalled, and only OnError and OnFinished set it, so waiters
		/// block until the run ends one way or the other.
		/// </summary>
		public MethodControllerBase() {
			_doneEvent = new ManualResetEvent(false);
		}

		#region IMethodController
		/// <summary>
		/// Holds the enum's default value until Start is called, and changes only through the
		/// setters in this class.
		/// </summary>
		public ControllerState State {
			get { return _state; }
		}

		public virtual void Start(ILabware lab, bool automated) {
			_state = ControllerState.Running;
		}

		public virtual void Resume() {
			_state = ControllerState.Running;
		}

		public virtual void Stop() {
			_state = ControllerState.Stopped;
		}

		public abstract RawDataContainer Data { get; }

		public abstract float SequenceAfterMethodTime { get; }
		public abstract float EstimTime { get; }
		public abstract float RealEstimTime { get; }
		public abstract int EventCount { get; }
		public virtual void FreeUnmanagedResources() { }

		public abstract IMethod Method { get; }

		public event RunMethodErrorEventHandler Error;
		public event RunMethodEventHandler DataReceived;
		public event MethodPendingEventHandler MethodPending;
		public virtual bool DiagnosticModeEnabled { get; set; }
		public virtual IPartialProcessing GetPartialProcessingController() {
			return new PartialProcessingControllerBase();
		}


		#endregion

		#region IAsyncResult
		public System.Threading.WaitHandle AsyncWaitHandle {
			get { return _doneEvent; }
		}

		public bool IsCompleted {
			// The event is a ManualResetEvent that is never reset, so once set every check
			// reports true.
			get { return _doneEvent.WaitOne(0, false); }
		}
		#endregion
		#region event handlers
		/// <summary>
		/// State becomes Pending before subscribers run, so handlers that read State already see
		/// Pending.
		/// </summary>
		protected void OnMethodPending(MethodPendingEventArgs args) {
			_state = ControllerState.Pending;
			if (MethodPending != null)
				MethodPending(this, args);
		}

		/// <summary>
		/// State and the done event change before subscribers are notified, so waiters wake even
		/// when no handler is attached. Logging runs only inside the subscriber check, and ExtInfo
		/// is appended only for a DeviceException, otherwise an empty string.
		/// </summary>
		protected virtual void OnError(RunMethodErrorEventArgs arg) {
			Trace.WriteLine("MethodControllerBase::OnError");
			_state = ControllerState.Error;
			_doneEvent.Set();

			if (Error != null) {
				Error(this, arg);
				var log = GALRARIX.CommonComponents.Logging.LoggerFactory.Logger;
				log?.Error(String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}", "[MethodController] Error: " + arg.Error.Message,	arg.Error is DeviceException ? ((DeviceException)arg.Error).ExtInfo : ""));
			}
		}

		protected void OnDataReceived(RunMethodEventArgs arg) {
			if (DataReceived != null) {
				DataReceived(this, arg);
			}
		}

		/// <summary>
		/// Unlike OnError, no event is raised here; callers learn of completion through State,
		/// IsCompleted or the wait handle.
		/// </summary>
		protected virtual void OnFinished() {
			Trace.WriteLine("MethodControllerBase::OnFinished");
			_state = ControllerState.Finished;
			_doneEvent.Set();
		}
		#endregion

		#region members
		ControllerState _state;
		ManualResetEvent _doneEvent;
		#endregion
	}

	/// <summary>
	/// Reports ProcModes.None, and both read methods throw InvalidOperationException, so this is
	/// only usable by callers that check SupportedProcessingModes before reading.
	/// </summary>
	public class PartialProcessingControllerBase : IPartialProcessing {
		#region IPartialProcessing Members
		public ProcModes SupportedProcessingModes => ProcModes.None;

        public void ReadWell(ILabware labware, int row, int col) {
			throw new InvalidOperationException();
		}

		public void EndRead() {
			throw new InvalidOperationException();
		}

		#endregion
	}

	/// <summary>
	/// MethodControllerMembraneScan works with the Membrane imager; this derived class extends the plate reader
	/// controller to perform the additional protocol necessary for reading the membrane imager
	/// </summary>
	public class MethodControllerMembraneScan : MethodControllerV2 {
		public MethodControllerMembraneScan(DetectMethodBase method, ILayout lt, FluoroNG instr, Communication.ICmdConnector connector)
			:base(method,lt,instr,connector) {
		}

		/// <summary>
		/// The path is a plain concatenation, so the template directory string must already end
		/// with a separator. The result has one cycle and a single well whose grid is
		/// DetectionArea.Y rows by DetectionArea.X columns, filled by resampling the stored file's
		/// first well.
		/// </summary>
		private RawDataContainer LoadStoredDataContainer() {
			string source = @"MembraneImageSimulatorData.raw";
			string dirPath = Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir;
			string sourceFile = dirPath + source;
			RawDataContainer storedRdc = RawDataContainerDeSerializationUtil.LoadFromFile(sourceFile);
			RawDataContainer convertedRdc = new RawDataContainer(1, 1,
				1, _mthd.DetectionArea.Y.ToInt32(),
				_mthd.DetectionArea.X.ToInt32(),
				false, _mthd.MeasType, _mthd.MeasTech, 0);
			ConvertFullToCurrentRdc(storedRdc.CycleDataArray[0].WellArray[0,0],convertedRdc.CycleDataArray[0].WellArray[0,0]);
			return convertedRdc;
		}

		/// <summary>
		/// An unparsable setting falls back to defaultValue, and the parsed value is written back
		/// in invariant form. For example, a stored "0.3" yields 0.3 and is saved again as "0.3".
		/// </summary>
		private double GetResolutionForSimulation(string key, double defaultValue) {
			string resolution = AppSetting.All.Instrument[key, defaultValue].ToString();
			double result;
			if (!double.TryParse(resolution, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				result = defaultValue;
			// sync to registry
			AppSetting.All.Instrument[key] = result.ToString(CultureInfo.InvariantCulture);
			return result;
		}

		/// <summary>
		/// Well1_X and Well1_Y are stored in centimetres, so multiplying by 10 gives the millimetre
		/// margin of the first pixel. Each target pixel is mapped through GetPoint to a row and
		/// column in the stored image using the fixed offsets below.
		/// </summary>
		private void ConvertFullToCurrentRdc(WellData fullWell, WellData curWell) {
			// this resolution is in mm!
			double marginLeftMm = mTempLw.CurrentLabwareLot.Well1_X * 10; // cm to mm
			double marginTopMm = mTempLw.CurrentLabwareLot.Well1_Y * 10;
			double curXRes = _mthd.DetectionArea.XRes;
			double curYRes = _mthd.DetectionArea.YRes;
			double fullXRes = GetResolutionForSimulation(@"MembraneScanSimulationXRes", 0.225);
			double fullYRes = GetResolutionForSimulation(@"MembraneScanSimulationYRes", 0.225);
			//change for Beta, using the TRF membrane image for simulation
			double fullOffsetX = 8.88;
			double fullOffsetY = 3.74;

			for (int y = 0; y < curWell.Rows; ++y) {
				int imageY = GetPoint(y, curYRes, marginTopMm, fullYRes, fullOffsetY);

				for (int w = 0; w < curWell.Columns; ++w) {
					int imageX = GetPoint(w, curXRes, marginLeftMm, fullXRes, fullOffsetX);

					curWell.put(y, w, fullWell.get(imageY, imageX));
					curWell.putStatus(y, w, fullWell.getStatus(imageY, imageX));
				}
			}
		}

		/// <summary>
		/// Converts a target index to a millimetre position, then to a truncated index in the
		/// stored image. For example, offset 10, index 4 and resolution 0.5 give 12; minus 8.88
		/// gives 3.12, and dividing by 0.225 gives 13.87, so 13. Positions at or before fullOffset,
		/// or a non-positive fullRes, give 0.
		/// </summary>
		private int GetPoint(int curPoint, double resolution, double offset, double fullRes, double fullOffset) {
			double imagePoint = offset + curPoint * resolution;
			double tempX = imagePoint - fullOffset > 0 && fullRes > 0 ? (imagePoint - fullOffset) / fullRes : 0;
			int imageIndex = (int)tempX;
			return imageIndex;
		}
		/// <summary>
		/// _rdc receives only the structure, while the loaded or random source is kept so
		/// CopyDataFromSource can fill _rdc as responses arrive.
		/// </summary>
		protected override void CreateRandomDataContainer() {
			mSimulationDataSource = LoadStoredDataContainer() ?? GenereteRandomData();
			_rdc = mSimulationDataSource.CopyStructure();
		}

		/// <summary>
		/// Cycles, rows and columns are 1-based here but 0-based in the arrays, hence the "- 1"
		/// offsets. Random.Next excludes its upper bound, so values run from 3006 to 999999. An
		/// unmeasured well is marked Unused only at point (0,0).
		/// </summary>
		private RawDataContainer GenereteRandomData() {
			Random rnd = new Random(DateTime.Now.Second);
			RawDataContainer result = new RawDataContainer((int)_mthd.Kinetic.NrCycles.Value,
				_plt.Rows, _plt.Cols,
				(int)_mthd.DetectionArea.Y,
				_mthd.ValuesPerWell * (int)_mthd.DetectionArea.X,
				false, _mthd.MeasType, _mthd.MeasTech, 0);

			// fill (between _plt.MinRow, _plt.MaxRow, _plt.MinCol, _plt.MaxCol) with data as
			// random doubles between 3006 and 1000000
			for (int cycle = 1; cycle <= (int)_mthd.Kinetic.NrCycles.Value; cycle++) {
				for (int row = _plt.MinRow; row <= _plt.MaxRow; row++) {
					for (int col = _plt.MinCol; col <= _plt.MaxCol; col++) {
						if (_plt.MeasureWell(row, col)) {
							result.WellIsUsed[row - 1, col - 1] = true;
							for (int x = 0; x < _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X; x++) {
								for (int y = 0; y < (int)_mthd.DetectionArea.Y; y++) {
									double val = rnd.Next(3006, 1000000);
									result.CycleDataArray[cycle - 1].WellArray[row - 1, col - 1].put(y, x, val);
									result.CycleDataArray[cycle - 1].WellArray[row - 1, col - 1].putStatus(y, x, WellStatus.OK);
								}
							}
						} else {
							result.CycleDataArray[cycle - 1].WellArray[row - 1, col - 1].putStatus(0, 0, WellStatus.Unused);
						}
					}
				}
				// Cycle times are multiples of the interval; an interval of 30 gives 0, 30, 60 and
				// so on.
				result.CycleDataArray[cycle - 1].CycleTime = (cycle - 1) * (double)_mthd.Kinetic.Interval.Value;
			}
			return result;
		}


		/// <summary>
		/// The pixel-grid labware is built after base setup from the labware passed in.
		/// </summary>
		protected override void PrestartSetup(Extensibility.Interfaces.ILabware lab, bool automated) {
			base.PrestartSetup(lab, automated);
			CreateTempLabware(lab);
		}

		/// <summary>
		/// The argument is ignored: the base always receives mTempLw, so the base controller works
		/// on the pixel grid rather than the plate.
		/// </summary>
		protected override void SetLabware(Extensibility.Interfaces.ILabware lab) {
			base.SetLabware(mTempLw);
		}

		/// <summary>
		/// done is true only for ordKin 1. Row and Column modes request commands over 1 to Wells_Y
		/// or Wells_X, and expect (EventCount - 1) / NrCycles rows; for example, 11 events over 2
		/// cycles give 5. Any other mode throws ArgumentException.
		/// </summary>
		protected override InstrCmd GetCommands(int ordKin, out bool done) {
			done = ordKin == 1;
			String[] stringCommands;
			int rows;
			switch (_mthd.ProcessMode) {
				case ProcModes.Row:
					stringCommands = _mthd.GetCommands(1, mTempLw.Wells_Y, 1, ordKin);
					rows = (EventCount - 1) / (int)_mthd.Kinetic.NrCycles.Value;
					break;
				case ProcModes.Column:
					stringCommands = _mthd.GetCommands(1, mTempLw.Wells_X, 1, ordKin);
					rows = (EventCount - 1) / (int)_mthd.Kinetic.NrCycles.Value;
					break;
				default:
					throw new ArgumentException(Nordanix.Controls.PropertieClass.GetText("UnsupportedProcMode"));
			}
			return new InstrCmd(stringCommands, rows, (int)(EstimTime * _timeoutFaktor), new Communication.CmdResponseEventHandler(OnResponse), true);
		}

		/// <summary>
		/// In simulation mode the stored image overwrites the first well over the reported ranges.
		/// A copy failure, such as ranges larger than the source, is only traced, so parsing of the
		/// run continues.
		/// </summary>
		protected override void ParseResponse(string msg, out int cycS, out int cycE, out int rowS, out int rowE, out int colS, out int colE, out int xrange, out int yrange) {
			base.ParseResponse(msg, out cycS, out cycE, out rowS, out rowE, out colS, out colE, out xrange, out yrange);
			if (!_simMode)
				return;
			try{
				CopyDataFromSource(xrange, yrange);
			} catch(Exception ex){
				Trace.WriteLine("MethodControllerMembraneScan::copying data failed due to->"+ex.Message);
			}
		}

		/// <summary>
		/// Copies cycle 0, well (0,0) only: yrange rows by xrange columns, with both value and
		/// status.
		/// </summary>
		private void CopyDataFromSource(int xrange, int yrange) {
			for (int row = 0; row < yrange; row++) {
				for (int column = 0; column < xrange; column++) {
					double tmpD = mSimulationDataSource.CycleDataArray[0].WellArray[0, 0].get(row,column);
					WellStatus tmpStat = mSimulationDataSource.CycleDataArray[0].WellArray[0, 0].getStatus(row, column);
					_rdc.CycleDataArray[0].WellArray[0, 0].put(row, column, tmpD);
					_rdc.CycleDataArray[0].WellArray[0, 0].putStatus(row, column, tmpStat);
				}
			}
		}

		/// <summary>
		/// Simulated data are already written in ParseResponse, so chunks are ignored there.
		/// Methods other than AbsScanMethodV2 use the base parser.
		/// </summary>
		protected override void ParseResponseChunk(string msg, int x, int y, int z, int ptCol, int ptRow) {
			if (_simMode)
				return;
			if (!(_mthd is AbsScanMethodV2)) {
				base.ParseResponseChunk(msg, x, y, z, ptCol, ptRow);
				return;
			}
			int valuesPerWell;
			int valuesPerWellDuplicate;
			// With the absorbance bit set or a one-row area, each well contributes ValuesPerWell *
			// X tokens; otherwise it contributes ValuesPerWell * Y.
			if (((int)_mthd.MeasType & (int)MeasureTypes.Absorbance) != 0 || _mthd.DetectionArea.Y == 1) {	// AbsScan || Kinetik(1x)
				valuesPerWell = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X;	// X-Werte
				valuesPerWellDuplicate = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.X;	// X-Werte
			} else {										// MembranScan || Kinetik(3x)
				valuesPerWell = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.Y;	// Y-Werte
				valuesPerWellDuplicate = _mthd.ValuesPerWell * (int)_mthd.DetectionArea.Y;	// Y-Werte
			}

			string[] val = msg.Split(' ');
			int index = valuesPerWell / 2 - valuesPerWellDuplicate / 2;
			// Token 1 is the step size, token 2 is the start position, and the last token is the
			// PMT factor passed to the transform.
			double stepSize = Double.Parse(val[1]); // Step size in mm
			double startVal = Double.Parse(val[2]); // Position of the first measured value
			double factorPMT = Double.Parse(val[val.Length - 1]);

			int orderInPlate = 1;
			// Each block of valuesPerWell tokens starting at token 1 is one well in order. Column
			// mode sets the row from that order, Well mode keeps the given x and y, and other
			// modes set the column. With 3 values per well, blocks start at 1, 4 and 7, and the
			// first well reads tokens 3, 4 and 5.
			for (int ii = 1; ii < val.Length; ii += valuesPerWell) {
				switch (_mthd.ProcessMode) {
					case ProcModes.Column:
						y = orderInPlate;
						break;
					case ProcModes.Well:
						break;
					default:
						x = orderInPlate;
						break;
				}
				// orderInPlate still advances for wells that are not measured, so their token
				// blocks are skipped rather than shifting later wells.
				if (_plt.MeasureWell(y, x)) {
					index = 2;
					for (int jj = 0; jj < valuesPerWellDuplicate; jj++) {
						double dataValue;
						WellStatus stat = AbsScanMethod.TransformRawValue(out dataValue, val[ii + index + jj], jj, stepSize, startVal, factorPMT);
						// Picks the 1-based point for value jj. Column mode steps rows. Well mode
						// steps cycles (z) for kinetics. For scans, it steps rows under Lumi or
						// landscape orientations, first copying ptRow into ptCol, and otherwise
						// steps columns. Every other mode steps columns.
						switch (_mthd.ProcessMode) {
							case ProcModes.Column: ptRow = (jj + 1);
								break;
							case ProcModes.Well:
								if (_mthd.IsKinetic) {
									z = (jj + 1);
									ptCol = 1;
								} else if (_mthd.IsScan) {
									if (((int)_mthd.MeasType & (int)MeasureTypes.Lumi) != 0 || _plt.Orientation == PlateOrientation.Landscape || _plt.Orientation == PlateOrientation.OppositeLandscape) {
										if (jj == 0)
											ptCol = ptRow;
										ptRow = (jj + 1);
									} else {
										ptCol = (jj + 1);
									}
								} else
									ptCol = (jj + 1);
								break;
							default:
								ptCol = (jj + 1);
								break;
						}
						Trace.WriteLine(String.Format("Adding:({0},{1},{2})[{4},{5}]={3}", z, x, y, dataValue, ptCol, ptRow));
						// A point outside the well grid only produces a trace line, and the
						// remaining values are still processed.
						try {
							_rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].put(ptRow - 1, ptCol - 1, dataValue);
							_rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].putStatus(ptRow - 1, ptCol - 1, stat);
						} catch (Exception ex) {
							Trace.WriteLine(String.Format("UNEXPECTABLE :{0} while puting a value to raw data container", ex.Message));
						}
					}
				}
				orderInPlate++;
			}
		}

		/// <summary>
		/// A deep copy keeps the caller's labware unchanged while the copy becomes a Nano_TRF grid
		/// with one "well" per detection-area pixel. The new lot then receives the descriptive
		/// fields of the original current lot.
		/// </summary>
		private void CreateTempLabware(ILabware lab) {
			mTempLw = LabwareUtility.DeepCopy((Labware)lab);

			//The measure technique of the copied labware need to be set to membrane, when starting membrane
			mTempLw.addMeasureTech(MeasureTech.Nano_TRF);

			mTempLw.Wells_X = (int)_mthd.DetectionArea.X;
			mTempLw.Wells_Y = (int)_mthd.DetectionArea.Y;
			double xResUm = (double)_mthd.DetectionArea.XRes;
			double yResUm = (double)_mthd.DetectionArea.YRes;
			mTempLw.addLabwareLot(new LabwareLot(mTempLw), true);
			mTempLw.CurrentLabwareLot.WellDepth_Z = lab.CurrentLabwareLot.WellDepth_Z;
			mTempLw.CurrentLabwareLot.Orientation = lab.CurrentLabwareLot.Orientation;
			mTempLw.CurrentLabwareLot.OptimizationTopBottom = lab.CurrentLabwareLot.OptimizationTopBottom;
			mTempLw.CurrentLabwareLot.OptimizationTechnic = lab.CurrentLabwareLot.OptimizationTechnic;
			mTempLw.CurrentLabwareLot.Notes = lab.CurrentLabwareLot.Notes;
			mTempLw.CurrentLabwareLot.LotNumber = lab.CurrentLabwareLot.LotNumber;
			mTempLw.CurrentLabwareLot.InstrumentSerialNr = lab.CurrentLabwareLot.InstrumentSerialNr;
			mTempLw.CurrentLabwareLot.InstrumentName = lab.CurrentLabwareLot.InstrumentName;
			mTempLw.CurrentLabwareLot.InstrumentClass = lab.CurrentLabwareLot.InstrumentClass;
			mTempLw.CurrentLabwareLot.ID_UserOptimized = lab.CurrentLabwareLot.ID_UserOptimized;
			mTempLw.CurrentLabwareLot.ID_UserCreated = lab.CurrentLabwareLot.ID_UserCreated;
			mTempLw.CurrentLabwareLot.DateCreated = lab.CurrentLabwareLot.DateCreated;
			mTempLw.CurrentLabwareLot.DateOptimized = lab.CurrentLabwareLot.DateOptimized;

			// Well pitch is the pixel resolution divided by 10, and well size is a hair smaller.
			// For example, 0.02 gives a length of 0.01999 after rounding to five decimals.
			mTempLw.CurrentLabwareLot.WellDistance_X = xResUm / 10;		// Umrechnung in cm
			mTempLw.CurrentLabwareLot.WellDistance_Y = yResUm / 10;
			mTempLw.CurrentLabwareLot.WellLength_X = Math.Round(mTempLw.CurrentLabwareLot.WellDistance_X - 0.00001, 5);
			mTempLw.CurrentLabwareLot.WellWidth_Y = Math.Round(mTempLw.CurrentLabwareLot.WellDistance_Y - 0.00001, 5);

			double xCenter = (double)_mthd.DetectionArea.XCenter;
			double yCenter = (double)_mthd.DetectionArea.YCenter;
			double xRange  = (double)_mthd.DetectionArea.X;
			double yRange  = (double)_mthd.DetectionArea.Y;

			// Well1 is the centre of the first pixel: centre minus half the span plus half a
			// pixel. A centre of 40, 100 pixels and resolution 0.2 give 30.1, stored as 3.01,
			// which ConvertFullToCurrentRdc turns back into 30.1 mm.
			mTempLw.CurrentLabwareLot.Well1_X = (xCenter - xRange * xResUm / 2 + xResUm/2) / 10;
			mTempLw.CurrentLabwareLot.Well1_Y = (yCenter - yRange * yResUm / 2 + yResUm/2) / 10;
			// second point indicating the orientation
			mTempLw.CurrentLabwareLot.Well2_X = lab.CurrentLabwareLot.Well2_X;
			mTempLw.CurrentLabwareLot.Well2_Y = lab.CurrentLabwareLot.Well2_Y;
			// 3rd and 4th point of the image, in case of membrane already the 2nd point of the whole membrane
			mTempLw.CurrentLabwareLot.Well3_X = lab.CurrentLabwareLot.Well3_X;
			mTempLw.CurrentLabwareLot.Well3_Y = lab.CurrentLabwareLot.Well3_Y;
			mTempLw.CurrentLabwareLot.Well4_X = lab.CurrentLabwareLot.Well4_X;
			mTempLw.CurrentLabwareLot.Well4_Y = lab.CurrentLabwareLot.Well4_Y;
		}

		/// <summary>
		/// Reuses the first measurement command with "MEAS" replaced by "DUM", sent as a single-row
		/// command with timeout argument 30 and NextCmdDelay 50. Its reply is handled by
		/// OnDummyCommandResponse.
		/// </summary>
		protected override void SpecialReadingSetup(Queue cmdQueue) {
			String[] stringCommands = _mthd.GetCommands(1, mTempLw.Wells_Y, 1, 1);
			String cmd = stringCommands[0].Replace("MEAS", "DUM");
			InstrCmd iCmd = new InstrCmd(cmd, 1, 30, OnDummyCommandResponse) {
				NextCmdDelay = 50
			};
			cmdQueue.Enqueue(iCmd);
		}

		/// <summary>
		/// On a command error the run fails through OnError, and the queue timer is not started.
		/// Otherwise the timer starts even when parsing the reply throws, because such exceptions
		/// are swallowed.
		/// </summary>
		protected void OnDummyCommandResponse(Communication.CmdResponseEventArgs args) {
			Trace.WriteLine("MethodControllerMembraneScan::Receiving Dummy Command response");
			if (args.Error != null) {
				OnError(new RunMethodErrorEventArgs(args.Error));
				return;
			}
			try {
				MethodInfoParserV2 info = new MethodInfoParserV2(args.Message);
				if (_mthd is TRFMembraneMethodV2) {
					TRFMembraneMethodV2 mthd = _mthd as TRFMembraneMethodV2;
					// Only values the reply marks as available replace the TRF membrane method's
					// settings; others keep their configured values.
					if (info.CorrectedLoopsAvailable)
						mthd.NrOfPulses.Value = info.CorrectedLoops;
					if (info.AttenuationFactorPMT2Available)
						mthd.AttenuationFactorPMT2.Value = info.AttenuationFactorPMT2;
					if (info.LinearisationFactorPMT1Available)
						mthd.LinearisationFactorPMT1.Value = info.LinearisationFactorPMT1;
					if (info.LinearisationFactorPMT2Available)
						mthd.LinearisationFactorPMT2.Value = info.LinearisationFactorPMT2;
				}
				if (_mthd is AbsScanMethodV2) {
					AbsScanMethodV2 mthd = _mthd as AbsScanMethodV2;
					mthd.MeasPositions = info.MeasPositions;
					mthd.FirstBrightMeasPosition = info.FirstBrightMeasPosition;
					mthd.LastBrightMeasPosition = info.LastBrightMeasPosition;
				}
			} catch {
				// ignore wrong parametrisation, done with simulator
			}
			_queueTimer.Start();
		}
		#region helpers
		/// <summary>
		/// Both helpers return null when _mthd is not of the named type.
		/// </summary>
		private TRFMembraneMethodV2 MembraneMethod {
			get { return (_mthd as TRFMembraneMethodV2); }
		}
		private AbsScanMethodV2 AbsScanMethod {
			get { return (_mthd as AbsScanMethodV2); }
		}
		/// <summary>
		/// A leading "+" marks a second-PMT value. It is stripped for base parsing, then used to
		/// pick Channel2; for example, "+1234" is parsed as 1234 on Channel2. A non-OK base status
		/// is returned without transformation.
		/// </summary>
		protected override WellStatus InterpretSingleDataValue(string dataValue, out double interpretedValue) {
			// first "analyse" the data value
			WellStatus result = base.InterpretSingleDataValue(dataValue.Replace("+", ""), out interpretedValue);
			if (result != WellStatus.OK)
				return result;
			// then determine the status and reset it if necessary
			result = MembraneMethod.TransformRawValue(ref interpretedValue, ValueFromSecondPMT(dataValue) ? FilterChannels.Channel2 : FilterChannels.Channel1);
			return result;
		}

		private bool ValueFromSecondPMT(string dataValue) {
			return dataValue.StartsWith("+");
		}
		#endregion

		#region members

		/// <summary>
		/// Set in PrestartSetup and read by GetCommands, SetLabware, SpecialReadingSetup and
		/// ConvertFullToCurrentRdc, so those depend on PrestartSetup having run.
		/// </summary>
		private Labware mTempLw;

		/// <summary>
		/// Filled by CreateRandomDataContainer and read only by CopyDataFromSource in simulation
		/// mode.
		/// </summary>
		private RawDataContainer mSimulationDataSource;
		#endregion




	}
}
