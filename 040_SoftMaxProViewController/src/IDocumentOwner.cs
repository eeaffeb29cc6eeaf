namespace SoftMaxPro.ViewController
{
  using SoftMaxPro.DocumentExtensions;

  /// <summary>
  /// Document owner interface that can be used by Document to communicate
  /// extended information through the application.
  /// </summary>
  public interface IDocumentOwner
  {
    /// <summary>
    /// Display a
    /// save file dialog for saving a
    /// document or template.
    /// </summary>
    /// <param name="document">Document or template to be saved.</param>
    /// <param name="isSaveAs">True if this is a
    /// save as.</param>
    /// <param name="isAlreadyExists">Flag to indicate if the name already exists.</param>
    /// <returns>File Selection information.</returns>
    FileSelection GetSaveDocumentFileInfo(Document document, bool isSaveAs, bool isAlreadyExists);

    /// <summary>
    /// Releases closed document from the overall open document list
    /// </summary>
    /// <param name="document">Document to be removed from the open document list</param>
    void ReleaseDocument(Document document);
  }
}
