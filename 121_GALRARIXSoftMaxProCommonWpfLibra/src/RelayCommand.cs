using System;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other objects by invoking delegates. The
    /// default return value for the CanExecute method is 'true'.
    /// </summary>
    public class RelayCommand : NotifyPropertyChanged, INamedCommand, ICommand
    {
        #region variables
        private readonly Action<object> mExecute;
        private readonly Predicate<object> mCanExecute;
        private string _Name;
        #endregion

        #region constructor
        /// <summary>
        /// Passing a null canExecute means CanExecute always returns true.
        /// </summary>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Create a command without a name.
        /// </summary>
        /// <param name="execute">The method to call.</param>
        /// <param name="canExecute">Whether the command is disabled or not.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            mExecute = execute;
            mCanExecute = canExecute;
        }

        /// <summary>
        /// Create a command with a specified name.
        /// </summary>
        /// <param name="commandName">The name of the command.</param>
        /// <param name="execute">The method to call.</param>
        /// <param name="canExecute">Whether the command is disabled or not.</param>
        public RelayCommand(string commandName, Action<object> execute, Predicate<object> canExecute)
        {
            Name = commandName;
            mExecute = execute;
            mCanExecute = canExecute;
        }
        #endregion

        #region properties
        /// <summary>
        /// The name of the command.
        /// </summary>        
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged(() => Name);
            }
        }
        #endregion

        #region functions
        /// <summary>
        /// Check if the command can be executed.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return mCanExecute == null ? true : mCanExecute(parameter);
        }

        /// <summary>
        /// Relies on CommandManager, which holds handlers weakly. Callers must keep a reference to
        /// their handler, or it may stop being called.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Execute an action when the command is pushed.
        /// </summary>
        public void Execute(object parameter)
        {
            mExecute(parameter);
        }
        #endregion
    }
}
