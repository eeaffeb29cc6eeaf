/*
 * Common segmentation settings: grow distance and the method, which only subclasses can set; valid
 * unless overridden.
 */
namespace Pellalin.Transforms
{
    public class SegmentationConfigurationBase
    {
        public int ObjectGrowDistance { get; set; }

        public MiniMaxSegmentationMethod SegmentationMethod { get; protected set; }

        public virtual bool IsConfigurationValid
        {
            get
            {
                return true;
            }
        }
    }
}
