namespace SoftMaxPro.ImportFeature.Interfaces
{
    /// <summary>
    /// The current user's GxP import rights and the audit trail of import failures.
    /// </summary>
    public interface IGxPImportPermission
    {
        bool IsImportIntoNewSectionPermittedForCurrentUser();

        bool IsImportToOverwritePermittedForCurrentUser();

        void AddAuditTrailMessage(string key, string[] auditData);
    }
}
