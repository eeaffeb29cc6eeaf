/*
 * Emulates a timed button press for the measurement and pre-measurement items. A press starts a
 * background thread that marks the item as clicked for a fixed time and then clears the mark;
 * IsTrackedItemClicked reports that flag.
 */
namespace SoftMaxPro.ReadersSpecL
{
    using System.Threading;

    public class SpecLVirtualClicks
    {
        private readonly bool[] _isClicked;
        private readonly ManualResetEvent[] _resetEvents;
        private readonly int _clickTimingInMs;

        /// <summary>
        /// Both arrays have two slots indexed by the TrackingItem value, so Measurement and
        /// PreMeasurement must map to 0 and 1.
        /// </summary>
        public SpecLVirtualClicks(int clickTime)
        {
            _clickTimingInMs = clickTime;
            _isClicked = new bool[2];
            _resetEvents = new ManualResetEvent[2];
            _resetEvents[(int)TrackingItem.Measurement] = new ManualResetEvent(true);
            _resetEvents[(int)TrackingItem.PreMeasurement] = new ManualResetEvent(true);
        }

        /// <summary>
        /// A press while the item is still flagged as clicked starts no new thread.
        /// </summary>
        public void MouseButtonDown(TrackingItem trackedItem)
        {
            if (_isClicked[(int)trackedItem])
                return;

            var trackingThreadStart = new Thread(ClickTrackingThread);
            trackingThreadStart.Start(trackedItem);
        }

        private void ClickTrackingThread(object obj)
        {
            var trackedItemIndex = (int)obj;
            _isClicked[trackedItemIndex] = true;

            // Resetting first makes WaitOne block for the full click time unless the event is set
            // elsewhere.
            _resetEvents[trackedItemIndex].Reset();
            _resetEvents[trackedItemIndex].WaitOne(_clickTimingInMs);
            _isClicked[trackedItemIndex] = false;

            _resetEvents[trackedItemIndex].Set();
        }

        public bool IsTrackedItemClicked(TrackingItem trackedItem)
        {
            return _isClicked[(int)trackedItem];
        }
    }
}
