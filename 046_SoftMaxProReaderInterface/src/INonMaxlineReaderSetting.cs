namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Reader settings of a reader outside the Maxline family, which name their own read mode and
    /// read type.
    /// </summary>
    public interface INonMaxlineReaderSetting
    {
        bool IsDualReadType { get; }

        string GetNonMaxlineReadModeString();

        string GetNonMaxlineReadTypeString();
    }
}
