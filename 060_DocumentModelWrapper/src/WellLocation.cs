/*
 * Plate well position as a 16-bit row and column, built from values or from a native WellLocation.
 * Its value-based Equals and GetHashCode make it usable in hash-based collections.
 */
using System;
using System.Runtime.InteropServices;
using SampleModel;

namespace DocumentModelWrapper
{
    public class WellLocation
    {
        public WellLocation(UInt16 inRowIndex, UInt16 inColIndex)
        {
            mRowIndex = inRowIndex;
            mColIndex = inColIndex;
        }

        public unsafe WellLocation(SampleModel.WellLocation* inWellLocation)
        {
            mRowIndex = *(UInt16*)inWellLocation;
            // The native struct is read as two consecutive UInt16 values, with the row at byte 0
            // and the column at byte 2.
            mColIndex = *((UInt16*)inWellLocation + 1);
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean Equals(Object obj)
        {
            WellLocation other = obj as WellLocation;
            int result;
            if (other != null && mRowIndex == other.mRowIndex && mColIndex == other.mColIndex)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return (byte)result != 0;
        }

        public override int GetHashCode()
        {
            // The row fills the high 16 bits and the column the low 16, so distinct locations
            // never collide. Row 2, column 5 gives 0x20005 (131077), and rows of 32768 or more
            // give negative values.
            return (mRowIndex << 16) | mColIndex;
        }
        public UInt16 mRowIndex;
        public UInt16 mColIndex;
    }
}
