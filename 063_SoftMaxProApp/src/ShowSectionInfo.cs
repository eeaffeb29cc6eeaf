using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    // contains a section and a section view
    public class ShowSectionInfo
    {
        /// <summary>
        /// Holds a section together with the view that shows it; both may be null until set.
        /// </summary>
        public ISection Section { get; set; }

        public SectionBase SectionUI { get; set; }
    }
}
