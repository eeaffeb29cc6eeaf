/*
 * Pairs an array of raw data containers with a loop index. Clone copies the array itself, but both
 * loops share the same containers, and the index is not carried over, so it is 0 in the copy.
 */
namespace Apex.Extensibility.Data
{
	public class RawDataLoop
	{
        #region Attributes
        private RawDataContainer[] _rawdata;
        private int _nr;
        #endregion

        #region Constructor
        public RawDataLoop()
		{
		}

        public RawDataLoop(RawDataContainer[] rawdata)
        {
            _rawdata = rawdata;
        }
        #endregion

        #region Properties
        public int LoopIndex
        {
            get { return _nr; }
            set { _nr = value; }
        }

        public RawDataContainer[] RawData
        {
            get { return _rawdata; }
            set { _rawdata = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Needs RawData to be set, because that array is cloned directly.
        /// </summary>
        public RawDataLoop Clone()
        {
            RawDataLoop loop = new RawDataLoop();
            loop.RawData = (RawDataContainer[])this.RawData.Clone();
            return loop;
        }
        #endregion
    }
}
