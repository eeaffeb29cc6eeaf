using System.Xml.Linq;

namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// Content that a document extension adds to a document export, as text or XML.
    /// </summary>
    public interface IExportable
    {
        string Name { get; }

        bool CanExportAsString { get; }

        bool CanExportAsXElement { get; }

        string ExportAsString();

        XElement ExportAsXElement();
    }
}
