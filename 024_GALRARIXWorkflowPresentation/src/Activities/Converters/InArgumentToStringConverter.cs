namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Convert from InArgument to string.
    /// </summary>
    public class InArgumentToStringConverter : InArgumentConverter<string>
    {
    }
}
