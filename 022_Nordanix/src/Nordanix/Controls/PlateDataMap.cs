/*
 * Stores one arbitrary value per plate well in a hashtable keyed by the label from
 * PlateCoordinate.WellToLabel, so the row/column indexer and the string indexer reach the same
 * entries. The 8x12 default size only bounds Fill and the FilledWells/EmptyWells maps, and this
 * class itself checks no bounds on the indexers.
 */
namespace Nordanix.Controls
{
    using System.Collections;

    /// <summary>
    /// Values stored per well of a plate, keyed by the well label.
    /// </summary>
    public class PlateDataMap
    {
        private Hashtable _wellData;
        int _rows = 8;
        int _cols = 12;
        public PlateDataMap()
        {
            _wellData = new Hashtable();
        }
        public PlateDataMap(int rows, int columns) : this()
        {
            _rows = rows;
            _cols = columns;
        }

        /// <summary>
        /// Only wells inside Rows x Columns are overwritten; entries under other keys stay until
        /// Clear.
        /// </summary>
        public void Fill(object value)
        {
            for (int row = 0; row < _rows; row++)
                for (int column = 0; column < _cols; column++)
                    this[row,column] = value;
        }

        public Platemap EmptyWells
        {
            // Inverts FilledWells with Platemap's ! operator, so a well counts as empty only when
            // it has no key.
            get { return !this.FilledWells; }
        }

        public Platemap FilledWells
        {
            get 
            {
                Platemap result = new Platemap(_rows, _cols);
                for (int row = 0; row < _rows; row++)
                    for (int column = 0; column < _cols; column++)
                        result[row,column] = ContainsCell(row, column);
                return result;
            }
        }

        public object this[int row, int column]
        {
			// A missing key reads back as null from Hashtable, the same as a stored null.
			get { return this._wellData[PlateCoordinate.WellToLabel(row, column)]; }
            set { this._wellData[PlateCoordinate.WellToLabel(row, column)] = value; }
        }
 
        public object this[string key]
        {
            get { return this._wellData[key]; }
        }
        
        /// <summary>
        /// True even when the stored value is null.
        /// </summary>
        public bool ContainsCell(int row, int column)
        {
            return _wellData.ContainsKey(PlateCoordinate.WellToLabel(row, column));
        }

        public bool ContainsValue(object value)
        {
            return _wellData.ContainsValue(value);
        }

        public int Rows
        {
            get { return _rows; }
        }

        public int Columns
        {
            get { return _cols; }
        }

        public ICollection Keys
        {
            get { return _wellData.Keys; }
        }

        public ICollection Values
        {
            get { return _wellData.Values; }
        }

        public void Clear()
        {
            _wellData.Clear();
        }
    }
}
