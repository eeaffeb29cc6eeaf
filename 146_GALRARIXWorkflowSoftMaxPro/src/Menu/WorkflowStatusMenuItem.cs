/*
 * Non-clickable menu entry that displays two status items, one for the host state and one for the
 * current activity, and whose enabled check is always false. On every navigation selection change
 * it rebinds both items to the newly selected document's workflow host and log. It passes nulls
 * when that document has no workflow extension.
 */
using System.Drawing;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using System.Collections.Generic;
using System.Windows.Input;
using SoftMaxPro.Services;
using SoftMaxPro.Services.ApplicationMenu;

namespace GALRARIX.Workflow.SoftMaxPro.Menu
{
    class WorkflowStatusMenuItem : WorkflowMenuItemBase, IStatusMenuItem
    {
        private WorkflowHostStatusItem _workflowHostStatusItem;
        private WorkflowHostCurrentActivityStatusItem _currentActivityStatusItem;

        /// <summary>
        /// These members hide the base ones with fixed values, so code holding this exact type sees
        /// Status and an empty tooltip.
        /// </summary>
        public new string DisplayName { get; } = "Status";
        public new string ToolTip { get; } = string.Empty;
        public int MaxMessageLength { get; } = 100;

        public WorkflowStatusMenuItem(IApplicationServiceProvider applicationServiceProvider) 
            : base(applicationServiceProvider)
        {
            // Until the first selection change neither item is bound, so the host item reads No
            // Workflow and the activity item is empty.
            _workflowHostStatusItem = new WorkflowHostStatusItem();
            _currentActivityStatusItem = new WorkflowHostCurrentActivityStatusItem(MaxMessageLength);
            StatusItems = new IStatusItem[]
            {
                _workflowHostStatusItem,
                _currentActivityStatusItem
            };
        }

        protected override bool OnCanExecute(object obj)
        {
            //Always false, it is just a status menu item
            return false;
        }

        protected override void OnExecute(object obj)
        {
        }

        public new ICommand Execute { get; }
        public new Bitmap Icon { get; }
        public IEnumerable<IStatusItem> StatusItems { get; }

        protected override void NavigationOnSelectionChanged(object sender, System.EventArgs eventArgs)
        {
            base.NavigationOnSelectionChanged(sender, eventArgs);

            IWorkflowDocumentExtension currentWorkflowExtension = GetCurrentWorkflowExtension();
            var workflow = currentWorkflowExtension?.Host;
            var log = currentWorkflowExtension?.WorkflowLogService;
            _workflowHostStatusItem.SetWorkflowHost(workflow, log);
            _currentActivityStatusItem.SetWorkflowHost(workflow, log);
        }
    }
}
