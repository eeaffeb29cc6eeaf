namespace Apex.Device.Methods
{
   /// <summary>
   /// Check IsBottomReadingSupported before setting IsBottomReadingSelected.
   /// </summary>
   public interface IBottomReading
   {
      /// <summary>
      /// Returns a value that indicates whether [BottomReading] is supported.
      /// </summary>
      bool IsBottomReadingSupported { get; }

      /// <summary>
      /// Returns true if bottom reading is currently selected.
      /// </summary>
      bool IsBottomReadingSelected { get; set; }
   }
}
