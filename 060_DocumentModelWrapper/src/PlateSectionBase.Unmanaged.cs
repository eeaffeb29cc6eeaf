namespace DocumentModelWrapper
{
    public partial class PlateSectionBase
    {
        /// <summary>
        /// Frees the native object only when this wrapper owns it; the constructor leaves
        /// ownership with the native document, so a wrapped object is never freed here.
        /// </summary>
        private unsafe void DeleteUnmanaged()
        {
            if (mOwnsModelObject)
            {
                SampleModel.CPlateSection* modelObject = mModelObject;
                if (modelObject != null)
                {
                    Module1.DeletePlateSection(modelObject);
                }
                mModelObject = null;
            }
        }
    }
}
