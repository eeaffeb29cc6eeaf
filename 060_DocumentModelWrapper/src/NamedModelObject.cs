/*
 * Gives a cuvette-set model object a managed Name, held only in this wrapper, and exposes the
 * native pointer reinterpreted as a referable object.
 */
namespace DocumentModelWrapper
{
    public unsafe class NamedModelObject : CuvetteSetModelBase, INamedObject
    {
        public NamedModelObject(SampleModel.CCuvetteSetSection* inModelObject) : base(inModelObject)
        {
        }

        public string Name
        {
            get;
            set;
        }

        public virtual SampleModel.CReferableObject* GetNamedObject()
        {
            return (SampleModel.CReferableObject*)mModelObject;
        }
    }
}
