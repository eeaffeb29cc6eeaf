/*
 * Waits for a given frame of a running camera sequence and delivers it as AcquisitionData through
 * a StreamImageReady event. _WaitForStreamImage polls SequenceStatus until enough frames exist,
 * the sequence stops or the queue is cancelled. Each poll forwards the running flag and frame
 * count to the optional status callback. Any outcome other than a copied image leads to a camera
 * error event.
 */
using System.Collections.Generic;
using System.Globalization;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;
using BelleRo.Utilities.Image;

namespace BelleRo.Hardware
{
    internal class ReadStreamImage : DeviceQueueItem
    {

        /// <summary>
        /// One-based: frame N is ready once N frames are acquired, and it is read from zero-based
        /// index N - 1.
        /// </summary>
        private readonly int _frameIndex;
        private readonly ICameraDevice _camera;
        private readonly Dictionary<string, object> _metadata;
        private readonly StreamStatusCallbackMethod _statusCallbackMethod;
        private readonly DeviceQueueCallbackMethod _completionCallbackMethod;

        public ReadStreamImage(int operationID, int frameIndex, ICameraDevice camera, Dictionary<string, object> metadata, StreamStatusCallbackMethod statusCallbackMethod, DeviceQueueCallbackMethod completionCallbackMethod) : base(operationID)
        {
            _frameIndex = frameIndex;
            _camera = camera;
            _metadata = metadata;
            _statusCallbackMethod = statusCallbackMethod;
            _completionCallbackMethod = completionCallbackMethod;
        }

        public override void Execute()
        {
            Pixels pixels = _WaitForStreamImage(_frameIndex);
            if (pixels != null)
            {
                var data = new AcquisitionData(pixels, _metadata);
                RaiseDeviceQueueEvent(DeviceQueueMessage.StreamImageReady, ID, data, _completionCallbackMethod);
            }
            else
            {
                RaiseCameraError(ID, "ReadStreamImage", _camera, _completionCallbackMethod);
            }
        }

        /// <summary>
        /// Returns null on cancel or when the sequence stops short of the frame; it polls with no
        /// delay between SequenceStatus calls.
        /// </summary>
        private Pixels _WaitForStreamImage(int frameIndex)
        {
            int numberOfFramesAcquired = 0;
            while (!DeviceQueueManager.IsCancelRequested)
            {
                bool isSequenceRunning = _camera.SequenceStatus(ref numberOfFramesAcquired);
                if (_statusCallbackMethod != null)
                {
                    _statusCallbackMethod(isSequenceRunning, numberOfFramesAcquired);
                }

                // With frameIndex 3, the frame is read once the count reaches 3, from index 2; a
                // count past 3 also qualifies.
                if (numberOfFramesAcquired >= frameIndex)
                {
                    // Exceptions from the copy are not caught here and leave Execute without any
                    // event.
                    return CopyAcquiredImageToPixels(_camera, _metadata, frameIndex - 1);
                }

                // The stop check comes after the count check, so a frame acquired just before the
                // sequence ended is still returned.
                if (!isSequenceRunning)
                {
                    s_log.WarnFormat(CultureInfo.CurrentCulture, "WaitForStreamImageError: FrameIndexExpected = {0}, NumberOfFramesAcquired = {1}", frameIndex, numberOfFramesAcquired);
                    break;
                }
            }
            return null;
        }
    }
}
