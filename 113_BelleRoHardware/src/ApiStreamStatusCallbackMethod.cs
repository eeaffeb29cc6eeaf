/*
 * Declares a callback that reports whether a stream is running and how many frames it has
 * acquired.
 */
namespace BelleRo.Hardware
{
	public delegate void StreamStatusCallbackMethod(bool streamRunning, int framesAcquired);
}
