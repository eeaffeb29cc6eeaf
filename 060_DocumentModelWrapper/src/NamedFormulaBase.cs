/*
 * Adds a managed Name and access to the native object's referable part, which sits at a fixed
 * offset inside the CNamedFormula.
 */
using System;
using SampleModel;

namespace DocumentModelWrapper
{
    public class NamedFormulaBase : FormulaObjectBase, INamedObject
    {
        public unsafe NamedFormulaBase(SampleModel.CNamedFormula* inModelObject) : base(inModelObject)
        {
        }
        /// <summary>
        /// Kept only in the managed wrapper; nothing here writes it to native memory.
        /// </summary>
        public String Name { get; set; }
        public virtual unsafe SampleModel.CReferableObject* GetNamedObject()
        {
            CNamedFormula* modelObject = mModelObject;
            byte* namedObject;
            if (modelObject != null)
            {
                // The referable part starts 88 bytes into the native object. A null model object
                // yields null rather than address 88.
                namedObject = (byte*)modelObject + 88;
            }
            else
            {
                namedObject = null;
            }
            return (CReferableObject*)namedObject;
        }
    }
}
