/*
 * Toolbox template that creates a standard Delay activity with its Duration argument set to a
 * literal zero TimeSpan, ready for DelayDesigner to edit.
 */
using System;
using System.Activities;
using System.Activities.Presentation;
using System.Activities.Statements;
using GALRARIX.Workflow.SoftMaxPro.Activities.Delay;

namespace GALRARIX.Workflow.SoftMaxPro.Activities.Delay
{
    public class DelayFactory : IActivityTemplateFactory
    {
        public Activity Create( System.Windows.DependencyObject target )
        {
            return new System.Activities.Statements.Delay { Duration = new InArgument<TimeSpan>( TimeSpan.Zero ) };
        }
    }
}
