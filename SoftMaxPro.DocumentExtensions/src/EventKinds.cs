namespace SoftMaxPro
{
    /// <summary>
    /// Kind of event an audit entry records.
    /// </summary>
    public enum EventKinds
    {
        Unknown,
        None,
        NoType,
        NotApplicable,
        Info,
        // Names the view controller (040) uses.
        File,
        Document
    }
}
