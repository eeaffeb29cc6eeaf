namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// An extension attached to one document between Register and Unregister.
    /// </summary>
    public interface IDocumentExtension
    {
        void Register(IDocumentPublic document);

        void Unregister();
    }
}
