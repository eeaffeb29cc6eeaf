namespace SoftMaxPro.ViewController
{
    /// <summary>Kind of document.</summary>
    public enum DocumentType
    {
        Protocol,
        Data
    }
}
