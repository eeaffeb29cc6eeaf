namespace DocumentModelWrapper
{
    public partial class CuvetteSetModelBase
    {
        /// <summary>
        /// Frees the native object only when this wrapper owns it; the constructor leaves
        /// ownership with the native document, so a wrapped object is never freed here.
        /// </summary>
        private unsafe void DeleteUnmanaged()
        {
            if (mOwnsModelObject)
            {
                SampleModel.CCuvetteSetSection* modelObject = mModelObject;
                if (modelObject != null)
                {
                    Module1.DeleteCuvetteSetSection(modelObject);
                }
                mModelObject = null;
            }
        }
    }
}
