/*
 * Runs a read-height (Z) adjustment on one well of a Fluoro instrument and turns the instrument's
 * reply into a height plus raw and smoothed curves. The constructor binds a detection method to a
 * layout and reads the step, range and return-home settings. Start checks labware, technique and
 * well selection, then builds an ADJUST Z command from the method's first measurement command and
 * sends it; with no connection it calls OnResponse at once. OnResponse picks the FluoroNG or the
 * older Fluoro parser; each parser replaces _rdc with a container holding the curves and returns a
 * height. OnResponse then stores that height in cycle 0 of the chosen well, raises the data event
 * and finishes. The NG parser trims each detector's curve around its peak, fits polynomials of
 * three orders, and merges the peaks into one Z position in millimetres.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Device.Communication;
using Nordanix.ResourceReader;
using Nordanix.Analysis;

using Nordanix.Utilities;

namespace Apex.Device.Methods
{
    public class AdjustController : MethodControllerBase
    {
        /// <summary>
        /// Z step size sent in the FluoroNG ADJUST command and used as the divisor of the
        /// scan-length estimate; the constructor overwrites it from the instrument parameter
        /// "RHStepCount" (default 20).
        /// </summary>
        protected int _stepCount = 20;
        /// <summary>
        /// Length of the Z scan in steps, read from "RHMaxStepCount" (default 1470). The EstimTime
        /// getter lowers it to 700 when a filter carrier position above 6 is found, and nothing in
        /// this class raises it again.
        /// </summary>
        protected float _maxCounts = 1470;

        protected DetectMethodBase _mthd;
        protected ICmdConnector _conn;
        protected ILayout _plt;
        protected Fluoro _instr;
        protected RawDataContainer _rdc;
        protected int _curEventNr;
        protected InstrCmd _curCmd;
        /// <summary>
        /// 1-based column of the measured well; it indexes the second dimension of every WellArray
        /// and is passed first to GetCommands.
        /// </summary>
        protected int _xpos;
        /// <summary>
        /// 1-based row of the measured well, used as the first WellArray index.
        /// </summary>
        protected int _ypos;
        /// <summary>
        /// Value sent as the first ADJUST argument on non-NG instruments; Start refuses to run when
        /// it is zero.
        /// </summary>
        protected double _minval;

        private int additionalCmdParam;
        /// <summary>
        /// Seconds added to every FluoroNG time estimate; read from the "RHReturnHomePosition"
        /// setting, default 5.
        /// </summary>
        private double _retHome = 5.0;

        /// <summary>
        /// The layout is checked before any other use, and the instrument must be a Fluoro, because
        /// later code calls Fluoro-only members on _instr.
        /// </summary>
        public AdjustController(DetectMethodBase method, ILayout lt, IInstrument instr, ICmdConnector connector, int xPos, int yPos, double minVal)
        {
            _plt = lt;
            if (_plt == null)
                throw new System.ArgumentException("Layout must not be empty");

            _mthd = method;
            _conn = connector; 
            if (instr is Fluoro)
                _instr = (Fluoro)instr;
            else
                throw new System.NotSupportedException("This type of the instrument is not supported");

            // Maps the layout's well count to a plate format. Any count not listed, such as 6,
            // falls back to P384 rather than failing.
            switch (_plt.WellCount)
            {
                case 1:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P1;
                    break;
                case 12:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P12;
                    break;
                case 24:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P24;
                    break;
                case 48:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P48;
                    break;
                case 96:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P96;
                    break;
                case 384:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P384;
                    break;
                case 1536:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P1536;
                    break;
                case 3456:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P3456;
                    break;
                default:
                    _mthd.PlateFormat = Apex.Extensibility.Interfaces.PlateFormats.P384;
                    break;
            }

            // An ArgumentException from setting the process mode is swallowed, so the method keeps
            // its previous direction and construction goes on.
            try
            {
                _mthd.ProcessMode = _plt.MeasurementDirection;
            }
            catch (ArgumentException) { }            
            _mthd.OnLayoutChanged(_plt);
            _xpos = xPos;
            _ypos = yPos;
            _minval = minVal;

            // The setting value is turned into text and parsed again, so both a stored number and
            // a stored string give a double; a non-numeric string throws here.
            _retHome = double.Parse((AppSetting.All.Instrument["RHReturnHomePosition", 5]).ToString());
            // Unlike _retHome, these two values come from the instrument configuration. The
            // MethodParameter supplies the fallback and the range: 20 to 1000 for the step and 20
            // to 1470 for the maximum.
            _stepCount = (int)((FluoroConfig)_instr.GetConfig()).GetInstrumentParameter("RHStepCount", new MethodParameter("RHStepCount", "", 20, 20, 1000, 1));
            _maxCounts = (int)(((FluoroConfig)_instr.GetConfig()).GetInstrumentParameter("RHMaxStepCount", new MethodParameter("RHMaxStepCount", "", 1470, 20, 1470, 1)));
        }
        #region IStartStop

        public override void Start(ILabware lab, bool automated)
        {
            // Any state other than Ready makes Start return silently, so a second call while
            // running sends nothing.
            if (State != ControllerState.Ready) return;
            {
                Trace.WriteLine("Starting the method");

                // Supported techniques form a flag set; an AND with the method's technique that
                // leaves no bit set means the instrument cannot measure it.
                if ((_instr.GetSupportedTechniques(false) & _mthd.MeasTech) == MeasureTech.Undefined)
                    throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("DetectTechNotSupported"));

                if (lab == null)
                    throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("LabwareNullError"));
                    
                ((ILabwareConsumer)_mthd).OnLabwareChanged(lab);
                if (lab.isMeasureTechSupported(_mthd.MeasTech) == false)
                    throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("LabIncompatWithMethod"));

                if (_instr.Connected)
                    _instr.SetCurrentLabware(lab, _plt, _mthd);
                
                // Must come after SetCurrentLabware but before any command is built, so an empty
                // selection never reaches the instrument.
                if (_plt.WellsUsed == 0)
                  
                   throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("YouMustSelect1WellAtMinimum"));


                // Placeholder container with 70 values per well. Both response parsers replace it
                // with one sized to the real curve, so only WellIsUsed and its shape matter until
                // a reply arrives.
                _rdc = new RawDataContainer(1, _plt.Rows, _plt.Cols, 1, 70, false, _mthd.MeasType, _mthd.MeasTech, 0);
              
                // Layout rows and columns are 1-based, so each selected well is marked at index
                // minus one in the 0-based WellIsUsed array.
                for (int i = _plt.MinRow; i <= _plt.MaxRow; i++)
                {
                    for (int j = _plt.MinCol; j <= _plt.MaxCol; j++)
                    {
                        if (_plt.MeasureWell(i, j))
                        {
                            _rdc.WellIsUsed[i - 1, j - 1] = true;
                        }

                    }
                }

                // FluoroNG instruments get their filters checked even when offline; other models
                // only when connected.
                if (_instr is FluoroNG || _instr.Connected)
                    _instr.CheckSetFilters(_mthd);

                _curEventNr = 1;
               
                Trace.WriteLine("Starting the method, estimated time: " + EstimTime);
                if (_minval == 0)
                    throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("WrongMinValForHeightOptimize"));
               
                var l = new List<IDetectMethod>(1);
               
                l.Add(_mthd);
                if (!_instr.CanOptimizeReadHeight(_mthd.MeasTech, l, false))
                    throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("WrongMeasTechnForHeightOptimize"));

                // Only the first command generated for the single well at (_xpos, _ypos) is used;
                // its measurement settings become the tail of the ADJUST command.
                var cmds = _mthd.GetCommands(_xpos, _ypos, 1, 1);
                string dsAdjust;
                // Firmware older than 1.1 expects the settings without the first space-separated
                // token of that command, so everything up to the first space is dropped.
                if (_instr.Config.GetComparableFWVersion() < 1.1)
                    dsAdjust = cmds[0].Substring(cmds[0].IndexOf(" ") + 1);
                else
                    dsAdjust = cmds[0];

                dsAdjust = dsAdjust.Replace("MEAS ", "");

                // Response timeout in seconds, three times the estimate plus ten: an estimate of
                // 20 s gives 70 s.
                int t = (int) (EstimTime * 3 + 10); //time in sec
                
                // Because && binds tighter than ||, AlphaScreen doubles the timeout on any
                // instrument, while time-resolved fluorescence doubles it only on FluoroLmb.
                if (_mthd.MeasTech == MeasureTech.AlphaScreen || _mthd.MeasTech == MeasureTech.TimeResolvedFluorescence && _instr is FluoroLmb)
                    t *= 2;

                var cmd = new InstrCmd(string.Format("ADJUST Z {0} {1}", _minval, dsAdjust), 1, t, OnResponse);

                // FluoroNG replaces the minimum value with the configured step count and the extra
                // parameter, which is 0 unless set through AdditionalCommandParam.
                if (_instr is FluoroNG)
                    cmd = new InstrCmd(string.Format("ADJUST Z {0} {1} {2}", _stepCount, AdditionalCommandParam, dsAdjust), 1, t, OnResponse);

                if (_instr.Connected)
                    _conn.Send(cmd, false);

                // The command is sent before the base Start runs, so a reply can in principle
                // arrive before the base state change; offline, the base Start runs first.
                base.Start(lab, automated);

                if (!_instr.Connected)
                    OnResponse(new CmdResponseEventArgs("0 0 200 0", 0, null));
            }
        }

        public override void Stop()
        {
             Trace.WriteLine("Stoping the method");
            // Stopping is left to the connector; no state is reset here, so a reply still in
            // flight is not discarded by this class.
            _conn.Stop();
        }

        public override void Resume() {}

        #endregion

        #region IMethod Members

        public override float EstimTime
        {
            get
            {
                // The FluoroNG estimate is derived from the method parameters. Every value whose
                // name contains "time" or "delay" is summed, then multiplied by the summed pulse
                // counts when these are not zero. Example: times 0.02 s, pulses 100, 1470 max
                // steps and step 20 give 0.02·100·73.5 = 147 s, plus 73.5·0.05 = 3.675 s, plus
                // InitTime and the 5 s return-home time.
                if (_instr is FluoroNG)
                {
                    double times = 0;
                    int pulses = 0;
                    bool filterHolderInSecondLoc = true;
                    foreach (MethodParameter p in _mthd.Parameters)
                    {
                        // Parameter values are cast straight to double or int, so a parameter
                        // whose name matches but whose value has another boxed type throws here.
                        if (p.Name.ToLower().Contains("time") || p.Name.ToLower().Contains("delay"))
                            times += (double)p.Value;
                        if (p.Name.ToLower().Contains("pulses"))
                            pulses += (int)p.Value;
                        // The first space-separated token of a filter carrier value is read as a
                        // position number; any position above 6 shortens the scan to 700 steps for
                        // this and every later estimate.
                        if (p.Name.ToLower().StartsWith("filter carrier"))
                        {
                            var r = p.Value.ToString().Split(' ');
                            int t = int.Parse(r[0]);
                            if (t > 6)
	            			    filterHolderInSecondLoc = false;
                        }
                    }
                    if(!filterHolderInSecondLoc)
                        this._maxCounts = 700;

                    // This trace shows the pulse-weighted time before scaling by the scan length,
                    // so it differs from the value returned.
                    Trace.WriteLine(string.Format("Estimated Times: InitTime: {0}, Times: {1}, Pulses: {2}, EstimTime: {3}"
                    , _mthd.InitTime, times, pulses, (times * pulses) + _mthd.InitTime + _retHome));
                    if (pulses != 0)
                    {
                        times *= pulses;
                    }
                    
                    times *= (double)_maxCounts / (double)_stepCount;
                    times += (double)_maxCounts / (double)_stepCount * 0.05;
                    Trace.WriteLine(string.Format("Estimated Time: {0}", (_mthd.InitTime + times + _retHome)));
                    return Convert.ToSingle(_mthd.InitTime + times + _retHome);
                }
                else
                {
                    var procDir = _mthd.ProcessMode;
                    // Older firmware counts a fixed 280 well times. Newer firmware uses a
                    // per-technique multiplier, and unlisted techniques get 68.
                    if (_instr.Config.GetComparableFWVersion() < 1.1)
                        return Convert.ToSingle(_mthd.InitTime + 280 * _mthd.WellTime);
                    else
                        switch (_mthd.MeasTech)
                        {
                            case MeasureTech.Absorbance:
                            case MeasureTech.FluorescenceRET:
                            case MeasureTech.Luminescence:
                                return Convert.ToSingle(_mthd.InitTime + 40 * _mthd.WellTime);
                            case MeasureTech.TimeResolvedFRET:
                                return Convert.ToSingle(_mthd.InitTime + 28 * _mthd.WellTime);
                            case MeasureTech.FluorescenceIntensityBottom:
                                return Convert.ToSingle(_mthd.InitTime + 22 * _mthd.WellTime);
                            default:
                                return Convert.ToSingle(_mthd.InitTime + 68 * _mthd.WellTime);
                        }
                }
            }
        }

        
        public override float RealEstimTime
        {
            get { return EstimTime; }
        }

        public override int EventCount
        {
            get { return 1; }
        }

        public override RawDataContainer Data
        {
            get { return _rdc; }
        }

        public override float SequenceAfterMethodTime
        {
            get { return 5; }
        }

        public override IMethod Method 
        {
            get { return _mthd; }
        }
        #endregion

        #region Private Methods

        protected void OnResponse(CmdResponseEventArgs args)
        {
            // Reached either from the connector callback or directly from Start when offline, and
            // always on the single event this controller has.
            Trace.WriteLine("AdjustController::Receiving response for the method@" + DateTime.Now.ToLongTimeString()) ;
            Trace.WriteLine(_curEventNr + " " + args.Message);

            // An instrument error goes to OnError and returns before OnFinished, so the run ends
            // through the error path, not the finished path.
            if (args.Error != null)
            {
                base.OnError(new RunMethodErrorEventArgs(args.Error));
                return; 
            }

            double h = -1;

            if (_instr is FluoroNG)
                h = GetHeightFromFluoroNG(args);
            else
                h = GetHeightFromFluoro(args);

            try
            {
                // The parsers already wrote the height here; this write repeats it with the same
                // rounding, and a failure such as a container without that well is ignored so the
                // data and finished events still fire.
                _rdc.CycleDataArray[0].WellArray[_ypos - 1, _xpos - 1].put(0, 0, Math.Round(h, 2));
                Trace.WriteLine(string.Format("Z-Height Curve: {0}", h.ToString("0.00")));
            }
            catch (Exception) { }
            // Fired before OnFinished so listeners see the height before the controller reports it
            // is done.
            FireDataEvent(new RunMethodEventArgs(1, false));
            OnFinished();
            Trace.WriteLine("AdjustController::OnResponse()-DONE");
        }

        private double GetHeightFromFluoroNG(CmdResponseEventArgs args)
        {
            string responseMsg = "";

            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Start GetHeightFromFluoroNG");

            List<double> dY0, dX0, dY, dX;
            
            if (_instr.Connected)
            {
                try
                {
                    responseMsg = args.Message;
                    // When the method carries an info parameter and the reply lacks the
                    // "(forward)" marker, every character code is lowered by one before parsing.
                    if (((DetectionMethodV2)_mthd).InfoParameter != string.Empty && !responseMsg.Contains("(forward)"))
                    {
                        char[] data = new char[responseMsg.Length];

                        for (int i = 0; i < responseMsg.Length; i++)
                        {
                            data[i] = (char)(responseMsg[i] - 1);
                        }
                        responseMsg = new string(data);
                        GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Decrypting Info");
                    }

                    // A reply shorter than 10 characters writes -1 into the current container,
                    // which is still the placeholder from Start, and returns -1.
                    if (responseMsg == null || responseMsg.Length < 10)
                    {
                        _rdc.CycleDataArray[0].WellArray[_ypos - 1, _xpos - 1].put(0, 0, -1);
                        GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("return because argDummy is null or length < 10");
                        return -1;
                    }
                }
                catch (Exception e)
                {
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Exception occured AdjustController::GetHeightFromFluoroNG: " + e.Message);
                    Trace.WriteLine("AdjustController::GetHeightFromFluoroNG 1: " + e.Message);
                    // Any failure while reading the reply falls back to the layout's starting
                    // reading height.
                    if (_plt != null)
                        return _plt.StartingReadingHeight;
                    else
                        return -1;
                }
            }
            else
            {
                // Offline runs use a built-in sample reply for the method's technique;
                // TimeResolvedFRET shares the default sample.
                switch (_mthd.MeasTech)
                {
                    case MeasureTech.TimeResolvedFRET:
                    default:
                        responseMsg = "+| Values (forward): StartPos: 27 | NrMeasValues: 102 || PMT 1: 14255 15292 16603 17915 18660 19692 21372 23630 26484 25374 29162 31743 34005 37389 41147 45130 50611 55727 62740 69903 79351 85870 103161 119927 136130 160079 179594 201873 222009 246929 262532 266911 266521 248542 218391 199225 168258 148476 125944 110796 97014 84029 74622 65968 60409 53509 49081 43736 39564 36394 33163| PMT 2: 57732 59714 62471 64962 71528 76264 85232 84787 94963 96196 110075 121746 128813 142366 154989 168132 187063 208969 230797 255937 288352 318350 373413 429635 491628 569436 639306 717840 795177 866446 904852 926910 897752 871861 779011 689834 606339 521852 446532 394116 342375 306319 269853 242950 216042 196621 176184 160248 147558 133776 123636| MaxPos [steps]: 864 | MaxPos [mm/100 over Plate]: 536 | MaxValue: 266911 || Z-Resolution [um/step]: 8.845000 | ZTopPos: 1470 | ZSecurityBuff: 57 || Z RunSpeed: 1500Hz | Z StepTime: 666.67 us | MeasTime: 14874.00 us | MeasuredMeasTime: 17 ms | TPU set Time: 1333 us |Adjust Res [steps]: 27 | Steps4MP: 24 |INFO:";
                        break;
                    case MeasureTech.FluorescenceIntensityBottom:
                        responseMsg = "+| Values (forward): StartPos: 20 | NrMeasValues: 140 || PMT 1:154 120 120 130 154 154 200 180 154 140 130 140 154 180 154 154 140 154 210 308 308 350 308 410 560 771 830 960 1120 1240 1320 1541 1690 1930 2230 2420 2560 3081 3130 3210 3240 3230 3170 3140 3030 2650 1693 1385 924 830 770 616 570 462 330 280 210 210 190 154 190 154 180 190 154 154 154 154 154 110| MaxPos [steps]: 760 | MaxPos [mm/100 over Plate]: 628 | MaxValue: 3081 || Z-Resolution [um/step]: 8.845000 | ZTopPos: 1470 | ZSecurityBuff: 57 || Z RunSpeed: 1500Hz | Z StepTime: 666.67 us | MeasTime: 65646.00 us | MeasuredMeasTime: 65 ms | TPU set Time: 1333 us |Adjust Res [steps]: 20 | Steps4MP: 100 |INFO:";
                        break;
                    case MeasureTech.FluorescencePolarization:
                        responseMsg = "+| Values (forward): StartPos: 20 | NrMeasValues: 140 || PMT 1: 285864 297362 316011 338059 362362 386239 417073 451180 487645 534575 588476 655023 706622 803231 883424 989648 1125579 1257374 1437472 1665230 1899416 2202019 2519248 2803098 3368772 3984416 4510932 5401350 6605285 7748928 9464726 11580833 14298698 17450946 22112762 26644988 29277938 31025682 32764506 35195088 36659976 34994116 32950770 31940970 31541234 29653022 29694716 29277938 25098280 18404952 14931544 12866130 11233224 9624059 8320584 7250289 6135121 5156924 4627233 3993820 3465198 2982282 2557814 2233986 1998283 1682880 1509627 1346758 1211833 1086399| PMT 2: 114136 121924 126921 127489 142065 147886 155814 157569 173554 189217 204244 207063 236291 239871 264747 294582 317803 350817 371579 447562 470108 509968 569896 666410 759458 854576 1029108 1166666 1337679 1656932 1928454 2293058 2764485 3390904 4160928 4877642 5599320 5901632 6292762 6255848 6226318 5883193 5323016 5183092 4973300 5319332 4535665 3830570 3606814 2841120 2383757 2108057 1802328 1570848 1357184 1155465 1059636 935064 864952 724725 635073 564378 514377 447562 407966 366945 342270 302084 278478 255904| MaxPos [steps]: 820 | MaxPos [mm/100 over Plate]: 575 | MaxValue: 36659976 || Z-Resolution [um/step]: 8.845000 | ZTopPos: 1470 | ZSecurityBuff: 57 || Z RunSpeed: 1500Hz | Z StepTime: 666.67 us | MeasTime: 16088.00 us | MeasuredMeasTime: 17 ms | TPU set Time: 1333 us |Adjust Res [steps]: 20 | Steps4MP: 26 |INFO:";
                        break;
                    case MeasureTech.TimeResolvedFluorescence:
                        responseMsg = "+| Values (forward): StartPos: 20 | NrMeasValues: 140 || PMT 1: 275618 297649 316710 341574 358977 386194 414199 451481 484168 540375 597535 654081 709540 799246 896300 992128 1127722 1258296 1435762 1642551 1888048 2159436 2467865 2942520 3404158 3938355 4577838 5601354 6530270 7771915 9421108 11530985 14331885 17571030 21411582 26809982 30027798 30844208 33621720 36079452 35742448 35279364 32661882 31731446 31406130 30050976 29610738 29856304 25883872 18671258 14848971 12716424 11180478 9570048 8300923 7213620 6089856 5322970 4500499 3975012 3386928 2879232 2550006 2225765 1885092 1709573 1504810 1354708 1215473 1081344| MaxPos [steps]: 800 | MaxPos [mm/100 over Plate]: 593 | MaxValue: 36079452 || Z-Resolution [um/step]: 8.845000 | ZTopPos: 1470 | ZSecurityBuff: 57 || Z RunSpeed: 1500Hz | Z StepTime: 666.67 us | MeasTime: 16088.00 us | MeasuredMeasTime: 17 ms | TPU set Time: 1333 us |Adjust Res [steps]: 20 | Steps4MP: 26 |INFO:";
                        break;
                    case MeasureTech.FluorescenceIntensityTop:
                        responseMsg = "+| Values (forward): StartPos: 20 | NrMeasValues: 140 || PMT 1: 275618 297649 316710 341574 358977 386194 414199 451481 484168 540375 597535 654081 709540 799246 896300 992128 1127722 1258296 1435762 1642551 1888048 2159436 2467865 2942520 3404158 3938355 4577838 5601354 6530270 7771915 9421108 11530985 14331885 17571030 21411582 26809982 30027798 30844208 33621720 36079452 35742448 35279364 32661882 31731446 31406130 30050976 29610738 29856304 25883872 18671258 14848971 12716424 11180478 9570048 8300923 7213620 6089856 5322970 4500499 3975012 3386928 2879232 2550006 2225765 1885092 1709573 1504810 1354708 1215473 1081344| MaxPos [steps]: 800 | MaxPos [mm/100 over Plate]: 593 | MaxValue: 36079452 || Z-Resolution [um/step]: 8.845000 | ZTopPos: 1470 | ZSecurityBuff: 57 || Z RunSpeed: 1500Hz | Z StepTime: 666.67 us | MeasTime: 16088.00 us | MeasuredMeasTime: 17 ms | TPU set Time: 1333 us |Adjust Res [steps]: 20 | Steps4MP: 26 |INFO:";
                        break;
                }
            }

            dY0 = new List<double>();
            dX0 = new List<double>();
            dX = new List<double>();
            dY = new List<double>();

            // The reply is a series of '|' separated fields, each a label followed by ':' and a
            // value, or a "PMT n:" run of space-separated counts.
            responseMsg = responseMsg.Replace("Channel / ", "");
            string[] split = responseMsg.Split('|');
            int i1 = 0;
            // Defaults used when the reply lacks the matching field; forwardReady is also the
            // value returned if parsing or fitting fails.
            double zRes = 8.845;
            double zTopPos = 1470;
            double forwardReady = 2;
            int adjustMulti = 27;

            int valCounter1 = 0;
            int valCounter2 = 0;

            GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("initializing variables");

            try
            {
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Start parsing response");

                foreach (string item in split)
                {
                    // The "mm/100" value is divided by 100, so 536 becomes 5.36. The en-US culture
                    // keeps '.' as the decimal separator whatever the machine culture is.
                    if (item.Contains("MaxPos [mm/100 over Plate]:"))
                        forwardReady = double.Parse(item.Split(':')[1].Trim(), new CultureInfo("en-US", false)) / 100d;
                    else if (item.IndexOf("Z-Resolution [um/step]:") != -1)
                        zRes = double.Parse(item.Split(':')[1].Trim(), new CultureInfo("en-US", false));
                    else if (item.IndexOf("Adjust Res [steps]:") != -1)
                        adjustMulti = int.Parse(item.Split(':')[1].Trim());
                    else if (item.IndexOf("ZTopPos:") != -1)
                        zTopPos = double.Parse(item.Split(':')[1].Trim());
                    else if (item.Trim().StartsWith("PMT 1:") || item.Trim().StartsWith("PMT 2:"))
                    {
                        string[] valueSplit = item.Split(' ');
                        foreach (string val in valueSplit)
                        {
                            if (val != string.Empty)
                                if (val.IndexOf("1:") != -1)
                                    i1 = 1;
                                else if (val.IndexOf("2:") != -1)
                                    i1 = 2;
                                else if (val.IndexOf("PMT") == -1)
                                {
                                    // A saturated or invalid reading throws; the outer catch then
                                    // returns forwardReady with the container left as it was at
                                    // that moment.
                                    if (val == "inf" || val == "nan" || val == "-1")
                                        throw new Exception("SaturatedValuesDetected");
                                    if (!(val[0] > '9' || val[0] < '0')) //Is a number
                                    {
                                        double val2 = double.Parse(val);
                                        if (i1 == 1)
                                            dY0.Add(val2);
                                        else
                                            dX0.Add(val2);
                                    }
                                }
                        }
                    }
                }

                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("End parsing response");

                double zValue1 = 0;
                double zValue2 = 0;

                valCounter1 = dY0.Count;
                valCounter2 = dX0.Count;

                // Set rawdata tags and initialse array
                string tags = "";
                // Cycle 0 holds the height and cycle 1 the point positions. Each detector found
                // adds a raw and a smoothed cycle: PMT1 uses 2 and 3, PMT2 uses 4 and 5, or 2 and
                // 3 when PMT1 is absent.
                int nrCycles = 2;
                if (dY0.Count > 0)
                {
                    nrCycles += 2;
                    tags += "PMT1 Raw|PMT1 Smoothed|";
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("PMT1 Raw|PMT1 Smoothed|");
                }
                if (dX0.Count > 0)
                {
                    nrCycles += 2;
                    tags += "PMT2 Raw|PMT2 Smoothed|";
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("PMT1 Raw|PMT1 Smoothed|");
                }

                _rdc = new RawDataContainer(  /* numCycles */ nrCycles,
                                              /* numRows */ _plt.Rows,
                                              /* numCols */ _plt.Cols,
                                              /* loopsPerCycle */ 1,
                                              /* valuesPerLoop */ (valCounter1 >= valCounter2)? valCounter1 : valCounter2,
                                              /* bCAVExists */ false,
                                              /* MeasType */ _mthd.MeasType,
                                              /* measTech */ _mthd.MeasTech,
                                              /* dataEncoding */ 0 );
                _rdc.Notes = tags;
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("RDC created");

                // Positions are 1-based point numbers. They stay attached to their counts after
                // trimming, which lets GetHeightFromCurve find each point's slot in the stored
                // cycle.
                for (int i = 0; i < dY0.Count; i++)
                {
                    dY.Add(i + 1);

                    _rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].put(0, i, Math.Round(dY[i], 2));
                    _rdc.CycleDataArray[2].WellArray[_ypos - 1, _xpos - 1].put(0, i, Math.Round(dY0[i], 2));
                }
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Val1y assigned");

                for (int i = 0; i < dX0.Count; i++)
                {
                    dX.Add(i + 1);

                    // Writes the same 1..n positions into cycle 1 as the PMT1 loop, so cycle 1
                    // covers the longer curve.
                    _rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].put(0, i, Math.Round(dX[i], 2));
                    _rdc.CycleDataArray[(dY0.Count > 0) ? 4 : 2].WellArray[_ypos - 1, _xpos - 1].put(0, i, Math.Round(dX0[i], 2));
                }
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Val2y assigned");

                // Trims each curve to the points around its peak, keeping at least 7 when the
                // threshold can be lowered far enough; positions are trimmed in step.
                GetPointsAboveXPercent(dY0, dY, 7);
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("GetPointsAboveXPercent 1 1");
                GetPointsAboveXPercent(dX0, dX, 7);
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("GetPointsAboveXPercent 2 2");

                // The higher-curve rule is on unless the setting reads "false", in any letter
                // case.
                bool higherCurve = (bool.FalseString.ToLower() == AppSetting.All.Instrument["RHSetHigherCurve", true].ToString().ToLower() ? 0 : 1) != 0;

                double maxX1 = 0;
                double maxX2 = 0;

                // Base polynomial order, default 6; non-numeric text throws and ends in the outer
                // catch.
                int curveOrder = int.Parse(AppSetting.All.Instrument["ReadingHeightCurveOrder", "6"].ToString());

                if (dY0.Count > 0)
                {
                    List<double> selectedValsGetHeightFromCurve = new List<double>();

                    // The loop steps by two while i < curveOrder + 3, so the default order 6 fits
                    // orders 4, 6 and 8. Each fit returns the position of its fitted peak, and the
                    // median of the three is taken.
                    for (int i = curveOrder - 2; i < curveOrder + 3; i++, i++) //2, 4, 6, 8, 10 -> med 6 || 3, 5, 7, 9, 11 -> med 7 || 4, 6, 8, 10, 12 -> med 8
                    {
                        GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Curve Order: " + i);
                        // maxX1 is overwritten on each pass, so it ends as the fitted peak value
                        // of the last order.
                        selectedValsGetHeightFromCurve.Add(GetHeightFromCurve(forwardReady, dY0.ToArray(), dY.ToArray(), 3, out maxX1, i));
                        
                        Trace.WriteLine("PMT 1: Running ReadHeight CurveFitting -> Order: " + (i -1).ToString("0") + " Position: " + selectedValsGetHeightFromCurve[selectedValsGetHeightFromCurve.Count - 1]);
                    }

                    zValue1 = EvteBex.Median(selectedValsGetHeightFromCurve.ToArray());
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("iPMT1: " + string.Format("PMT 1: Selected: {0}", zValue1));
                    Trace.WriteLine(string.Format("PMT 1: Values: {0}  Selected: {1}", selectedValsGetHeightFromCurve, zValue1));
                }
                if (dX0.Count > 0)
                {
                    List<double> selectedValsGetHeightFromCurve = new List<double>();

                    for (int i = curveOrder - 2; i < curveOrder + 3; i++, i++)
                    {
                        GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Curve Order: " + i);
                        // Smoothed PMT2 values go to cycle 5 when PMT1 exists and to cycle 3
                        // otherwise, matching the layout set up above.
                        selectedValsGetHeightFromCurve.Add(GetHeightFromCurve(forwardReady, dX0.ToArray(), dX.ToArray(), (dY0.Count > 0) ? 5 : 3, out maxX2, i));
                        
                        Trace.WriteLine("PMT 2: Running ReadHeight CurveFitting -> Order: " + (i - 1).ToString("0") + " Position: " + selectedValsGetHeightFromCurve[selectedValsGetHeightFromCurve.Count - 1]);
                    }

                    // PMT2 combines its three peak positions by mean, not median.
                    zValue2 = EvteBex.Mean(selectedValsGetHeightFromCurve.ToArray());
                    GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("iPMT2: " + string.Format("PMT 2: Selected: {0}", zValue2));
                    Trace.WriteLine(string.Format("PMT2: Values: {0}  Selected: {1}", selectedValsGetHeightFromCurve, zValue2));
                }

                // With both detectors found, the higher-curve rule takes PMT2's position only when
                // its last fitted peak value is larger; otherwise the two positions are averaged.
                if (zValue1 > 0 && zValue2 > 0)
                {
                    if (higherCurve)
                    {
                        if (maxX2 > maxX1)
                            zValue1 = zValue2;
                    }
                    else
                    {
                        zValue1 = ((zValue1 + zValue2) / 2);
                    }
                }

                // When PMT1 gave no position, PMT2's is used; if neither gave one the height below
                // comes out as zTopPos·zRes/1000.
                if (zValue1 == 0)
                    zValue1 = zValue2;

                valCounter1 = dY0.Count;

                if (valCounter1 == 0)
                    valCounter1 = valCounter2;
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("End selecting valCount1 or valCount2");

                double zValueSteps = zValue1 * adjustMulti;
                double valSteps = valCounter1 * adjustMulti;

                // Converts the peak point to millimetres below the top: point 30 with a multiplier
                // of 27 is 810 steps, and (1470 − 810) · 8.845 / 1000 = 5.84.
                double dForwardReady = ((zTopPos - zValueSteps) * zRes) / 1000;
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("End calc ((zTopPos - dTopFound) * zResolution) / 1000");
                _rdc.CycleDataArray[0].WellArray[_ypos - 1, _xpos - 1].put(0, 0, Math.Round(dForwardReady, 2));
                // Turns the 1-based positions in cycle 1 into the same millimetre scale, so the
                // curves can be plotted against height.
                for (int i = 0; i < _rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].Columns; i++)
                {
                    _rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].put(0, i, (zTopPos - ((_rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].get(0, i)) * adjustMulti)) * zRes / 1000);
                }
                return dForwardReady;
            }
            catch (Exception e)
            {
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Exception: AdjustController::GetHeightFromFluoroNG 2: " + e.Message);
                Trace.WriteLine("AdjustController::GetHeightFromFluoroNG 2: " + e.Message);
                // The container is kept on failure, so OnResponse can still record the returned
                // height.
                return forwardReady;
            }
        }

        /// <summary>
        /// Trims a curve in place to the run of points around its peak. Trailing points below the
        /// threshold go first, then leading ones, and the threshold starts at 0.55 of the maximum
        /// and drops by 0.05 while fewer than minCount points remain. Example: [1,5,10,6,2] at 0.55
        /// (threshold 5.5) keeps [10,6] at positions [3,4]; at 0.50 it keeps [5,10,6]. Points below
        /// the threshold between two kept points are never removed.
        /// </summary>
        private void GetPointsAboveXPercent(List<double> dY, List<double> dX, int minCount)
        {
            double p = 0.6;
            List<double> dYN = new List<double>();
            List<double> dXN = new List<double>();
            try
            {
                do
                {
                    // The first pass already uses 0.55, and each retry starts again from the
                    // untrimmed copies, so only the last pass is kept.
                    p = p - 0.05;
                    dYN.Clear();
                    dXN.Clear();
                    dYN.AddRange(dY);
                    dXN.AddRange(dX);

                    // Find Max Y
                    double maxY = 0;
                    foreach (double yP in dYN)
                    {
                        // The maximum starts at 0, so an empty list or one with no positive values
                        // removes nothing and keeps looping until the threshold reaches zero.
                        if (maxY < yP)
                            maxY = yP;
                    }

                    // Remove last points with Y < MinPercentage
                    for (int i = (dYN.Count - 1); i >= 0; i--)
                    {
                        if (dYN[i] < (maxY * p))
                        {
                            dYN.RemoveAt(i);
                            dXN.RemoveAt(i);
                        }
                        else
                            break;
                    }

                    // Remove first points with Y < MinPercentage
                    for (int i = 0; i < dYN.Count; i++)
                    {
                        if (dYN[i] < (maxY * p))
                        {
                            dYN.RemoveAt(i);
                            dXN.RemoveAt(i);
                            i--;
                        }
                        else
                            break;
                    }
                }
                while (dYN.Count < minCount && p > 0);

                // The caller's lists are replaced only after the loop, so an exception leaves them
                // untrimmed because the empty catch swallows it.
                dY.Clear();
                dX.Clear();

                dY.AddRange(dYN);
                dX.AddRange(dXN);
            }
            catch { }
        }

        private double GetHeightFromFluoro(CmdResponseEventArgs args)
        {
            double returnVal;
            AnalysisStatus _stat = new AnalysisStatus();
            // Built-in sample reply used when the instrument is offline. After splitting on
            // spaces, token 2 divided by 100 becomes resolution1, token 4 the top position, and
            // tokens 5 onward the curve.
            string responseMsg = /*dummy*/ "+Z Max: 235 2250 2997 237113 234803 246520 251626 260362 275674 278938 292849 300462 308664 316437 333364 341703 360404 370044 377150 393952 405890 430295 444528 450152 477502 490951 508488 524445 543088 555291 574911 587382 601664 612509 620004 626305 625905 641576 632555 645417 652204 650233 658100 659766 671282 676427 678215 676743 692871 672629 684461 671764 681537 677913 671473 660758 639848 632248 619657 597800 581408 570650 549285 525319";
            
            List<double> dX = new List<double>();
            List<double> dY = new List<double>();
            List<double> retVal = new List<double>();

            if (_instr.Connected)
            {
                responseMsg = args.Message;
            }

            Polynomial pol = new Polynomial();
            pol.CheckMonotony = false;

            string[] split = responseMsg.Split(' ');
            double topPosDigits = -1;
            double resolution1 = -1;
            int maxPos = 0;
            double maxVal = 0;
            
            try
            {
                // A failed parse leaves both at -1 without stopping; resolution1 is also the
                // fallback return value below.
                topPosDigits = double.Parse(split[4]);
                resolution1 = double.Parse(split[2]) / 100.0;
            }
            catch { }

            try
            {
                //Setting the rawdataContainer  4 with two cycles: RawData|| Smoothed|| Adjusted smooth|| Adjusted raw
                _rdc = new RawDataContainer(4, _plt.Rows, _plt.Cols, 1, split.Length - 5, false, _mthd.MeasType, _mthd.MeasTech, 0);
                _rdc.Notes = "Raw|Smoothed|";
                for (int i = 0; i < split.Length - 5; i++)
                {
                    dY.Add(Double.Parse(split[i + 5]));
                    dX.Add(i + 1);
                    _rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].put(0, i, i + 1);
                    _rdc.CycleDataArray[2].WellArray[_ypos - 1, _xpos - 1].put(0, i, Math.Round(dY[i], 2));
                }

                pol.Order = int.Parse(AppSetting.All.Instrument["ReadingHeightCurveOrder", "6"].ToString());

                // One polynomial of the configured order is fitted over the whole untrimmed curve,
                // unlike the NG path.
                pol.CalculateCurve(dY.ToArray(), dX.ToArray(), dY.Count, AxisType.linear, AxisType.linear, 0);

                for (int i = 0; i < dX.Count; i++)
                {
                    retVal.Add(pol.GetYFromX(dX[i], out _stat));
                    _rdc.CycleDataArray[3].WellArray[_ypos - 1, _xpos - 1].put(0, i, Math.Round(retVal[i], 2));
                }

                maxPos = 0;
                maxVal = 0;

                // The peak index is 0-based and only strictly larger values move it, so the first
                // of equal maxima wins.
                for (int i = 0; i < retVal.Count; i++)
                {
                    if (maxVal < retVal[i])
                    {
                        maxVal = retVal[i];
                        maxPos = i;
                    }
                }

                returnVal = 0;
                // Height is (top − index·50)/317, and 0 when that is not positive. With the sample
                // top 2997 and a peak at index 10, (2997 − 500)/317 = 7.88.
                if ((topPosDigits - (maxPos * 50)) > 0)
                    returnVal = Math.Round((topPosDigits - (maxPos * 50)) / (double)317, 2);

                try
                {
                    // Copy data to clipboard
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("RawData" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t");
                    for (int i = 0; i < split.Length - 5; i++)
                    {
                        dY[i] = Double.Parse(split[i + 5]);
                        dX[i] = i + 1;
                        sb.Append(split[i + 5] + "\t");
                    }
                    sb.Append("\r");
                    System.Text.StringBuilder sb1 = new System.Text.StringBuilder();
                    for (int i = 0; i < split.Length - 5; i++)
                    {
                        sb1.Append(retVal[i].ToString("0") + "\t");
                    }

                    int maxVal2 = maxPos * 50;
                    Trace.WriteLine(string.Format("Z-Adjust max point = {0}, Steps: {1}", maxPos + 1, maxVal2.ToString("0")));
                    sb.Append(string.Format("Instr:\t{0}\tCurveOrder{5}:\t{1}\tSteps\t{2}\tSelValue\t{3}\t{4}\r", resolution1, returnVal, maxVal2.ToString("0"), maxPos + 1, sb1, pol.Order));
                    // Putting data on the clipboard needs an STA thread; any failure here is only
                    // traced and does not affect the height.
                    Clipboard.SetDataObject(sb.ToString(), true);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("AdjustController: GetHeightFromCurve: " + e.Message);
                }

                _rdc.CycleDataArray[0].WellArray[_ypos - 1, _xpos - 1].put(0, 0, Math.Round(returnVal, 2));
                for (int i = 0; i < _rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].Columns; i++)
                {
                    // Positions are 1-based here, so one is subtracted to match the 0-based index
                    // used for the height; results below the instrument's minimum read height are
                    // raised to that minimum.
                    double fVal = Math.Round((topPosDigits - (_rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].get(0, i) - 1) * 50) / 317, 2);
                    if (fVal < _instr.MinReadHeight)
                        fVal = _instr.MinReadHeight;
                    _rdc.CycleDataArray[1].WellArray[_ypos - 1, _xpos - 1].put(0, i, fVal);
                }
            }
            catch
            {
                    Trace.WriteLine("AdjustController: GetHeightFromCurve: Cannot find Z-Height!");
                // Any failure in parsing or fitting returns resolution1, which is -1 when the
                // header could not be read.
                _rdc.CycleDataArray[0].WellArray[_ypos - 1, _xpos - 1].put(0, 0, Math.Round(resolution1, 2));
                return resolution1;
               
            }
            return returnVal;
        }



        /// <summary>
        /// Fits one polynomial order to a trimmed curve and returns the 1-based position of the
        /// fitted peak, with maxX set to the peak's fitted value. Each fitted point is averaged
        /// with any positive value already stored in the cycle, so repeated calls with different
        /// orders build a running blend: stored 100 and fitted 120 give 110.
        /// </summary>
        private double GetHeightFromCurve(double defaultValue, double[] valsY, double[] valsX, int cycle, out double maxX, int order)
        {
            maxX = 0;
            Polynomial pol = new Polynomial();
            pol.CheckMonotony = false;
            AnalysisStatus _stat = new AnalysisStatus();
            double[] dR = new double[valsX.Length];

            pol.Order = order;
            // An order not below the point count is cut to count − 2 when more than 3 points
            // exist; with 3 or fewer points the order is left unchanged.
            if (pol.Order >= valsX.Length && valsX.Length > 3)
                pol.Order = valsX.Length - 2;

            pol.CalculateCurve(valsY, valsX, valsY.Length, AxisType.linear, AxisType.linear, 0);

            for (int i = 0; i < valsX.Length; i++)
            {
                dR[i] = pol.GetYFromX(valsX[i], out _stat);
                // valsX holds the point positions kept after trimming, so position minus one
                // addresses that point's slot in the container.
                double v = _rdc.CycleDataArray[cycle].WellArray[_ypos - 1, _xpos - 1].get(0, (int)valsX[i] - 1);               
                dR[i] = (v > 0) ? ((dR[i] + v) / 2) : dR[i];
                _rdc.CycleDataArray[cycle].WellArray[_ypos - 1, _xpos - 1].put(0, (int)valsX[i] - 1, Math.Round(dR[i], 2));
            }

            try
            {
                CopyCurveInfoToClipboard(valsY, dR);
            }
            catch (Exception e)
            {
                GALRARIX.CommonComponents.Logging.LoggerFactory.Logger.Info("Exception: CopyCurveInfoToClipboard: " + e.Message);
            }

            int maxPos = 0;
            // maxX starts at 0, so if no fitted value is positive the returned position is 0,
            // which the NG caller then reads as no result.
            for (int i = 0; i < valsY.Length; i++)
            {
                if (maxX < dR[i])
                {
                    maxX = dR[i];
                    maxPos = (int)valsX[i];
                }
            }

            return maxPos;
        }

        /// <summary>
        /// Puts two tab-separated rows on the clipboard, fitted values then raw counts, each led by
        /// a "RawData" label and seven empty cells. It retries up to 3 times, 150 ms apart, and
        /// does not keep the data after the application exits.
        /// </summary>
        private static void CopyCurveInfoToClipboard(double[] valsY, double[] dR)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("RawData" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t");
                for (int i = 0; i < valsY.Length; i++)
                {
                    sb.Append(dR[i] + "\t");
                }
                sb.Append("\r");
                sb.Append("RawData" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t" + "" + "\t");
                for (int i = 0; i < valsY.Length; i++)
                {
                    sb.Append(valsY[i] + "\t");
                }
                sb.Append("\r");
                Clipboard.SetDataObject(sb.ToString(), false, 3, 150);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error copying data to Clipboard: " + ex.Message);
            }
        }

        /// <summary>
        /// Exceptions thrown by data listeners are traced and swallowed, so OnResponse always goes
        /// on to OnFinished.
        /// </summary>
        protected virtual void FireDataEvent(RunMethodEventArgs arg)
        {
            try
            {
                OnDataReceived(arg);
            }
            catch (Exception e)
            {
                Trace.WriteLine("UNEXPECTABLE :" + e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Extra integer placed between the step count and the measurement settings in the FluoroNG
        /// ADJUST command; it is 0 unless set.
        /// </summary>
        protected int AdditionalCommandParam
        {
            get
            {
                return additionalCmdParam;
            }
            set
            {
                additionalCmdParam = value;
            }
        }
    }
}
