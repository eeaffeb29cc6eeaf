/*
 * Menu group captioned Execution that holds the start, pause and stop items, each built with the
 * same service provider so they all inspect the same selected document.
 */
using System.Collections.Generic;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class ExecutionMenuGroup : IMenuGroup
    {
        public ExecutionMenuGroup(IApplicationServiceProvider applicationServiceProvider)
        {
            Caption = "Execution";
            MenuItems = new List<IMenuItem>()
            {
                new StartWorkflowMenuItem(applicationServiceProvider),
                new PauseWorkflowMenuItem(applicationServiceProvider),
                new StopWorkflowMenuItem(applicationServiceProvider)
            };
        }

        public string Caption { get; private set; }
        public IEnumerable<IMenuItem> MenuItems { get; }
    }
}
