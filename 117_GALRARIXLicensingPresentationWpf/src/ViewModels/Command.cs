/*
 * A minimal ICommand wrapping an execute delegate and an optional predicate. A null execute is
 * rejected, and a missing predicate means always executable. CanExecuteChanged forwards to
 * CommandManager.RequerySuggested, so WPF re-queries it on input or after
 * InvalidateRequerySuggested.
 */
using System;
using System.Windows.Input;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;
        
        public Command(Action<object> execute, Predicate<object> canExecute = null)
        {
            if(execute == null)
            {
                throw new ArgumentNullException("execute");   
            }
            
            _execute = execute;
            _canExecute = canExecute;
        }
        
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }
        
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        event EventHandler ICommand.CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
