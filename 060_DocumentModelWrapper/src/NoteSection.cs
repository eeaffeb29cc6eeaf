/*
 * Concrete note section wrapper that only passes its native pointer down to the formula note
 * section base.
 */
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public partial class NoteSection : FormulaNoteSectionBase
    {
        public unsafe NoteSection(SampleModel.CNoteSection* inNoteSection)
            : base(inNoteSection)
        {
        }
    }
}
