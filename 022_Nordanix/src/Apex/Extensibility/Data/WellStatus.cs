/*
 * Per-well reading states; values run 0 to 14 without gaps, no_reading_on_plate being 10.
 */
using System;

namespace Apex.Extensibility.Data {

   [Serializable()]
   public enum WellStatus { 
      Unused, OK, Overflow, Error, Incorrect, Rejected, Underflow, NotMeasured, ManualRejected, InProgress, no_reading_on_plate,
      Unknown = 11, Range = 12, Switched = 13, Skip = 14,
   }
}
