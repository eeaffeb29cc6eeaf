/*
 * Assigns a rectangle to the camera's Roi property when executed, raising no event;
 * CopyAcquiredImageToPixels later reads this ROI into the chip-offset metadata.
 */
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;
using BelleRo.Utilities;

namespace BelleRo.Hardware
{
    internal class SetRoiItem : DeviceQueueItem
    {
        private readonly ICameraDevice _device;
        private readonly Rectangle _rectangle;

        public SetRoiItem(int operationID, ICameraDevice device, Rectangle rect) : base(operationID)
        {
            _device = device;
            _rectangle = rect;
        }

        public override void Execute() 
        {
            _device.Roi = _rectangle;
        }
    }
}
