using System;
using System.Windows.Input;

namespace GALRARIX.ZoomableImageControl
{
    /// <summary>
    /// Simple command implementation for wiring up command actions with view models.
    /// The action and the CanExecute condition can be configured via the constructors.
    /// </summary>
    public class ActionCommand : ICommand
    {
        private Action<object> mExecuteHandler;
        private Func<object, bool> mCanExecuteHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionCommand" /> class. The action and
        /// condition can be set later.
        /// </summary>
        public ActionCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionCommand" /> class. Sets the
        /// execution and can execution handler.
        /// </summary>
        /// <param name="execute">The execute action.</param>
        /// <param name="canExecute">The can execute function.</param>
        public ActionCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            mExecuteHandler = execute;
            mCanExecuteHandler = canExecute;
        }

        /// <summary>
        /// Sets the action executed by the command.
        /// </summary>
        internal void SetExecuteHandler(Action<object> execute)
        {
            mExecuteHandler = execute;
        }

        /// <summary>
        /// Sets the function that determines whether the command can execute.
        /// </summary>
        internal void SetCanExecuteHandler(Func<object, bool> canExecute)
        {
            mCanExecuteHandler = canExecute;
        }

        /// <summary>
        /// Invokes the <see cref="mCanExecuteHandler" /> function.
        /// </summary>
        /// <param name="parameter">Parameter to pass to the delegate.</param>
        /// <returns>
        /// True if command can execute; otherwise false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Without an execute handler the command reports it cannot run, so bound controls stay
            // disabled until SetExecuteHandler is called.
            if (mExecuteHandler == null)
            {
                return false;
            }

            // A missing condition means the command is always executable once an action exists.
            return mCanExecuteHandler == null || mCanExecuteHandler.Invoke(parameter);
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // The event is forwarded to CommandManager.RequerySuggested, so WPF requeries
            // CanExecute on its own; handlers are held by that static event, not by this instance.
            add { CommandManager.RequerySuggested += value; }

            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Executes the command action.
        /// </summary>
        /// <param name="parameter">Optional parameter.</param>
        public void Execute(object parameter)
        {
            // Execute stays a no-op while no action is set, matching CanExecute returning false.
            if (mExecuteHandler != null)
            {
                mExecuteHandler(parameter);
            }
        }
    }
}
