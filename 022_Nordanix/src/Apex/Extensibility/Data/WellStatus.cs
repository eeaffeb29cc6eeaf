using System;

namespace Apex.Extensibility.Data {

   /// <summary>
   /// Serializable with implicit values, so inserting a member would shift stored codes; add new
   /// ones at the end.
   /// </summary>
   [Serializable()]
   public enum WellStatus { 
      Unused, OK, Overflow, Error, Incorrect, Rejected, Underflow, NotMeasured, ManualRejected, InProgress, no_reading_on_plate, Normal = OK, Valid = OK, Empty = Unused, well_on_plate = OK, Nothing = OK,
      Unknown = 11, Range = 12, Switched = 13, Skip = 14, Ok = OK, Okay = OK, VALID = OK, Value = OK, ERROR = Error, CorruptData = Error, ApplicationError = Error, Invalid = Incorrect, TooHigh = Overflow, AboveDynamicRange = Overflow, SATURATION = Overflow, Limited = Overflow, BelowDynamicRange = Underflow, UnderLeft = Underflow, BelowNegClip = Underflow, Off = Unused, NA = NotMeasured, SaturatedWell = Overflow,
       // Names the Paradigm plug-in (086) uses.
       SUCCESS = OK,
       UNSET = Unused
   }
}
