/*
 * Holds one named result layer as a grid of WellResult cells, stored 0-based but addressed 1-based
 * through the indexer. It also carries display and output metadata: step and unit names, a Print
 * bit mask that ResultData reads, view settings and an overall status. The constructor creates
 * every cell, so in-range lookups find an object. CopyTo, the min/max properties, GetMaxTextSize
 * and SaveToText either loop 1-based or add one to 0-based loop variables before going through the
 * indexer.
 */
using System;

using System.Drawing;
using Nordanix.Analysis;

using Apex.Extensibility.Interfaces;
using System.Collections;

namespace Apex.Extensibility.Data
{
    [Serializable]
    public class ResultLayer
    {
        /// <summary>
        /// 0-based storage; the indexer maps 1-based coordinates onto it.
        /// </summary>
        private WellResult[,] _wells;
        private int _rows = 0;
        private int _cols = 0;
        /// <summary>
        /// Supplied by the caller; ResultData.AddLayer(name) passes the layer's list position.
        /// </summary>
        private int _count;
        private string _name;
        private string _text;
        private string _stepName;
        private string _unitName;
        private int _print;
        private int _view;
        private StatusView _viewStatus = StatusView.Yes;
        private AnalysisStatus _state;

        public ResultLayer(string name, int rows, int cols, int count, bool fillDummyData)
        {
            _name = name;
            _rows = rows;
            _cols = cols;
            _count = count;
            // A mask of 0 makes ResultData.PrintLayer leave the layer out of every output until a
            // mask is assigned.
            _print = 0; //no printing in layer by default



            _wells = new WellResult[rows, cols];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    _wells[r, c] = new WellResult(0);
                    // fillDummyData only sets each Value to 1; the Status keeps WellResult's
                    // default.
                    if (fillDummyData)
                    {
                        _wells[r, c].Value = 1;
                    }
                }
            }
        }

        public WellResult this[int r, int c]
        {
            // 1-based, so this[1,1] is _wells[0,0]; 0 or a value beyond Rows/Columns throws
            // IndexOutOfRangeException.
            get { return _wells[r - 1, c - 1]; }
        }

        public AnalysisStatus Status
        {
            get { return _state; }
            set { _state = value; }
        }

        public string StepName
        {
            get
            {
                return _stepName;
            }
            set
            {
                _stepName = value;
            }
        }

        public string UnitName
        {
            get
            {
                // An unset unit falls back to the layer name, which ResultData's legends rely on
                // when comparing UnitName with Name.
                if (_unitName == null)
                    return Name;

                return _unitName;
            }
            set
            {
                _unitName = value;
            }
        }

        public string Text
        {
            get
            {
                if (_text == null)
                    return _name;

                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public int Count
        {
            get { return _count; }
        }

        public int Rows
        {
            get { return _rows; }
        }

        public int Columns
        {
            get { return _cols; }
        }

        public int Print
        {
            get { return _print; }
            set { _print = value; }
        }
        public int View
        {
            get { return _view; }
            set { _view = value; }
        }

        public StatusView ViewStatus
        {
            get { return _viewStatus; }
            set { _viewStatus = value; }
        }

        /// <summary>
        /// Copies Value, Status and Text of each well into dest, which must have at least as many
        /// rows and columns. Reading Text gives the formatted number when no text is set, so the
        /// destination stores that string and its IsValue becomes false; a source value of 3.14159
        /// arrives as the text "3.142".
        /// </summary>
        public void CopyTo(ResultLayer dest, bool printInfo)
        {
            for (int y = 0; y < _rows; y++)
            {
                for (int x = 0; x < _cols; x++)
                {
                    //wellResult has to be copied, 
                    dest[y + 1, x + 1].Value = _wells[y, x].Value;
                    dest[y + 1, x + 1].Status = _wells[y, x].Status;

                    dest[y + 1, x + 1].Text = _wells[y, x].Text;

                }
            }

            // The UnitName getter falls back to this layer's Name, so dest receives the name when
            // no unit is set; Print is copied only when printInfo is true.
            dest.UnitName = UnitName;
            if (printInfo)
                dest.Print = Print;
        }

        public double MaximumValue
        {
            get
            {
                // Starts at 0, so a layer whose values are all negative reports 0; the result is
                // rounded to 4 decimals, e.g. 1.234567 gives 1.2346.
                double max = 0;
                for (int y = 0; y < Rows; y++)
                {
                    for (int x = 0; x < Columns; x++)
                    {
                        if (this[y + 1, x + 1] != null && max < this[y + 1, x + 1].Value)
                        {
                            max = this[y + 1, x + 1].Value;
                        }
                    }
                }

                return Math.Round(max, 4);
            }
        }

        public double MinimumValue
        {
            get
            {
                double min = double.MaxValue;
                for (int y = 0; y < Rows; y++)
                {
                    for (int x = 0; x < Columns; x++)
                    {
                        if (this[y + 1, x + 1] != null && min > this[y + 1, x + 1].Value)
                        {
                            min = this[y + 1, x + 1].Value;
                        }
                    }
                }

                return Math.Round(min, 4);
            }
        }

        public float GetMaxTextSize(Graphics g, Font font, bool data, bool status)
        {
            float maxsize = 0, size;

            for (int x = 1; x <= this.Columns; x++)
            {
                for (int y = 1; y <= this.Rows; y++)
                {
                    // Unused and NotEvaluated wells do not count. data measures the text width,
                    // status measures the width of the status name, and the widest of either wins.
                    if (this[y, x].Status != AnalysisStatus.Unused && this[y, x].Status != AnalysisStatus.NotEvaluated)
                    {
                        if (data)
                        {
                            size = g.MeasureString(this[y, x].Text, font).Width;
                            if (maxsize < size)
                                maxsize = size;
                        }
                        if (status)
                        {

                            size = g.MeasureString(this[y, x].Status.ToString(), font).Width;
                            if (maxsize < size)
                                maxsize = size;
                        }
                    }
                }
            }
            return maxsize;
        }
        #region Save Methods

        public System.Collections.ArrayList SaveToText(string delimiter)
        {
            System.Collections.ArrayList info = new ArrayList();

            // The start and end lines name the step, or the layer name when no step name is set.
            string name = StepName;
            if (name == null || name == string.Empty)
                name = Name;

            bool writeStartEnd = true;
            // Start and end lines are written unless the WriteStartEndLines setting reads "false"
            // in any letter case.
            if (Nordanix.Utilities.AppSetting.All.Software["WriteStartEndLines", true].ToString().ToLower()
                  == bool.FalseString.ToLower())
                writeStartEnd = false;
            

           if (writeStartEnd)
                info.Add("StartOfResultLayerReport" + delimiter +  name);

            info.Add("ResultLayerStepName" + delimiter + StepName);

            info.Add("Name" + delimiter + Name);

            info.Add("UnitName" + delimiter + UnitName);

            info.Add("Status" + delimiter + Status.ToString());

            info.Add("Rows" + delimiter + Rows);

            info.Add("Columns" + delimiter + Columns);

            for (int r = 1; r <= this.Rows; r++)
            {
                for (int c = 1; c <= this.Columns; c++)
                {
                    // One line per well in row-major order with 1-based coordinates; with
                    // delimiter ";" the first well of a freshly built layer gives
                    // "1.1;0.000;Unused".
                    info.Add(r + "." + c + delimiter + this[r, c].Text + delimiter + this[r, c].Status.ToString());
                }
            }
            if (writeStartEnd)
                info.Add("EndOfResultLayerReport" + delimiter + name);

            return info;
        }

        #endregion
    }
}
