namespace DocumentModelWrapper
{
    /// <summary>
    /// Wraps one native document of the document manager; the manager owns it.
    /// </summary>
    public partial class Document
    {
        private unsafe SampleModel.CDocument* mModelObject;

        public unsafe Document(SampleModel.CDocument* inModelObject)
        {
            mModelObject = inModelObject;
        }

        public unsafe SampleModel.CDocument* GetModelObject()
        {
            return mModelObject;
        }
    }
}
