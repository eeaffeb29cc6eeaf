/*
 * Adapts an existing designer command into a workflow menu item by forwarding both the enabled
 * check and execution to it with the same parameter, so subclasses supply only a name and a
 * command.
 */
using System.Windows.Input;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Menu.Designer
{
    abstract class DesignerViewMenuBase : WorkflowMenuItemBase
    {
        private readonly ICommand _execute;
        protected DesignerViewMenuBase(string name, ICommand execute, IApplicationServiceProvider appServiceProvider) 
            : base(appServiceProvider)
        {
            _execute = execute;
            DisplayName = name;
        }

        protected override bool OnCanExecute(object obj)
        {
            return _execute.CanExecute(obj);
        }

        protected override void OnExecute(object obj)
        {
            _execute.Execute(obj);
        }
    }
}
