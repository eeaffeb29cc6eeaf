/*
 * Enumerates the results of FileConverter.Convert: three success values first, then Incomplete and
 * the values that name problems.
 */
namespace LegacyDataFileConverter
{
    /// <summary>
    /// Outcome of FileConverter.Convert.
    /// </summary>
    public enum ConvertResult
    {
        Success,
        SuccessWithWarning,
        SuccessWithDefaultApplied,
        Incomplete,
        CorruptedData,
        CorruptedFile,
        MissingReaderSettings,
        NewVersion,
        OldVersion,
        FromUnsupportedInstrument,
        CuvetteSectionsNotSupported,
        InvalidSectionName
    }
}
