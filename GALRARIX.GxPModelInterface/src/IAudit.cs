namespace GALRARIX.GxPModelInterface
{
    /// <summary>
    /// One audit-trail entry; the date arrives already formatted as text.
    /// </summary>
    public interface IAudit
    {
        string DateTime { get; set; }
        string UserName { get; set; }
        string UserId { get; set; }
        string Note { get; set; }
        string UserNameLabel { get; set; }
    }
}
