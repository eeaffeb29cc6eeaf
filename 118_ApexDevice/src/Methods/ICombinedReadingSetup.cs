using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
   /// <summary>
   /// Steps through combined reads by index, up to MaximumNrOfReads, merging each result with the
   /// previous data.
   /// </summary>
   public interface ICombinedReadingSetup
   {
      // These values are cached when using the first protocol to allow the second protocol's cached values to remain intact
      // we are able to run 4 combined readings and one updates the globals so the rest can use the values
      IMethodController GetNextRead(int currentReadIndex);

      /// <summary>
      /// Combine the results of current data container with the old data container of the sessions
      /// </summary>
      /// <param name="currentData"></param>
      /// <param name="currentReadIndex"></param>
      /// <returns></returns>
      RawDataContainer CombineResults(RawDataContainer currentData, int currentReadIndex);

      /// <summary>
      /// This is the maximum number of methods that can be combined
      /// </summary>
      int MaximumNrOfReads { get; }
   }

}
