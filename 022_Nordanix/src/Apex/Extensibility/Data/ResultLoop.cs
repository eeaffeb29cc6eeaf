/*
 * Wraps one ResultData with a plate ID string that defaults to "1". PlateNumber is forwarded to
 * the wrapped data, so while no data is set a write is ignored and a read returns 0.
 */
namespace Apex.Extensibility.Data
{
    public class ResultLoop
    {
        private ResultData _results;
        private string _name = "1";

        public ResultLoop()
        {
            _results = null;
        }

        public ResultLoop(ResultData results)
        {
            _results = results;
        }

        public string PlateID
        {
            set
            {
                _name = value;
            }
            get { return _name; }
        }

        public int PlateNumber
        {
            set
            {
                if (_results != null)
                {
                    _results.PlateNumber = value;
                }
            }
            get
            {
                if (_results != null)
                {
                    return _results.PlateNumber;
                }
                return 0;
            }
        }

        public ResultData ResultData
        {
            // Replacing ResultData changes which object PlateNumber reads and writes.
            get { return _results; }
            set { _results = value; }
        }
    }
}
