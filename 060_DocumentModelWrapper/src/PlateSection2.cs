/*
 * Subsection wrapper that adds nothing to SubsectionBase beyond passing the native plate section
 * pointer through its constructor.
 */
using DocumentModelInterface;
using SampleModel;

namespace DocumentModelWrapper
{
    public class PlateSection2 : SubsectionBase, IReferable
    {
        public unsafe PlateSection2(SampleModel.CPlateSection* inModelObject) : base(inModelObject)
        {
        }
    }
}
