using Apex.Device.RequestManaging;

namespace Apex.Device.ResponseManaging
{
   /// <summary>
   /// Based on an internal instrument request this interface provides a function to set the response
   /// and to handle this response.
   /// </summary>
   public interface IResponseMngr
   {
      /// <summary>
      /// Sets the instrument request the response belongs to.
      /// This request shall be handled by this instance of class IResponseMngr.
      /// </summary>
      /// <param name="request">The instrument request which triggered the response.</param>
      void SetRequest(InstrumentRequestEnum request);

      /// <summary>
      /// Sets the parameters which belong to the response.
      /// </summary>
      /// <param name="parameters">A string array which reflects the parameters which were send to the instrument as response.</param>
      void SetParameters(string[] parameters);

      /// <summary>
      /// Based on the instrument request the response is evaluated.
      /// Some internal actions will be performed depending on the instrument request.
      /// </summary>
      /// <returns></returns>
      bool HandleResponse();
   }
}
