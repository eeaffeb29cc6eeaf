namespace LegacyDataFileConverter
{
    /// <summary>
    /// Outcome of FileConverter.Convert. NoError and ConversionWarnings are the older names of
    /// Success and SuccessWithWarning.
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
        InvalidSectionName,
        NoError = Success,
        ConversionWarnings = SuccessWithWarning
    }
}
