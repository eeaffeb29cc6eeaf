namespace Pellalin.SegmentationTraining.Application
{
    /// <summary>
    /// Texts logged by the segmentation training program.
    /// Each value is its key's own name, as in the parts' resource files.
    /// </summary>
    internal static class UserStrings
    {
        internal const string Error_IncorrectNumberOfArguments = "Error_IncorrectNumberOfArguments";

        internal const string Error_InputFileDoesNotExist = "Error_InputFileDoesNotExist";

        internal const string Error_UnhandledExceptionDuringTraining = "Error_UnhandledExceptionDuringTraining";
    }
}
