namespace Apex.Extensibility.Device {

   /// <summary>
   /// Represents the method that will handle the ParameterChanged
   /// event raised by a ParameterList.
   /// </summary>
   public delegate void ParameterChangedEventHandler();
}
