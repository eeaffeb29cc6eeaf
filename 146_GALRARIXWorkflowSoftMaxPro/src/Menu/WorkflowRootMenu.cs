/*
 * Top-level Workflow menu that holds the execution, designer and status groups, giving each the
 * same service provider so that all items act on the currently selected document.
 */
using System.Collections.Generic;
using GALRARIX.Workflow.SoftMaxPro.Menu.Designer;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    public class WorkflowRootMenu : IRootMenuItem
    {
        private readonly IApplicationServiceProvider _serviceProvider;

        public WorkflowRootMenu(IApplicationServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            Header = "Workflow";
            MenuGroups = new List<IMenuGroup>()
            {
                new ExecutionMenuGroup(serviceProvider),
                new DesignerGroup(serviceProvider),
                new WorkflowStatusMenuGroup(serviceProvider)
            };
        }

        public string Header { get; private set; }
        public IEnumerable<IMenuGroup> MenuGroups { get; }
    }
}
