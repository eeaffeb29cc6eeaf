namespace Apex.Device
{
   /// <summary>
   /// Ready is the first member and therefore the default status.
   /// </summary>
   public enum InstrumentStatus
   {
      /// <summary>
      /// Plate is in doorway and can easily be put in and out
      /// </summary>
      Ready,
      /// <summary>
      /// Plate is closed and measurement is possible
      /// </summary>
      TransportLocked,
      /// <summary>
      /// Cartridge carrier is retracted for cartridge modules and plate loaded
      /// </summary>
      CartridgesLocked,
       // Names the Paradigm plug-in (086) uses.
       UnInitialized = 4
   }
}
