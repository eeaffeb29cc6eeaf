namespace Apex.Extensibility.Interfaces {

   /// <summary>
   /// What every method measures, and the names of the values it delivers per well.
   /// </summary>
   public partial interface IMethod
   {
      MeasureTech MeasTech { get; }
      MeasureTypes MeasType { get; }
      /// <summary>
      /// One name per value of a well, in the order the values are delivered.
      /// </summary>
      string[] NamesForValues { get; }
   }
}
