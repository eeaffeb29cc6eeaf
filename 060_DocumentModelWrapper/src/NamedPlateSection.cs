/*
 * Gives a wrapped plate section a managed Name and returns its native pointer as a
 * CReferableObject.
 */
using System;
using SampleModel;

namespace DocumentModelWrapper
{
    public class NamedPlateSection : PlateSectionBase, INamedObject
    {
        public unsafe NamedPlateSection(SampleModel.CPlateSection* inModelObject) : base(inModelObject)
        {
        }
        public String Name { get; set; }
        public virtual unsafe SampleModel.CReferableObject* GetNamedObject()
        {
            // Unlike NamedFormulaBase, no offset is added: the plate section's own address is
            // returned, including null.
            return (CReferableObject*)mModelObject;
        }
    }
}
