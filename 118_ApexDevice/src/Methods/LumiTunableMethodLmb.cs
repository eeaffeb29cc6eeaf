/*
 * Adds bandwidth handling and its own timing to the tunable luminescence method. Outside
 * wavelength scans, the list gets the bandwidth parameters LmbParameterList chooses for the
 * measurement technique, and the filter command gets their indexes. Row and column times are built
 * from integration time, a per-point overhead and the detection area.
 */
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using System;

namespace Apex.Device.Methods
{
    public class LumiTunableMethodLmb : LumiTunableMethodV2
    {
        private const double SingleMeasPointOverhead = 0.033f;
        protected LmbParameterList mLmbParameterList = new LmbParameterList();
        public LumiTunableMethodLmb(string name, FluoroNG instr, Cartridge[] dependingCartridges, string methodLabel) : base(name, instr, dependingCartridges, methodLabel)
        {
            FilterPositionForUnfilteredDetection = 0;
        }

        public override MeasureTypes MeasType
        {
            set
            {
                base.MeasType = value;
                if (!IsWavelengthScan)
                {
                    _params = mLmbParameterList.CreateParametersList(this);
                }
            }
        }

        protected override string CommandFilterParameters
        {
            get
            {
                var filtersParam = base.CommandFilterParameters;
                // A "1 0" setting becomes "1 1" when the main cartridge sits at the bottom level;
                // other settings pass through unchanged.
                if (filtersParam.Equals("1 0") && MainCartridge != null && MainCartridge.Level == CartridgeLevel.Bottom)
                    filtersParam = "1 1";
                return mLmbParameterList.AddBandwithParametersToFiltersCommand(filtersParam, this, this);
            }
        }

        /// <summary>
        /// Position 5 in the single layout and 9 in the multichromatic one; scans return null,
        /// which GetIndexOfValue turns into index 0.
        /// </summary>
        public override MethodParameter EmissionBandwidth
        {
            get
            {
                if (IsWavelengthScan) return null;
                if (!IsMultichromatic) return Parameters[5];
                return Parameters[9];
            }
        }

        /// <summary>
        /// Unlike the fluorescence methods, row and column times ignore fly mode and ValuesPerWell.
        /// </summary>
        public override float RowTime
        {
            get
            {
                var rowTime = RowDriveTime;
                rowTime += WellPureTime * Layout.GetCols(_CurrentFormat, _lay);
                return (float)rowTime;
            }
        }

        public override float ColTime
        {
            get
            {
                var colTime = ColDriveTime;
                colTime += WellPureTime * Layout.GetRows(_CurrentFormat, _lay);
                return (float)colTime;
            }
        }

        protected override double SetWevelengthTime
        {
            get
            {
                return 1.5;
            }
        }

        /// <summary>
        /// Integration time plus a 0.033 per-point overhead, multiplied by the X count of the
        /// detection area or, when X is 1, by Y: 1.0 s with X 2 gives 2.066.
        /// </summary>
        private double WellPureTime
        {
            get
            {
                var wellPureTime = IntegrationTime + SingleMeasPointOverhead;
                if (_detectArea.X > 1)
                    wellPureTime = _detectArea.X * wellPureTime;
                else if (_detectArea.Y > 1)
                    wellPureTime = _detectArea.Y * wellPureTime;

                return (double)wellPureTime;
            }
        }
    }
}
