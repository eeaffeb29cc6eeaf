namespace Pellalin.SegmentationTraining.Application
{
    /// <summary>
    /// Texts logged by the segmentation training program.
    /// </summary>
    internal static class UserStrings
    {
        internal const string Error_IncorrectNumberOfArguments = "Incorrect number of arguments: expected input file, output file and data folder.";

        internal const string Error_InputFileDoesNotExist = "The training input file does not exist.";

        internal const string Error_UnhandledExceptionDuringTraining = "Unhandled exception during segmentation training.";
    }
}
