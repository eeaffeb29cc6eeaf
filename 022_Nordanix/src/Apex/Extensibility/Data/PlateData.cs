/*
 * Holds one plate's measurements for a single cycle as a grid of WellData objects, each with its
 * own grid of data points and per-point status, plus the cycle's temperature and time. The
 * read-only properties scan every well to report whether any has data and the plate-wide minimum
 * and maximum. Load fills existing wells from a typed dataset's cycle row, and Save adds a new
 * cycle row first and then passes that row's index to each selected well.
 */
using System;
using System.Collections.Generic;
using Nordanix.Analysis;

namespace Apex.Extensibility.Data
{
    [Serializable]
    public class PlateData
    {
        private WellData[,] _wells;
        private int _rows, _columns;
        private double _temperature, _cycletime;

        /// <summary>
        /// Every well is created up front with the same dataRows by dataColumns point grid, so
        /// WellArray holds no null entries and Load only fills wells that already exist.
        /// </summary>
        public PlateData(int wellRows, int wellColumns, int dataRows, int dataColumns)
        {
            _wells = new WellData[wellRows, wellColumns];
            for (int i = 0; i < wellRows; i++)
            {
                for (int j = 0; j < wellColumns; j++)
                {
                    _wells[i, j] = new WellData(dataRows, dataColumns);
                }
            }
            _columns = wellColumns;
            _rows = wellRows;
            _temperature = 0;
            _cycletime = 0;
        }

        /// <summary>
        /// Returns true on the first well that reports data, and false for a plate with no wells or
        /// with no well that has data.
        /// </summary>
        public bool HasData
        {
            get
            {
                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        if (WellArray[i, j].HasData)
                            return true;
                    }
                }
                return false;
            }
        }

        public double MinimumValue
        {
            get
            {
                // The starting value is returned unchanged when the plate has no wells or every
                // well's minimum is above it.
                double min = 999999999999;
                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        if (min > WellArray[i, j].MinimumValue)
                        {
                            min = WellArray[i, j].MinimumValue;
                        }
                    }
                }
                return min;
            }
        }

        public double MaximumValue
        {
            get
            {
                // Because the scan starts at zero, the result is 0 when the plate has no wells or
                // no well's maximum is above zero.
                double max = 0.0;
                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        if (max < WellArray[i, j].MaximumValue)
                        {
                            max = WellArray[i, j].MaximumValue;
                        }
                    }
                }
                return max;
            }
        }

        /// <summary>
        /// Pools every point with status OK from wells that have data; the statistics come from
        /// EvteBex.Mean, and the status starts as Error until that call sets it.
        /// </summary>
        public double Mean(out Nordanix.Analysis.AnalysisStatus status, out double cv, out double sd)
        {
            status = Nordanix.Analysis.AnalysisStatus.Error;

            var list = new List<double>();
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    if (WellArray[i, j].HasData)
                    {
                        // Each well's own Rows and Columns bound these loops, so the points pooled
                        // from a well follow its data grid rather than the plate grid.
                        for (int k = 0; k < WellArray[i, j].Rows; k++)
                        {
                            for (int l = 0; l < WellArray[i, j].Columns; l++)
                            {
                                if (WellArray[i, j].getStatus(k, l) == WellStatus.OK)
                                {
                                    list.Add(WellArray[i, j].get(k, l));
                                }
                            }
                        }
                    }
                }
            }
            return EvteBex.Mean(list.ToArray(), out status, out cv, out sd, true);
        }

        public WellData[,] WellArray
        {
            get { return _wells; }
        }

        public int Rows
        {
            get { return _rows; }
        }

        public int Columns
        {
            get { return _columns; }
        }

        public double Temperature
        {
            set
            {
                _temperature = value;
            }
            get { return _temperature; }
        }
        public double CycleTime
        {
            set
            {
                _cycletime = value;
            }
            get { return _cycletime; }
        }

        /// <summary>
        /// Builds a plate-sized grid that holds only point (0,0) of each well; any other points in
        /// a well are not returned.
        /// </summary>
        public double[,] GetDataPointFromWell()
        {
            double[,] data = new double[_rows, _columns];
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _columns; j++)
                {
                    data[i, j] = _wells[i, j].get(0, 0);
                }
            }
            return data;
        }

        /// <summary>
        /// Each well-data row under the cycle row goes to the well at the Row and Col of its parent
        /// well row, which index the grid directly and so must lie inside the plate's dimensions.
        /// </summary>
        public void Load(RawDataDS.RawDataCycleRow crow)
        {
            foreach (RawDataDS.RawDataWellDataRow wrow in crow.GetChildRows("RawDataCycleRawDataWellData"))
            {
                //Determine well position from parent RawDataWell table row
                RawDataDS.RawDataWellRow wellrow = (RawDataDS.RawDataWellRow)wrow.GetParentRow("RawDataWellRawDataWellData");
                _wells[wellrow.Row, wellrow.Col].Load(wrow);
            }
        }

        /// <summary>
        /// Each wd entry is the value passed to that well's Save, and an entry of -1 skips that
        /// position.
        /// </summary>
        public void Save(RawDataDS ds, int[,] wd, int cycle, int idRawDataGeneral)
        {
            RawDataDS.RawDataCycleRow newS_cycle = ds.RawDataCycle.NewRawDataCycleRow();
            newS_cycle.ID_Index = idRawDataGeneral;
            newS_cycle.Cycle = cycle;
            newS_cycle.CycleTemperature = _temperature;
            newS_cycle.CycleTime = _cycletime;
            ds.RawDataCycle.AddRawDataCycleRow(newS_cycle);
            ds.RawDataCycle.AcceptChanges();

            // The cycle row is committed before this read, and its Index replaces the cycle
            // argument, so each well's Save receives that index rather than the cycle number
            // written into the row.
            cycle = newS_cycle.Index;
            for (int row = 0; row < _rows; row++)
            {
                for (int col = 0; col < _columns; col++)
                {
                    if (wd[row, col] != -1)
                    {
                        _wells[row, col].Save(ds, wd[row, col], cycle);
                    }
                }
            }
            // Commits all well-data rows the wells added, marking them unchanged in the dataset.
            ds.RawDataWellData.AcceptChanges();
        }
    }
}
