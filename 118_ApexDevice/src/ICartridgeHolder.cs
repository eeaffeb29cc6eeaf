using Apex.Device.Cartridges;

namespace Apex.Device
{
   /// <summary>
   /// Gives access to the top and bottom cartridge keepers and the full cartridge pool.
   /// </summary>
   public interface ICartridgeHolder
   {
      #region --- Properties ---

      /// <summary>
      /// the topkeeper instance
      /// </summary>
      CartridgeKeeper TopKeeper { get; }

      /// <summary>
      /// the bottomkeeper instance
      /// </summary>
      CartridgeKeeper BottomKeeper { get; }

      /// <summary>
      /// All cartridges of this instrument
      /// </summary>
      Cartridge[] CartridgePool { get; }

      #endregion

   }

}
