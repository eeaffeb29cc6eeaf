namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Convert from InArgument to bool.
    /// </summary>
    public class InargumentToBoolConverter : InArgumentConverter<bool>
    {
    }
}
