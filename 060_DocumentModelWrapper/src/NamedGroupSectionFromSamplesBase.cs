/*
 * Adds a managed Name and a referable-object view to group sections built from samples. It casts
 * through the group section type, not the subsection type the other named bases use.
 */
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public class NamedGroupSectionFromSamplesBase : GroupSectionFromSamplesBase, INamedObject
    {
        /// <summary>
        /// Auto-property stored on the managed side only; the native object is not consulted.
        /// </summary>
        public string Name { get; set; }

        public unsafe NamedGroupSectionFromSamplesBase(SampleModel.CGroupSectionFromSamples* inModelObject)
            : base(inModelObject)
        {
        }

        public virtual unsafe SampleModel.CReferableObject* GetNamedObject()
        {
            return (SampleModel.CReferableObject*)((SampleModel.CGroupSection*)this.mModelObject);
        }
    }
}
