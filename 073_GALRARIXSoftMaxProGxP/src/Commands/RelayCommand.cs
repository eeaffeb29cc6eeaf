using System;

namespace GALRARIX.SoftMaxProGxP.Commands
{
    /// <summary>
    /// The common WPF library's relay command under the name the GxP view models use: with no
    /// canExecute delegate the command can always execute; CanExecuteChanged follows WPF's
    /// CommandManager.RequerySuggested.
    /// </summary>
    public class RelayCommand : GALRARIX.SoftMaxPro.CommonWpfLibrary.RelayCommand
    {
        public RelayCommand(Action<object> execute)
            : base(execute)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
        }
    }
}
