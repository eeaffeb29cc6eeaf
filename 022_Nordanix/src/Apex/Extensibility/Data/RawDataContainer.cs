using System;
using System.Collections;
using System.IO;
using Apex.Extensibility.Interfaces;

namespace Apex.Extensibility.Data
{
    /// <summary>
    /// Raw readings of one method run: one PlateData per cycle, each well holding
    /// loopsPerCycle x valuesPerLoop points, plus the flags of the wells that were measured.
    /// </summary>
    [Serializable]
    public class RawDataContainer
    {
        private PlateData[] _cycles;
        private bool[,] _wellIsUsed;
        private int _loopsPerCycle, _valuesPerLoop;
        private bool _isDataReduction;
        private MeasureTypes _measType;
        private MeasureTech _measTech;
        private int _dataEncoding;
        private string _notes = string.Empty;

        public RawDataContainer(int numCycles, int numRows, int numCols, int loopsPerCycle, int valuesPerLoop,
            bool bCAVExists, int dataEncoding)
            : this(numCycles, numRows, numCols, loopsPerCycle, valuesPerLoop, bCAVExists, 0, 0, dataEncoding)
        {
        }

        public RawDataContainer(int numCycles, int numRows, int numCols, int loopsPerCycle, int valuesPerLoop,
            bool bCAVExists, MeasureTypes measType, MeasureTech measTech)
            : this(numCycles, numRows, numCols, loopsPerCycle, valuesPerLoop, bCAVExists, measType, measTech, 0)
        {
        }

        public RawDataContainer(int numCycles, int numRows, int numCols, int loopsPerCycle, int valuesPerLoop,
            bool bCAVExists, MeasureTypes measType, MeasureTech measTech, int dataEncoding)
        {
            _cycles = new PlateData[numCycles];
            for (int i = 0; i < numCycles; i++)
            {
                _cycles[i] = new PlateData(numRows, numCols, loopsPerCycle, valuesPerLoop);
            }
            _wellIsUsed = new bool[numRows, numCols];
            _loopsPerCycle = loopsPerCycle;
            _valuesPerLoop = valuesPerLoop;
            _isDataReduction = bCAVExists;
            _measType = measType;
            _measTech = measTech;
            _dataEncoding = dataEncoding;
        }

        #region Properties

        public int Cycles
        {
            get { return _cycles.Length; }
        }

        public PlateData[] CycleDataArray
        {
            get { return _cycles; }
        }

        /// <summary>
        /// 0-based [row, column] flags of the wells that take part in the run.
        /// </summary>
        public bool[,] WellIsUsed
        {
            get { return _wellIsUsed; }
        }

        /// <summary>
        /// Points per well in x direction (data columns of each well).
        /// </summary>
        public int ValuesPerWellX
        {
            get { return _valuesPerLoop; }
        }

        /// <summary>
        /// Points per well in y direction (data rows of each well).
        /// </summary>
        public int ValuesPerWellY
        {
            get { return _loopsPerCycle; }
        }

        public bool IsDataReduction
        {
            get { return _isDataReduction; }
        }

        public MeasureTypes MeasType
        {
            get { return _measType; }
        }

        public MeasureTech MeasTechnic
        {
            get { return _measTech; }
        }

        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        public bool HasData
        {
            get
            {
                foreach (PlateData plate in _cycles)
                {
                    if (plate.HasData)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True when every used well of every cycle has all its points measured.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                foreach (PlateData plate in _cycles)
                {
                    for (int r = 0; r < plate.Rows; r++)
                    {
                        for (int c = 0; c < plate.Columns; c++)
                        {
                            if (_wellIsUsed[r, c] && !plate.WellArray[r, c].IsComplete)
                                return false;
                        }
                    }
                }
                return true;
            }
        }

        public double MaximumValue
        {
            get
            {
                double max = 0.0;
                foreach (PlateData plate in _cycles)
                {
                    if (max < plate.MaximumValue)
                        max = plate.MaximumValue;
                }
                return max;
            }
        }

        #endregion

        #region Methods

        public void SetAllDataState(WellStatus state)
        {
            foreach (PlateData plate in _cycles)
            {
                for (int r = 0; r < plate.Rows; r++)
                {
                    for (int c = 0; c < plate.Columns; c++)
                    {
                        plate.WellArray[r, c].SetAllDataState(state);
                    }
                }
            }
        }

        /// <summary>
        /// A new container of the same size, kind and used wells, without any values.
        /// </summary>
        public RawDataContainer CopyStructure()
        {
            RawDataContainer rdc = new RawDataContainer(Cycles, _wellIsUsed.GetLength(0), _wellIsUsed.GetLength(1),
                _loopsPerCycle, _valuesPerLoop, _isDataReduction, _measType, _measTech, _dataEncoding);
            Array.Copy(_wellIsUsed, rdc._wellIsUsed, _wellIsUsed.Length);
            return rdc;
        }

        /// <summary>
        /// Text form read back by FileReader.LoadDataContainer: a "Temperature" line and a "CycleTime"
        /// line with one field per cycle, a "Plate" line with rows and columns, then per cycle one
        /// line per data row of each well (1-based well number first, wells row by row) and an
        /// empty line.
        /// </summary>
        public ArrayList SaveToText(string delimiter, string methName, int sequenceNr)
        {
            ArrayList info = new ArrayList();
            info.Add("MethodName" + delimiter + methName);
            info.Add("SequenceNr" + delimiter + sequenceNr);

            string temperatures = "Temperature";
            string cycleTimes = "CycleTime";
            foreach (PlateData plate in _cycles)
            {
                temperatures += delimiter + plate.Temperature;
                cycleTimes += delimiter + plate.CycleTime;
            }
            info.Add(temperatures);
            info.Add(cycleTimes);
            info.Add("Plate" + delimiter + _wellIsUsed.GetLength(0) + delimiter + _wellIsUsed.GetLength(1));

            foreach (PlateData plate in _cycles)
            {
                for (int r = 0; r < plate.Rows; r++)
                {
                    for (int c = 0; c < plate.Columns; c++)
                    {
                        WellData well = plate.WellArray[r, c];
                        for (int y = 0; y < well.Rows; y++)
                        {
                            string line = (r * plate.Columns + c + 1).ToString();
                            for (int x = 0; x < well.Columns; x++)
                            {
                                line += delimiter + well.get(y, x);
                            }
                            info.Add(line);
                        }
                    }
                }
                info.Add(string.Empty);
            }
            return info;
        }

        /// <summary>
        /// Writes the points of each well as a tab-delimited matrix (one line per data row), wells
        /// row by row and cycle by cycle, each matrix followed by an empty line.
        /// </summary>
        public void SaveToMatrixFile(string fileName)
        {
            using (StreamWriter sw = File.CreateText(fileName))
            {
                foreach (PlateData plate in _cycles)
                {
                    for (int r = 0; r < plate.Rows; r++)
                    {
                        for (int c = 0; c < plate.Columns; c++)
                        {
                            WellData well = plate.WellArray[r, c];
                            for (int y = 0; y < well.Rows; y++)
                            {
                                string[] values = new string[well.Columns];
                                for (int x = 0; x < well.Columns; x++)
                                {
                                    values[x] = well.get(y, x).ToString();
                                }
                                sw.WriteLine(string.Join("\t", values));
                            }
                            sw.WriteLine();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
