using System;

namespace GALRARIX.Workflow.Annotations
{
    /// <summary>
    /// Marks a method that raises property change notification (code-analysis annotation). The
    /// annotations of 140 lack it; internal so it clashes with no other copy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
