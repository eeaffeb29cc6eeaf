namespace SoftMaxPro.Enums
{
    /// <summary>
    /// Kind of document file.
    /// </summary>
    public enum SMPFileType
    {
        None,
        Data,
        Protocol,
        ProtocolAndData,
        TemplateFile,
        ProcessMonitoringProtocol,
        Auto_Save,
        DataRecoveryFile
    }
}
