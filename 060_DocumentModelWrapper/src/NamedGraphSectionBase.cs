/*
 * Adds a managed Name and a referable-object view of the native graph section to the graph section
 * wrapper.
 */
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public class NamedGraphSectionBase : GraphSectionBase, INamedObject
    {
        /// <summary>
        /// Held only in this managed object; this code neither reads it from nor writes it to the
        /// native section.
        /// </summary>
        public string Name { get; set; }

        public unsafe NamedGraphSectionBase(SampleModel.CGraphSection* inModelObject)
            : base(inModelObject)
        {
        }

        /// <summary>
        /// Casts through the subsection type, and neither cast adjusts the address.
        /// </summary>
        public virtual unsafe SampleModel.CReferableObject* GetNamedObject()
        {
            return (SampleModel.CReferableObject*)((SampleModel.CSubsection*)this.mModelObject);
        }

    }
}
