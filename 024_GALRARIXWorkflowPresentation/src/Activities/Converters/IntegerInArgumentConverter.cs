namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Convert from InArgument to int.
    /// </summary>
    public class IntegerInArgumentConverter : InArgumentConverter<int>
    {
    }
}
