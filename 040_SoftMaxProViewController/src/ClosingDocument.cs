namespace SoftMaxPro.ViewController
{
    /// <summary>Raised when a document is closing.</summary>
    public delegate void ClosingDocument(Document document);
}
