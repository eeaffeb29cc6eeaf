namespace DocumentModelWrapper
{
    public partial class NativeSampleBase
    {
        /// <summary>
        /// Frees the native object only when this wrapper owns it; the constructor leaves
        /// ownership with the native document, so a wrapped object is never freed here.
        /// </summary>
        private unsafe void DeleteUnmanaged()
        {
            if (mOwnsModelObject)
            {
                SampleModel.CSample* modelObject = mModelObject;
                if (modelObject != null)
                {
                    Module1.DeleteSample(modelObject);
                }
                mModelObject = null;
            }
        }
    }
}
