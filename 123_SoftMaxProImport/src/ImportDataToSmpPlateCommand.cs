/*
 * Wraps one import data source as a WPF command: both CanExecute and Execute ask the factory's
 * shared operation controller whether import is allowed. When it is not, Execute shows the
 * controller's failure message in an OK notification; when it is, Execute builds a fresh import
 * operation and runs it with the command parameter. CanExecute is re-queried whenever
 * CommandManager.RequerySuggested fires, because the command raises no change event of its own.
 */
using System;
using System.Windows.Input;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.Import.Properties;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.Import
{
    internal class ImportDataToSmpPlateCommand : ICommand
    {
        private readonly IImportDataSource _importDataSource;
        private readonly ISmpImportOperationFactory _smpImportOperationFactory;

        internal ImportDataToSmpPlateCommand(IImportDataSource importDataSource, ISmpImportOperationFactory smpImportOperationFactory)
        {
            _importDataSource = importDataSource;
            _smpImportOperationFactory = smpImportOperationFactory;
        }

        public bool CanExecute(object parameter)
        {
            string tempMessage;
            return CanExecuteHandler(parameter, out tempMessage);
        }

        private bool CanExecuteHandler(object parameter, out string canExecuteFailMessage)
        {
            return _smpImportOperationFactory.GetSmpImportOperationController().ImportCommandCanExecute(_importDataSource, out canExecuteFailMessage);
        }

        public void Execute(object parameter)
        {
            string executeFailMessage;

            // The check is repeated here because Execute can be invoked without a prior CanExecute
            // call, and only this path receives the message explaining which rule failed.
            if (!CanExecuteHandler(parameter, out executeFailMessage))
            {
                _smpImportOperationFactory.GetUserInteractivity().Notify(new NotificationParameters(ConfirmationOption.Ok, executeFailMessage));
                return;
            }

            var smpImportOperation = _smpImportOperationFactory.CreateSmpImportOperation(_importDataSource);
            
            // A parameter that is not a string array reaches Import as null.
            smpImportOperation.Import(parameter as string[]);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
