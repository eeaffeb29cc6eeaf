/*
 * Holds one raw measurement record for a well: analog, digital and reference signals, detector,
 * read and wave numbers, an optional tag, read time, and derived zero-based indices.
 */
namespace SoftMaxPro.ReadersSpecL
{
    public class SpecLTransferDataset
    {
        private int mRow;
        private int mColumn;

        /// <summary>
        /// Starts at time point 0 and wave index 0, not saturated and not a P-value read.
        /// </summary>
        public SpecLTransferDataset() : base()
        {
            TimePointIndex = 0;
            WaveIndex = 0;
            IsReadPValue = false;
            IsSaturated = false;
        }

        public bool IsSaturated { get; set; }

        public int ActionNumber { get; set; }

        /// <summary>
        /// Row is one-based, and setting it also sets RowIndex to one less, so Row = 3 gives
        /// RowIndex 2. Setting RowIndex directly leaves Row unchanged. Column works the same way.
        /// </summary>
        public int Row 
        {
            get => mRow;
            set
            {
                mRow = value;
                RowIndex = mRow - 1;
            }
        }

        public int Column
        {
            get => mColumn;
            set
            {
                mColumn = value;
                ColumnIndex = mColumn - 1;
            }
        }

        public string Detector { get; set; }

        public int ReadNumber { get; set; }

        public int WaveNumber { get; set; }

        public bool HasTag { get; set; }

        public string Tag { get; set; }

        public int AnalogSig { get; set; }

        public int DigitalSig { get; set; }

        public int ReferenceSig { get; set; }

        public int TimeRead { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public int TimePointIndex { get; set; }

        public int WaveIndex { get; set; }

        public bool IsReadPValue { get; set; }
    }
}
