/*
 * Presents a set of cuvettes as one section of an experiment, keeping an ordered collection of
 * per-cuvette view models in step with a document-model cuvette set section that stores
 * measurements, reference measurements, masks and settings. Cuvettes sit on an 8-by-12 grid, so a
 * cuvette ID maps to a row and column (ID = row * 12 + column), which lets plate-oriented
 * base-class code, templates and group assignments address them. A normal read picks one cuvette
 * and a reference read picks a list of cuvettes; either way reader settings are configured, the
 * read controller is started, and the reading state is reset when the read completes. Data flowing
 * back is pushed into each cuvette's main well and its separate reference well, whose legends,
 * ranges and heights are rebuilt when settings change. Copy and paste go through a nested service
 * that adds permission checks, confirmations and audit entries around a static clipboard helper,
 * reached through a thin adapter.
 */
using System;
using SoftMaxPro.ReaderFramework;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.Logger;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMapModel;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PlateControl.ViewModel;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.PlateControl;
using GALRARIX.PluginManager;
using Resources = SoftMaxPro.ViewController.Properties.Resources;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using MediaColor = System.Windows.Media.Color;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.ViewController.DisplayModel;
using GALRARIX.SoftMaxProGxPInterface;
using DocumentModelWrapper;
using Measurement = DocumentModelWrapper.Measurement;
using DocumentModelInterface;
using SoftMaxPro.NaNUtility;
using System.Collections.Generic;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.AuditTrail;


namespace SoftMaxPro.ViewController
{
    #region Public Types

    /// <summary>
    /// Most model calls take a cuvette's position in CuvetteSet (its index), while IDs are grid
    /// positions that stay with a cuvette; GetCuvetteIndex converts an ID to its current index. The
    /// two differ once cuvettes have been removed or inserted out of order. Example: with IDs [0,
    /// 2, 5], ID 5 sits at index 2.
    /// </summary>
    public class CuvetteSetSection : PlateOrCuvetteSetSection, ICuvetteSection
    {
        #region Clipboard Copy Paste Services and Utlities

        /// <summary>
        /// Applies user permission, section lock, read-in-progress and overwrite rules around an
        /// ICuvetteClipboardUtility. It asks the user to confirm before cuvette data is replaced
        /// and writes audit entries for pastes. The section and the GxP controller supply the live
        /// state, and the utility does the actual clipboard and data transfer.
        /// </summary>
        internal class CuvetteClipboardCopyPasteService : ICopyPasteService
        {
            private readonly ICuvetteSection _cuvetteSetSection;
            private readonly ISmpGxpController _smpGxpController;
            private readonly SoftMaxPro.AuditTrail.IAudit _auditLog;
            private readonly IUser _userInterface;
            private readonly ICuvetteClipboardUtility _cuvetteClipboardUtility;

            public CuvetteClipboardCopyPasteService(ICuvetteSection cuvetteSetSection,
                ICuvetteClipboardUtility cuvetteClipboardUtility,
                ISmpGxpController smpGxpController, SoftMaxPro.AuditTrail.IAudit auditLog, IUser userInterface)
            {
                // Each dependency is checked for null and stored. The service keeps no other
                // state, so every permission answer is read from the controller and the section at
                // the moment of the call.
                if (cuvetteSetSection == null)
                    throw new ArgumentNullException("cuvetteSetSecton");
                _cuvetteSetSection = cuvetteSetSection;

                if (smpGxpController == null)
                    throw new ArgumentNullException("smpGxpController");
                _smpGxpController = smpGxpController;

                if (auditLog == null)
                    throw new ArgumentNullException("auditLog");
                _auditLog = auditLog;

                if (userInterface == null)
                    throw new ArgumentNullException("userInterface");
                _userInterface = userInterface;

                if (cuvetteClipboardUtility == null)
                    throw new ArgumentNullException("cuvetteClipboardUtility");
                _cuvetteClipboardUtility = cuvetteClipboardUtility;
            }

            /// <summary>
            /// Tells whether the last copy also kept data inside the application; the section uses
            /// this to choose the paste menu label.
            /// </summary>
            public bool CopyHasInternalData()
            {
                return _cuvetteClipboardUtility.CopyHasInternalData();
            }

            public bool IsCopyPermittedAndSupported()
            {
                // Copy needs a permitted user (default or guest permission) and a section with
                // copyable data; the non-short-circuit & evaluates both checks on every call.
                return IsCopyPermitted() & IsCopySupported();
            }

            public bool IsPasteEnabled()
            {
                // The section answer comes first, so a section that refuses clipboard data
                // disables paste before any permission is consulted.
                if (!_cuvetteSetSection.IsCopyPasteDataSupported()) 
                    return false;

                // Any one of these disables paste whatever the clipboard holds: no default
                // permission, a locked section, or no permission to read into an empty plate or
                // cuvette.
                if (!_smpGxpController.IsUserHasDefaultPermission || 
                     _smpGxpController.IsSelectedSectionLocked || 
                    !_smpGxpController.UserHasPermissionToReadEmptyPlateOrCuvette)
                {
                    return false;
                }

                // A user without general read permission can paste only when some target cuvette
                // already holds data, and the final check below then also requires overwrite
                // permission for that case.
                if (!_smpGxpController.UserHasPermissionToReadPlateOrCuvette &&
                    !_cuvetteClipboardUtility.AnyTargetCuvetteContainsData(_cuvetteSetSection))
                {
                    return false;
                }

                // Final gate: the clipboard must hold text, neither a normal nor a reference read
                // may be running, and pasting onto cuvettes that already hold data needs overwrite
                // permission. Example: targets hold data and the user lacks overwrite permission,
                // so this returns false even with text on the clipboard.
                return _cuvetteClipboardUtility.ClipboardContainsText() && 
                      !_cuvetteSetSection.IsAnyReadInProgress() && 
                      (_smpGxpController.HasUserPermissionToOverwritePlateCuvetteData || 
                      !_cuvetteClipboardUtility.AnyTargetCuvetteContainsData(_cuvetteSetSection));
            }

            public void Copy()
            {
                // Copy repeats the permission and support check itself, so a caller that skips
                // IsCopyPermittedAndSupported gets a NotSupportedException instead of a silent
                // no-op.
                if (!IsCopyPermittedAndSupported())
                {
                    throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
                }
                // The text returned by the utility is what is then written to the system
                // clipboard.
                var copyText = _cuvetteClipboardUtility.CopyInternallyAndGetClipboardContent(_cuvetteSetSection);
                SetClipboard(copyText);
            }

            /// <summary>
            /// Returns false when the user declines a confirmation, when the copied data exceeds
            /// the cuvette limit, or when the data is rejected. It throws only when paste is not
            /// enabled at all.
            /// </summary>
            public bool Paste()
            {
                if (!IsPasteEnabled())
                {
                    throw new NotSupportedException(Resources.PasteNotAvailableExceptionMessage);
                }
                    
                // useInternalData chooses between data copied within the application, which
                // carries reader settings and display and reduction options, and plain clipboard
                // text; only the former goes through the limit and settings checks below.
                var clipboardText = _cuvetteClipboardUtility.GetClipboardValues(out var useInternalData);
                if (useInternalData)
                {
                    // Pasting more cuvettes than the section can hold is refused with a notice,
                    // and the section is left unchanged.
                    if (_cuvetteClipboardUtility.IsCopiedDataExceedsMaxCuvette(_cuvetteSetSection))
                    {
                        _userInterface.NotifyOrConfirm(
                            new NotificationParameters(
                                Resources.SoftMaxPro,
                                Resources.NotificationMessageForPasteExceedingCuvetteMaxLimit,
                                ConfirmationOption.Confirm));
                        return false;
                    }
                        

                    // settingsChanged is true when the copied data's reader settings do not fit
                    // this section; copiedDataSettings carries the settings to adopt.
                    bool settingsChanged = _cuvetteClipboardUtility.IsCopiedDataSettingsNotCompatible(
                        _cuvetteSetSection, out var copiedDataSettings);
                    // The user is asked before settings are replaced, but only when the section
                    // holds any data at all; an empty section switches settings without a prompt.
                    if (settingsChanged && _cuvetteSetSection.HasData &&
                        !UserConfirmsDataDeleteOnCuvettesDuringPasteData())
                    {
                        return false;
                    }

                    // Called even when the settings match, so display and reduction options are
                    // still taken over from the copy.
                    SetSettingsFromCopiedData(settingsChanged, copiedDataSettings);
                }

                // Checked after any settings change above, so it sees the section as it stands
                // just before the paste. When the settings prompt already fired, the user may be
                // asked a second time here.
                bool anyTargetHasData = _cuvetteClipboardUtility.AnyTargetCuvetteContainsData(_cuvetteSetSection);
                if (anyTargetHasData && !UserConfirmsDataDeleteOnCuvettesDuringPasteData())
                {
                    return false;
                }

                // The overwrite audit pair is written only after the user has confirmed, and
                // before the data is actually pasted.
                if (anyTargetHasData)
                {
                    AuditPasteOverExistingData();
                }

                // pastedCuvetteIndeces lists the cuvette positions that received data; it drives
                // the legend update below.
                bool successful = _cuvetteClipboardUtility.PasteDataFromClipboardToCuvette(
                    _cuvetteSetSection, useInternalData, clipboardText, out var pastedCuvetteIndeces);

                if (successful)
                {
                    // On success the paste is audited, the legends of the pasted cuvettes are
                    // restamped, and the parent experiment's groups and graphs are refreshed to
                    // show the new values.
                    _auditLog.Audit(new PasteDataAuditMessage(_cuvetteSetSection.AuditObjectIdentifier, _cuvetteSetSection));
                    _cuvetteSetSection.UpdateReadInfoLegendAfterDataPasteOperation(pastedCuvetteIndeces);
                    _cuvetteSetSection.ParentExperiment.RefreshGroupsAndGraphs();
                }
                else
                {
                    // A failed paste is reported to the user instead of thrown, and the method
                    // then returns false.
                    _userInterface.NotifyOrConfirm(
                        new NotificationParameters(
                            Resources.SoftMaxPro,
                            Resources.CuvetteTextDataIsInvalid,
                            ConfirmationOption.Confirm));
                }

                return successful;
            }

            /// <summary>
            /// Writes two entries in this order: pasting over existing data, then deletion of that
            /// data. Within one paste it can run twice, once for a settings change and once for
            /// targets that hold data.
            /// </summary>
            private void AuditPasteOverExistingData()
            {
                _auditLog.Audit(new PastingOverExistingDataAuditMessage(_cuvetteSetSection.AuditObjectIdentifier, _cuvetteSetSection));
                _auditLog.Audit(new ExistingDataDeletedAuditMessage(_cuvetteSetSection.AuditObjectIdentifier, _cuvetteSetSection));
            }

            /// <summary>
            /// Returns true only for an explicit confirmation, so cancelling the dialog counts as a
            /// refusal and stops the paste.
            /// </summary>
            public bool UserConfirmsDataDeleteOnCuvettesDuringPasteData()
            {
                var response = _userInterface.NotifyOrConfirm(new NotificationParameters(Resources.SoftMaxPro,
                                             string.Format(Resources.ReplacePasteDataDialogQuestion, _cuvetteSetSection.Name),
                                             ConfirmationOption.OkCancel));
                return response == ConfirmResponse.Confirmed;
            }

            /// <summary>
            /// Reader settings are replaced only when they differ; the display and reduction
            /// options stored with the copy are applied on every internal paste.
            /// </summary>
            private void SetSettingsFromCopiedData(bool settingsChanged, ReaderSettingsBase copiedDataSettings)
            {
                if (settingsChanged)
                {
                    AuditPasteOverExistingData();
                    // GetReaderDataSectionConfiguration returns the section itself, so these calls
                    // change the cuvette set section's own settings.
                    _cuvetteSetSection.GetReaderDataSectionConfiguration().SetCurrentReaderSettings(copiedDataSettings, true);
                }

                _cuvetteSetSection.GetReaderDataSectionConfiguration().SetDisplayOptions(_cuvetteClipboardUtility.CopyDisplayOptions);
                _cuvetteSetSection.GetReaderDataSectionConfiguration().SetReductionSettings(_cuvetteClipboardUtility.CopyDataReductionSettings);
            }

            /// <summary>
            /// A failed clipboard write is shown as a warning and does not throw, so Copy still
            /// returns normally.
            /// </summary>
            protected void SetClipboard(string text)
            {
                var clipboardCopySuccessful = _cuvetteClipboardUtility.SetClipboard(text);
                if (!clipboardCopySuccessful)
                {
                    _userInterface.NotifyOrConfirm(
                        new NotificationParameters(
                            Resources.SoftMaxPro,
                            Resources.ClipboardCopyFailed,
                            ConfirmationOption.Confirm,
                            MessageBoxImage.Exclamation));
                }
            }

            /// <summary>
            /// Unlike Copy, this checks only that copying is supported, not the user's permission,
            /// and it does not write to the system clipboard; the section calls it to get its data
            /// as text.
            /// </summary>
            public string GetCopyContentAsString()
            {
                if (!IsCopySupported())
                {
                    throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
                }
                return _cuvetteClipboardUtility.CopyInternallyAndGetClipboardContent(_cuvetteSetSection);
            }

            /// <summary>
            /// Either default permission or enabled guest permission is enough to copy.
            /// </summary>
            private bool IsCopyPermitted()
            {
                return _smpGxpController.IsUserHasDefaultPermission
                       || _smpGxpController.IsGuestPermissionEnabled;
            }

            /// <summary>
            /// Copying needs a selected cuvette with data while no normal read runs, or reference
            /// data while no reference read runs; see AnySelectedCuvetteHasDataAndNotReading.
            /// </summary>
            private bool IsCopySupported()
            {
                return _cuvetteSetSection.IsCopyPasteDataSupported() && _cuvetteSetSection.AnySelectedCuvetteHasDataAndNotReading();
            }
        }

        /// <summary>
        /// Adapter that forwards each ICuvetteClipboardUtility member to the static
        /// CuvetteSetSectionClipboard class, so the copy/paste service depends on an interface
        /// instead of static calls. It keeps no state of its own.
        /// </summary>
        internal class StaticClassImplCuvetteClipboardUtlity : ICuvetteClipboardUtility
        {
            /// <summary>
            /// Forwards to the same static method as AnyTargetCuvetteContainsData below.
            /// </summary>
            public bool AnyTargetCusvetteContainsData(ICuvetteSection cuvetteSection)
            {
                return CuvetteSetSectionClipboard.AnyTargetCuvetteContainsData(cuvetteSection);
            }

            public bool AnyTargetCuvetteContainsData(ICuvetteSection cuvetteSection)
            {
                return CuvetteSetSectionClipboard.AnyTargetCuvetteContainsData(cuvetteSection);
            }

            public string CopyInternallyAndGetClipboardContent(ICuvetteSection cuveteSetSection)
            {
                return CuvetteSetSectionClipboard.CopyInternallyAndGetClipboardContent(cuveteSetSection);
            }

            public bool IsCopiedDataSettingsNotCompatible(ICuvetteSection cuveteSetSection, out ReaderSettingsBase copiedDataSettings)
            {
                return CuvetteSetSectionClipboard.IsCopiedDataSettingsNotCompatible(cuveteSetSection,
                    out copiedDataSettings);
            }

            public bool PasteDataFromClipboardToCuvette(ICuvetteSection cuveteSetSection, bool useInternalData,
                string clipboardText, out IEnumerable<int> pastedCuvetteIndeces)
            {
                return CuvetteSetSectionClipboard.PasteDataFromClipboardToCuvette(cuveteSetSection, useInternalData, clipboardText,
                    out pastedCuvetteIndeces);
            }

            /// <summary>
            /// Display options held with the last internal copy; SetSettingsFromCopiedData applies
            /// them to the section on paste.
            /// </summary>
            public DisplayOptions CopyDisplayOptions
            {
                get { return CuvetteSetSectionClipboard.CopyDisplayOptions; }
            }

            /// <summary>
            /// Reduction settings held with the last internal copy, applied on paste alongside the
            /// display options.
            /// </summary>
            public DataReductionSettings CopyDataReductionSettings
            {
                get { return CuvetteSetSectionClipboard.CopyDataReductionSettings; }
            }

            public bool SetClipboard(string text)
            {
                return CuvetteSetSectionClipboard.SetClipboard(text);
            }

            public string GetClipboardValues(out bool useInternalData)
            {
                return CuvetteSetSectionClipboard.GetClipboardValues(out useInternalData);
            }

            public bool CopyHasInternalData()
            {
                return CuvetteSetSectionClipboard.CopyHasInternalData();
            }

            public bool ClipboardContainsText()
            {
                return CuvetteSetSectionClipboard.ClipboardContainsText();
            }

            public bool IsCopiedDataExceedsMaxCuvette(ICuvetteSection cuvetteSetSection)
            {
                return CuvetteSetSectionClipboard.IsCopiedDataExceedsMaxCuvette(cuvetteSetSection);
            }
        }
        #endregion

        #region Public Methods#

        /// <summary>
        /// A cuvette set accepts clipboard data in general; the copy/paste service still applies
        /// its own selection and permission checks.
        /// </summary>
        public bool IsCopyPasteDataSupported()
        {
            return true;
        }

        public override double ApproximateHeight
        {
            get { return 210; }
        }

        /// <summary>
        /// True while a reference read runs. Legends, view pushes, ClearMainView and
        /// OnReadCompleted branch on it; ReadRef sets it to true and InitiateTheActualRead sets it
        /// to false before their reads start.
        /// </summary>
        public bool IsReadingCuvetteRef { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new section with fresh reader cuvette settings and default reduction settings,
        /// then adds one cuvette. Settings must exist before InitializeCuvetteSetSection configures
        /// them and before the new cuvette is configured for reading.
        /// </summary>
        public CuvetteSetSection(IExperimentSection parentExperiment, DocumentModelWrapper.CuvetteSetSection modelCuvetteSetSection, IDocumentController documentController)
            : base(parentExperiment, documentController)
        {
            // The shared GUI timer drives CuvetteGuiUpdater; Dispose unsubscribes it, so each
            // constructed section needs a matching Dispose call.
            GALRARIX.PlateControl.ViewModel.PlateControlViewModel.SubscribeToGuiUpdateTimer(CuvetteGuiUpdater);

            mModelCuvetteSetSection = modelCuvetteSetSection;

            mReaderSettings = DocumentController.Reader.NewReaderCuvetteSettings();

            ResetReductionSettings(true);

            ResetReducedDataArray();

            InitializeCuvetteSetSection();

            InitializeCuvettes(null);
        }

        /// <summary>
        /// Built once on first access and reused on later reads.
        /// </summary>
        public IEnumerable<IContextRelayCommand> CuvetteCommands
        {
            get { return _cuvetteCommands ?? (_cuvetteCommands = GetContextMenuCommands()); }
        }

        private bool IsMaskCommandEnabled()
        {
            return PlateCommandsController.IsMaskButtonEnabled;
        }

        /// <summary>
        /// On each timer tick both the main well and the reference well of every cuvette are
        /// refreshed, so data written during a read becomes visible.
        /// </summary>
        private void CuvetteGuiUpdater(object sender, EventArgs e)
        {
            foreach (var vm in CuvetteSet)
            {
                vm.WellVM.Refresh();
                vm.RefWellVM.Refresh();
            }
        }

        /// <summary>
        /// Base cleanup runs first. The handlers attached in AddNewCuvette are then removed before
        /// the collection is cleared, so the view models stop calling back into this section, and
        /// the timer subscription from the constructor is released.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var vm in CuvetteSet)
            {
                if (vm != null) vm.PropertyChanged -= cuvetteViewModel_PropertyChanged;
            }
            CuvetteSet.Clear();
            if (mDeletedCuvettes != null) mDeletedCuvettes.Clear();

            GALRARIX.PlateControl.ViewModel.PlateControlViewModel.UnsubscribeGuiUpdateTimer(CuvetteGuiUpdater);
        }

        /// <summary>
        /// Copy constructor: with an original, reader and reduction settings are cloned and display
        /// options deep-cloned, so later edits here do not reach the original; expansion, print and
        /// lock flags are taken over as they are.
        /// </summary>
        public CuvetteSetSection(IExperimentSection parentExperiment, DocumentModelWrapper.CuvetteSetSection modelCuvetteSetSection, CuvetteSetSection originalCuvetteSetSection, IDocumentController documentController)
            : base(parentExperiment, documentController)
        {
            GALRARIX.PlateControl.ViewModel.PlateControlViewModel.SubscribeToGuiUpdateTimer(CuvetteGuiUpdater);

            mModelCuvetteSetSection = modelCuvetteSetSection;

            if (originalCuvetteSetSection != null)
            {
                mReaderSettings = originalCuvetteSetSection.CurrentReaderSettings.Clone() as ReaderSettingsBase;

                ReductionSettings = originalCuvetteSetSection.ReductionSettings.Clone();
                CurrentDisplayOptions = originalCuvetteSetSection.CurrentDisplayOptions.DeepClone();
                IsExpanded = originalCuvetteSetSection.IsExpanded;
                IsSelectedSectionToBePrinted = originalCuvetteSetSection.IsSelectedSectionToBePrinted;
                IsSelectedSectionLocked = originalCuvetteSetSection.IsSelectedSectionLocked;

                // The original's name is reused only when the parent experiment has no section of
                // that name yet; otherwise the name already held by the model section stays.
                if (!parentExperiment.ContainsSection(originalCuvetteSetSection.Name))
                {
                    Name = originalCuvetteSetSection.Name;
                }
            }
            else
            {
                // Without an original this matches the first constructor: fresh reader settings
                // and default reduction settings.
                mReaderSettings = DocumentController.Reader.NewReaderCuvetteSettings();

                ResetReductionSettings(true);
            }

            ResetReducedDataArray();

            InitializeCuvetteSetSection();

            // Recreates the original's cuvettes at the same positions with the same IDs; this step
            // does not copy measurements. Without an original, one new cuvette is added.
            InitializeCuvettes(originalCuvetteSetSection);
        }

        /// <summary>
        /// Builds the section around the settings objects passed in, which are used as given rather
        /// than cloned. InitializeCuvettes is not called here, so no cuvette is added at
        /// construction.
        /// </summary>
        public CuvetteSetSection(ExperimentSection parentExperiment, DocumentModelWrapper.CuvetteSetSection modelCuvetteSetSection, SoftMaxPro.ReaderInterface.ReaderSettingsBase readerSettings, DataReductionSettings reductionSettings, DisplayModel.DisplayOptions displayOptions, IDocumentController documentController)
            : base(parentExperiment, documentController)
        {
            GALRARIX.PlateControl.ViewModel.PlateControlViewModel.SubscribeToGuiUpdateTimer(CuvetteGuiUpdater);

            mModelCuvetteSetSection = modelCuvetteSetSection;

            mReaderSettings = readerSettings;

            ResetReducedDataArray();

            // Reduction settings are stored in the model section, after ResetReducedDataArray has
            // run.
            ReductionSettings = reductionSettings;
            CurrentDisplayOptions = displayOptions;

            InitializeCuvetteSetSection();
        }

        /// <summary>
        /// Setup shared by all constructors; mReaderSettings and mModelCuvetteSetSection must be
        /// assigned before it runs.
        /// </summary>
        private void InitializeCuvetteSetSection()
        {
            mReaderSettings.Configure(DataAccess);

            // The template uses the same 8 by 12 grid as cuvette IDs, so a template position (row,
            // column) maps to cuvette ID row * 12 + column.
            mTemplatePlate = new TemplatePlate(mConstRows, mConstColumns, TemplateType.Cuvette, mModelCuvetteSetSection);
            mTemplatePlate.SetReadWells(mReaderSettings.GetWellsToRead());

            // Both legend updates run once, so the reader-settings and display legends are filled
            // before any cuvette is added.
            UpdateLegendData(DataAcquisitionSectionOperation.SettingsUpdated, string.Empty, string.Empty, true);
            UpdateLegendData(DataAcquisitionSectionOperation.ReductionSettingsUpdated, string.Empty, string.Empty, true);

            // Each command checks its enabled state (IsPasteEnabled, IsCopyEnabled, mask button
            // state) whenever the menu asks whether it can run.
            _pasteContextMenuCommand = ContextRelayCommand.Generate(Resources.PasteText, null, o => Paste(), o => IsPasteEnabled());
            _copyContextMenuCommand = ContextRelayCommand.Generate(Resources.CopyCuvetteData, null, o => Copy(), o => IsCopyEnabled());
            _maskContextMenuCommand = ContextRelayCommand.Generate(Resources.Mask, "Ctrl+B", o => MaskSelectedWells(), o => IsMaskCommandEnabled());
        }

        /// <summary>
        /// For a copy, cuvettes are added in source order with position i and the source cuvette's
        /// ID, so positions and IDs match the original.
        /// </summary>
        private void InitializeCuvettes(CuvetteSetSection copyFrom)
        {
            if (copyFrom != null)
            {
                for (int cuvetteIndex = 0; cuvetteIndex < copyFrom.CuvetteSet.Count; ++cuvetteIndex)
                {
                    var sourceCuvette = copyFrom.CuvetteSet[cuvetteIndex];
                    AddNewCuvette(cuvetteIndex, sourceCuvette.ID);
                }
            }
            else
            {
                AddCuvette();
            }
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// The grid position is turned into a cuvette ID and then into the current index, because
        /// the model counts samples per index.
        /// </summary>
        public override int GetNumberKineticMeasurements(int row, int column)
        {
            var cuvetteIndex = (ushort)GetCuvetteIndex(GetCuvetteViewModel(row, column).ID);
            return mModelCuvetteSetSection.GetNumberKineticSamples(cuvetteIndex);
        }

        /// <summary>
        /// Index-based overload: the caller supplies the cuvette's position directly.
        /// </summary>
        public int GetNumberKineticMeasurements(int cuvetteIndex)
        {
            return mModelCuvetteSetSection.GetNumberKineticSamples((ushort)cuvetteIndex);
        }

        /// <summary>
        /// Goes through the copy/paste service, which throws NotSupportedException when copying is
        /// not supported for the current selection.
        /// </summary>
        public override string GetDataCopyAsText()
        {
            return CopyPasteService.GetCopyContentAsString();
        }

        /// <summary>
        /// Retrieve Group Analysis NamedFormula result for cuvette sample and sample type.
        /// Due to our current data structure, if read from a cuvette, the result will include everything in this cuvette set.
        /// Note that this result is just the base result. Additional namedFormula results in GroupSettings would be applied later.
        /// </summary>
        /// <param name="formulaName"></param>
        /// <returns></returns>
        public override NamedFormula GetFormulaResult(string formulaName)
        {
            return mModelCuvetteSetSection.FindNamedFormula(formulaName);
        }

        /// <summary>
        /// Clear current selection including status on the selected cuvettes. 
        /// Used when reading reference so the status is cleared to prevent overwriting.
        /// </summary>
        public override void ClearSelection()
        {
            ClearAllSelections();
        }

        public override int GetNumberPointsRead(int rowIndex, int columnIndex)
        {
            // The count is looked up by the cuvette's grid position; see GetLastReadCount.
            return GetLastReadCount(GetCuvetteViewModel(rowIndex, columnIndex));
        }

        /// <summary>
        /// Points read are stored against the cuvette's index. Both values are cast unchecked to
        /// ushort, so numbers above 65535 wrap, e.g. 70000 becomes 4464.
        /// </summary>
        public override void SetNumberPointsRead(int rowIndex, int columnIndex, int pointsRead)
        {
            var cuvetteIndex = (ushort)GetCuvetteIndex(GetCuvetteViewModel(rowIndex, columnIndex).ID);
            mModelCuvetteSetSection.SetNumPointsRead(cuvetteIndex, (ushort)pointsRead);

        }

        /// <summary>
        /// Returns the number of points read on a per-cuvette basis.
        /// </summary>
        /// <param name="cuvetteViewModel"></param>
        /// <returns></returns>
        public int GetLastReadCount(CuvetteViewModel cuvetteViewModel)
        {
            // The model is asked by the cuvette's row and column here, while SetLastReadCount
            // stores by cuvette index.
            GALRARIX.CommonComponents.PlateUtility.RowColumn rowColumn = cuvetteViewModel.RowColumn;
            return mModelCuvetteSetSection.GetNumPointsRead((ushort)rowColumn.RowIndex, (ushort)rowColumn.ColumnIndex);
        }

        public void SetLastReadCount(int cuvetteIndex, int readCount)
        {
            mModelCuvetteSetSection.SetNumPointsRead((ushort)cuvetteIndex, (ushort)readCount);
        }

        #endregion Public Methods

        #region Public Properties
        // Intended to be a read-only property
        public override IDocument ParentDocument
        {
            get { return ParentExperiment.ParentDocument; }
        }

        public override INamedObject NamedModelObject
        {
            get { return mModelCuvetteSetSection; }
        }


        /// <summary>
        /// Iterates through all cuvettes and returns the highest number of measurements in any single cuvette.
        /// </summary>
        public override int MaxPointsReadInAllWells
        {
            // Scans every cuvette for its last read count; an empty set yields 0.
            get
            {
                var maxPointsRead = 0;
                foreach (var cuvetteViewModel in CuvetteSet)
                {
                    maxPointsRead = Math.Max(maxPointsRead, GetLastReadCount(cuvetteViewModel));
                }
                return maxPointsRead;
            }
        }

        public bool CuvetteSetHasRef
        {
            get
            {
                // Returns true at the first cuvette that holds reference data; the whole set is
                // scanned when none does.
                for (ushort cuvetteIndex = 0; cuvetteIndex < mCuvetteSet.Count; ++cuvetteIndex)
                {
                    if (GetCuvetteHasRefData(cuvetteIndex))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public override string Name
        {
            get { return mModelCuvetteSetSection.Name; }
            // The name is kept in the model section; the section-modified event is raised before
            // the property-change notification.
            set
            {
                mModelCuvetteSetSection.Name = value;
                RaiseSectionModifiedEvent(this, null);
                OnPropertyChanged("Name");
            }
        }

        public override string IconPath
        {
            get { return "/SoftMaxProApp;component/Resources/newcuvett.png"; }
        }

        public override ISampleContainer SampleContainerModel
        {
            get { return mModelCuvetteSetSection; }
        }

        /// <summary>
        /// Ordered by position; a view model's index here is the cuvette index the model section
        /// uses.
        /// </summary>
        public ObservableCollection<CuvetteViewModel> CuvetteSet
        {
            get { return mCuvetteSet; }
        }

        /// <summary>
        /// Indices removed by the last RemoveCuvette or RemoveCuvettes call; each removal replaces
        /// the collection rather than adding to it.
        /// </summary>
        public Collection<int> DeletedCuvettes
        {
            get { return mDeletedCuvettes; }
        }

        public int NumberOfSelectedCuvettes
        {
            // Counts the selected cuvettes; the all-have-data flag from CountSelectedCuvettes is
            // discarded.
            get
            {
                bool allHasData;
                return CountSelectedCuvettes(out allHasData);
            }
        }

        public int NumberOfCuvettes
        {
            get { return CuvetteSet.Count; }
        }

        /// <summary>
        /// True when at least one cuvette queued for the reference read already has reference data,
        /// false when there is no queue. PerformPreRefReadChecks uses it to decide whether to ask
        /// before overwriting.
        /// </summary>
        private bool ReadRefCuvettesHasRefData
        {
            get
            {
                if (mListOfCuvettesForRefRead == null)
                {
                    return false;
                }

                bool hasRefData = false;
                foreach (int currentCuvette in mListOfCuvettesForRefRead)
                {
                    if (GetCuvetteHasRefData((ushort)currentCuvette))
                    {
                        hasRefData = true;
                        break;
                    }
                }

                return hasRefData;

            }
        }

        /// <summary>
        /// Cuvette indices targeted by the running reference read; OnReadCompleted and a declined
        /// prompt set it back to null.
        /// </summary>
        public Collection<int> ListOfCuvettesForRefRead
        {
            get { return mListOfCuvettesForRefRead; }
        }

        /// <summary>
        /// Holds a cuvette ID, not an index; -1 means no reference has been recorded. AddNewCuvette
        /// copies reference data from the cuvette with this ID into new cuvettes.
        /// </summary>
        public int LastReadRefCuvetteId
        {
            get
            {
                return mLastReadRefCuvetteId;
            }
            set
            {
                mLastReadRefCuvetteId = value;
            }
        }

        /// <summary>
        /// -1 when no normal read is running; ReadData sets it and OnReadCompleted resets it.
        /// </summary>
        public int ReadingCuvetteIndex
        {
            get
            {
                return mReadingCuvetteIndex;
            }
        }

        public bool ReadingCuvetteHasData
        {
            get
            {
                // The -1 test comes first, so the cast to ushort never receives -1, which would
                // become 65535.
                return ReadingCuvetteIndex != -1 && GetCuvetteHasData((ushort)ReadingCuvetteIndex);
            }
        }

        /// <summary>
        /// The getter scans all cuvettes for data. The setter does not store the assigned value; it
        /// only runs the data-changed handling and raises the section-modified event.
        /// </summary>
        public override bool HasData
        {
            get { return CuvetteSetHasData(); }
            set
            {
                OnPlateOrCuvetteDataChanged();
                RaiseSectionModifiedEvent(this, null);
            }
        }

        /// <summary>
        /// Runs after reader settings change: model configuration, reduced data and wells are
        /// reset, display options start fresh, reduction settings are reset with reference to the
        /// old settings, and legends and cuvette heights are rebuilt for the new read type.
        /// </summary>
        internal override void OnSetCurrentReaderSettings(ReaderSettingsBase oldSettingBase)
        {
            // Resetting to -1 stops AddNewCuvette from copying reference data recorded under the
            // previous settings into new cuvettes.
            mLastReadRefCuvetteId = -1;

            mReaderSettings.Configure(DataAccess);

            ResetReducedDataArray();

            ResetCuvetteWells();

            CurrentDisplayOptions = new DisplayModel.DisplayOptions();

            OnSetCurrentReaderSettingsResetReductionSettings(oldSettingBase);

            UpdateLegendData(DataAcquisitionSectionOperation.SettingsUpdated, string.Empty, string.Empty, true);

            CalculateCuvetteHeight();
        }

        public override IPlateOrCuvetteDataAccess DataAccess
        {
            get { return mModelCuvetteSetSection; }
        }

        /// <summary>
        /// Kept in the model section rather than in a field, so reads and writes go straight to the
        /// model.
        /// </summary>
        public override DataReductionSettings ReductionSettings
        {
            get { return mModelCuvetteSetSection.GetDataReductionSettings(); }
            set { mModelCuvetteSetSection.SetDataReductionSettings(value); }
        }

        public override TemplatePlate TemplatePlate
        {
            get
            {
                return mTemplatePlate;
            }
            // Assigning a template also binds it to this section's model.
            set
            {
                mTemplatePlate = value;
                mTemplatePlate.SetPlateSectionModel(mModelCuvetteSetSection);
            }
        }

        public override IPlateOrCuvetteDataAccess ModelPlateOrCuvetteSetSection
        {
            get { return mModelCuvetteSetSection; }
        }

        public int EndpointWellContentFontSize
        {
            get
            {
                return mDefaultEndpointWellContentFontSize;
            }
        }

        #endregion Public Properties

        public override void UpdateView()
        {
            PushAllDataToAllViews();
        }

        #region Public Methods

        /// <summary>
        /// Sets sample dimensions through the model without a cuvette index, unlike
        /// SetNumberMeasurements.
        /// </summary>
        public void SetDimensions(int numberTimeSamples, int numberSpectralSamples)
        {
            mModelCuvetteSetSection.InitializeNumericalWellData((ushort)numberTimeSamples, (ushort)numberSpectralSamples);
        }

        /// <summary>
        /// Sizes both the measurement and the reference arrays of one cuvette, so its data and
        /// reference have the same shape; e.g. 10 time samples and 3 wavelengths give 10 x 3 slots
        /// in each.
        /// </summary>
        public void SetNumberMeasurements(int cuvetteIndex, int numberTimeSamples, int numberSpectralSamples)
        {
            mModelCuvetteSetSection.InitializeNumericalWellData((ushort)cuvetteIndex, (ushort)numberTimeSamples, (ushort)numberSpectralSamples);
            mModelCuvetteSetSection.InitializeNumericalWellRef((ushort)cuvetteIndex, (ushort)numberTimeSamples, (ushort)numberSpectralSamples);
        }

        /// <summary>
        /// Takes a cuvette ID; SetMaskOnAllSelectedCuvettes passes the view model's ID here.
        /// </summary>
        public void SetDocumentModelMask(ushort cuvetteId, bool isMasked)
        {
            mModelCuvetteSetSection.SetMask(cuvetteId, isMasked);
        }

        public bool IsDocumentModelMasked(ushort cuvetteId)
        {
            return mModelCuvetteSetSection.IsMasked(cuvetteId);
        }

        public void SetMeasurementValue(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex, double inValue)
        {
            mModelCuvetteSetSection.SetMeasurement(cuvetteIndex, kineticIndex, spectralIndex, inValue);
        }

        /// <summary>
        /// Value, time and temperature of the measurement are written to the model in one call.
        /// </summary>
        public void SetMeasurementValue(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex, Measurement inMeasurement)
        {
            mModelCuvetteSetSection.SetMeasurement(cuvetteIndex, kineticIndex, spectralIndex, inMeasurement.mValue, inMeasurement.mTime, inMeasurement.mTemperature);
        }

        public void SetMeasurementRefValue(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex, Measurement inMeasurement)
        {
            mModelCuvetteSetSection.SetMeasurementRef(cuvetteIndex, kineticIndex, spectralIndex, inMeasurement.mValue, inMeasurement.mTime, inMeasurement.mTemperature);
        }

        /// <summary>
        /// For spectrum reads the data-set index selects the wavelength and time index 0 is used;
        /// otherwise the data-set index is the time point and the series index the wavelength.
        /// Example: spectrum, dataSetIndex 4 reads (time 0, wavelength 4); kinetic reads (time 4,
        /// wavelength seriesIndex).
        /// </summary>
        public double GetMeasurementYValue(ushort cuvetteIndex, ushort dataSetIndex, ushort seriesIndex)
        {
            double yValue = (CurrentReaderSettings.ReadType == ReadType.Spectrum) ?
                mModelCuvetteSetSection.GetMeasurement(cuvetteIndex, 0, dataSetIndex).mValue : mModelCuvetteSetSection.GetMeasurement(cuvetteIndex, dataSetIndex, seriesIndex).mValue;

            // Each value fetched for display is checked against the current Y-axis range before it
            // is returned.
            CheckAndInvalidateYAxisRange(yValue);
            return yValue;
        }

        /// <summary>
        /// Uses the same index mapping as GetMeasurementYValue and returns the NaN reason code of
        /// that value.
        /// </summary>
        public int GetMeasurementYValueReasonForNaN(ushort cuvetteIndex, ushort dataSetIndex, ushort seriesIndex)
        {
            return (CurrentReaderSettings.ReadType == ReadType.Spectrum) ?
                SMPNaNUtility.WhatNAN(mModelCuvetteSetSection.GetMeasurement(cuvetteIndex, 0, dataSetIndex).mValue) : SMPNaNUtility.WhatNAN(mModelCuvetteSetSection.GetMeasurement(cuvetteIndex, dataSetIndex, seriesIndex).mValue);
        }

        /// <summary>
        /// X is the wavelength for spectrum reads, looked up by the kinetic index (which carries
        /// the data-set index there), and the measurement time otherwise.
        /// </summary>
        public double GetMeasurementXValue(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex)
        {
            return (CurrentReaderSettings.ReadType == ReadType.Spectrum) ? GetSpectrumMeasurementWavelength(kineticIndex) : GetMeasurementTime(cuvetteIndex, kineticIndex, spectralIndex);
        }

        /// <summary>
        /// Reference counterpart of GetMeasurementYValue, with the same index mapping and range
        /// check.
        /// </summary>
        public double GetMeasurementYRefValue(ushort cuvetteIndex, ushort dataSetIndex, ushort seriesIndex)
        {
            double yValue = (CurrentReaderSettings.ReadType == ReadType.Spectrum) ?
                GetMeasurementRefValue(cuvetteIndex, 0, dataSetIndex) : GetMeasurementRefValue(cuvetteIndex, dataSetIndex, seriesIndex);

            CheckAndInvalidateYAxisRange(yValue);
            return yValue;
        }

        public int GetMeasurementYRefValueReasonForNaN(ushort cuvetteIndex, ushort dataSetIndex, ushort seriesIndex)
        {
            return (CurrentReaderSettings.ReadType == ReadType.Spectrum) ?
                SMPNaNUtility.WhatNAN(mModelCuvetteSetSection.GetMeasurementRef(cuvetteIndex, 0, dataSetIndex).mValue) :
                SMPNaNUtility.WhatNAN(mModelCuvetteSetSection.GetMeasurementRef(cuvetteIndex, dataSetIndex, seriesIndex).mValue);
        }

        public bool GetCuvetteHasRefData(ushort cuvetteIndex)
        {
            return mModelCuvetteSetSection.GetHasRefData(cuvetteIndex);
        }

        public bool GetCuvetteHasData(ushort cuvetteIndex)
        {
            return mModelCuvetteSetSection.GetHasData(cuvetteIndex);
        }

        public IReaderDataSectionConfiguration GetReaderDataSectionConfiguration()
        {
            return this;
        }

        /// <summary>
        /// True during either a normal or a reference read; paste is disabled while this holds.
        /// </summary>
        public bool IsAnyReadInProgress()
        {
            return IsReading || IsReadingCuvetteRef;
        }

        /// <summary>
        /// A cuvette set reports that data cannot be appended.
        /// </summary>
        public bool CanAppendData => false;

        public double GetMeasurementRefValue(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurementRef(cuvetteIndex, timeIndex, spectralIndex).mValue;
        }

        public Measurement GetMeasurementRef(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurementRef(cuvetteIndex, timeIndex, spectralIndex);
        }

        public double GetMeasurementRawValue(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurementRaw(cuvetteIndex, timeIndex, spectralIndex).mValue;
        }

        public Measurement GetMeasurementRaw(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurementRaw(cuvetteIndex, timeIndex, spectralIndex);
        }

        public double GetMeasurementValue(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurement(cuvetteIndex, timeIndex, spectralIndex).mValue;
        }

        /// <summary>
        /// Looks up the reduced text by the cuvette's grid position.
        /// </summary>
        protected string GetReducedData(ushort cuvetteIndex)
        {
            return GetReducedNumber(mCuvetteSet[cuvetteIndex].RowColumn.RowIndex, mCuvetteSet[cuvetteIndex].RowColumn.ColumnIndex);
        }

        public double GetMeasurementTime(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurement(cuvetteIndex, kineticIndex, spectralIndex).mTime;
        }

        public float GetMeasurementTemperature(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurement(cuvetteIndex, kineticIndex, spectralIndex).mTemperature;
        }

        public float GetMeasurementTemperatureRef(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex)
        {
            return mModelCuvetteSetSection.GetMeasurementRef(cuvetteIndex, kineticIndex, spectralIndex).mTemperature;
        }

        /// <summary>
        /// Combines the measurement range with the reference range so axes cover both. Example:
        /// values 0.1 to 1.2 and reference 0.05 to 0.9 give 0.05 to 1.2.
        /// </summary>
        public override DoubleRange GetValueRangeForAllData()
        {
            DoubleRange valueRange = mModelCuvetteSetSection.GetValueRange();
            DoubleRange refRange = mModelCuvetteSetSection.GetRefRange();
            valueRange.mMin = GALRARIX.Utilities.MathUtilities.MinIgnoreNaN(valueRange.mMin, refRange.mMin);
            valueRange.mMax = GALRARIX.Utilities.MathUtilities.MaxIgnoreNaN(valueRange.mMax, refRange.mMax);
            return valueRange;
        }

        /// <summary>
        /// Endpoint reads have no X span, so both ends are 0; spectrum reads use the wavelength
        /// range; all other read types use time.
        /// </summary>
        public override void GetXAxisRange(out double minValue, out double maxValue)
        {
            switch (CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    GetSpectrumWavelengthRange(out minValue, out maxValue);
                    break;
                case ReadType.Endpoint:
                    minValue = 0;
                    maxValue = 0;
                    break;
                default:
                    GetTimeRangeForAxis(out minValue, out maxValue);
                    break;
            }
        }

        /// <summary>
        /// The cuvette index does not change the result; the range depends only on the read type.
        /// </summary>
        public void GetXAxisRange(ushort cuvetteIndex, out double minValue, out double maxValue)
        {
            switch (CurrentReaderSettings.ReadType)
            {
                case ReadType.Spectrum:
                    GetSpectrumWavelengthRange(out minValue, out maxValue);
                    break;
                case ReadType.Endpoint:
                    minValue = 0;
                    maxValue = 0;
                    break;
                default:
                    GetTimeRangeForAxis(out minValue, out maxValue);
                    break;
            }
        }

        /// <summary>
        /// For spectrum reads the data sets are the wavelengths. Otherwise the reading cuvette's
        /// own kinetic sample count is used while a cuvette is being read, and the settings' time
        /// samples when none is.
        /// </summary>
        public override int GetNumberDataSetSamples()
        {
            if (CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                return CurrentReaderSettings.NumberOfSpectralSamples;
            }

            return mReadingCuvetteIndex >= 0
                ? mModelCuvetteSetSection.GetNumberKineticSamples((ushort)mReadingCuvetteIndex)
                : CurrentReaderSettings.NumberOfTimeSamples;
        }

        /// <summary>
        /// Only kinetic reads get a non-zero span: interval times (samples minus 1). Example: a 30
        /// s interval with 11 samples gives 0 to 300 s.
        /// </summary>
        private void GetTimeRangeForAxis(out double minTime, out double maxTime)
        {
            minTime = 0;
            maxTime = CurrentReaderSettings.ReadType == ReadType.Kinetic
                ? CurrentReaderSettings.TimeIntervalInSeconds * (GetNumberDataSetSamples() - 1)
                : 0;
        }

        /// <summary>
        /// For spectrum reads the wavelengths form the data-set axis, so each data set holds one
        /// series.
        /// </summary>
        public int GetNumberSpectralSamples(int cuvetteIndex)
        {
            if (CurrentReaderSettings.ReadType == ReadType.Spectrum)
            {
                return 1;
            }
            return mModelCuvetteSetSection.GetNumberSpectralSamples((ushort)cuvetteIndex);
        }

        /// <summary>
        /// Settings changes rebuild every legend and clear per-cuvette device and temperature info.
        /// Read start, progress and stop touch only the reading cuvette, and skip it during a
        /// reference read.
        /// </summary>
        internal override void UpdateLegendData(DataAcquisitionSectionOperation operation, string newString, string readerInfo, bool isSimulated)
        {
            switch (operation)
            {
                case DataAcquisitionSectionOperation.SettingsUpdated:
                    UpdateReaderSettingsLegend();
                    UpdateDisplayLegend();
                    ClearCuvetteLegendData();
                    UpdateReadInfoLegend();
                    break;
                case DataAcquisitionSectionOperation.ReductionSettingsUpdated:
                    UpdateDisplayLegend();
                    break;
                case DataAcquisitionSectionOperation.StartRead:
                    // Indexes CuvetteSet with mReadingCuvetteIndex, so ReadData must have set it
                    // before the read starts.
                    if (!IsReadingCuvetteRef)
                    {
                        var readingCuvette = CuvetteSet[mReadingCuvetteIndex];
                        readingCuvette.CuvetteLegendData.DeviceInfo = readerInfo;
                        readingCuvette.CuvetteLegendData.TemperatureInfo = GetTemperatureInfoString(isSimulated);
                        readingCuvette.CuvetteLegendData.ReadDetails = string.Format(CultureInfo.CurrentCulture, Resources.StartReadLegend, newString);

                        // The read-by user comes from the loaded GxP plugin's current session;
                        // when someone is logged in, the name goes both to the legend and to the
                        // model section.
                        var gxpPlugin = GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(GALRARIX.PluginManager.PluginManager.GxPPlugin);
                        var loggedInUser = gxpPlugin.GetLoggedInUser(gxpPlugin.GetSessionId());
                        if (loggedInUser != GALRARIX.SoftMaxProGxPInterface.User.NOT_LOGGED_IN)
                        {
                            readingCuvette.CuvetteLegendData.UserDetails = string.Format(CultureInfo.CurrentCulture, Resources.ReadByLegend, loggedInUser.GetUserName());
                            mModelCuvetteSetSection.SetReadByUserName(loggedInUser.GetUserName());
                        }
                        UpdateReadInfoLegend(readingCuvette);
                    }
                    break;
                case DataAcquisitionSectionOperation.ReadInfoUpdated:
                    if (!IsReadingCuvetteRef)
                    {
                        CuvetteSet[mReadingCuvetteIndex].CuvetteLegendData.ReadInfo = newString;
                        UpdateReadInfoLegend(CuvetteSet[mReadingCuvetteIndex]);
                    }
                    break;
                case DataAcquisitionSectionOperation.StopRead:
                    // Runs for both normal and reference reads, before the reading cuvette's
                    // temperature info is refreshed.
                    UpdateIndividualCuvetteReadLegend();
                    if (!IsReadingCuvetteRef)
                    {
                        CuvetteSet[mReadingCuvetteIndex].CuvetteLegendData.TemperatureInfo = GetTemperatureInfoString(isSimulated);
                        UpdateReadInfoLegend(CuvetteSet[mReadingCuvetteIndex]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Resolves the grid position to a cuvette index before asking the model.
        /// </summary>
        public override bool GetHasData(int rowIndex, int columnIndex)
        {
            int cuvetteIndex = GetCuvetteIndex(GetCuvetteViewModel(rowIndex, columnIndex).ID);
            return GetCuvetteHasData((ushort)cuvetteIndex);
        }

        /// <summary>
        /// Only the reading cuvette's unread data is erased; nothing happens when no cuvette is
        /// being read.
        /// </summary>
        public override void EraseUnreadData()
        {
            if (mReadingCuvetteIndex != -1)
            {
                mModelCuvetteSetSection.EraseUnreadData((ushort)mReadingCuvetteIndex);
            }
        }

        /// <summary>
        /// Cuvettes have no path-check data here, so every point counts as good.
        /// </summary>
        public override bool GetIsPathCheckDataGood(ushort rowIndex, ushort colIndex, ushort timeIndex)
        {
            return true;
        }

        /// <summary>
        /// Restamps pasted cuvettes as if freshly read: timestamp, paste details and user, with
        /// device and temperature cleared because no reader was involved.
        /// </summary>
        public void UpdateReadInfoLegendAfterDataPasteOperation(IEnumerable<int> pastedCuvetteIndices)
        {
            string pasteTime = ReadController.GetCurrentTimeInShortFormat();
            string pasteDetails = string.Format(CultureInfo.CurrentCulture, Resources.PasteDataLegend, pasteTime);

            foreach (int cuvetteIndex in pastedCuvetteIndices)
            {
                // Indices past the end of the current set are skipped instead of failing.
                if (cuvetteIndex >= CuvetteSet.Count)
                {
                    continue;
                }

                var cuvetteViewModel = CuvetteSet[cuvetteIndex];
                cuvetteViewModel.DataTimestamp = pasteTime;
                cuvetteViewModel.CuvetteLegendData.DeviceInfo = string.Empty;
                cuvetteViewModel.CuvetteLegendData.TemperatureInfo = string.Empty;
                cuvetteViewModel.CuvetteLegendData.ReadDetails = pasteDetails;

                // The paste is attributed to the logged-in user of the GxP plugin's session, if
                // any.
                var gxpPlugin = GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(GALRARIX.PluginManager.PluginManager.GxPPlugin);
                var loggedInUser = gxpPlugin.GetLoggedInUser(gxpPlugin.GetSessionId());
                if (loggedInUser != GALRARIX.SoftMaxProGxPInterface.User.NOT_LOGGED_IN)
                {
                    cuvetteViewModel.CuvetteLegendData.UserDetails = string.Format(CultureInfo.CurrentCulture, Resources.PastedByLegend, loggedInUser.GetUserName());
                }

                // When any cuvette holds reference data, each pasted cuvette gets the paste time
                // as reference time and becomes the recorded reference cuvette; after the loop
                // that is the last pasted cuvette's ID.
                if (CuvetteSetHasRef)
                {
                    cuvetteViewModel.RefTimestamp = pasteTime;
                    LastReadRefCuvetteId = cuvetteViewModel.ID;
                }

                // Only selected cuvettes push their legend into the shared read-info legend.
                if (cuvetteViewModel.IsSelected)
                {
                    UpdateReadInfoLegend(cuvetteViewModel);
                }
            }
        }

        public override Collection<string> PlateBlankAverageValues
        {
            get
            {
                // Endpoint reads with a plate blank list one averaged blank value per wavelength,
                // with NaN shown as an empty string; other cases fall back to the base class.
                if (mReaderSettings.ReadType == ReadType.Endpoint && ReductionSettings.IsPlateBlankApplied)
                {
                    int numberOfSpectralSamples = mReaderSettings.NumberOfSpectralSamples;
                    var blankAverageValues = new Collection<string>();
                    for (ushort wavelengthIdx = 0; wavelengthIdx < numberOfSpectralSamples; ++wavelengthIdx)
                    {
                        double value = mModelCuvetteSetSection.GetPlateBlankAverageMeasurement(0, wavelengthIdx).mValue;
                        string displayValue = double.IsNaN(value) ? "" : NumericFormatter.EndpointDisplayValue(value, 4, 2, false);
                        blankAverageValues.Add(displayValue);
                    }
                    return blankAverageValues;
                }

                return base.PlateBlankAverageValues;
            }
        }

        /// <summary>
        /// Copies one cuvette's legend fields into the section-wide ReadInfoLegend, so the
        /// displayed legend follows whichever cuvette was passed last.
        /// </summary>
        public void UpdateReadInfoLegend(CuvetteViewModel cuvette)
        {
            ReadInfoLegend.DeviceInfo = cuvette.CuvetteLegendData.DeviceInfo;
            ReadInfoLegend.ReadDetails = cuvette.CuvetteLegendData.ReadDetails;
            ReadInfoLegend.TemperatureInfo = cuvette.CuvetteLegendData.TemperatureInfo;
            ReadInfoLegend.ReadInfo = cuvette.CuvetteLegendData.ReadInfo;
            ReadInfoLegend.UserDetails = cuvette.CuvetteLegendData.UserDetails;
        }

        private void ClearCuvetteLegendData()
        {
            foreach (var cuvetteViewModel in CuvetteSet)
            {
                cuvetteViewModel.CuvetteLegendData.ClearDeviceInfoAndTemperatureInfo();
            }
        }

        protected override IReferable DocumentModelReference
        {
            get { return mModelCuvetteSetSection; }
        }

        /// <summary>
        /// Decides whether a settings change may go ahead. With no user interface it proceeds. With
        /// neither data nor reference nothing is asked. Otherwise the prompt names what will be
        /// lost (data and reference, reference only, or data only), and only a confirmation, which
        /// is audited, lets the change go ahead.
        /// </summary>
        internal override bool IsSettingsModificationsConfirmed()
        {
            if (DocumentController.User == null)
            {
                return true;
            }

            bool hasData = CuvetteSetHasData();
            bool hasRef = CuvetteSetHasRef;
            ConfirmResponse? response = null;

            if (hasData && hasRef)
            {
                response = DocumentController.User.NotifyOrConfirm(new NotificationParameters(
                    string.Format(CultureInfo.InvariantCulture, Resources.CuvetteAndRefDataDeleteConfirm, Name),
                    ConfirmationOption.OkCancel));
            }
            else if (hasRef)
            {
                response = DocumentController.User.NotifyOrConfirm(new NotificationParameters(
                    string.Format(CultureInfo.InvariantCulture, Resources.CuvetteRefDataDeleteConfirm, Name),
                    ConfirmationOption.OkCancel));
            }
            else if (hasData)
            {
                response = DocumentController.User.NotifyOrConfirm(new NotificationParameters(
                    string.Format(CultureInfo.InvariantCulture, Resources.PlateDataDeleteConfirm, Name),
                    ConfirmationOption.OkCancel));
            }

            // No prompt was shown because the set has neither data nor reference, so the change
            // proceeds.
            if (!response.HasValue)
            {
                return true;
            }

            if (response.Value == ConfirmResponse.Confirmed)
            {
                AuditLog.Audit(new ExistingDataReplaceConfirmedAuditMessage(AuditObjectIdentifier, this));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mean temperature of the cuvette chosen by CuvetteIndexForGetTemperature, rounded to one
        /// decimal (37.46 becomes 37.5); NaN when no cuvette qualifies.
        /// </summary>
        internal override float GetMeanTemperature()
        {
            int cuvetteIndex = CuvetteIndexForGetTemperature();
            if (cuvetteIndex < 0)
            {
                return float.NaN;
            }
            return (float)Math.Round(mModelCuvetteSetSection.GetMeanTemperature((ushort)cuvetteIndex), 1);
        }

        internal override double GetTemperatureSetPoint()
        {
            return mModelCuvetteSetSection.GetTemperatureSetPoint();
        }

        /// <summary>
        /// Fills a fresh VMaxResults for the given row and column through the model.
        /// </summary>
        public override VMaxResults GetVMaxResults(int rowIndex, int columnIndex)
        {
            var vmaxResults = new VMaxResults();
            mModelCuvetteSetSection.GetVMaxResults((ushort)rowIndex, (ushort)columnIndex, vmaxResults);
            return vmaxResults;
        }

        public override double[] GetWavelengthCombinationReduced(ushort rowIndex, ushort columnIndex)
        {
            return mModelCuvetteSetSection.GetWavelengthCombinationReduced(rowIndex, columnIndex);
        }

        /// <summary>
        /// Both ends are NaN when no cuvette qualifies; otherwise the model's range for that
        /// cuvette.
        /// </summary>
        internal override void GetTemperatureRange(out double minTemp, out double maxTemp)
        {
            int cuvetteIndex = CuvetteIndexForGetTemperature();
            if (cuvetteIndex < 0)
            {
                minTemp = maxTemp = double.NaN;
            }
            else
            {
                DoubleRange temperatureRange = mModelCuvetteSetSection.GetTemperatureRange((ushort)cuvetteIndex);
                minTemp = temperatureRange.mMin;
                maxTemp = temperatureRange.mMax;
            }
        }

        /// <summary>
        /// While a read runs or a reading cuvette is set, that cuvette is used, or during a
        /// reference read the recorded reference cuvette, which yields -1 when its ID is no longer
        /// in the set. Otherwise the first selected cuvette; -1 when nothing applies.
        /// </summary>
        private int CuvetteIndexForGetTemperature()
        {
            if (IsReading || mReadingCuvetteIndex >= 0)
            {
                return IsReadingCuvetteRef ? GetCuvetteIndex(mLastReadRefCuvetteId) : mReadingCuvetteIndex;
            }

            if (SelectedCuvetteIndices.Count > 0)
            {
                return SelectedCuvetteIndices[0];
            }

            return -1;
        }

        #endregion

        #region Protected Methods / Properties
        /// <summary>
        /// After the base initializes the given wells, each cuvette whose main well is among them
        /// also has its reference well initialized as a raw-data well, so both wells of a cuvette
        /// stay in step.
        /// </summary>
        protected override void InitializeWells(IEnumerable<WellControlViewModel> wellViewModels, WellTypes wellType, DataDisplayMode dataDisplayMode)
        {
            base.InitializeWells(wellViewModels, wellType, dataDisplayMode);
            foreach (var cuvetteViewModel in CuvetteSet)
            {
                if (wellViewModels.Contains(cuvetteViewModel.WellVM))
                {
                    var refWells = new List<WellControlViewModel> { cuvetteViewModel.RefWellVM };
                    base.InitializeWells(refWells, RawDataWellType, DataDisplayMode.Raw);
                }
            }
        }

        /// <summary>
        /// Order: clear displayed data, reset well types, reset stored data in each cuvette's
        /// wells, initialize the main wells (the override also initializes their reference wells),
        /// then reapply display options.
        /// </summary>
        private void ResetCuvetteWells()
        {
            ClearWellViewModelData();
            ResetWellType();
            foreach (CuvetteViewModel cuvetteViewModel in mCuvetteSet)
            {
                cuvetteViewModel.ResetWellData();
                cuvetteViewModel.ResetRefWellData();
            }
            InitializeWells(GetMainWellViewModels(), SMPWellControlType, MainWellDataDisplayMode);
            ApplyDisplayOptionsToWells();
        }

        private void ClearWellViewModelData()
        {
            foreach (var cuvetteViewModel in CuvetteSet)
            {
                cuvetteViewModel.WellVM.Clear();
                cuvetteViewModel.RefWellVM.Clear();
                cuvetteViewModel.WellVM.LabelData = string.Empty;
            }
        }

        /// <summary>
        /// The row-column argument is not used; all cuvette main wells are returned.
        /// </summary>
        public override Collection<WellControlViewModel> GetMainWellViewModels(RowColumnBase[] rowColumns)
        {
            return GetMainWellViewModels();
        }

        public override Collection<WellControlViewModel> GetMainWellViewModels()
        {
            return CuvetteWellVMs;
        }

        /// <summary>
        /// Returns a new collection, so callers can change it without touching the zoom control's
        /// selection list.
        /// </summary>
        public override Collection<WellControlViewModel> GetZoomedWellViewModels()
        {
            var zoomedWellViewModels = new Collection<WellControlViewModel>();
            foreach (WellControlViewModel wellViewModel in ZoomPlateControlViewModel.SelectedWellList)
            {
                zoomedWellViewModels.Add(wellViewModel);
            }
            return zoomedWellViewModels;
        }

        /// <summary>
        /// Deleting needs at least one selected cuvette, not all of them, and no running normal
        /// read, so this path never removes the last cuvette. Example: 3 cuvettes with 3 selected
        /// returns false.
        /// </summary>
        public bool CanDeleteCuvettes()
        {
            int numberOfSelectedCuvettes = NumberOfSelectedCuvettes;
            bool allCuvettesSelected = numberOfSelectedCuvettes == CuvetteSet.Count;
            return numberOfSelectedCuvettes > 0 && !allCuvettesSelected && !IsReading;
        }

        public void DeleteCuvette()
        {
            if (CanDeleteCuvettes())
            {
                RemoveCuvettes(GetCuvettesIndices(SelectionChoices.Selected));
            }
        }

        /// <summary>
        /// Maps each cuvette's ID through the 12 by 8 well plate to the row-column position the
        /// template uses.
        /// </summary>
        private RowColumnCollection GetRowColumnCollection(Collection<int> cuvetteIndices)
        {
            var rowColumns = new RowColumnCollection();
            foreach (int cuvetteIndex in cuvetteIndices)
            {
                rowColumns.Add(_wellPlate.GetWell(mCuvetteSet[cuvetteIndex].ID));
            }
            return rowColumns;
        }

        /// <summary>
        /// Adds a cuvette at a position and ID chosen by the caller, without the lock, legend and
        /// height updates of the parameterless overload.
        /// </summary>
        public void AddCuvette(int newIndex, int newCuvetteId)
        {
            AddNewCuvette(newIndex, newCuvetteId);
        }

        /// <summary>
        /// Adds a cuvette in the first gap of the ID sequence while holding the experiment's lock.
        /// Returns the new ID, which equals its index because the gap search takes both from the
        /// same position.
        /// </summary>
        public int AddCuvette()
        {
            int newIndex;
            int newCuvetteId;
            lock (mParentExperiment.LockObject)
            {
                GetNextCuvetteIndexAndId(out newIndex, out newCuvetteId);
                AddNewCuvette(newIndex, newCuvetteId);
                UpdateReadInfoLegend();
                CalculateCuvetteHeight();
            }
            return newCuvetteId;
        }

        /// <summary>
        /// Does nothing once 96 cuvettes exist. Model and view collections change at the same
        /// position so indices stay aligned; the new cuvette is configured for normal and reference
        /// reads, inherits reference data from the recorded reference cuvette if any, and ends up
        /// as the only selected cuvette.
        /// </summary>
        private void AddNewCuvette(int newIndex, int newCuvetteId)
        {
            if (mCuvetteSet.Count >= mConstMaxCuvettes)
                return;

            // An index at or past the end appends; a smaller index inserts and shifts later
            // cuvettes up by one.
            bool isAppend = newIndex >= CuvetteSet.Count;
            if (isAppend)
            {
                mModelCuvetteSetSection.AddCuvette((ushort)newCuvetteId);
            }
            else
            {
                mModelCuvetteSetSection.InsertCuvette((ushort)newIndex, (ushort)newCuvetteId);
            }

            var cuvetteViewModel = new CuvetteViewModel(SMPWellControlType, RawDataWellType, newCuvetteId);
            // Detached again in Dispose and RemoveCuvetteByIndex.
            cuvetteViewModel.PropertyChanged += cuvetteViewModel_PropertyChanged;

            // Main well and reference well are initialized separately, the reference well always
            // as a raw-data well.
            base.InitializeWells(new List<WellControlViewModel> { cuvetteViewModel.WellVM }, SMPWellControlType, MainWellDataDisplayMode);
            base.InitializeWells(new List<WellControlViewModel> { cuvetteViewModel.RefWellVM }, RawDataWellType, DataDisplayMode.Raw);
            ApplyDisplayOptionsToWellVM(cuvetteViewModel.WellVM);

            if (isAppend)
            {
                CuvetteSet.Add(cuvetteViewModel);
            }
            else
            {
                CuvetteSet.Insert(newIndex, cuvetteViewModel);
            }
            // Raised explicitly in addition to the collection's own change notifications.
            OnPropertyChanged("CuvetteSet");

            // Both the normal-read and the reference-read configuration are applied to the new
            // position.
            mReaderSettings.ConfigureCuvetteForRead(mModelCuvetteSetSection, newIndex);
            mReaderSettings.ConfigureCuvettesForReadRef(mModelCuvetteSetSection, new Collection<int> { newIndex });

            // After an earlier reference read, the new cuvette shares it: reference legend info
            // and every reference value are copied and pushed to its reference well.
            if (mLastReadRefCuvetteId >= 0)
            {
                int refCuvetteIndex = GetCuvetteIndex(mLastReadRefCuvetteId);
                if (refCuvetteIndex != -1)
                {
                    cuvetteViewModel.CopyRefInfo(GetCuvetteViewModel(refCuvetteIndex));
                    CopyRefDataToNewCuvetteModel(refCuvetteIndex, newIndex);
                    PushRefDataToRefWellViewModel(newIndex);
                }

                // During a running reference read the new cuvette joins the target list, so it
                // also receives the reference values still arriving.
                if (IsReadingCuvetteRef)
                {
                    mListOfCuvettesForRefRead.Add(CuvetteSet.IndexOf(cuvetteViewModel));
                }
            }

            cuvetteViewModel.CuvetteLegendData.ClearDeviceInfoAndTemperatureInfo();
            // Deselecting all, then selecting the new cuvette, leaves it as the sole selection;
            // each change runs cuvetteViewModel_PropertyChanged.
            ClearAllSelections();
            cuvetteViewModel.IsSelected = true;
            CalculateCuvetteHeight();
        }

        public void RemoveCuvette(int cuvetteIndex)
        {
            RemoveCuvetteByIndex(cuvetteIndex);
            OnPropertyChanged("CuvetteSet");
        }

        /// <summary>
        /// The model entry is removed before the view model, and the handler is detached so the
        /// removed view model no longer calls back.
        /// </summary>
        private void RemoveCuvetteByIndex(int cuvetteIndex)
        {
            mDeletedCuvettes = new Collection<int> { cuvetteIndex };
            mModelCuvetteSetSection.RemoveCuvette((ushort)cuvetteIndex);

            var cuvetteViewModel = CuvetteSet[cuvetteIndex];
            if (cuvetteViewModel != null) cuvetteViewModel.PropertyChanged -= cuvetteViewModel_PropertyChanged;
            CuvetteSet.RemoveAt(cuvetteIndex);
        }

        /// <summary>
        /// Shows the legend of the cuvette chosen by GetLastCuvetteIdWithData when the set is not
        /// empty.
        /// </summary>
        private void UpdateReadInfoLegend()
        {
            int cuvetteIndex = GetLastCuvetteIdWithData();
            if (CuvetteSet.Count > 0)
            {
                UpdateReadInfoLegend(CuvetteSet[cuvetteIndex]);
            }
        }

        /// <summary>
        /// Returns a cuvette index. With a selection it prefers the last selected cuvette holding
        /// data, falling back to the first selected; without a selection, the last cuvette with
        /// data, falling back to 0. Example: selected [1, 4, 6] with data only on 4 gives 4; with
        /// no data at all it gives 1.
        /// </summary>
        private int GetLastCuvetteIdWithData()
        {
            int lastCuvetteIndex = 0;
            if (SelectedCuvetteIndices.Count > 0)
            {
                lastCuvetteIndex = SelectedCuvetteIndices[0];
                for (int selectedIndex = SelectedCuvetteIndices.Count - 1; selectedIndex >= 0; --selectedIndex)
                {
                    if (GetCuvetteHasData((ushort)SelectedCuvetteIndices[selectedIndex]))
                    {
                        lastCuvetteIndex = SelectedCuvetteIndices[selectedIndex];
                        break;
                    }
                }
            }
            else
            {
                for (int cuvetteIndex = CuvetteSet.Count - 1; cuvetteIndex >= 0; --cuvetteIndex)
                {
                    if (GetCuvetteHasData((ushort)cuvetteIndex))
                    {
                        lastCuvetteIndex = cuvetteIndex;
                        break;
                    }
                }
            }
            return lastCuvetteIndex;
        }

        /// <summary>
        /// Template assignments are cleared and groups recalculated while the cuvettes still exist,
        /// then the model removes them, then view models are removed from the highest index down so
        /// earlier indices stay valid. This needs ascending indices, as GetCuvettesIndices gives.
        /// Example: [1, 3] removes index 3, then 1.
        /// </summary>
        protected void RemoveCuvettes(Collection<int> cuvetteIndices)
        {
            mDeletedCuvettes = cuvetteIndices;
            TemplatePlate.ClearAssignment(GetRowColumnCollection(cuvetteIndices));
            ParentExperiment.UpdateGroups();
            DocumentController.Calculate(true);

            mModelCuvetteSetSection.RemoveCuvettes(new System.Collections.ArrayList(cuvetteIndices));

            for (int i = cuvetteIndices.Count - 1; i >= 0; --i)
            {
                CuvetteSet.RemoveAt(cuvetteIndices[i]);
            }

            UpdateReadInfoLegend();
            OnPropertyChanged("CuvetteSet");
        }

        /// <summary>
        /// Finds the first position whose ID differs from its index, so it expects IDs in ascending
        /// order. Example: IDs [0, 1, 3] give index and ID 2; IDs [0, 1, 2] give 3, an append.
        /// </summary>
        private void GetNextCuvetteIndexAndId(out int cuvetteIndex, out int cuvetteId)
        {
            int firstFreeIndex = 0;
            for (; firstFreeIndex < CuvetteSet.Count; ++firstFreeIndex)
            {
                if (CuvetteSet[firstFreeIndex].ID != firstFreeIndex)
                {
                    break;
                }
            }
            cuvetteId = firstFreeIndex;
            cuvetteIndex = firstFreeIndex;
        }

        /// <summary>
        /// Position that keeps IDs ascending: before the first cuvette with a larger ID, or at the
        /// end. Example: IDs [0, 2, 5] and ID 3 give index 2.
        /// </summary>
        private void GetCuvetteIndexWhereThisCuvetteIdWillBeInserted(int cuvetteId, out int cuvetteIndex)
        {
            cuvetteIndex = CuvetteSet.Count;
            foreach (var cuvetteViewModel in CuvetteSet)
            {
                if (cuvetteViewModel.ID > cuvetteId)
                {
                    cuvetteIndex = CuvetteSet.IndexOf(cuvetteViewModel);
                    break;
                }
            }
        }

        /// <summary>
        /// Copies every reference value for all time and spectral points of the current settings
        /// from one cuvette index to another.
        /// </summary>
        private void CopyRefDataToNewCuvetteModel(int refCuvetteIndex, int newCuvetteIndex)
        {
            int numberOfSpectralSamples = CurrentReaderSettings.NumberOfSpectralSamples;
            for (int spectralIndex = 0; spectralIndex < numberOfSpectralSamples; ++spectralIndex)
            {
                int numberOfTimeSamples = CurrentReaderSettings.NumberOfTimeSamples;
                for (int timeIndex = 0; timeIndex < numberOfTimeSamples; ++timeIndex)
                {
                    double refValue = mModelCuvetteSetSection.GetMeasurementRef((ushort)refCuvetteIndex, (ushort)timeIndex, (ushort)spectralIndex).mValue;
                    mModelCuvetteSetSection.SetMeasurementRef((ushort)newCuvetteIndex, (ushort)timeIndex, (ushort)spectralIndex, refValue);
                }
            }
        }

        /// <summary>
        /// Recomputed on every access by scanning the set; indices come out ascending.
        /// </summary>
        public Collection<int> SelectedCuvetteIndices
        {
            get { return GetCuvettesIndices(SelectionChoices.Selected); }
        }

        /// <summary>
        /// Built anew on every access; position i holds the main well of CuvetteSet[i], which
        /// PushReadDataToAllViews relies on when it indexes by ReadingCuvetteIndex.
        /// </summary>
        public Collection<WellControlViewModel> CuvetteWellVMs
        {
            get
            {
                var wellViewModels = new Collection<WellControlViewModel>();
                foreach (var cuvetteViewModel in CuvetteSet)
                {
                    wellViewModels.Add(cuvetteViewModel.WellVM);
                }
                return wellViewModels;
            }
        }

        public Collection<WellControlViewModel> SelectedCuvetteWellVMs
        {
            get
            {
                var wellViewModels = new Collection<WellControlViewModel>();
                foreach (int cuvetteIndex in SelectedCuvetteIndices)
                {
                    wellViewModels.Add(mCuvetteSet[cuvetteIndex].WellVM);
                }
                return wellViewModels;
            }
        }

        /// <summary>
        /// allHasData ends false when nothing is selected or when any selected cuvette lacks data.
        /// Example: two selected, one empty, returns 2 and false.
        /// </summary>
        public int CountSelectedCuvettes(out bool allHasData)
        {
            int selectedCount = 0;
            allHasData = true;
            for (int cuvetteIndex = 0; cuvetteIndex < CuvetteSet.Count; ++cuvetteIndex)
            {
                if (mCuvetteSet[cuvetteIndex].IsSelected)
                {
                    ++selectedCount;
                    if (!GetCuvetteHasData((ushort)cuvetteIndex))
                    {
                        allHasData = false;
                    }
                }
            }
            allHasData = allHasData && selectedCount > 0;
            return selectedCount;
        }

        /// <summary>
        /// Last time index read: count minus one, so -1 when nothing has been read yet; 0 when the
        /// index is out of range.
        /// </summary>
        public int GetLastCuvetteTimeIndex(int cuvetteIndex)
        {
            var cuvetteViewModel = GetCuvetteViewModel(cuvetteIndex);
            if (cuvetteViewModel != null)
            {
                return GetLastReadCount(cuvetteViewModel) - 1;
            }
            return 0;
        }

        public CuvetteViewModel GetCuvetteViewModel(int rowIndex, int columnIndex)
        {
            // The grid ID is row * 12 + column, e.g. row 1, column 3 gives 15; the result is null
            // when no cuvette has that ID.
            int cuvetteId = rowIndex * mConstColumns + columnIndex;
            int cuvetteIndex = GetCuvetteIndex(cuvetteId);
            return GetCuvetteViewModel(cuvetteIndex);
        }

        /// <summary>
        /// Out-of-range indices, including the -1 from GetCuvetteIndex, give null.
        /// </summary>
        private CuvetteViewModel GetCuvetteViewModel(int cuvetteIndex)
        {
            if (cuvetteIndex < 0 || cuvetteIndex >= CuvetteSet.Count)
            {
                return null;
            }
            return CuvetteSet[cuvetteIndex];
        }

        /// <summary>
        /// Linear search by ID; -1 when no cuvette matches.
        /// </summary>
        public int GetCuvetteIndex(int cuvetteID)
        {
            for (int cuvetteIndex = 0; cuvetteIndex < CuvetteSet.Count; ++cuvetteIndex)
            {
                if (CuvetteSet[cuvetteIndex].ID == cuvetteID)
                {
                    return cuvetteIndex;
                }
            }
            return -1;
        }

        public void ClearAllSelections()
        {
            foreach (var cuvetteViewModel in CuvetteSet)
            {
                cuvetteViewModel.IsSelected = false;
            }
        }

        /// <summary>
        /// Applies the section-wide X range and raw-data Y range to every reference graph well.
        /// </summary>
        public void UpdateRefDataRangeInCuvetteViewModels()
        {
            double minX, maxX;
            GetXAxisRange(out minX, out maxX);
            double minY, maxY;
            GetYAxisRawDataRange(out minY, out maxY);
            foreach (var cuvetteViewModel in CuvetteSet)
            {
                UpdateDataRangeInGraphWellViewModel(cuvetteViewModel.RefWellVM, minX, maxX, minY, maxY);
            }
        }

        public static void UpdateDataRangeInGraphWellViewModel(WellControlViewModel wellVM, double minX, double maxX, double minY, double maxY)
        {
            // Wells that are not graph wells are left untouched.
            var graphWellVM = wellVM as GraphWellVM;
            if (graphWellVM != null)
            {
                graphWellVM.SetDataRange(minX, maxX, minY, maxY);
            }
        }

        public void SetEndpointRefData(int cuvetteIndex, string valueListString)
        {
            var cuvetteViewModel = GetCuvetteViewModel(cuvetteIndex);
            if (cuvetteViewModel != null)
            {
                cuvetteViewModel.SetRefData(valueListString);
            }
        }

        public void SetKineticRefData(int cuvetteIndex, Collection<Point> valueList, int dataSetIndex)
        {
            var cuvetteViewModel = GetCuvetteViewModel(cuvetteIndex);
            if (cuvetteViewModel != null)
            {
                cuvetteViewModel.SetRefData(valueList, dataSetIndex);
            }
        }

        /// <summary>
        /// Indices come out ascending; All ignores the selection state.
        /// </summary>
        private Collection<int> GetCuvettesIndices(SelectionChoices selectionChoice)
        {
            var cuvetteIndices = new Collection<int>();
            for (int cuvetteIndex = 0; cuvetteIndex < mCuvetteSet.Count; ++cuvetteIndex)
            {
                var cuvetteViewModel = mCuvetteSet[cuvetteIndex];
                if (selectionChoice == SelectionChoices.All)
                {
                    cuvetteIndices.Add(cuvetteIndex);
                }
                else if (selectionChoice == SelectionChoices.Selected && cuvetteViewModel.IsSelected)
                {
                    cuvetteIndices.Add(cuvetteIndex);
                }
            }
            return cuvetteIndices;
        }

        /// <summary>
        /// When reference data already exists and cuvettes are selected, only those are read again;
        /// otherwise the reference read targets every cuvette.
        /// </summary>
        private Collection<int> GetListOfCuvettesForRefRead()
        {
            if (CuvetteSetHasRef)
            {
                if (NumberOfSelectedCuvettes == 0)
                {
                    return GetCuvettesIndices(SelectionChoices.All);
                }
                return GetCuvettesIndices(SelectionChoices.Selected);
            }
            return GetCuvettesIndices(SelectionChoices.All);
        }

        public override void SubscribeToItemsCollectionChanged()
        {
        }

        /// <summary>
        /// When the changed cuvette is selected with ResetOthers set, every other cuvette is
        /// deselected, each of which re-enters this handler. Every selection change refreshes the
        /// read-info legend; DataReady is passed on as ReadingCuvetteDataReady.
        /// </summary>
        private void cuvetteViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var cuvetteViewModel = sender as CuvetteViewModel;
            if (e.PropertyName == "IsSelected")
            {
                if (cuvetteViewModel != null && cuvetteViewModel.IsSelected)
                {
                    if (cuvetteViewModel.ResetOthers)
                    {
                        foreach (var otherCuvette in CuvetteSet)
                        {
                            if (otherCuvette != cuvetteViewModel) otherCuvette.IsSelected = false;
                        }
                    }
                    OnPropertyChanged("CuvetteSelection");
                }
                UpdateReadInfoLegend();
            }

            if (e.PropertyName == "DataReady")
            {
                OnPropertyChanged("ReadingCuvetteDataReady");
            }
        }

        /// <summary>
        /// After base handling, the start-of-read data is copied into this section's model.
        /// </summary>
        protected override void OnPlateOrCuvetteReadStarted(StartReadEventArgs startReadInfo)
        {
            base.OnPlateOrCuvetteReadStarted(startReadInfo);
            CopyStartReadDataToCloneDataModel(startReadInfo);
        }

        private void CopyStartReadDataToCloneDataModel(StartReadEventArgs startReadEventArgs)
        {
            IPlateOrCuvetteDataAccess dataModel = ModelPlateOrCuvetteSetSection;
            StartReadDataHandler.PushStartReadDataToDataModel(startReadEventArgs, dataModel);
        }

        /// <summary>
        /// During a normal read with reduced data shown, the reading cuvette's graph is told which
        /// data-set point arrived; during a reference read the new reference values are pushed to
        /// the target cuvettes.
        /// </summary>
        public override void PushReadDataToAllViews(int dataSetIndex, RowColumnBase[] rowColumns, int startWavelength, int numberOfWavelengths)
        {
            base.PushReadDataToAllViews(dataSetIndex, rowColumns, startWavelength, numberOfWavelengths);

            if (CurrentDisplayOptions.IsReducedDataSelected && !IsReadingCuvetteRef)
            {
                var graphWellVM = CuvetteWellVMs[ReadingCuvetteIndex] as GraphWellVM;
                if (graphWellVM != null)
                {
                    graphWellVM.UpdatePointIndex(dataSetIndex);
                }
            }

            if (IsReadingCuvetteRef)
            {
                PushRefDataToCuvetteViewModels(dataSetIndex);
            }
        }

        /// <summary>
        /// Well-scan wells get no reference display.
        /// </summary>
        protected void PushRefDataToCuvetteViewModels(int dataSetIndex)
        {
            switch (InstrumentSettingsWellType)
            {
                case SMPWellType.EndpointWell:
                    PushEndpointRefDataToCuvetteViewModels();
                    break;
                case SMPWellType.KineticWell:
                    PushKineticRefDataToCuvetteViewModels(dataSetIndex);
                    break;
                case SMPWellType.WellScanWell:
                    break;
            }
        }

        /// <summary>
        /// Every cuvette takes the section's main and raw-data well types.
        /// </summary>
        protected internal override void ResetWellType()
        {
            foreach (CuvetteViewModel cuvetteViewModel in mCuvetteSet)
            {
                cuvetteViewModel.WellType = SMPWellControlType;
                cuvetteViewModel.RefWellType = RawDataWellType;
            }
        }

        /// <summary>
        /// The base pushes main data, then every cuvette's reference well is refilled.
        /// </summary>
        protected internal override void PushAllDataToMainView(bool refreshReducedData)
        {
            base.PushAllDataToMainView(refreshReducedData);
            PushAllRefDataToMainView();
        }

        private void PushAllRefDataToMainView()
        {
            for (int cuvetteIndex = 0; cuvetteIndex < NumberOfCuvettes; ++cuvetteIndex)
            {
                PushRefDataToRefWellViewModel(cuvetteIndex);
            }
        }

        /// <summary>
        /// Only endpoint and kinetic wells have a reference display.
        /// </summary>
        private void PushRefDataToRefWellViewModel(int cuvetteIndex)
        {
            switch (InstrumentSettingsWellType)
            {
                case SMPWellType.EndpointWell:
                    PushEndpointRefDataToViewModel(cuvetteIndex);
                    break;
                case SMPWellType.KineticWell:
                    PushKineticRefDataToViewModel(cuvetteIndex);
                    break;
            }
        }

        /// <summary>
        /// Prepares the view before a read. For text wells, only a reference read pushes endpoint
        /// values to the main wells. For graph wells, a reference read clears the reference graph
        /// of every target cuvette and marks it as reference-read, while a normal read clears the
        /// reading cuvette's main graph.
        /// </summary>
        public override void ClearMainView()
        {
            switch (SMPWellControlType)
            {
                case WellTypes.TextWell:
                    if (IsReadingCuvetteRef)
                    {
                        PushEndpointDataToViewModels(GetMainWellViewModels());
                    }
                    break;
                case WellTypes.GraphWell:
                    double minYRawData, maxYRawData, minX, maxX;
                    // Axis ranges are computed first, so cleared graphs start with the current
                    // bounds.
                    GetYAxisRawDataRange(out minYRawData, out maxYRawData);
                    GetXAxisRange(out minX, out maxX);

                    if (IsReadingCuvetteRef)
                    {
                        foreach (int refCuvetteIndex in ListOfCuvettesForRefRead)
                        {
                            var vm = GetCuvetteViewModel(refCuvetteIndex);
                            SetViewModelIsRefRead(refCuvetteIndex, true);
                            ClearViewModelData(vm.RefWellVM, minX, maxX, minYRawData, maxYRawData);
                        }
                    }
                    else
                    {
                        if (ReadingCuvetteIndex >= 0)
                        {
                            var vm = GetCuvetteViewModel(ReadingCuvetteIndex);
                            SetViewModelIsRefRead(ReadingCuvetteIndex, false);
                            ClearViewModelData(vm.WellVM, minX, maxX, minYRawData, maxYRawData);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Ignores positions that have no cuvette.
        /// </summary>
        private void SetViewModelIsRefRead(int cuvetteRefIndex, bool isRefRead)
        {
            var cuvetteViewModel = GetCuvetteViewModel(cuvetteRefIndex);
            if (cuvetteViewModel != null)
            {
                cuvetteViewModel.IsRefRead = isRefRead;
            }
        }

        /// <summary>
        /// Clears the traces and then resets the graph's X and Y ranges.
        /// </summary>
        private static void ClearViewModelData(WellControlViewModel wellVm, double minX, double maxX, double minY, double maxY)
        {
            (wellVm as GraphWellVM).ClearTraceData();
            CuvetteSetSection.UpdateDataRangeInGraphWellViewModel(wellVm as GraphWellVM, minX, maxX, minY, maxY);
        }

        private void PushEndpointRefDataToCuvetteViewModels()
        {
            foreach (var cuvetteIndex in ListOfCuvettesForRefRead)
            {
                PushEndpointRefDataToViewModel(cuvetteIndex);
            }
        }

        /// <summary>
        /// Cuvettes without reference data are skipped; otherwise one text line per wavelength is
        /// sent to the view model.
        /// </summary>
        private void PushEndpointRefDataToViewModel(int cuvetteIndex)
        {
            if (!GetCuvetteHasRefData((ushort)cuvetteIndex))
            {
                return;
            }

            int numberOfSpectralSamples = GetNumSpectralSamples();
            var endpointRefValues = GetEndpointRefValues(cuvetteIndex, numberOfSpectralSamples);
            SetEndpointRefData(cuvetteIndex, endpointRefValues);
        }

        /// <summary>
        /// Builds one line per wavelength, using the NaN reason text for missing values, and drops
        /// the final newline. Example: two wavelengths, a value then NaN, give the formatted value,
        /// a newline, then the reason text.
        /// </summary>
        private string GetEndpointRefValues(int cuvetteIndex, int numberOfSpectralSamples)
        {
            string endpointRefValues = string.Empty;
            for (ushort wavelengthIdx = 0; wavelengthIdx < numberOfSpectralSamples; ++wavelengthIdx)
            {
                double value = GetMeasurementYRefValue((ushort)cuvetteIndex, 0, wavelengthIdx);
                if (double.IsNaN(value))
                {
                    endpointRefValues += ReasonForNaNConversionUtility.GetReasonString(
                        (short)GetMeasurementYRefValueReasonForNaN((ushort)cuvetteIndex, 0, wavelengthIdx)) + "\n";
                    continue;
                }

                endpointRefValues += NumericFormatter.EndpointDisplayValue(value, 4, 2, false) + "\n";
            }

            // Removes the trailing newline left by the loop.
            endpointRefValues = endpointRefValues.Substring(0, endpointRefValues.Length - 1);
            return endpointRefValues;
        }

        private void PushKineticRefDataToCuvetteViewModels(int timeIndex)
        {
            foreach (var cuvetteIndex in ListOfCuvettesForRefRead)
            {
                PushKineticRefDataToViewModel(cuvetteIndex, timeIndex);
            }
        }

        /// <summary>
        /// Cuvettes without reference data are skipped.
        /// </summary>
        private void PushKineticRefDataToViewModel(int cuvetteIndex, int timeIndex)
        {
            if (!GetCuvetteHasRefData((ushort)cuvetteIndex))
                return;

            var graphPoints = GetGraphRefPoints(cuvetteIndex, timeIndex);
            SetKineticRefData(cuvetteIndex, graphPoints, timeIndex);
        }

        /// <summary>
        /// One point per wavelength at this time index: X is the measurement time (or wavelength
        /// for spectrum reads) and Y the reference value. When YAxisRangeNeedsUpdate is set after
        /// fetching, all reference wells get new ranges before the points are returned.
        /// </summary>
        private Collection<Point> GetGraphRefPoints(int cuvetteIndex, int timeIndex)
        {
            var numberOfSpectralSamples = GetNumSpectralSamples();
            var graphPoints = new Collection<Point>();
            for (ushort wavelengthIdx = 0; wavelengthIdx < numberOfSpectralSamples; ++wavelengthIdx)
            {
                double value = GetMeasurementYRefValue((ushort)cuvetteIndex, (ushort)timeIndex, wavelengthIdx);

                double xVal = GetMeasurementXValue((ushort)cuvetteIndex, (ushort)timeIndex, wavelengthIdx);
                var graphPoint = new Point(xVal, value);
                graphPoints.Add(graphPoint);
            }

            if (YAxisRangeNeedsUpdate)
            {
                UpdateRefDataRangeInCuvetteViewModels();
            }

            return graphPoints;
        }

        /// <summary>
        /// Full redraw: clears the reference graph with current ranges, then pushes every data-set
        /// point from 0 to GetNumberDataSetSamples minus 1.
        /// </summary>
        private void PushKineticRefDataToViewModel(int cuvetteIndex)
        {
            if (!GetCuvetteHasRefData((ushort)cuvetteIndex))
                return;

            double minX, maxX, minY, maxY;
            GetYAxisRawDataRange(out minY, out maxY);
            GetXAxisRange(out minX, out maxX);

            ClearViewModelData(GetCuvetteViewModel(cuvetteIndex).RefWellVM, minX, maxX, minY, maxY);

            var numberOfKineticSamples = GetNumberDataSetSamples();
            for (int graphTimeIndex = 0; graphTimeIndex < numberOfKineticSamples; ++graphTimeIndex)
            {
                PushKineticRefDataToViewModel(cuvetteIndex, graphTimeIndex);
            }
        }

        public override IEnumerable<WellControlViewModel> SelectedWellsOrCuvettes
        {
            get { return SelectedCuvetteWellVMs; }
        }

        public override void OnPlateOrCuvetteDataChanged()
        {
            //nothing for now
        }

        /// <summary>
        /// True only for an endpoint read whose reader dictionary marks absorbance.
        /// </summary>
        public override bool IsEndPointAbsorbance()
        {
            var readerDictionory = CurrentReaderSettings.GetReaderDictionary();
            if (CurrentReaderSettings.ReadType == ReadType.Endpoint &&
                readerDictionory.FindBoolItem("IsAbsorbance"))
                return true;

            return false;
        }

        public override bool IsAppendReducedLabel
        {
            get { return true; }
        }

        /// <summary>
        /// Endpoint cuvettes grow with the number of wavelengths: 15 per wavelength plus 15, so 3
        /// wavelengths give 60; kinetic and spectrum cuvettes use 75. A missing wavelength list
        /// counts as zero wavelengths.
        /// </summary>
        public void CalculateCuvetteHeight()
        {
            var lamdaList = CurrentReaderSettings.GetWavelengths();
            int iNumLamda = (lamdaList == null) ? 0 : lamdaList.Count;

            for (int ix = 0; ix < mCuvetteSet.Count; ix++)
            {
                //each row can hold only one cuvette
                if (CurrentReaderSettings.ReadType == ReadType.Endpoint)
                {
                    mCuvetteSet[ix].HeightOfCuvette = iNumLamda * mConstCuvetteHeightForEndpoint + mConstCuvetteHeightForEndpoint;
                }
                else
                {
                    mCuvetteSet[ix].HeightOfCuvette = mConstCuvetteHeightForKineticAndSpectrum;
                }
            }
        }

        /// <summary>
        /// update the assignment for each empty cuvette in the cuvette view models, for better display purpose
        /// resetDependentSettings , this is indicater that user wants to reset color for group
        /// </summary>
        /// <param name="templatePlate"></param>
        /// <param name="resetDependentSettings"></param>
        internal override void UpdateAssignments(TemplatePlate templatePlate, bool resetDependentSettings)
        {
            // Cuvettes must exist for every assigned template position before the base applies
            // assignments, so missing ones are created first at their ID-ordered position.
            AddNewCuvettesForAssignedCuvettes(templatePlate.AssignedWells);
            base.UpdateAssignments(templatePlate, resetDependentSettings);
            RefreshTemplateAssignmentVisuals();
        }

        private void AddNewCuvettesForAssignedCuvettes(RowColumnCollection assignedCuvettes)
        {
            foreach (RowColumn assignedRowColumn in assignedCuvettes)
            {
                var assignedCuvetteId = ConvertRowColumnToCuvetteId(assignedRowColumn.RowIndex, assignedRowColumn.ColumnIndex);
                var assignedCuvetteViewModel = GetCuvetteViewModel(GetCuvetteIndex(assignedCuvetteId));
                if (assignedCuvetteViewModel == null)
                {
                    int insertIndex;
                    GetCuvetteIndexWhereThisCuvetteIdWillBeInserted(assignedCuvetteId, out insertIndex);
                    AddNewCuvette(insertIndex, assignedCuvetteId);
                }
            }
        }
        /// <summary>
        /// Blank labels are written after sample names, so a position listed as both shows the
        /// blank label.
        /// </summary>
        private void RefreshTemplateAssignmentVisuals()
        {
            AssignBackgroundColorsForAllGroups();
            AssignSampleNamesForAllGroups();
            AssignBlanksForAllGroups();
        }

        /// <summary>
        /// Colors come from a template view model built from the current template; cuvettes whose
        /// position has no group keep the white default set just before.
        /// </summary>
        private void AssignBackgroundColorsForAllGroups()
        {
            ClearAllGroupAssignmentsInCuvetteSet();
            var templatePlateViewModel = new TemplatePlateViewModel(TemplatePlate, false);
            foreach (CuvetteViewModel cuvetteViewModel in mCuvetteSet)
            {
                if (templatePlateViewModel.PlateControlViewModel != null)
                {
                    var wellViewModel = templatePlateViewModel.PlateControlViewModel.GetWellVM(cuvetteViewModel.RowColumn.RowIndex, cuvetteViewModel.RowColumn.ColumnIndex);
                    if (wellViewModel != null && wellViewModel.Group != null)
                    {
                        cuvetteViewModel.BackgroundColor = (MediaColor)wellViewModel.Group.UnselectedColor;
                    }
                }
            }
        }

        private void AssignSampleNamesForAllGroups()
        {
            foreach (var sampleRowColumn in TemplatePlate.PlateSamples)
            {
                foreach (RowColumn rowColumn in sampleRowColumn.Value)
                {
                    var cuvetteId = ConvertRowColumnToCuvetteId(rowColumn.RowIndex, rowColumn.ColumnIndex);
                    var cuvetteViewModel = GetCuvetteViewModel(GetCuvetteIndex(cuvetteId));
                    if (cuvetteViewModel != null)
                    {
                        cuvetteViewModel.SampleName = sampleRowColumn.Key.Name;
                    }
                }
            }
        }

        private void AssignBlanksForAllGroups()
        {
            foreach (RowColumn rowColumn in TemplatePlate.PlateBlanks)
            {
                var cuvetteId = ConvertRowColumnToCuvetteId(rowColumn.RowIndex, rowColumn.ColumnIndex);
                var cuvetteViewModel = GetCuvetteViewModel(GetCuvetteIndex(cuvetteId));
                if (cuvetteViewModel != null)
                {
                    cuvetteViewModel.SampleName = GALRARIX.PlateMap.Properties.Resources.BlankTextOnPlateWell;
                }
            }
        }

        private void ClearAllGroupAssignmentsInCuvetteSet()
        {
            foreach (var cuvetteViewModel in CuvetteSet)
            {
                cuvetteViewModel.SampleName = string.Empty;
                // Opaque white.
                cuvetteViewModel.BackgroundColor = MediaColor.FromArgb(255, 255, 255, 255);
            }
        }

        /// <summary>
        /// Same mapping as GetCuvetteViewModel(row, column): row * 12 + column.
        /// </summary>
        private static int ConvertRowColumnToCuvetteId(int rowIndex, int columnIndex)
        {
            return rowIndex * mConstColumns + columnIndex;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||: true when a selected cuvette has data and no normal
        /// read runs, or when any cuvette has reference data and no reference read runs.
        /// </summary>
        public bool AnySelectedCuvetteHasDataAndNotReading()
        {
            return SelectedCuvetteSetHasData() && !IsReading || CuvetteSetHasRef && !IsReadingCuvetteRef;
        }

        /// <summary>
        /// Reading into a selection with data needs overwrite permission; otherwise permission to
        /// read into an empty plate or cuvette.
        /// </summary>
        public override bool IsReadPermissionGranted()
        {
            if (SelectedCuvetteSetHasData())
            {
                return DocumentController.CommandController.HasUserPermissionToOverwritePlateCuvetteData;
            }
            else
            {
                return DocumentController.CommandController.UserHasPermissionToReadEmptyPlateOrCuvette;
            }
        }

        #endregion

        #region Reading
        /// <summary>
        /// Chooses the cuvette, then checks lock, settings compatibility and overwrite confirmation
        /// before starting the read. A failed check after the cuvette is chosen resets
        /// mReadingCuvetteIndex to -1 so no read appears to be running. The cuvette is deselected
        /// once the read has started.
        /// </summary>
        public override bool ReadData(bool suppressPrompts, bool ignoreReaderSettingsCompatibilityCheck, bool isAppendRead)
        {
            if (!base.ReadData(suppressPrompts, ignoreReaderSettingsCompatibilityCheck, isAppendRead))
                return false;

            if (IsSelectedSectionLocked && HasData)
            {
                String messageText = String.Format(CultureInfo.CurrentCulture, Resources.SectionIsLockedCannotRead, Name);
                String title = Resources.SoftMaxPro;
                DocumentController.User.NotifyOrConfirm(new NotificationParameters(title,
                    messageText,
                    ConfirmationOption.Confirm));
                return false;
            }

            // May add a new cuvette when none is selected and every existing cuvette holds data.
            mReadingCuvetteIndex = GetCuvetteIndexToRead();

            if (!ignoreReaderSettingsCompatibilityCheck)
            {
                if (!CheckForSettingsCompatibility())
                {
                    mReadingCuvetteIndex = -1;
                    return false;
                }
            }

            if (!suppressPrompts)
            {
                if (!PerformPreReadChecks(isAppendRead))
                {
                    mReadingCuvetteIndex = -1;
                    return false;
                }
            }

            InitiateTheActualRead(isAppendRead);
            RemoveSelectionOfCuvette();
            return true;
        }

        /// <summary>
        /// Asks about the cuvette chosen for the read; returns true without asking when that
        /// cuvette has no data.
        /// </summary>
        public override bool OverwriteData()
        {
            // The cuvette about to be read is the one whose data would be replaced.
            return PerformPreReadChecks(false);
        }

        /// <summary>
        /// Asks only when the reading cuvette already has data, with a different question for
        /// append and replace. A confirmed append writes one audit entry; a confirmed replace
        /// writes a replace entry and a delete entry.
        /// </summary>
        private bool PerformPreReadChecks(bool isAppendRead)
        {
            if (!ReadingCuvetteHasData)
                return true;

            string readingCuvetteHasDataMessageText = String.Format(
                    CultureInfo.CurrentCulture,
                    isAppendRead ? Resources.AppendDataDialogQuestion : Resources.ReplaceDataDialogQuestion, Name);
            string title = Resources.SoftMaxPro;

            ConfirmResponse confirmationResponse = DocumentController.User.NotifyOrConfirm(new NotificationParameters(title,
                readingCuvetteHasDataMessageText,
                ConfirmationSequence.YesNo,
                ConfirmationOption.OkCancel));

            if (confirmationResponse == ConfirmResponse.Confirmed)
            {
                if (isAppendRead)
                {
                    AuditLog.Audit(new ExistingDataAppendConfirmedAuditMessage(AuditObjectIdentifier, this));
                }
                else
                {
                    AuditLog.Audit(new ExistingDataReplaceConfirmedAuditMessage(AuditObjectIdentifier, this));
                    AuditLog.Audit(new ExistingDataDeletedAuditMessage(AuditObjectIdentifier, this));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// An append read passes the current data-set count as the number of measurements to
        /// append; a full read passes 0. The reading cuvette is marked as a normal, not reference,
        /// read before the read controller is called.
        /// </summary>
        private void InitiateTheActualRead(bool isAppendRead)
        {
            int numberOfMeasurementsToAppend = isAppendRead ? GetNumberDataSetSamples() : 0;

            PrepareDataStructuresForRead(isAppendRead);

            DataLostDuringRead = false;
            IsReadingCuvetteRef = false;
            CuvetteSet[ReadingCuvetteIndex].IsRefRead = false;

            string readerInfoString = @"Reader: " + DocumentController.ReadController.Reader;
            string traceMessage = "\r\n" + readerInfoString + CurrentReaderSettings.GetSettingsParameters().ToString().TrimEnd();
            SmpLogger.Trace(TraceEventId.ReadStarted, @"[CuvetteSetSection] Cuvette: " + Name, string.Empty);
            SmpLogger.Trace(TraceEventId.ReadStarted, @"[CuvetteSetSection] Read initiated", traceMessage);

            IsExpanded = true;

            PlateOrCuvetteSetUI?.PrepareForRead();
            // Unlike a reference read, the normal read is started on the calling thread, between
            // the UI's prepare and init steps.
            DocumentController.ReadController.ReadData(this, numberOfMeasurementsToAppend);
            PlateOrCuvetteSetUI?.InitRead();
        }

        /// <summary>
        /// The base configures the append first, then the model is extended.
        /// </summary>
        protected internal override void ConfigureForAppendRead(int numberOfDataSetsToAppend)
        {
            base.ConfigureForAppendRead(numberOfDataSetsToAppend);
            ExtendModelForAppendRead(numberOfDataSetsToAppend);
        }

        /// <summary>
        /// Configures either the reference targets or the single reading cuvette, depending on the
        /// kind of read.
        /// </summary>
        protected internal override void ConfigureForRead()
        {
            if (IsReadingCuvetteRef)
            {
                CurrentReaderSettings.ConfigureCuvettesForReadRef(mModelCuvetteSetSection, mListOfCuvettesForRefRead);
            }
            else
            {
                CurrentReaderSettings.ConfigureCuvetteForRead(mModelCuvetteSetSection, mReadingCuvetteIndex);
            }
        }

        /// <summary>
        /// Deselects the reading cuvette, if the index still points to one.
        /// </summary>
        private void RemoveSelectionOfCuvette()
        {
            var cuvetteViewModel = GetCuvetteViewModel(mReadingCuvetteIndex);
            if (cuvetteViewModel != null)
            {
                cuvetteViewModel.IsSelected = false;
            }
        }

        /// <summary>
        /// Same base, lock and compatibility checks as ReadData, but targets a list of cuvettes.
        /// IsReadingCuvetteRef is set before the list is built and before any prompt, and both are
        /// undone when the user declines.
        /// </summary>
        public bool ReadRef(bool suppressPrompts)
        {
            if (!base.ReadData(suppressPrompts, false, false))
                return false;

            if (IsSelectedSectionLocked && HasData)
            {
                String messageText = String.Format(CultureInfo.CurrentCulture, Properties.Resources.SectionIsLockedCannotRead, Name);
                String title = Properties.Resources.SoftMaxPro;
                DocumentController.User.NotifyOrConfirm(new NotificationParameters(title, messageText, ConfirmationOption.Confirm));
                return false;
            }

            if (!CheckForSettingsCompatibility())
                return false;

            DataLostDuringRead = false;
            IsReadingCuvetteRef = true;
            mListOfCuvettesForRefRead = GetListOfCuvettesForRefRead();

            if (!suppressPrompts)
            {
                if (!PerformPreRefReadChecks())
                {
                    IsReadingCuvetteRef = false;
                    mListOfCuvettesForRefRead = null;
                    return false;
                }
            }

            InitiateTheActualRefRead();
            return true;
        }

        /// <summary>
        /// Asks only when some target already holds reference data; true on confirmation.
        /// </summary>
        private bool PerformPreRefReadChecks()
        {
            if (!ReadRefCuvettesHasRefData)
                return true;

            string readingCuvetteRefHasDataMessageText = String.Format(
                    CultureInfo.CurrentCulture, Resources.ReplaceCuvetteRefDialogQuestion, Name);
            string title = Resources.SoftMaxPro;

            ConfirmResponse confirmationResponse = DocumentController.User.NotifyOrConfirm(new NotificationParameters(title,
                readingCuvetteRefHasDataMessageText,
                ConfirmationSequence.YesNo,
                ConfirmationOption.OkCancel));

            return confirmationResponse == ConfirmResponse.Confirmed;
        }

        /// <summary>
        /// The first target becomes the recorded reference cuvette, stored by ID, and is marked as
        /// reference-read, so the target list must not be empty. The read controller's ReadRef runs
        /// on a new thread, so this method returns before the reference read finishes.
        /// </summary>
        private void InitiateTheActualRefRead()
        {
            PrepareDataStructuresForRead(false);

            mLastReadRefCuvetteId = CuvetteSet[mListOfCuvettesForRefRead[0]].ID;
            CuvetteSet[GetCuvetteIndex(mLastReadRefCuvetteId)].IsRefRead = true;

            IsExpanded = true;

            PlateOrCuvetteSetUI?.PrepareForRead();
            new Thread(() => DocumentController.ReadController.ReadRef(this, mListOfCuvettesForRefRead)).Start();
            PlateOrCuvetteSetUI?.InitRead();
        }

        /// <summary>
        /// Audits cancellation or interruption, recalculates the model and notifies the document,
        /// then lets the base finish before writing the stop audit. Reading state (reference flag,
        /// reading index, target list) is cleared last so the base handling and the legend update
        /// still see which cuvette was read.
        /// </summary>
        public override void OnReadCompleted(ReadCompletedEventArgs readCompletedEventArgs)
        {
            if (readCompletedEventArgs.Canceled)
            {
                AuditLog.Audit(new ReadCancelledAuditMessage(AuditObjectIdentifier, this));
            }
            if (readCompletedEventArgs.Interrupted)
            {
                AuditLog.Audit(new ReadInterruptedAuditMessage(AuditObjectIdentifier, this));
            }

            ParentDocument.Calculate(mModelCuvetteSetSection);

            // For smpLite doc auto-save
            ParentDocument.OnPlateReadCompleted(this);

            base.OnReadCompleted(readCompletedEventArgs);
            AuditLog.Audit(new ReadStoppedAuditMessage(AuditObjectIdentifier, this));

            if (CurrentDisplayOptions.IsReducedDataSelected && !IsReadingCuvetteRef)
            {
                UpdateIndividualCuvetteReadLegend();
            }

            IsReadingCuvetteRef = false;
            mReadingCuvetteIndex = -1;
            mListOfCuvettesForRefRead = null;
        }

        /// <summary>
        /// First selected cuvette, else the first without data, else a newly added cuvette whose
        /// returned ID serves as its index.
        /// </summary>
        private int GetCuvetteIndexToRead()
        {
            if (SelectedCuvetteIndices.Count > 0)
            {
                return SelectedCuvetteIndices[0];
            }
            int indexForFirstCuvetteWithoutData = GetFirstCuvetteIndexWithoutData();

            if (indexForFirstCuvetteWithoutData != -1)
            {
                return indexForFirstCuvetteWithoutData;
            }

            return AddCuvette();
        }

        /// <summary>
        /// Scans in index order and returns the first cuvette without measurements.
        /// </summary>
        private int GetFirstCuvetteIndexWithoutData()
        {
            for (ushort cuvetteIndex = 0; cuvetteIndex < mCuvetteSet.Count; ++cuvetteIndex)
            {
                if (!GetCuvetteHasData(cuvetteIndex))
                {
                    return cuvetteIndex; //this cuvetteId has no measurement, choose it to read
                }
            }
            return -1; //all cuvettes already have measurements
        }

        /// <summary>
        /// During a reference read the recorded reference cuvette's legend is updated and its
        /// reference time copied to the other targets; during a normal read only the reading
        /// cuvette's legend is updated.
        /// </summary>
        public void UpdateIndividualCuvetteReadLegend()
        {
            int tempReadCount = GetNumberDataSetSamples();

            if (IsReadingCuvetteRef)
            {
                int cuvetteIndex = GetCuvetteIndex(mLastReadRefCuvetteId);
                CuvetteViewModel readingCuvetteViewModel = GetCuvetteViewModel(cuvetteIndex);
                readingCuvetteViewModel.UpdateReadLegend(tempReadCount);

                foreach (var refCuvetteIndex in mListOfCuvettesForRefRead)
                {
                    if (refCuvetteIndex != cuvetteIndex)
                    {
                        GetCuvetteViewModel(refCuvetteIndex).RefTimestamp = readingCuvetteViewModel.RefTimestamp;
                    }
                }
            }
            else
            {
                if (mReadingCuvetteIndex >= 0)
                {
                    GetCuvetteViewModel(mReadingCuvetteIndex).UpdateReadLegend(tempReadCount);
                }
            }
        }

        #endregion

        #region Zoom
        /// <summary>
        /// False when nothing is selected or when any selected cuvette lacks data.
        /// </summary>
        private bool AllSelectedCuvettesHasData
        {
            get
            {
                bool hasData;
                int countCuvettes = CountSelectedCuvettes(out hasData);

                return hasData && countCuvettes > 0;
            }
        }

        public override bool IsZoomEnabled()
        {
            // Zoom needs the section selected, kinetic wells, and at least one selected cuvette
            // with every selected one holding data.
            return IsSelected && InstrumentSettingsWellType == SMPWellType.KineticWell && AllSelectedCuvettesHasData;
        }
        #endregion

        #region Context Menu and Edit Operations

        #region Plate/Cuvette Context Menu Items

        public override bool IsPlateCloneEnabled()
        {
            return false;
        }

        public override bool Is3DGraphEnabled()
        {
            return false;
        }

        public override bool IsOpenTifImageEnabled()
        {
            return false;
        }

        public override bool IsTemplateEnabled()
        {
            return true;
        }

        public override bool IsMaskEnabled()
        {
            return IsSelected && NumberOfSelectedCuvettes > 0 && AllSelectedCuvettesHasData;
        }

        /// <summary>
        /// Toggles: when every selected cuvette is already masked they are unmasked, otherwise all
        /// selected cuvettes become masked. Groups and calculations are refreshed afterwards.
        /// </summary>
        public override void MaskSelectedWells()
        {
            bool newMaskState = !AllSelectedCuvettesAreMasked;
            SetMaskOnAllSelectedCuvettes(newMaskState);

            UpdateInvalidatedGroups();
            ParentDocument.Calculate((ICalculator)ModelPlateOrCuvetteSetSection);
            RaiseSectionModifiedEvent(this, null);
        }

        /// <summary>
        /// One audit note is requested and one audit entry written for the whole selection. Each
        /// selected cuvette is then masked or unmasked and deselected, and its mask is stored in
        /// the model by cuvette ID.
        /// </summary>
        private void SetMaskOnAllSelectedCuvettes(bool isMasked)
        {
            if (CuvetteSet.Any(model => model.IsSelected))
            {
                string auditNotesToGo = isMasked ? Resources.MaskAuditNotes : Resources.UnmaskAuditNotes;
                string auditNotes = DocumentController.User.GetNoteEntryFromUser(auditNotesToGo, Resources.AddAuditNotesCaption);
                AuditLog.Audit(new MaskingChangedAuditMessage(AuditObjectIdentifier, this, isMasked, auditNotes));
                foreach (CuvetteViewModel cuvetteViewModel in CuvetteSet)
                {
                    if (!cuvetteViewModel.IsSelected)
                        continue;

                    cuvetteViewModel.IsMasked = isMasked;
                    cuvetteViewModel.IsSelected = false;
                    SetDocumentModelMask((ushort)cuvetteViewModel.ID, isMasked);
                }
            }
            RaiseSectionModifiedEvent(this, null);
        }

        /// <summary>
        /// True as soon as one selected cuvette holds data.
        /// </summary>
        public bool SelectedCuvetteSetHasData()
        {
            foreach (var selectedCuvetteIndex in SelectedCuvetteIndices)
            {
                if (GetCuvetteHasData((ushort)selectedCuvetteIndex))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as any cuvette holds data; an empty set gives false.
        /// </summary>
        private bool CuvetteSetHasData()
        {
            for (ushort cuvetteIndex = 0; cuvetteIndex < mCuvetteSet.Count; ++cuvetteIndex)
            {
                if (GetCuvetteHasData(cuvetteIndex))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when no selected cuvette is unmasked, which includes the case where nothing is
        /// selected.
        /// </summary>
        private bool AllSelectedCuvettesAreMasked
        {
            get
            {
                return !CuvetteSet.Any(viewModel => viewModel.IsSelected && !viewModel.IsMasked);
            }
        }

        #endregion 
        #region Copy / Paste


        /// <summary>
        /// A disposed section answers false for copy and paste checks, and Copy and Paste then do
        /// nothing.
        /// </summary>
        public override bool IsCopyEnabled()
        {
            if (IsDisposed)
                return false;


            return CopyPasteService.IsCopyPermittedAndSupported();
        }

        public override bool IsPasteEnabled()
        {
            if (IsDisposed)
                return false;
            
            return CopyPasteService.IsPasteEnabled();
        }


        public override void Copy()
        {
            if (IsDisposed)
                return;
            if (!IsCopyEnabled())
            {
                throw new NotSupportedException(Resources.CopyNotAvailableExceptionMessage);
            }
            CopyPasteService.Copy();
        }

        public override bool Paste()
        {
            if (IsDisposed)
                return false;
            
            if (!IsPasteEnabled())
            {
                throw new NotSupportedException(Resources.PasteNotAvailableExceptionMessage);
            }
            return CopyPasteService.Paste();
        }


        /// <summary>
        /// Created on first use, wiring the section to the static clipboard helper, the command
        /// controller for permissions, the audit log and the user interface.
        /// </summary>
        private ICopyPasteService CopyPasteService
        {
            get
            {
                if (_copyPasteService == null)
                {
                    _copyPasteService = new CuvetteClipboardCopyPasteService(
                        this,
                        new StaticClassImplCuvetteClipboardUtlity(),
                        DocumentController.CommandController,
                        AuditLog,
                        DocumentController.User
                    );
                }
                return _copyPasteService;
            }
        }

        /// <summary>
        /// The paste label depends on whether the last copy holds internal cuvette data.
        /// </summary>
        public void RefreshContextMenu()
        {
            _pasteContextMenuCommand.Name = GetPasteContextMenuDisplayName();
        }

        private string GetPasteContextMenuDisplayName()
        {
            return CopyPasteService.CopyHasInternalData() ? Resources.PasteCuvetteData : Resources.PasteTextForCuvetteContextMenu;
        }

        #endregion
        #endregion

        #region Private Fields

        /// <summary>
        /// Template on the cuvette grid; the TemplatePlate setter also binds a replacement to the
        /// model section.
        /// </summary>
        protected TemplatePlate mTemplatePlate;
        private const int mDefaultEndpointWellContentFontSize = 15;

        // Constants for compatibility with template plate. The display is cuvette-specific.
        private const int mConstMaxCuvettes = 96;
        /// <summary>
        /// Grid of 8 rows by 12 columns; cuvette ID = row * 12 + column, so IDs span 0 to 95.
        /// </summary>
        private const int mConstRows = 8;
        private const int mConstColumns = 12;

        /// <summary>
        /// Holds a list of cuvette indices targeted for a ref read.
        /// </summary>
        protected Collection<int> mListOfCuvettesForRefRead;
        /// <summary>
        /// Used by CalculateCuvetteHeight for endpoint reads, once per wavelength plus once more.
        /// </summary>
        private const int mConstCuvetteHeightForEndpoint = 15;
        /// <summary>
        /// Fixed height for kinetic and spectrum cuvettes in CalculateCuvetteHeight.
        /// </summary>
        private const int mConstCuvetteHeightForKineticAndSpectrum = 75;

        protected DocumentModelWrapper.CuvetteSetSection mModelCuvetteSetSection;
        private Collection<int> mDeletedCuvettes;
        private ObservableCollection<CuvetteViewModel> mCuvetteSet = new ObservableCollection<CuvetteViewModel>();
        /// <summary>
        /// -1 when no cuvette is being read.
        /// </summary>
        protected int mReadingCuvetteIndex = -1;
        private int mLastReadRefCuvetteId = -1;
        /// <summary>
        /// Built with 12 columns and 8 rows to map cuvette IDs to row-column positions.
        /// </summary>
        private readonly IWellPlate _wellPlate = WellHelper.GetWellPlate(mConstColumns, mConstRows);
        private IEnumerable<IContextRelayCommand> _cuvetteCommands;

        private enum SelectionChoices
        {
            All,
            Selected

        }

        /// <summary>
        /// Created on first use by the CopyPasteService property.
        /// </summary>
        private CuvetteClipboardCopyPasteService _copyPasteService;

        #endregion
    }
    #endregion Public Types
}
