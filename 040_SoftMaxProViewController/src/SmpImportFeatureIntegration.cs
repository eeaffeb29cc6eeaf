/*
 * Adapts the SoftMaxPro document and command controllers to the interfaces the import feature
 * uses. Each adapter is exported through MEF and built by an importing constructor from injected
 * controllers. Permission, licensing and enabled-state checks are delegated to
 * IImportCommandController. Audit entries go to the document controller's audit log, tagged with
 * the command controller's audit object identifier, and the import target comes from the selected
 * experiment of the selected document. Two view models wrap lists of options for the import and
 * export buttons and take their availability from the options' own commands.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using GALRARIX.Import.Interfaces;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;
using SoftMaxPro.Import.ReaderSettings;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.Properties;
using ISmpImportPlateDataTarget = SoftMaxPro.ImportFeature.Interfaces.ISmpImportPlateDataTarget;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Answers import permission questions for the current user and records import audit entries;
    /// it keeps no state beyond the two injected controllers.
    /// </summary>
    [Export(typeof (IGxPImportPermission))]
    class SmpGxPImportPermission : IGxPImportPermission
    {
        private readonly IImportCommandController _commandController;
        private readonly IDocumentController _documentController;

        [ImportingConstructor]
        internal SmpGxPImportPermission(IImportCommandController commandController, IDocumentController documentController)
        {
            _commandController = commandController;
            _documentController = documentController;
        }

        /// <summary>
        /// Importing into a new section depends on the permission to read an empty plate or
        /// cuvette, because that is the flag checked here.
        /// </summary>
        public bool IsImportIntoNewSectionPermittedForCurrentUser()
        {
            return _commandController.UserHasPermissionToReadEmptyPlateOrCuvette;
        }

        public bool IsImportToOverwritePermittedForCurrentUser()
        {
            return _commandController.HasUserPermissionToOverwritePlateCuvetteData;
        }

        /// <summary>
        /// Each call builds a new message whose only audit id is fetched from the command
        /// controller at call time, so it reflects whatever object that controller identifies at
        /// that moment.
        /// </summary>
        public void AddAuditTrailMessage(string key, string[] auditData)
        {
            _documentController.AuditLog.Audit(
                new ImportAuditMessage(key, auditData, _commandController.GetAuditObjectIdentifier()));
        }

        /// <summary>
        /// Passes the key and parameters to the audit log unchanged; the parameter array is kept by
        /// reference, not copied.
        /// </summary>
        class ImportAuditMessage : IAuditMessage
        {
            private readonly string _key;
            private readonly string[] _parameters;
            private readonly IAuditObjectIdentifier _id;

            public ImportAuditMessage(string key, string[] parameters, IAuditObjectIdentifier id)
            {
                _key = key;
                _parameters = parameters;
                _id = id;
            }

            public string GetAuditMessageKey()
            {
                return _key;
            }

            public string[] GetAuditMessageParameters()
            {
                return _parameters;
            }

            public IEnumerable<IAuditObjectIdentifier> GetAuditIds()
            {
                return new[] {_id};
            }

            public bool IsBroadcastMessage()
            {
                return false;
            }
        }
    }


    /// <summary>
    /// Passes the command controller's enabled flag and per-feature licensing check straight
    /// through.
    /// </summary>
    [Export(typeof (ISmpImportCommandController))]
    class SmpImportCommandController : ISmpImportCommandController
    {
        private readonly IImportCommandController _commandController;

        [ImportingConstructor]
        internal SmpImportCommandController(IImportCommandController commandController)
        {
            _commandController = commandController;
        }

        public bool IsImportCommandEnabled()
        {
            return _commandController.IsImportCommandEnabled;
        }

        public bool IsImportLicensed(int importFeatureId)
        {
            return _commandController.IsImportLicensed(importFeatureId);
        }
    }

    [Export(typeof (ISmpImportTargetManager))]
    class SmpImportTargetManager : ISmpImportTargetManager
    {
        private readonly IDocumentController _documentController;

        [ImportingConstructor]
        public SmpImportTargetManager(IDocumentController documentController)
        {
            _documentController = documentController;
        }

        /// <summary>
        /// Looks up the plate section by the data container name from the import metadata, and the
        /// failure message comes back from GetPlateSectionForImport through the out parameter.
        /// SelectedDocument and SelectedExperiment are used without null checks, so both must be
        /// set when this is called.
        /// </summary>
        public ISmpImportPlateDataTarget GetPlateToImport(IImportMetaData importMetaData, out string importTargetFailMessage)
        {
            return
                _documentController.SelectedDocument.SelectedExperiment.GetPlateSectionForImport(
                    importMetaData.GetDataContainerName(), out importTargetFailMessage);
        }
    }

    public class SmpImportFeatureVm : NotifyPropertyChanged
    {
        private readonly RelayCommand _importFeatureCommand;

        internal SmpImportFeatureVm(IEnumerable<IImportOption> importOptions)
        {
            if (importOptions == null) throw new ArgumentNullException("importOptions");

            // Registers a settings factory for imported plate data with ReaderManager each time
            // one of these view models is constructed.
            ReaderManager.AddReaderSettingsFactory(new BasicReaderSettingsFactory<ImportedPlateDataSettings>());

            // The options are copied into an observable collection for binding, so later changes
            // to the source sequence do not show up here.
            ImportOptions = new System.Collections.ObjectModel.ObservableCollection<IImportOption>(importOptions);
            // The execute action is empty, and CanExecute is true when at least one option's
            // ImportCommand can execute with a null parameter; with no options the button is
            // therefore disabled.
            _importFeatureCommand = new RelayCommand(parameter =>
            {
            }, parameter => ImportOptions.Any(option => option.ImportCommand.CanExecute(null)));
        }

        public string Tooltip
        {
            get { return Resources.ImportButtonTooltip; }
        }

        public ICommand ImportFeatureCommand
        {
            get { return _importFeatureCommand; }
        }

        public System.Collections.ObjectModel.ObservableCollection<IImportOption> ImportOptions { get; private set; }
    }

    public class SmpExportFeatureVm : NotifyPropertyChanged
    {
        private readonly RelayCommand _exportFeatureCommand;

        internal SmpExportFeatureVm(IEnumerable<IImportOption> exportOptions)
        {
            if (exportOptions == null) throw new ArgumentNullException("exportOptions");

            // Follows the same pattern as the import view model and reuses IImportOption for
            // export entries, but it registers no reader settings factory.
            ExportOptions = new System.Collections.ObjectModel.ObservableCollection<IImportOption>(exportOptions);
            _exportFeatureCommand = new RelayCommand(
                parameter =>
                {
                }, //No execute method, as button only toggles the menu containing the command
                parameter => ExportOptions.Any(option => option.ImportCommand.CanExecute(null))); //canExecute parameter
        }


        public string Tooltip
        {
            get { return Resources.ExportButtonTooltip; }
        }

        public ICommand ExportFeatureCommand
        {
            get { return _exportFeatureCommand; }
        }

        public System.Collections.ObjectModel.ObservableCollection<IImportOption> ExportOptions { get; private set; }
    }
}
