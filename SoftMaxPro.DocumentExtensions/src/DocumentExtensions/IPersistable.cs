namespace SoftMaxPro.DocumentExtensions
{
    /// <summary>
    /// State that a document extension saves in the document under its Id.
    /// </summary>
    public interface IPersistable
    {
        string Id { get; }

        bool IsDirty { get; }

        /// <summary>
        /// True when the state belongs to a data file rather than to a protocol.
        /// </summary>
        bool HasInstanceData();

        string GetData();

        void SetData(string data);
    }
}
