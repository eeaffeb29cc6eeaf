using System;

namespace GALRARIX.Workflow.Presentation.Activities.Converters
{
    /// <summary>
    /// Convert from InArgument to TimeSpan.
    /// </summary>
    public class TimeSpanInArgumentConverter : InArgumentConverter<TimeSpan>
    {
    }
}
