/*
 * Menu group captioned Status that holds the show-log item and the workflow status item, with a
 * divider set before the status item to separate the read-only display from the log command.
 */
using System.Collections.Generic;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class WorkflowStatusMenuGroup : IMenuGroup
    {
        public string Caption { get; } = "Status";

        public WorkflowStatusMenuGroup(IApplicationServiceProvider applicationServiceProvider)
        {
            MenuItems = new List<IMenuItem>()
            {
                new ShowLogMenuItem(applicationServiceProvider), 
                new WorkflowStatusMenuItem(applicationServiceProvider) {PlaceDividerBeforeMe = true}
            };
        }
        public IEnumerable<IMenuItem> MenuItems { get; }
    }
}
