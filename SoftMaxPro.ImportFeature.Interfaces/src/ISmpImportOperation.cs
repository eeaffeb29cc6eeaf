namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// One import run from a source into the document's plates.
    /// </summary>
    public interface ISmpImportOperation
    {
        void Import(string[] parameter);
    }
}
