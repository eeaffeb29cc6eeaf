/*
 * Holds one well's result: a numeric value, an analysis status that starts as Unused, and an
 * optional text that takes the place of the formatted number.
 */
using System;
using Nordanix.Analysis;

using Apex.Extensibility.Data;


namespace Apex.Extensibility.Data
{
    [Serializable]
    public class WellResult
    {
        double _val;
        string _txt;
        AnalysisStatus _st = AnalysisStatus.Unused;

        public WellResult(double value)
        {
            _val = value;
        }

        public double Value
        {
            get { return _val; }
            set { _val = value; }
        }

        public AnalysisStatus Status
        {
            get { return _st; }
            set { _st = value; }
        }

        /// <summary>
        /// True only while no text has been assigned; setting Text, even to the formatted number,
        /// makes it false.
        /// </summary>
        public bool IsValue
        {
            get
            {
                if (_txt != null)
                    return false;

                return true;
            }
        }

        public string Text
        {
            get
            {
                if (_txt == null)
                {
                    // With no text set, NaN or infinity shows ResultData.NoValueText. Otherwise
                    // fewer decimals are shown as the magnitude grows, using the current culture:
                    // 3.14159 gives "3.142", 42.567 gives "42.57", 123.456 gives "123.5" and
                    // 12345.6 gives "12346".
                    if (double.IsNaN(_val) || double.IsInfinity(_val))
                        return ResultData.NoValueText;

                    if (Math.Abs(_val) < 10)
                        return (_val.ToString("0.000"));
                    
                    if (Math.Abs(_val) < 100)
                        return (_val.ToString("0.00"));

                    if (Math.Abs(_val) < 1000)
                        return (_val.ToString("0.0"));
                    
                    return (_val.ToString("0"));
                }
                else
                    return _txt;
            }
            // Assigning null brings back the number formatting above.
            set { _txt = value; }
        }
    }
}
