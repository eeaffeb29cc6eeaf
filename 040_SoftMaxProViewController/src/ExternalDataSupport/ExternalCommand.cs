/*
 * Wraps an external operation command so it can be offered as a command tied to one plate's data
 * and a set of wells. Generate builds the wrapper, and the constructor packs the plate info,
 * external data and wells into one parameter object. Execute passes that same parameter object to
 * the wrapped command on every call. CanExecute does not ask the wrapped command; it uses the
 * document controller's command controller.
 */
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    internal class ExternalCommand : IExternalCommand, IExternalOperation
    {
        private readonly IExternalOperationCommand _operationCommand;
        private readonly IExternalOperationParam _operationCommandParam;
        private readonly IDocumentController _documentController;

        /// <summary>
        /// Generate is the only way to create an instance, because the constructor is private.
        /// </summary>
        internal static IExternalCommand Generate(IExternalOperationCommand operationCommand, IPlateInfo info,
            IDocumentController documentController, IExternalData externalData, IEnumerable<RowColumnBase> wells)
        {
            return new ExternalCommand(operationCommand, info, documentController, externalData, wells);
        }

        private ExternalCommand(IExternalOperationCommand operationCommand, IPlateInfo info,
            IDocumentController documentController, IExternalData externalData, IEnumerable<RowColumnBase> wells)
        {
            _documentController = documentController;
            // The parameter object keeps the wells sequence it is given. If that sequence is
            // lazily evaluated, it is enumerated only when the operation reads it.
            _operationCommandParam = ExternalOperationParam.Generate(info, externalData, wells);
            _operationCommand = operationCommand;
        }

        public string OperationID
        {
            get { return _operationCommand.OperationID; }
        }

        public string Name
        {
            get { return _operationCommand.Name; }
        }

        public string Description
        {
            get { return _operationCommand.Description; }
        }

        public void Execute()
        {
            _operationCommand.Execute(_operationCommandParam);
        }

        /// <summary>
        /// Whether the command is available depends on the document's state, not on the wrapped
        /// command. Every external command built here therefore follows the same enable rule.
        /// </summary>
        public bool CanExecute()
        {
            return _documentController.CommandController.CanExecuteExternalCommands;
        }
    }
}
