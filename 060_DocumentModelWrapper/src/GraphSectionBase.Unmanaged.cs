namespace DocumentModelWrapper
{
    public partial class GraphSectionBase
    {
        /// <summary>
        /// Frees the native object only when this wrapper owns it; the constructor leaves
        /// ownership with the native document, so a wrapped object is never freed here.
        /// </summary>
        private unsafe void DeleteUnmanaged()
        {
            if (mOwnsModelObject)
            {
                SampleModel.CGraphSection* modelObject = mModelObject;
                if (modelObject != null)
                {
                    Module1.DeleteGraphSection(modelObject);
                }
                mModelObject = null;
            }
        }
    }
}
