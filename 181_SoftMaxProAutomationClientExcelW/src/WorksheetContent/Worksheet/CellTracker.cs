/*
 * Remembers the last cell written on a sheet and, once any cell is written as data, a DataTracker
 * spanning that data. Callers report each write through WritingToCell. The position (0,0) marks
 * that nothing has been written, and the shared NO_DATA object marks that no data has been
 * written.
 */
namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet
{
    public class CellTracker
    {
        private int mLastRowWritten = CellIndex.EMPTY_SHEET.GetRowIndex();
        private int mLastColWritten = CellIndex.EMPTY_SHEET.GetRowIndex();
        private DataTracker mDataTracker = NO_DATA;

        /// <summary>
        /// Shared by every tracker and compared by reference, so IsDataPresent turns true only when
        /// a real DataTracker replaces it.
        /// </summary>
        private static DataTracker NO_DATA = new DataTracker(new CellIndex(-1, -1));

        public enum CellContent { Data, NotData };
        
        
        public CellIndex GetCurrentCell()
        {
            if (IsSheetEmpty())
            {
                return CellIndex.EMPTY_SHEET;
            }
            return new CellIndex(mLastRowWritten, mLastColWritten);
        }

        public void WritingToCell(CellIndex index, CellContent content)
        {
            mLastRowWritten = index.GetRowIndex();
            mLastColWritten = index.GetColumnIndex();
            RecordIfDataWritten(index, content);
        }

        public bool IsSheetEmpty()
        {
            return mLastRowWritten == CellIndex.EMPTY_SHEET.GetRowIndex() &&
                   mLastColWritten == CellIndex.EMPTY_SHEET.GetColumnIndex();
        }

        public bool IsDataPresent()
        {
            return !ReferenceEquals(mDataTracker, NO_DATA);
        }

        public DataTracker GetDataTracker()
        {
            return mDataTracker;
        }

        /// <summary>
        /// The first data write creates a tracker at that cell. Each later data write moves the
        /// tracker's last row and column to the cell just written, so data at (5,2) and then (6,2)
        /// gives first 5,2 and last 6,2.
        /// </summary>
        private void RecordIfDataWritten(CellIndex index, CellContent content)
        {
            if (CellContent.NotData == content)
            {
                return;
            }
            if (!IsDataPresent() && CellContent.Data == content)
            {
                mDataTracker = new DataTracker(index);
                return;
            }
            mDataTracker.LastColIndex = index.GetColumnIndex();
            mDataTracker.LastRowIndex = index.GetRowIndex();
        }
    }
}
