using System.Windows;

namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// One view of a document; Id tells the views apart.
    /// </summary>
    public interface IDocumentView
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        bool IsVisible { get; set; }

        FrameworkElement UI { get; }
    }
}
