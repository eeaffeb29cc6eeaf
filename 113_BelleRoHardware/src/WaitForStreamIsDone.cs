/*
 * Waits until a camera sequence has acquired exactly the expected number of frames, then raises
 * StreamAcquireComplete; otherwise it raises a camera error. Each poll reports the running flag
 * and frame count to the optional status callback.
 */
using System.Globalization;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class WaitForStreamIsDone : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly int _numberOfFrameExpected;
        private readonly DeviceQueueCallbackMethod _callbackMethod;
        private readonly StreamStatusCallbackMethod _streamStatusCallback;

        public WaitForStreamIsDone(int operationID, int numberOfFrameExpected, ICameraDevice camera, StreamStatusCallbackMethod streamStatusCallback, DeviceQueueCallbackMethod callbackMethod) : base(operationID)
        {
            _numberOfFrameExpected = numberOfFrameExpected;
            _camera = camera;
            _callbackMethod = callbackMethod;
            _streamStatusCallback = streamStatusCallback;
        }

        public override void Execute()
        {
            if (_WaitForStreamIsDone())
            {
                RaiseDeviceQueueEvent(DeviceQueueMessage.StreamAcquireComplete, ID, null, _callbackMethod);
            }
            else
            {
                RaiseCameraError(ID, "WaitForStreamDone", _camera, _callbackMethod);
            }
        }

        /// <summary>
        /// Polls with no delay between SequenceStatus calls, and returns false only when the
        /// sequence stops without a match.
        /// </summary>
        private bool _WaitForStreamIsDone()
        {
            int numberOfFramesAcquired;
            bool isSequenceRunning;
            do
            {
                // The count is reset to 0 before each poll.
                numberOfFramesAcquired = 0;
                isSequenceRunning = _camera.SequenceStatus(ref numberOfFramesAcquired);
                if (_streamStatusCallback != null)
                {
                    _streamStatusCallback(isSequenceRunning, numberOfFramesAcquired);
                }

                // A cancel request also returns true, so a cancelled stream is reported as
                // complete. The match must be exact: when 10 frames are expected, a count of 10
                // ends the wait, while any other count keeps polling as long as the sequence runs.
                if (numberOfFramesAcquired == _numberOfFrameExpected || DeviceQueueManager.IsCancelRequested) return true;
            } while (isSequenceRunning);
            s_log.WarnFormat(CultureInfo.CurrentCulture, "WaitForStreamIsDoneError: NumberOfFrameExpected = {0}, NumberOfFramesAcquired = {1}", _numberOfFrameExpected, numberOfFramesAcquired);
            return false;
        }
    }
}
