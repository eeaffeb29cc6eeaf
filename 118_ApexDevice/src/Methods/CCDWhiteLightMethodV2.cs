/*
 * Sets up a white-light CCD imaging method and turns its settings into instrument command fields.
 * Assigning MeasType builds the parameter list. Changing site size or overlap, or loading new
 * labware, recomputes the X and Y step counts. Those step counts feed the detection-area command
 * text and the image-center distances. The exposure pattern comes from a binary matrix, by default
 * a border of ones sized to the detection area, and is converted to hex groups repeated per well
 * and per plate row. The kinetic interval is recomputed from the row time, the layout's rows and
 * the shaker estimate.
 */
using System;
using System.Diagnostics;
using System.Text;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Newtonsoft.Json;
using Layout=Apex.Extensibility.Layouts.Layout;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Device.Methods
{
    public class CCDWhiteLightMethodV2 : DetectionMethodV2, IImagingParameters
    {
        /// <summary>
        /// Reloaded from the MaxPulseTime custom parameter, default 0.00794, every time MeasType is
        /// assigned.
        /// </summary>
        private double maxPulseTime;
        private int ledCheckPulses;

        public CCDWhiteLightMethodV2(string name, FluoroNG instr) : this(name, instr, null, string.Empty)
        {
        }

        /// <summary>
        /// Starting step counts, used until CalculateScanParams first runs; they feed
        /// ImageCenterDistancesX/Y and DetectionAreaParamters.
        /// </summary>
        private int mXSteps = 43;
        private int mYSteps = 32;

        /// <summary>
        /// The kinetic cycle maximum is read from the first depending cartridge. When the
        /// cartridge array is null, as the two-argument overload passes, the default of -1 is
        /// used.
        /// </summary>
        public CCDWhiteLightMethodV2(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) : base(name, instr, MeasureTypes.Fluorescence, new Kinetic(1, dependingCartridges == null ? -1 : (int) dependingCartridges[0].GetCustomParameterMaximum("KineticCycleMaximum", -1), 0, 65535), new DetectionAreaV2(), dependingCartridges, methodLabel)
        {
            // The base receives an empty detection area; it is replaced here with a 28 by 28 one
            // before the AreaChanged handler is attached.
            _detectArea = new DetectionAreaV2(28, 28, this);
            // Assigning runs the overriding setter below, which builds the parameter list that the
            // SiteSize and Overlapping accessors index into.
            MeasType = MeasureTypes.Fluorescence;
            _currResType = _allResTypes = ResultTypes.Image;
            _AllFormats |= PlateFormats.Imaging;
            _bCanShake = false;
            _Shaking = new ShakeMethod(0, instr, ShkParam_OnChange);
            DetectionArea.AreaChanged += DetectArea_Changed;
            UseExternalLightSource = false;
        }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                // The configured custom parameter is used if there is one, otherwise the supplied
                // default; its value is then cast to double.
                var maxLength = GetCustomParameter("MaxPulseTime", new MethodParameter("MaxPulseTime", Text.GetText("MaxPulseTime"), 0.00794, 0.00794, 0.00794, 0.000001));
                maxPulseTime = (double)maxLength;

                maxLength = GetCustomParameter("LedCheckPulses", new MethodParameter("LedCheckPulses", Text.GetText("LedCheckPulses"), 0, 0, 0, 1));
                ledCheckPulses = (int)maxLength;

                var curType = _CurrentType;
                var p2 = GetCustomParameter("ShutterTimeLimits", new MethodParameter("ShutterTimeLimits", String.Empty, 0.00005, 0.00001, 0.001, 0.000001));
                var p3 = GetCustomParameter("FocusLevelLimits", new MethodParameter("FocusLevelLimits", String.Empty, 6100, 0, 6690, 1));
                var p4 = GetCustomParameter("FocusStepLimits", new MethodParameter("FocusStepLimits", String.Empty, 20, 0, 200, 1));
                var p5 = GetCustomParameter("FocusLayersLimits", new MethodParameter("FocusLayersLimits", String.Empty, 5, 1, 100, 1));
                var p6 = GetCustomParameter("LightHeightLimits", new MethodParameter("LightHeightLimits", String.Empty, 1500, 1, 1500, 1));
                // Its value becomes the default of FlyModeOptimized in the list below, limited to
                // Performance or Speed.
                var p7 = GetCustomParameter("FixFlyModeOptimized", new MethodParameter("FixFlyModeOptimized", string.Empty, "Speed", new string[]{"Performance", "Speed" }));

                string[] ex, em;
                GetLegalFilterParams(out ex, out em);
                // The SiteSizeX/Y and Overlapping properties read these entries by position 3 to
                // 6, so reordering the list breaks them. Editing any of those four entries calls
                // CalculateScanParams.
                _params = new[]
                              {
                                  new MethodParameter("FilterCarrier", Text.GetText("FilterCarrier"), GetFilterCarrier(false), new[] {GetFilterCarrier(true)}, MethodAttributes.LimitedEdit),
                                  new MethodParameter("FlyMode", Text.GetText("MethodFlyModeDescr"), false, new object[]{true, false}, MethodAttributes.Normal),
                                  new MethodParameter("FlyModeOptimized", Text.GetText("MethodFlyModeOptimizedDescr"), p7.Value, new string[] {"Performance", "Speed" }, FlyModeOptimParam_OnChange, MethodAttributes.Normal),
                                  new MethodParameter("SiteSizeX", "SiteSizeX", 2.43, 1, 10, 0.01, CalculateScanParams, MethodAttributes.Optimize),
                                  new MethodParameter("SiteSizeY", "SiteSizeY", 1.8075, 1, 10, 0.01, CalculateScanParams, MethodAttributes.Optimize),
                                  new MethodParameter("OvelappingX", "MethodOvelappingX", 0, 0, 90, 1, CalculateScanParams, MethodAttributes.Optimize),
                                  new MethodParameter("OvelappingY", "MethodOvelappingY", 0, 0, 90, 1, CalculateScanParams, MethodAttributes.Optimize),
                              };
                // Cycle and Scan are listed as modes, yet both the kinetic and scan flags are
                // cleared.
                _allmodes = ProcModes.Cycle | ProcModes.Scan;
                _bCanKinetic = false;
                 _bCanScan = false;
            }
        }

        public double SiteSizeX { 
            get { return (double)this.Parameters[3]; } 
            set { this.Parameters[3].Value = value; }
        }

        public double SiteSizeY { 
            get { return (double)this.Parameters[4]; } 
            set { this.Parameters[4].Value = value; }
        }

        public MethodParameter OverlappingX
        {
            get { return this.Parameters[5]; }
        }

        public MethodParameter OverlappingY
        {
            get { return this.Parameters[6]; }
        }

        public bool UseExternalLightSource { get; set; }

        /// <summary>
        /// Always returns exactly one MEAS IMAGE command, with the well-specific intro and end text
        /// around fixed fields.
        /// </summary>
        public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
        {
            return new[]
                       {
                           String.Format("MEAS IMAGE {0} 1 0 0 0 1 0 0 {1}", GetCommonCommandIntro(x, y), GetCommonCommandEnd(x, y, ordTempl, ordKin))
                       };
        }

        public override MeasureTech MeasTech
        {
            get { return MeasureTech.WhiteLightImaging; }
        }

        public override float InitTime
        {
            get { return 20.0f; }
        }

        public override float WellTime
        {
            get
            {
                var defWellTime = 1.7;
                return (float) defWellTime;
            }
        }

        /// <summary>
        /// Example: an OTFRowDriveTime of 2 s gives a row time of 3.32 s.
        /// </summary>
        public override float RowTime
        {
            get
            {
                var defRowTime = OTFRowDriveTime * 1.66;
                return (float)defRowTime;
            }
        }

        public override float ColTime
        {
            get
            {
                var defColTime = OTFColDriveTime;
                return (float) defColTime;
            }
        }

        public override string[] NamesForValues
        {
            get
            {
                if ((MeasType & MeasureTypes.Multichromatic) != 0)
                {
                    return new[] { GetEmWLValueName(Parameters[1]), GetEmWLValueName(Parameters[2]) };
                }
                else
                {
                    return base.NamesForValues;
                }
            }
        }

        public override int ValuesPerWell
        {
            get { return 1; }
        }

        public override FilterMeasureTech FilterTech
        {
            get { return FilterMeasureTech.None;}
        }

        /// <summary>
        /// Passed to ShakeMethod as its change callback, so editing shake settings recomputes the
        /// kinetic interval.
        /// </summary>
        protected void ShkParam_OnChange()
        {
            Trace.WriteLine("CCDWhiteLightMethodV2::ShkParam_OnChange");
            RecalcKineticInterval();
        }

        protected override void RecalcKineticInterval()
        {
            Trace.WriteLine("CCDWhiteLightMethodV2::RecalcKineticInterval");
            // Without a layout there is no row count, so the interval range is left untouched.
            if (_lay == null)
                return;

            int shakeTime = 0;
            if ((int)Shaking.Duration > 0)
            {
                // Loads the method's shake settings into the instrument's shaker, so that its
                // EstimTime matches this method.
                _instr.Shaker.Type = Shaking.Type;                
                _instr.Shaker.Intensity = (ShakeIntensity)Shaking.Intensity.Value;
                _instr.Shaker.Duration = (int)Shaking.Duration;
                shakeTime = (int)_instr.Shaker.EstimTime;
            }
            double newValue;
            var procMode = ProcessMode;

            // Example: a RowTime of 10 s over rows 1 to 8 plus a 5 s shake gives 85 s. The minimum
            // becomes 85 and the maximum 65535, and with one cycle the interval is set to 85.
            newValue = RowTime * (_lay.MaxRow - _lay.MinRow + 1) + shakeTime;
            if (IsScan && newValue > 65535) newValue = 65535;

            Kinetic.Interval.RefreshRange(Math.Ceiling(newValue), 65535);
            if (Kinetic.NrCycles == 1)
                Kinetic.Interval.Value = Kinetic.Interval.Min;

        }

        private void DetectArea_Changed(object o, EventArgs e)
        {
            Trace.WriteLine("CCDWhiteLightMethodV2::DetectArea_Changed");
           
        }

        /// <summary>
        /// Example: 43 steps at an X resolution of 0.05 gives 2.15.
        /// </summary>
        public double ImageCenterDistancesX
        {
            get { return mXSteps * (double)DetectionArea.XRes.Value; }
        }

        public double ImageCenterDistancesY
        {
            get { return mYSteps * (double)DetectionArea.YRes.Value; }
        }

        public override void OnLabwareChanged(ILabware lbw)
        {
            // Null labware returns before the base call, so the current labware and step counts
            // stay as they were.
            if (lbw == null)
                return;

            base.OnLabwareChanged(lbw); // Get new labware object
            CalculateScanParams();
        }

        /// <summary>
        /// Each step count is the site size reduced by the overlap percentage and divided by
        /// ResStep. Example: site 2.43, overlap 10 and ResStep 0.05 give 2.187 / 0.05 = 43.74,
        /// rounded to 44. The overlap is truncated to int first.
        /// </summary>
        private void CalculateScanParams()
        {
            var xMovement = ((100 - (int)OverlappingX.Value) / 100d) * SiteSizeX;
            var yMovement = ((100 - (int)OverlappingY.Value) / 100d) * SiteSizeY;

            mXSteps = (int)Math.Round(xMovement / DetectionArea.ResStep);
            mYSteps = (int)Math.Round(yMovement / DetectionArea.ResStep);
        }

        public override void SetLWOptimizationParams(string parameters)
        {
            base.SetLWOptimizationParams(parameters);
            // After the base applies optimization settings, the detection area is forced back to
            // one picture by one.
            DetectionArea.X.Value = 1;
            DetectionArea.Y.Value = 1;
        }

        public string ExposureMatrix
        {
            get
            {
                // The template has X columns and Y lines of the current detection area; a stored
                // ExposureBinaryMatrix parameter overrides it.
                string templateMatrix = CreateDefaultBinaryMatrix((int)DetectionArea.X, (int)DetectionArea.Y);
                var matrixParameter = GetCustomParameter("ExposureBinaryMatrix", new MethodParameter("ExposureBinaryMatrix", "ExposureBinaryMatrix", templateMatrix, new string[]{templateMatrix}));
                return ConvertBinaryMatrix2Hex(matrixParameter.Value.ToString(), Layout.GetCols(PlateFormat, null), Layout.GetRows(PlateFormat, null));
            }
        }

        /// <summary>
        /// The method converts a binary matrix to a hex string for the FPGA
        /// The matrix must contain the same no of characters in each row
        /// The number of rows is converted to the number of rows for the plate type (repeating)
        /// </summary>
        public static string ConvertBinaryMatrix2Hex(string binMatrix, int wellsPerRow, int rowsPerPlate)
        {
            // Each '|'-separated piece is one matrix row; every row must have the same length.
            var rows = binMatrix.Split(new[] { '|' });

            // A space is rejected because it serves as the group separator in the output.
            if (binMatrix.Contains(" "))
            throw new ArgumentException(Text.GetText("CCDWhiteLightMethodV2_BinarymatrixInvalidformat"));

            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            foreach (var rawMatrix in rows)
            {
            // Cleared for each matrix row; sb2 accumulates across all rows.
            sb1.Length = 0;
            // The row pattern is repeated once per well across a plate row.
            for (int i = 0; i < wellsPerRow; i++)
            sb1.Append(rawMatrix);
            var matrix = sb1.ToString();
            // Four bits at a time become one hex digit. A shorter tail is read as its own number,
            // so "10" gives 2, not 8. Example: "10|01" with 3 wells and 2 plate rows gives "A2 51
            // A2 51".
            for (int i = 0; i < matrix.Length; i += 4)
            {
            int count = (matrix.Length - i >= 4) ? 4 : matrix.Length - i;
            sb2.AppendFormat("{0:X}", Convert.ToInt32(matrix.Substring(i, count), 2));
            }
            sb2.Append(' ');
            }
            string wellPattern = sb2.ToString();
            // The whole pattern is appended rowsPerPlate - 1 more times, giving rowsPerPlate
            // copies; a value of 1 or less leaves one copy.
            for (int i = 2; i <= rowsPerPlate; i++)
            sb2.Append(wellPattern);
            // Removes the separator left after the last group.
            return sb2.ToString().TrimEnd(new[] { ' ' });
        }

        /// <summary>
        /// Ones mark the first and last line and column, zeros fill the interior. Example: 3 by 3
        /// gives "111|101|111".
        /// </summary>
        public static string CreateDefaultBinaryMatrix(int picturesPerLine, int linesPerWell)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i <= linesPerWell; i++)
            {
                for (int j = 1; j <= picturesPerLine; j++)
                {
                    if (j == 1 || j == picturesPerLine || i == 1 || i == linesPerWell)
                        sb.Append('1');
                    else
                        sb.Append('0');
                }
                sb.Append('|');
            }
            return sb.ToString().TrimEnd(new[] { '|' });
        }

        protected override string CommandFilterParameters
        {
            get
            {
                // The filter fields are fixed at "1 0" because this method has no filter tech.
                return String.Format("{0} {1}", 1, 0);
            }
        }

        protected override string MeasureIdParameter
        {
            get
            {
                return "1";
            }
        }

        /// <summary>
        /// OTF 2D or 3D sends picture counts and step counts, for example "3 2 44 33". Any other
        /// type sends one picture with no stepping.
        /// </summary>
        protected override string DetectionAreaParamters
        {
            get
            {
                if (this.MeasType.HasFlag(MeasureTypes.Otf2Dimension) || this.MeasType.HasFlag(MeasureTypes.Otf3Dimension))
                {
                    return String.Format("{0} {1} {2} {3}", this.DetectionArea.X.Value, this.DetectionArea.Y.Value, this.mXSteps, this.mYSteps);
                }
                else
                {
                    return "1 1 0 0";
                }
            }
        }
    }
}
