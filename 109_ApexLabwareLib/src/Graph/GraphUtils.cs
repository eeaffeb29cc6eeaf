/*
 * Derives facts about one measurement from its raw data and well selection, which the graph
 * classes use to pick a graph mode and build titles. Dimensions come from the first well of the
 * first cycle, scan kinds from flag bits of the measure type, and the selection shape from
 * comparing start and end coordinates.
 */
using System;
using System.Drawing.Printing;

using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Data;

namespace Apex.LabwareLib.Graph
{
    public class GraphUtils
    {
        private RawDataContainer _rawData;
        private WellParameter _well;

        public GraphUtils(RawDataContainer rawdata, WellParameter well)
        {
             _rawData = rawdata;
             _well = well;
        }

        public Int32 WellXDataValues
        {
            get
            {
                // The first well of the first cycle stands for all wells, so at least one cycle
                // and a well at [0,0] must exist.
                return _rawData.CycleDataArray[0].WellArray[0, 0].Columns;
            }
        }

        public Int32 WellYDataValues
        {
            get
            {
                return _rawData.CycleDataArray[0].WellArray[0, 0].Rows;
            }
        }

        public Int32 KineticCycles
        {
            get
            {
                return _rawData.Cycles;
            }
        }

        public bool IsKinetic
        {
            get
            {
                // A single cycle, or zero cycles, counts as not kinetic.
                return (KineticCycles > 1);
            }
        }

        public bool IsAreaScan
        {
            get
            {
                return (_rawData.MeasType & MeasureTypes.AreaScan) != 0;
            }
        }

        public bool IsLinearScan
        {
            get
            {
                return (_rawData.MeasType & MeasureTypes.LinearScan) != 0;
            }
        }

        public bool IsWavelengthScan
        {
            get
            {
                return (_rawData.MeasType & MeasureTypes.WavelengthScan) != 0;
            }
        }

        public bool IsSinglePoint
        {
            get
            {
                // True when none of the three scan flags is set, even if other measure type bits
                // are set.
                return ((IsAreaScan == false) &&
                        (IsLinearScan == false) &&
                        (IsWavelengthScan == false));
            }
        }

        public ProcModes SelectionType
        {
            get
            {
                // Example: Start (1,1) and End (4,1) have equal Y and different X, which gives
                // W2L1C0R1; start and end equal on both axes gives W2L1C1R1.
                if ((_well.Well.Start_X != _well.Well.End_X) &&
                    (_well.Well.Start_Y != _well.Well.End_Y))
                {
                    return ProcModes.W2L1C0R0;
                }
                else if ((_well.Well.Start_X == _well.Well.End_X) &&
                     (_well.Well.Start_Y != _well.Well.End_Y))
                {
                    return ProcModes.W2L1C1R0;
                }
                else if ((_well.Well.Start_Y == _well.Well.End_Y) &&
                     (_well.Well.Start_X != _well.Well.End_X))
                {
                    return ProcModes.W2L1C0R1;
                }
                else
                {
                    return ProcModes.W2L1C1R1;
                }
            }
        }

    }
}
