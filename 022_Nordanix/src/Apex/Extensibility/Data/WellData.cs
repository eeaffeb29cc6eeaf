/*
 * Stores raw measurement values and a WellStatus for each cell of a grid, both 0-based, with
 * accessors for single cells, whole rows or columns, and the whole grid. Minimum and maximum are
 * cached in non-serialized fields. The put methods update them as values arrive, and the
 * properties scan the grid only while a field still holds its not-computed marker. An
 * OnDeserialized hook restores both markers after loading. Load and Save move cells to and from
 * RawDataWellData rows of a RawDataDS, one row per cell, and Mean passes all values in row-major
 * order to EvteBex.Mean.
 */
using System;
using Nordanix.Analysis;
using System.Runtime.Serialization;

namespace Apex.Extensibility.Data
{
    [Serializable]
    public class WellData
    {
        /// <summary>
        /// _data and _status are parallel arrays of the same size, indexed [row, column].
        /// </summary>
        private double[,] _data;
        private int _rows, _columns;

        private WellStatus[,] _status;

        #region Functions



        /// <summary>
        /// Values start at 0 and each status starts at the WellStatus value for 0.
        /// </summary>
        public WellData(int dataRows, int dataColumns)
        {
            _data = new double[dataRows, dataColumns];
            _columns = dataColumns;
            _rows = dataRows;
            _status = new WellStatus[dataRows, dataColumns];
        }
        


        /// <summary>
        /// Binary deserialization leaves NonSerialized fields at 0 and does not run their
        /// initializers. Without this reset, a maximum of 0 would look cached and MaximumValue
        /// would skip its scan.
        /// </summary>
        [OnDeserialized()]
        private void SettingDefaultValues(StreamingContext context) { _maxValue = -1; _minValue = 9.99999999999E+11; }


        public int Rows
        {
            get { return this._rows; }
        }

        public int Columns
        {
            get { return _columns; }
        }

        public bool IsComplete
        {
            get
            {
                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        // Any NotMeasured cell makes the grid incomplete; a grid with no cells
                        // counts as complete.
                        if (getStatus(i, j) == WellStatus.NotMeasured)
                            return false;
                    }
                }
                return true;
            }

        }

        public bool HasData
        {
            get
            {
                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        // True at the first cell that is not NotMeasured; a grid with no cells has
                        // no data.
                        if (getStatus(i, j) != WellStatus.NotMeasured)
                            return true;
                    }
                }
                return false;// no data
            }

        }

        /// <summary>
        /// 9.99999999999E+11 marks the minimum as not yet known; any other value is returned as
        /// cached.
        /// </summary>
        [NonSerialized]
        private double _minValue = 9.99999999999E+11;
        /// <summary>
        /// this method iterates through wells.
        /// </summary>
        public double MinimumValue
        {
            get
            {
                // A non-marker value may come from an earlier scan or from put calls made since
                // construction.
                if (_minValue != 9.99999999999E+11)
                    return _minValue;

                for (int row = 0; row < this.Rows; row++)
                {
                    for (int col = 0; col < this.Columns; col++)
                    {
                        double d = get(row, col);
                        // Infinite and NaN values are ignored; if every cell is one of them, the
                        // marker stays and the next call scans again.
                        if (!double.IsInfinity(d) && !double.IsNaN(d) && _minValue > d)
                            _minValue = d;
                    }
                }

                return _minValue;
            }
        }

        /// <summary>
        /// -1 marks the maximum as not yet known, in the same way as the minimum marker.
        /// </summary>
        [NonSerialized]
        private double _maxValue = -1;
        public double MaximumValue
        {
            get
            {
                if (_maxValue != -1)
                    return _maxValue;

                for (int row = 0; row < this.Rows; row++)
                {
                    for (int col = 0; col < this.Columns; col++)
                    {
                        double d = get(row, col);
                        if (!double.IsInfinity(d) && !double.IsNaN(d) && _maxValue < d)
                            _maxValue = d;
                    }
                }

                return _maxValue;
            }
        }

        public double Mean(out AnalysisStatus status, out double cv, out double sd)
        {
            // status starts as Error; EvteBex.Mean sets status, cv and sd through its out
            // parameters.
            status = AnalysisStatus.Error;
            double[] arr = new double[Rows * Columns];
            int i = 0;
            for (int row = 0; row < this.Rows; row++)
            {
                for (int col = 0; col < this.Columns; col++)
                {
                    // Row-major copy with no filtering: in a 2×3 grid, cell (1,1) lands at arr[4].
                    arr[i++] = get(row, col);
                }
            }

            return EvteBex.Mean(arr, out status, out cv, out sd, true);
        }



        public void Load(RawDataDS.RawDataWellDataRow wdrow)
        {
            // Each row restores one cell's value and status, and put also updates the cached
            // extremes.
            put(wdrow.DataRow, wdrow.DataCol, wdrow.Value);
            putStatus(wdrow.DataRow, wdrow.DataCol, (WellStatus)wdrow.Status);
        }

        public void Save(RawDataDS ds, int id, int cycle)
        {
            for (int r = 0; r < _rows; r++)
            {
                for (int c = 0; c < _columns; c++)
                {
                    // Adds Rows × Columns rows, all tagged with the same well id and cycle and
                    // with 0-based coordinates; a 2×3 grid adds 6 rows.
                    RawDataDS.RawDataWellDataRow wdrow = ds.RawDataWellData.NewRawDataWellDataRow();
                    wdrow.ID_Well = id;
                    wdrow.Value = get(r, c);
                    wdrow.Status = (int)getStatus(r, c);
                    wdrow.DataRow = r;
                    wdrow.DataCol = c;
                    wdrow.ID_Cycle = cycle;
                    ds.RawDataWellData.AddRawDataWellDataRow(wdrow);
                }
            }
        }

        public void put(int dataRow, int dataColumn, double data)
        {
            CheckArrayBounds(dataRow, dataColumn);

            // Running extremes over every value written: from the markers, putting 5 and then 2
            // leaves _minValue at 2 and _maxValue at 5. Overwriting a cell later does not undo an
            // earlier extreme.
            if (_minValue > data)
                _minValue = data;

            if (_maxValue < data)
                _maxValue = data;

            _data[dataRow, dataColumn] = data;
        }

        public double get(int dataRow, int dataColumn)
        {
            CheckArrayBounds(dataRow, dataColumn);
            return _data[dataRow, dataColumn];
        }

        /// <summary>
        /// Writes data.Length cells down the column from row 0; an array longer than Rows throws
        /// IndexOutOfRangeException from the array access.
        /// </summary>
        public void putColumn(int dataColumn, double[] data)
        {
            CheckColumnBounds(dataColumn);
            for (int i = 0; i < data.Length; i++)
            {
                if (_minValue > data[i])
                    _minValue = data[i];

                if (_maxValue < data[i])
                    _maxValue = data[i];

                _data[i, dataColumn] = data[i];
            }
        }

        /// <summary>
        /// Writes data.Length cells across the row from column 0, updating the extremes for each
        /// value.
        /// </summary>
        public void putRow(int dataRow, double[] data)
        {
            CheckRowBounds(dataRow);
            for (int i = 0; i < data.Length; i++)
            {
                if (_minValue > data[i])
                    _minValue = data[i];

                if (_maxValue < data[i])
                    _maxValue = data[i];
                this._data[dataRow, i] = data[i];
            }
        }

        public double[] getColumn(int dataColumn)
        {
            CheckColumnBounds(dataColumn);
            double[] colData = new double[this._rows];
            for (int i = 0; i < colData.Length; i++)
            {
                colData[i] = _data[i, dataColumn];
            }
            return colData;
        }

        public double[] getRow(int dataRow)
        {
            CheckRowBounds(dataRow);
            double[] rowData = new double[this._columns];
            for (int i = 0; i < rowData.Length; i++)
            {
                rowData[i] = _data[dataRow, i];
            }
            return rowData;
        }

        /// <summary>
        /// Copies Rows × Columns cells from data, which must be at least that large in both
        /// dimensions.
        /// </summary>
        public void putWell(double[,] data)
        {
            for (int r = 0; r < this._rows; r++)
                for (int c = 0; c < this._columns; c++)
                {
                    if (_minValue > data[r, c])
                        _minValue = data[r, c];

                    if (_maxValue < data[r, c])
                        _maxValue = data[r, c];

                    _data[r, c] = data[r, c];
                }
        }

        public double[,] getWell()
        {
            // Returns the internal array itself, so writes through it change this object without
            // updating the cached minimum and maximum.
            return _data;
        }

        #region Well-Status

        public void putStatus(int dataRow, int dataColumn, WellStatus status)
        {
            CheckArrayBounds(dataRow, dataColumn);
            this._status[dataRow, dataColumn] = status;
        }

        public WellStatus getStatus(int dataRow, int dataColumn)
        {
            CheckArrayBounds(dataRow, dataColumn);
            return this._status[dataRow, dataColumn];
        }

        public void putColumnStatus(int dataColumn, WellStatus[] status)
        {
            CheckColumnBounds(dataColumn);
            for (int i = 0; i < status.Length; i++)
            {
                _status[i, dataColumn] = status[i];
            }
        }

        public void putRowStatus(int dataRow, WellStatus[] status)
        {
            CheckRowBounds(dataRow);
            for (int i = 0; i < status.Length; i++)
            {
                this._status[dataRow, i] = status[i];
            }
        }

        public WellStatus[] getColumnStatus(int dataColumn)
        {
            CheckColumnBounds(dataColumn);
            WellStatus[] colStatus = new WellStatus[this._rows];
            for (int i = 0; i < colStatus.Length; i++)
            {
                colStatus[i] = this._status[i, dataColumn];
            }
            return colStatus;
        }

        public WellStatus[] getRowStatus(int dataRow)
        {
            CheckRowBounds(dataRow);
            WellStatus[] rowStatus = new WellStatus[this._columns];
            for (int i = 0; i < rowStatus.Length; i++)
            {
                rowStatus[i] = _status[dataRow, i];
            }
            return rowStatus;
        }

        public void putWellStatus(WellStatus[,] status)
        {
            for (int r = 0; r < this._rows; r++)
                for (int c = 0; c < this._columns; c++)
                {
                    this._status[r, c] = status[r, c];
                }
        }

        /// <summary>
        /// Returns the internal status array itself, so changes made through it apply to this
        /// object.
        /// </summary>
        public WellStatus[,] getWellStatus()
        {
            return this._status;
        }

        /// <summary>
        /// Overwrites every status and leaves the values and cached extremes untouched.
        /// </summary>
        public void SetAllDataState(WellStatus state)
        {
            for (int r = 0; r < _rows; r++)
                for (int c = 0; c < _columns; c++)
                {
                    _status[r, c] = state;
                }
        }

        #endregion

        private void CheckRowBounds(int row)
        {
            // Throws only when row is greater than the row count, with a localized message built
            // from resource texts around the row and the count.
            if (row > this._rows)
                throw new Exception( Nordanix.ResourceReader.Resources.Text.GetText("Row") + row + Nordanix.ResourceReader.Resources.Text.GetText("WellData_exceeds_actual_well_rows") + this._rows + Nordanix.ResourceReader.Resources.Text.GetText("WellData_exceeds_actual_well_end"));
        }

        private void CheckColumnBounds(int column)
        {
            if (column > this._columns)
                throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("WellData_Column") + column + Nordanix.ResourceReader.Resources.Text.GetText("WellData_exceeds_actual_well_columns") + this._columns + Nordanix.ResourceReader.Resources.Text.GetText("WellData_exceeds_actual_well_end"));
        }

        private void CheckArrayBounds(int row, int column)
        {
            // The row is checked first, so a call with both coordinates out of range reports the
            // row.
            CheckRowBounds(row);
            CheckColumnBounds(column);
        }

        #endregion

    }
}
