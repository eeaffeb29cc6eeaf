using System;

namespace Apex.Extensibility.Data {

   /// <summary>
   /// Serializable with implicit values, so inserting a member would shift stored codes; add new
   /// ones at the end.
   /// </summary>
   [Serializable()]
   public enum WellStatus { 
      Unused, OK, Overflow, Error, Incorrect, Rejected, Underflow, NotMeasured 
   }
}
