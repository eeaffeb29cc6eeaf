/*
 * Sender-plus-arguments event delegate for a threaded timer tick, carrying
 * ThreadedTimerTickEventArgs.
 */
namespace Nordanix.Controls {

   public delegate void ThreadedTimerTickEventHandler(object sender, ThreadedTimerTickEventArgs e);
}
