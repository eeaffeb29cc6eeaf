/*
 * Converts between flat well indexes and names such as B3, and caches shared plates, one per size
 * plus a 384-well plate. One lock guards the caches and the zero-padding flag. Because each well
 * fixes its name when built, changing the flag drops both caches so later lookups rebuild plates
 * with the new names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.CommonComponents.PlateUtility
{
    public static class WellHelper
    {

        #region C'Tor

        /// <summary>
        /// Runs before any member is used, so the lock object exists before any caller can take it.
        /// </summary>
        static WellHelper()
        {
            s_wellHelperLockObject = new Object();
            s_add0Prefix = false;


        }

        #endregion

        #region Properties
        public static bool Add0Perefix
        {
            get
            {
                return s_add0Prefix;
            }
            set
            {
                lock (s_wellHelperLockObject)
                {
                    // Clearing only on a real change keeps cached plates when the same value is
                    // set again; plates already returned to callers keep their old names.
                    if (s_add0Prefix != value)
                    {
                        s_plate384 = null;
                        s_plateContainer = null;
                    }

                    s_add0Prefix = value;
                }                
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the caches lazily; called at the start of each method that reads them, which
        /// also rebuilds them after the padding setter has cleared them.
        /// </summary>
        static void InitializePlate()
        {

            lock (s_wellHelperLockObject)
            {
                if (s_plate384 == null)
                {
                    s_plate384 = new WellPlate384();
                }

                if (s_plateContainer == null)
                {
                    s_plateContainer = new List<IWellPlate>();
                }

            }
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Columns come first here but rows first in the WellPlate constructor, so (24, 16) gives
        /// 16 rows of 24; callers asking for the same size share one instance.
        /// </summary>
        public static IWellPlate GetWellPlate(int columns, int rows)
        {
            InitializePlate();
            lock (s_wellHelperLockObject)
            {

                var wellPlate = s_plateContainer.Where(x => ((x.ColumnCount() == columns) && (x.RowCount() == rows))).FirstOrDefault();
                if (wellPlate != null)
                {
                    return wellPlate;
                }
                wellPlate = new WellPlate(rows, columns);
                s_plateContainer.Add(wellPlate);
                return wellPlate;
            
            }
        }

        
        /// <summary>
        /// Returns the number of wells for this plate type.
        /// </summary>
        /// <param name="plateType">A plate type.</param>
        /// <returns>The number of wells</returns>
        public static int GetWellsCount(WellPlateType plateType)
        {
            InitializePlate();
            switch (plateType)
            {
                case WellPlateType.Plate384:
                    return s_plate384.GetWellCount();
            }

            // Reached for any value not matched above, such as an undefined value cast to the
            // enum.
            return 0;
        }

        /// <summary>
        /// Gets the row number as a string. The rows are numbered "A"->"Z", 
        /// then from "AA"->"AZ" then "BA"->"BZ" and so on.
        /// </summary>
        static string GetRowLabel(int rowIndex)
        {
            const int cAlphabetSize = 26;
            var rowString = "";

            // Each pass subtracts the count of shorter labels; e.g. 27 gives 'B' (27 % 26), then i
            // = 1 and j = 26 give 'A', so "AB".
            for (int i = rowIndex, j = 1;
                 i >= 0;
                 j *= cAlphabetSize, i -= j)
            {
                char thisChar = (char)((char)'A' + (i / j) % cAlphabetSize);
                rowString = thisChar + rowString;
            }
            return rowString;
        }

        public static string GetWellName(int wellIndex, int columnCount)
        {
            int rowIndex;
            // The quotient, held in columnIndex, picks the row letter and the remainder, held in
            // rowIndex, is the zero-based column: 26 with 24 columns gives row 1, column 2.
            var columnIndex = Math.DivRem(wellIndex, columnCount, out rowIndex);
            int digitsPerColumn = 1;
            // Counts digits for padding: 24 columns gives 2.4 then 0.24, so two digits.
            for (var j = columnCount / 10f; j > 1; j = j / 10)
            {
                digitsPerColumn++;
            }

            var columnStr = (rowIndex + 1).ToString();

            // With padding on, index 26 on 24 columns gives "B03" rather than "B3".
            while (columnStr.Length < digitsPerColumn && Add0Perefix)
            {
                columnStr = "0" + columnStr; ;
            }

            var wellName = GetRowLabel(columnIndex) + columnStr;
            return wellName;
        }

        public static string GetWellName384(int wellIndex)
        {
            return GetWellName(wellIndex, 24);
        }



        public static int GetWellIndex384(string wellName)
        {
            wellName = wellName.Trim();
            if (string.IsNullOrEmpty(wellName))
            {
                return int.MaxValue;
            }
            try
            {
                char columnAlpha = wellName[0];
                string subColumnNumber = wellName.Substring(1);
                // Only uppercase A to P, the 16 rows of the 384-well plate.
                if ((columnAlpha < 'A') || (columnAlpha > 'P'))
                {
                    return int.MaxValue;
                }

                // "B3" gives 1 * 24 + 3 - 1 = 26; a padded "B03" parses the same, and a
                // non-numeric suffix throws into the catch.
                int wellIndex = Convert.ToInt32(columnAlpha) - Convert.ToInt32('A');
                wellIndex = wellIndex * 24 + Convert.ToInt32(subColumnNumber) - 1;
                return wellIndex;

            }
            catch (Exception)
            {
                return int.MaxValue;
            }
        }
        #endregion

        #region Fields
        const int c_cAlphabetSize = 26;

        private static bool s_add0Prefix;

        private static WellPlate384 s_plate384;
        private static List<IWellPlate> s_plateContainer;
        private static readonly Object s_wellHelperLockObject;

        #endregion
    }
}
