/*
 * Pairs an exposure value with arbitrary caller data, both held in public, mutable fields.
 */
namespace GALRARIX.ImageAcquisitionInterface
{
    public class ImageTag
    {
        public object AssignedData;
        public int Exposure;

        public ImageTag(int exposure, object assignedData)
        {
            AssignedData = assignedData;
            Exposure = exposure;
        }
    }
}
