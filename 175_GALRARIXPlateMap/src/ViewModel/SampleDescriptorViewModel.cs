/*
 * Wraps a SampleDescription so that a list control can show it: ToString returns the description's
 * Name, or an empty string while no model is set.
 */
namespace GALRARIX.PlateMap.ViewModel
{
    using GALRARIX.PlateMapModel;

    public class SampleDescriptorViewModel
    {
        public SampleDescription SampleDescriptorModel { get; set; }

        public override string ToString()
        {
            if (this.SampleDescriptorModel != null)
            {
                return this.SampleDescriptorModel.Name;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
