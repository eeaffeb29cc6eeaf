namespace DocumentModelWrapper
{
    public partial class FormulaColumnBase
    {
        /// <summary>
        /// Frees the native object only when this wrapper owns it; the constructor leaves
        /// ownership with the native document, so a wrapped object is never freed here.
        /// </summary>
        private unsafe void DeleteUnmanaged()
        {
            if (mOwnsModelObject)
            {
                SampleModel.CFormulaColumn* modelObject = mModelObject;
                if (modelObject != null)
                {
                    Module1.DeleteFormulaColumn(modelObject);
                }
                mModelObject = null;
            }
        }
    }
}
