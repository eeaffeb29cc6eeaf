/*
 * Instrument request kinds: shutdown, tag reads during slide loading, and hood open or closed.
 */
namespace Apex.Device.RequestManaging
{
   public enum InstrumentRequestEnum
   {
      None = 0,   // default
      SystemShutdown = 1,
      ReadFilterTagOnSlideLoading = 2,
      ReadSlideTagOnSlideLoading = 3,
      HoodOpen = 4,
      HoodClosed = 5
   }
}
