/*
 * Decides, each time a getter is read, whether a ribbon or menu command is available for the
 * currently selected document. It combines permissions from the plugin returned by GetGxpPlugin,
 * the document's signed, locked and editable state, the type and lock state of the single selected
 * section, and the reader's progress. Only the login, guest and default-permission flags are kept
 * in fields; CalculateUserPermissions recomputes them every time IsUserHasDefaultPermission is
 * read. The constructor subscribes to document selection, experiment list, section selection and
 * reader-start events and re-raises them as MenuUpdated so the UI can query the getters again.
 * When the selection changes, the experiment and section subscriptions move to the new document.
 * The class also holds the note editor's rich-text formatting state, filled by
 * SetNewNoteSelectionProperties, and the selected graph type, which is forwarded to
 * VisibleTabsRibbonViewModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GALRARIX.PluginManager;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.MovableControls.ViewModel;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.ViewController.ExternalDataSupport;
using SoftMaxPro.ViewController.ViewModel;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using SoftMaxPro.DynamicHelp;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Reduction;
using SoftMaxPro.DataPersistence;
using System.IO.Compression;
using System.Windows.Media;
using System.Data;
using SoftMaxPro.Logger;
using System.Globalization;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Command Controller class which holds the menu items enabled and disabled logic for different Ribbon Categories.
    /// </summary>
    public class SmpCommandController : ViewModelControllerBase, ISmpGxpController, IAppCommandController, IDocumentCommandController,
        IPlateCommandsController, IPlateTemplateCommandsController, IPlateReadCommandsController, IGroupCommandController,
        INotesCommandController, IRichTextContentAlignCommandsController, IRichTextContentFormatCommandsController,
        IGraphCommandController, IDisposable
    {
        /// <summary>
        /// Object Clipboard to hold the copied Formulae.
        /// </summary>
        public IMovableObjectClipboard ObjectClipboard { get; internal set; }

        /// <summary>
        /// Common Event Handler to notify for the Menu Update.
        /// </summary>
        public event EventHandler MenuUpdated;

        /// <summary>
        /// Raised by CheckUserDefaultPermission after the permission flags have been recomputed, so
        /// listeners see the new values when they read them back.
        /// </summary>
        public event EventHandler OnUpdatePermissionChangedEventHandler;

        /// <summary>
        /// Raised on every assignment to SelectedGraphType, including an assignment of the value it
        /// already holds.
        /// </summary>
        public event EventHandler OnSelectedGraphTypeChangedEventHandler;

        /// <summary>
        /// Read through the document controller on every access, so each getter sees the current
        /// selection. It is null when no document is selected, and most getters test that before
        /// going further.
        /// </summary>
        private IDocument SelectedDocument
        {
            get { return this.DocumentController.SelectedDocument; }
        }

        /// <summary>
        /// Fetched through GetGxpPlugin on every access rather than stored. Every permission query
        /// in this class goes through this property, either directly or through HasUserPermission.
        /// </summary>
        private ISoftMaxProGxP SoftMaxProGxP
        {
            get { return this.DocumentController.GetGxpPlugin(); }
        }

        #region Constructor

        /// <summary>
        /// Constructor which contains the event subscription for DocumentSelectionChanged
        /// and Experimentlist Modified. It notifies whenever user select a different Document,
        /// trigger the Menu update.
        /// </summary>
        /// <param name="documentController"> DocumentController Object instance.</param>
        public SmpCommandController(IDocumentController documentController) : base(documentController)
        {
            // Paste availability in IsPasteSummaryEnabled is read from this clipboard's formula
            // collection, so it reflects whatever has been placed in the object assigned here.
            this.ObjectClipboard = MovableObjectClipboard.Instance;
            // This controller creates and owns the ribbon tab view model. It is disposed in
            // Dispose, and it receives SelectedGraphType and IsOptionButtonEnabled from this
            // class.
            this.mVisibleTabsRibbonViewModel = new VisibleTabsRibbonViewModel(documentController);
            // Subscribing to selection changes lets OnDocumentSelectionChanged move the
            // per-document subscriptions whenever the user switches documents.
            this.DocumentController.DocumentSelectionChanged += this.OnDocumentSelectionChanged;
            // A document that is already selected when the controller is built is hooked here, so
            // its experiment and section changes refresh the menus without waiting for a
            // selection-change event.
            if (this.SelectedDocument != null)
            {
                this.SelectedDocument.ExperimentListModified += this.OnExperimentListModified;
                this.SelectedDocument.SectionSelectionModified += this.OnSectionSelectionModified;
            }
            // When a read starts, commands that depend on reading (print menu, auto read,
            // settings, rename and duplicate) must be evaluated again, so the start is forwarded
            // as a menu update.
            this.DocumentController.ReadController.ReaderStarted += this.ReadController_ReaderStarted;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// A change in section selection alters which single section the getters inspect, so it
        /// always triggers a menu refresh with the original sender and arguments.
        /// </summary>
        private void OnSectionSelectionModified(object sender, ClickedOnEventArgs e)
        {
            this.RaiseMenuUpdateEvent(sender, e);
        }

        /// <summary>
        /// The null test covers the case where no UI has subscribed yet. Calling a null event
        /// delegate would throw.
        /// </summary>
        private void RaiseMenuUpdateEvent(object sender, EventArgs e)
        {
            if (this.MenuUpdated != null)
                this.MenuUpdated(sender, e);
        }

        private void ReadController_ReaderStarted(object sender, StartReadEventArgs e)
        {
            this.RaiseMenuUpdateEvent(sender, e);
        }

        /// <summary>
        /// Only Add and Remove refresh the menus. Replace, Move and Reset actions are ignored here
        /// and leave the menus as they were.
        /// </summary>
        private void OnExperimentListModified(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs experimentCollectionChangedEventArgs)
        {
            switch (experimentCollectionChangedEventArgs.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.RaiseMenuUpdateEvent(sender, experimentCollectionChangedEventArgs);
                    break;
            }

        }

        /// <summary>
        /// The previous document is detached first, so a document that is no longer selected stops
        /// raising updates and no longer holds a reference to this controller through its event
        /// delegates.
        /// </summary>
        private void OnDocumentSelectionChanged(object sender, DocumentSelectedEventArgs documentSelectedEventArgs)
        {
            if (documentSelectedEventArgs.LastSelectedDocument != null)
            {
                documentSelectedEventArgs.LastSelectedDocument.ExperimentListModified -= this.OnExperimentListModified;
                documentSelectedEventArgs.LastSelectedDocument.SectionSelectionModified -= this.OnSectionSelectionModified;
            }

            // At this point SelectedDocument already reads the controller's new selection. It can
            // be null, for example after the last document is closed.
            if (this.SelectedDocument != null)
            {
                this.SelectedDocument.ExperimentListModified += this.OnExperimentListModified;
                this.SelectedDocument.SectionSelectionModified += this.OnSectionSelectionModified;
            }
            // The update is raised even when no document is now selected, so every command that
            // needs a document is evaluated again and turns off.
            this.RaiseMenuUpdateEvent(sender, documentSelectedEventArgs);
        }
        #endregion

        /// <summary>
        /// Get whether the section delete menu is enabled or not.
        /// </summary>
        public bool IsSectionDeleteMenuEnabled
        {
            get
            {
                // Deletion is checked in order: default permission, a document, some selection,
                // not every experiment selected, then each candidate section. The first failing
                // check returns false.
                if (!IsUserHasDefaultPermission)
                    return false;

                if (this.SelectedDocument == null)
                {
                    return false;
                }

                // Returns false when no whole experiment is selected and the selected experiment
                // has no individually selected sections, so there is nothing to delete.
                if (!this.SelectedDocument.IsAnyExperimentSelected && this.SelectedDocument.SelectedExperiment.NumberOfSelectedSections == 0)
                {
                    return false;
                }

                // Removing every experiment at once is refused, so at least one experiment always
                // remains when this command runs.
                if (this.SelectedDocument.IsAllAvailableExperimentsSelected)
                {
                    return false;
                }

                // Builds the candidate list. If an experiment is selected with no sections picked,
                // every section of that experiment is checked; otherwise only the selected
                // sections are. For example, an experiment with three sections and none picked
                // yields three candidates.
                ObservableCollection<BaseSection> baseSections = new ObservableCollection<BaseSection>();
                if (this.SelectedDocument.IsAnyExperimentSelected && this.SelectedDocument.SelectedExperiment.NumberOfSelectedSections == 0)
                {
                    foreach (ISection section in this.SelectedDocument.SelectedExperiment.SectionList)
                        baseSections.Add((BaseSection)section);
                }
                else
                {
                    foreach (BaseSection section in this.SelectedDocument.SelectedExperiment.SelectedSections)
                        baseSections.Add(section);
                }

                // An empty candidate list, such as a selected experiment with no sections, returns
                // false instead of allowing an empty delete.
                if (baseSections.Count > 0)
                {
                    // A plate or cuvette section that is being read blocks the delete, even when
                    // every other candidate could be removed.
                    if (baseSections.OfType<PlateOrCuvetteSetSection>().Select(baseSection => baseSection)
                        .Any(plateSection => plateSection.IsReading))
                    {
                        return false;
                    }

                    // A single locked candidate is enough to disable the command, and so is a
                    // single candidate that denies delete permission.
                    if (baseSections.Any(baseSection => baseSection.IsSelectedSectionLocked))
                    {
                        return false;
                    }
                    if (baseSections.Any(baseSection => !baseSection.HasDeletePermission()))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns true only when at least one selected section is locked. It returns false when
        /// there is no selected section. It expects a selected document and experiment, because it
        /// dereferences both without testing them.
        /// </summary>
        private bool AreSelectedSectionsLocked()
        {
            if (this.SelectedDocument.SelectedExperiment.SelectedSections.Count > 0)
            {
                return this.SelectedDocument.SelectedExperiment.SelectedSections.Any(baseSection => baseSection.IsSelectedSectionLocked);
            }
            return false;
        }



        /// <summary>
        /// Get whether the zoomin and zoomout buttons are going to be enabled or not.
        /// </summary>
        public bool IsZoomInOrOutEnabled
        {
            // Each null-conditional step produces null when there are no document services or
            // views, and the type test on null is false, so the command is off rather than
            // throwing.
            get { return this.DocumentController.ApplicationServiceProvider.GetDocumentServices(this.SelectedDocument)?.Views?.CurrentView is SoftMaxPro.DocumentExtensions.IZoomableView; }
        }

        /// <summary>
        /// Get whether the print button is going to be enabled or not.
        /// </summary>
        public bool IsPrintEnabled
        {
            get
            {
                // Reads the login and guest fields as last computed instead of going through
                // IsUserHasDefaultPermission, so the guest flag here is whatever the most recent
                // CalculateUserPermissions run left.
                if (!this.mIsUserLoggedIn && !this.mIsGuestPermissionEnabled)
                    return false;

                return IsExperimentContainsAnyPrintableSection();
            }
        }

        /// <summary>
        /// Scans every experiment in the document, not only the selected one, and stops at the
        /// first section marked to be printed.
        /// </summary>
        private bool IsExperimentContainsAnyPrintableSection()
        {
            if (!SelectedDocumentIsNull(this.SelectedDocument))
            {
                foreach (IExperimentSection experiment in this.SelectedDocument.ExperimentList)
                {
                    if (experiment.SectionList.Count > 0)
                    {
                        foreach (ISection section in experiment.SectionList)
                        {
                            if (section.IsSelectedSectionToBePrinted)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get whether the printselected button is going to be enabled or not
        /// </summary>
        public bool IsPrintSelectedEnabled
        {
            get
            {
                // Applies no permission check. It is true as soon as any experiment in the
                // document has at least one section.
                return IsExperimentContainsAnySection();
            }
        }

        /// <summary>
        /// Returns true at the first experiment with a non-empty section list. It returns false
        /// with no document or when every experiment is empty.
        /// </summary>
        private bool IsExperimentContainsAnySection()
        {
            if (!SelectedDocumentIsNull(this.SelectedDocument))
            {
                foreach (IExperimentSection experiment in this.SelectedDocument.ExperimentList)
                {
                    if (experiment.SectionList.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool SelectedDocumentIsNull(IDocument selectedDocument)
        {
            if (selectedDocument == null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Print needs exactly one plate section selected, and that plate must not be the one
        /// currently being read.
        /// </summary>
        public bool IsPrintMenuEnabled
        {
            get
            {
                if (this.SelectedDocument == null)
                {
                    return false;
                }

                // A missing experiment, reader or reading plate is logged and then rethrown with a
                // bare throw, which keeps the original stack trace. The getter never swallows
                // these exceptions.
                try
                {
                    if (!this.SelectedDocument.SelectedExperiment.IsSinglePlateSectionSelected)
                    {
                        return false;
                    }
                }
                catch (System.NullReferenceException)
                {
                    SmpLogger.Error("[CommandController.IsPrintMenuEnabled] SelectedExperiment is null.");
                    throw;
                }

                ReaderStatus readerStatus;
                try { readerStatus = this.DocumentController.Reader.Status; }
                catch (System.NullReferenceException)
                {
                    SmpLogger.Error("[CommandController.IsPrintMenuEnabled] DocumentController.Reader is null.");
                    throw;
                }
                // While the reader is busy, print is turned off only when the plate being read is
                // itself selected. Reading another plate leaves print available.
                if (readerStatus == ReaderStatus.Reading)
                {
                    try
                    {
                        if (this.DocumentController.ReadController.ReadingPlateOrCuvetteSet.IsSelected)
                        {
                            return false;
                        }
                    }
                    catch (System.NullReferenceException)
                    {
                        SmpLogger.Error("[CommandController.IsPrintMenuEnabled] DocumentController.ReadController.ReadingPlateOrCuvetteSet is null.");
                        throw;
                    }
                }
               
                    return true;
            }
        }

        /// <summary>
        /// Get whether the save and close button is going to be enabled or not
        /// </summary>
        public bool IsDocumentSaveOrCloseEnabled
        {
            get
            {
                // Needs a logged-in user or guest permission, using the cached flags, plus an open
                // document.
                if (!mIsGuestPermissionEnabled && !mIsUserLoggedIn)
                    return false;
                return this.SelectedDocument != null;
            }
        }

        /// <summary>
        /// Verifies whether the license for the import feature is available.
        /// </summary>
        /// <param name="importFeatureId"> Import feature Id of the import format. </param>
        /// <returns> True if license available else false. </returns>
        public bool IsImportLicensed(int importFeatureId)
        {
            // Delegates to the license object. The answer depends only on the feature id and not
            // on the selected document.
            return this.DocumentController.License.IsFeatureLoggedIn(importFeatureId);
        }

        /// <summary>
        /// Returns the selected document as the audit identifier, or null when no document is
        /// selected.
        /// </summary>
        public IAuditObjectIdentifier GetAuditObjectIdentifier()
        {
            return SelectedDocument;
        }

        /// <summary>
        /// Get whether the import menu button is going to be enabled or not.
        /// </summary>
        public bool IsImportCommandEnabled
        {
            get
            {
                // Required check's for Import Button
                // 1. Document Selected.
                // 2. Selected Document Not in Signed State.
                // 3. User Has Permission to Read Empty Section or User Has Permission to Read Plate.
                // 4. Check Atleast Single Experiment is Selected.

                if (this.SelectedDocument == null)
                {
                    return false;
                }

                // A signed document cannot receive imported data, whatever the user's permissions.
                if (this.SelectedDocument.IsDocumentSigned)
                    return false;

                // Disable the menu if the user may neither read plates nor read empty sections.
                if (!this.UserHasPermissionToReadEmptyPlateOrCuvette)
                {
                    return false;
                }

                // The final check needs both the document and its selected experiment. A document
                // without a selected experiment disables import.
                return HasSelectedExperiment(SelectedDocument);
            }
        }

        /// <summary>
        /// Get whether the export menu button is going to be enabled or not.
        /// </summary>
        public bool IsExportCommandEnabled
        {
            get
            {
                // Export passes the permission step when the user holds SaveDataFilesPermission or
                // SMPAdminPermissions.None, the same value CalculateUserPermissions tests for the
                // default permission.
                if (!this.SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission)
                    && !this.SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.None))
                {
                    return false;
                }

                if (this.SelectedDocument == null)
                    return false;

                // Experiment Selected
                if (!HasSelectedExperiment(this.SelectedDocument))
                {
                    return false;
                }

                // Export also requires at least one section in the selected experiment, so an
                // empty experiment has nothing to export.
                if (this.SelectedDocument.SelectedExperiment.SectionList.Count > 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Get's whether the delete menu button is Enabled or not.
        /// </summary>
        public bool IsDeleteColumnsEnabled
        {
            // The checks run in a fixed order: default permission, graph edit permission, group
            // column readiness, then the section's own delete-or-hide answer. The last step relies
            // on the group check having confirmed a GroupSection.
            get
            {
                // default permission taken into account. Delete columns disbaled for standard users.
                if (!this.IsUserHasDefaultPermission)
                    return false;
                // Edit graph button taken as UI filter on Graph Section.
                if (!this.UserHasPermissionToEditGraph())
                    return false;
                if (!this.IsGroupColumnOperationsPossible)
                    return false;
                return this.IsDeleteOrHideColumnPossible();
            }
        }
        /// <summary>
        /// Get's whether the edit button is Enabled or not
        /// </summary>
        public bool IsEditColumnsEnabled
        {
            get
            {
                // default permission taken into account. Delete columns disbaled for standard users.
                if (!this.IsUserHasDefaultPermission)
                    return false;
                if (!this.IsGroupColumnOperationsPossible)
                    return false;
                // The cast cannot yield null here, because IsGroupColumnOperationsPossible has
                // just confirmed that the single selected section is a GroupSection.
                GroupSection groupSection = SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
                return groupSection.IsEditColumnPossible;
            }
        }

        /// <summary>
        /// Get's whether the cut though menu button is Enabled or not
        /// </summary>
        public bool IsCutColumnsEnabled
        {
            get
            {
                // default permission taken into account. Delete columns disbaled for standard users.
                if (!this.IsUserHasDefaultPermission)
                    return false;
                // Edit graph button taken as UI filter on Graph Section.
                if (!this.UserHasPermissionToEditGraph())
                    return false;
                if (!this.IsGroupColumnOperationsPossible)
                    return false;
                GroupSection groupSection = SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
                return groupSection.IsCutColumnPossible;
            }
        }

        /// <summary>
        /// Get's whether the copy menu button is Enabled or not
        /// </summary>
        public bool IsCopyColumnsEnabled
        {
            get
            {
                if (!this.IsUserHasDefaultPermission)
                    return false;
                if (!this.IsGroupColumnOperationsPossible)
                    return false;
                GroupSection groupSection = SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
                return groupSection.IsAnyColumnSelected;
            }
        }

        /// <summary>
        /// Does not check that a group section is selected. It needs only an unlocked selection and
        /// graph edit permission.
        /// </summary>
        public bool IsGroupColumnMoveAllowed
        {

            get
            {
                if(this.IsSelectedSectionLocked) return false;
                return this.UserHasPermissionToEditGraph();
            }
           
        }

        /// <summary>
        /// The caller must first establish IsGroupColumnOperationsPossible. Otherwise the cast can
        /// yield null and the property access throws NullReferenceException.
        /// </summary>
        private bool IsDeleteOrHideColumnPossible()
        {
            GroupSection groupSection =
                SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
            return groupSection.IsDeleteOrHideColumnPossible;
        }

        /// <summary>
        /// Get's whether the new column button is Enabled or not
        /// </summary>
        public bool IsNewColumnsEnabled
        {
            get
            {
                // defualt permissions taken into account. Standard users are disabled.
                if (!this.IsUserHasDefaultPermission)
                    return false;
                // Edit Group Section check triggers the disabling of the UI.
                if (!this.IsGroupColumnOperationsPossible)
                    return false;
                return this.UserHasPermissionToEditGraph();
            }
        }

        /// <summary>
        /// Checks only selection and lock state, with no user permission. Permission gating is left
        /// to the individual column commands that call it.
        /// </summary>
        public bool IsGroupColumnOperationsPossible
        {
            get
            {
                if (SelectedDocument == null)
                    return false;

                IDocument selectedDocument = SelectedDocument;
                if (!HasSelectedExperiment(selectedDocument))
                {
                    return false;
                }

                GroupSection groupSection = SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
                if (groupSection == null)
                    return false;

                if (IsSelectedSectionLocked)
                    return false;


                return true;
            }
        }

        /// <summary>
        /// Get's whether the hide columns button is Enabled or not
        /// </summary>
        public bool IsHideColumnsEnabled
        {
            get
            {
                // Hiding columns is also allowed for guests, unlike delete, cut and paste, which
                // require default permission.
                if (!IsUserHasDefaultPermission && !mIsGuestPermissionEnabled)
                    return false;

                if (IsSelectedSectionLocked)
                    return false;

                if (!IsGroupColumnOperationsPossible)
                    return false;

                return IsDeleteOrHideColumnPossible();
            }
        }

        /// <summary>
        /// Get's whether the paste column button is Enabled or not
        /// </summary>
        public bool IsPasteColumnEnabled
        {
            get
            {
                // default permission taken into account. Delete columns disbaled for standard users.
                if (!this.IsUserHasDefaultPermission)
                    return false;
                // Edit graph button taken as UI filter on Graph Section.
                if (!this.UserHasPermissionToEditGraph())
                    return false;
                if (!this.IsGroupColumnOperationsPossible)
                    return false;
                GroupSection groupSection = SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
                // Pasting is offered when the group section reports either a pending cut or a
                // pending copy.
                return groupSection.IsCutPasteColumnPossible || groupSection.IsCopyPasteColumnPossible;
            }
        }

        /// <summary>
        /// Get's whether the auto sixe columns button is Enabled or not
        /// </summary>
        public bool IsAutoSizeColumnsEnabled
        {
            get
            {
                // Auto sizing accepts guests as well, and after the group check it defers entirely
                // to the group section's own flag.
                if (!IsUserHasDefaultPermission && !mIsGuestPermissionEnabled)
                    return false;
                if (!IsGroupColumnOperationsPossible)
                    return false;
                GroupSection groupSection = SelectedDocument.SelectedExperiment.SingleSelectedSection as GroupSection;
                return groupSection.IsAutoSizeColumnPossible;
            }
        }

        /// <summary>
        /// Returns false for a null document or a document without a selected experiment. It does
        /// not look at section selection.
        /// </summary>
        private static bool HasSelectedExperiment(IDocument selectedDocument)
        {
            if (selectedDocument == null || selectedDocument.SelectedExperiment == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get's whether the showHide formula button is Enabled or not.
        /// </summary>
        public bool IsShowHideFormulaEnabled
        {
            // After confirming a single selected section, it inspects LastSelectedSection rather
            // than SingleSelectedSection. That section must be a summary container, unlocked,
            // selected and expanded.
            get
            {

                if (!IsUserHasDefaultPermission && !mIsGuestPermissionEnabled)
                    return false;

                if (this.IsDocumentAndSingleSectionSelected)
                {
                    var summaryBase = this.SelectedDocument.SelectedExperiment.LastSelectedSection as ISummaryContainerSection;
                    if (summaryBase == null)
                    {
                        return false;
                    }

                    if (summaryBase.IsSelectedSectionLocked)
                    {
                        return false;
                    }
                    // In comparison view, the section must also be loaded in the main view before
                    // the command becomes available.
                    if (this.SelectedDocument.IsComparisonView)
                    {
                        return summaryBase.IsSelected && summaryBase.IsSectionLoadedInMainView && this.SelectedDocument.SelectedExperiment.LastSelectedSection.IsExpanded;
                    }

                    return summaryBase.IsSelected && this.SelectedDocument.SelectedExperiment.LastSelectedSection.IsExpanded;
                }

                return false;
            }
        }

        /// <summary>
        /// Get's whether the delete note item button is Enabled or not.
        /// </summary>
        public bool IsDeleteNoteSectionItemEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission)
                    return false;

                // Deleting a note item requires an unlocked summary container in the selected,
                // expanded state, change reduction permission, and at least one selected note item
                // in its editor.
                if (this.IsDocumentAndSingleSectionSelected)
                {
                    ISummaryContainerSection summaryBase = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as ISummaryContainerSection;
                    if (summaryBase == null)
                    {
                        return false;
                    }

                    if (summaryBase.IsSelectedSectionLocked)
                    {
                        return false;
                    }

                    // True means the single selected section is a selected, expanded summary
                    // container, which must also be loaded in the main view when in comparison
                    // view. Only then may summary commands act.
                    if (this.DisableSummaryOnSectionCollapse())
                    {
                        return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ChangeReductionPermission) && summaryBase.NotesEditorViewModel.IsAnyNoteSectionItemSelected;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Get's whether the edit formula button is Enabled or not.
        /// </summary>
        public bool IsEditFormulaEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission)
                    return false;

                if (this.IsDocumentAndSingleSectionSelected)
                {
                    // The cast result is not null-tested here, but it is dereferenced only when
                    // DisableSummaryOnSectionCollapse returns true. That method returns false for
                    // the same section when it is not a summary container.
                    ISummaryContainerSection summaryBase = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as ISummaryContainerSection;
                    if (this.IsSelectedSectionLocked)
                    {
                        return false;
                    }

                    if (this.DisableSummaryOnSectionCollapse())
                    {
                        // Edit formula needs exactly one selected editor item, and that item must
                        // be a formula rather than some other movable control.
                        return summaryBase.NotesEditorViewModel.IsSingleItemSelected && summaryBase.NotesEditorViewModel.SingleSelectedItem is MovableFormulaViewModel;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Get's whether the copy summary button is Enabled or not.
        /// </summary>
        public bool IsCopySummaryEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission && !mIsGuestPermissionEnabled)
                    return false;

                // Walks the editor's controls and returns false as soon as a selected control is
                // not a formula. The result is true only if at least one control is selected and
                // every selected one is a formula. For example, two formulas selected gives true,
                // while a formula and a text item selected gives false.
                bool isFormulaSelected = false;
                if (this.IsDocumentAndSingleSectionSelected)
                {
                    ISummaryContainerSection summaryBase = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as ISummaryContainerSection;
                    if (summaryBase == null)
                    {
                        return false;
                    }

                    if (this.IsSelectedSectionLocked)
                    {
                        return false;
                    }

                    foreach (MovableControlViewModel movableControl in summaryBase.NotesEditorViewModel.MovableControls)
                    {
                        if (movableControl.IsSelected)
                        {
                            MovableFormulaViewModel formula = movableControl as MovableFormulaViewModel;
                            if (formula == null)
                            {
                                return false;
                            }
                            isFormulaSelected = formula.IsSelected;
                        }
                    }

                    // Even with formulas selected, copying is refused when the section is
                    // collapsed, deselected or not loaded in the main view in comparison view.
                    return isFormulaSelected && this.DisableSummaryOnSectionCollapse();
                }

                return false;
            }
        }

        /// <summary>
        /// Get's whether the paste summary button is Enabled or not.
        /// </summary>
        public bool IsPasteSummaryEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission)
                    return false;

                if (this.IsDocumentAndSingleSectionSelected)
                {
                    if (this.IsSelectedSectionLocked)
                    {
                        return false;
                    }

                    if (this.DisableSummaryOnSectionCollapse())
                    {
                        // Paste needs change reduction permission and a clipboard collection that
                        // exists and holds at least one formula. An empty or null collection keeps
                        // the command off.
                        bool hasPermission = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ChangeReductionPermission);
                        return hasPermission && this.ObjectClipboard.MovableFormulaViewModelCollection != null
                            && this.ObjectClipboard.MovableFormulaViewModelCollection.Count > 0;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Re-reads SingleSelectedSection itself, so callers must already have established
        /// IsDocumentAndSingleSectionSelected. It returns false for any section that is not a
        /// summary container.
        /// </summary>
        private bool DisableSummaryOnSectionCollapse()
        {
            ISummaryContainerSection summaryBase = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as ISummaryContainerSection;
            if (summaryBase == null)
            {
                return false;
            }

            if (this.SelectedDocument.IsComparisonView)
            {
                return summaryBase.IsSelected && summaryBase.IsSectionLoadedInMainView && summaryBase.IsExpanded;
            }

            return summaryBase.IsSelected && summaryBase.IsExpanded;
        }

        /// <summary>
        /// Determines whether the single selected section is locked.
        /// </summary>
        public bool IsSelectedSectionLocked
        {
            // Returns false when no single section is selected, so commands gated on "not locked"
            // are not blocked just because nothing is selected.
            get
            {
                if (this.IsDocumentAndSingleSectionSelected)
                {
                    ISection selectedSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection;
                    return selectedSection.IsSelectedSectionLocked;
                }
                return false;
            }
        }

        /// <summary>
        /// External operations of the single selected section.
        /// </summary>
        public IEnumerable<IExternalCommand> ExternalOperations
        {
            // Produces null rather than an empty sequence, so callers must test for null before
            // enumerating.
            get
            {
                // The result is null when no document, experiment or single section is selected.
                ISection selectedSection = this.SelectedDocument?.SelectedExperiment?.SingleSelectedSection;
                return selectedSection != null ? selectedSection.ExternalOperations() : null;
            }
        }

        /// <summary>
        /// Moves an experiment or a section to the position of the target item.
        /// </summary>
        public void MoveItem(ISection sourceItem, ISection targetItem)
        {
            // Both arguments are cast as section and as experiment. Which branch runs depends on
            // whether the dragged item is an experiment.
            BaseSection sourceSection = sourceItem as BaseSection;
            BaseSection targetSection = targetItem as BaseSection;
            ExperimentSection sourceExperiment = sourceItem as ExperimentSection;
            ExperimentSection targetExperiment = targetItem as ExperimentSection;
            if (sourceExperiment != null)
            {
                // When an experiment is dropped onto a section, the section's parent experiment
                // becomes the target. The target must resolve to an experiment here, because Move
                // dereferences it.
                if (targetExperiment == null && targetSection != null)
                {
                    targetExperiment = targetSection.Parent as ExperimentSection;
                }
                Move(sourceExperiment, targetExperiment);
            }
            else if (sourceSection != null && targetSection != null && sourceItem != targetItem
                && sourceItem.ParentNode.Equals(targetItem.ParentNode))
            {
                // Sections move only among siblings under the same parent node, and dropping a
                // section onto itself does nothing. Any other combination returns without change.
                Move(sourceItem, targetItem);
            }
        }

        /// <summary>
        /// Looks up both positions in the parent's leaf list and asks the target's parent node to
        /// move from the source index to the target index. For example, with leaves A, B, C and A
        /// dropped on C, it calls Move(0, 2).
        /// </summary>
        private static void Move(ISection sourceItem, ISection targetItem)
        {
            int targetIndex = targetItem.ParentNode.Leaves.IndexOf(targetItem.ThisNode);
            int sourceIndex = sourceItem.ParentNode.Leaves.IndexOf(sourceItem.ThisNode);
            targetItem.ParentNode.Move(sourceIndex, targetIndex);
        }


        /// <summary>
        /// Returns null when no document is selected, so the status images disappear. Otherwise it
        /// builds a relative URI into the application's Resources folder, for example
        /// GxPIcons/ViewStatements.png for the statement image.
        /// </summary>
        private BitmapSource GetImageFromResource(string path, string name)
        {
            if (SelectedDocument == null)
                return null;

            var resourcePath = $"/SoftMaxProApp;component/Resources/{path}/{name}.png";
            return new BitmapImage(new Uri(resourcePath, UriKind.RelativeOrAbsolute));
        }

        public BitmapSource DocumentStatusImage
        {
            get
            {
                return GetImageFromResource("GxPIcons", "Icon_GxP_Doc_Status_32x32");
            }
        }

        public BitmapSource DocumentStatementImage
        {
            get
            {
                return GetImageFromResource("GxPIcons", "ViewStatements");
            }
        }



        public string CreateReleasedProtocol
        {
            get
            {
                // Non-empty only for a document in Protocol state. With no document, the
                // null-conditional comparison is false and the empty string is returned.
                return SelectedDocument?.DocumentState == DocumentStatus.Protocol ? Properties.Resources.CreateReleasedProtocol : "";
            }
        }

        public string DocumentStatusInformation
        {
            get
            {
                // Uses the state's DisplayName for the label and falls back to an empty string
                // when no document is selected.
                return SelectedDocument != null ? SelectedDocument.DocumentState.DisplayName() : "";
            }
        }

        public string StatementInformation
        {
            get
            {
                return GetStatementInfo();
            }
        }

        public int StatementCount
        {
            get
            {
                // Counts statements by enumerating them, because only an enumerable is used here.
                // A null statement list or no document gives zero.
                int numberOfStatements = 0;
                if (SelectedDocument?.Statements != null)
                    foreach (ISoftMaxProStatement _ in SelectedDocument.Statements)
                        numberOfStatements++;

                return numberOfStatements;
            }
        }

        public int SignCount
        {
            get
            {
                // Counts only statements whose IsSigned flag is set. It gives zero under the same
                // null conditions as StatementCount.
                int numberOfSignedStatements = 0;
                if (SelectedDocument?.Statements != null)
                    foreach (ISoftMaxProStatement item in SelectedDocument.Statements)
                        if (item.IsSigned)
                            numberOfSignedStatements++;

                return numberOfSignedStatements;
            }
        }

        /// <summary>
        /// Builds the statement summary. With 3 statements of which 1 is signed, the result is "3
        /// &lt;Statements&gt; (1 &lt;Signed&gt;)". With 3 of 3 signed, the bracket holds the
        /// AllSigned text. With zero statements the NoStatements text is kept, even though 0 equals
        /// 0 sets the AllSigned text in the intermediate value.
        /// </summary>
        private string GetStatementInfo()
        {
            string information = Properties.Resources.NoStatements;

            int numberOfSignedStatemens = SignCount;
            int numberOfStatemens = StatementCount;
            string signStatusInformation = string.Empty;
            if (this.SelectedDocument != null)
                if (this.SelectedDocument.Statements != null)
                {
                    signStatusInformation = string.Format(CultureInfo.CurrentCulture,
                        "{0} {1}", numberOfSignedStatemens, Properties.Resources.Signed);
                    if (numberOfSignedStatemens == numberOfStatemens)
                    {
                        signStatusInformation = Properties.Resources.AllSigned;
                    }
                    if (numberOfStatemens != 0)
                    {
                        information = string.Format(CultureInfo.CurrentCulture,
                            "{0} {1} ({2})", numberOfStatemens, Properties.Resources.Statements, signStatusInformation);
                    }
                }

            return information;
        }

        /// <summary>
        /// Defaults to visible. The setter raises PropertyChanged on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        private bool isDocumentTreeVisible = true;
        /// <summary>
        /// Document Tree visibility in the UI.
        /// </summary>
        public bool IsDocumentTreeVisible
        {
            get { return this.isDocumentTreeVisible; }
            set
            {
                this.isDocumentTreeVisible = value;
                this.OnPropertyChanged("IsDocumentTreeVisible");
            }
        }

        /// <summary>
        /// Section lock item visiblity in the UI.
        /// </summary>
        public bool IsSectionLockVisible
        {
            get
            {
                // The section lock item is shown only when the plugin reports a GxP menu. Whether
                // it is enabled is decided separately by IsSectionLockEnabled.
                return SoftMaxProGxP.HasGxPMenu;
            }
        }

        /// <summary>
        /// Get's whether the new formula button is Enabled or not.
        /// </summary>
        public bool IsNewFormulaEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission)
                    return false;

                // Requires an unlocked summary container as the single selected section, which
                // must be selected and expanded.
                if (this.IsDocumentAndSingleSectionSelected) // if statement to check document exists
                {
                    ISummaryContainerSection summaryBase = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as ISummaryContainerSection;

                    if (summaryBase == null)
                    {
                        return false;
                    }

                    if (summaryBase.IsSelectedSectionLocked)
                    {
                        return false;
                    }
                    // In comparison view the result depends on selection, main-view loading and
                    // expansion, and change reduction permission is not consulted. In the normal
                    // view that permission is required.
                    if (this.SelectedDocument.IsComparisonView)
                    {
                        return summaryBase.IsSelected && summaryBase.IsSectionLoadedInMainView && summaryBase.IsExpanded;
                    }
                    else
                    {
                        return summaryBase.IsSelected && summaryBase.IsExpanded && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ChangeReductionPermission);
                    }
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Get's whether the new graph button is Enabled or not.
        /// </summary>
        public bool IsNewGraphButtonEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission) return false;

                // A new graph needs default permission, an open document with a selected
                // experiment, and graph edit permission. It does not look at section selection or
                // lock state.
                return SelectedDocument != null
                    && SelectedDocument.SelectedExperiment != null
                    && UserHasPermissionToEditGraph();
            }
        }

        /// <summary>
        /// Get's whether the graph button is Enabled or not.
        /// </summary>
        public bool IsEditGraphButtonEnabled
        {
            // Each graph-editing button is off while the single selected section is locked, and
            // otherwise follows UserHasPermissionToEditGraph.
            get { return !this.IsSelectedSectionLocked && UserHasPermissionToEditGraph();; }
        }

        /// <summary>
        /// Get's whether the graph appearance button is Enabled or not.
        /// </summary>
        public bool IsGraphAppearanceButtonEnabled
        {
            get { return !this.IsSelectedSectionLocked && UserHasPermissionToEditGraph(); }
        }

        /// <summary>
        /// Get's whether the graph settings button is Enabled or not.
        /// </summary>
        public bool IsGraphSettingsButtonEnabled
        {
            get { return !this.IsSelectedSectionLocked && UserHasPermissionToEditGraph(); }
        }

        /// <summary>
        /// Get's whether the graph export button is Enabled or not.
        /// </summary>
        public bool IsGraphExportButtonEnabled
        {
            get { return !this.IsSelectedSectionLocked && UserHasPermissionToEditGraph(); }
        }

        private DocumentModelWrapper.GraphType mSelectedGraphType;
        public DocumentModelWrapper.GraphType SelectedGraphType
        {
            // The order is: store the value, raise PropertyChanged, raise
            // OnSelectedGraphTypeChangedEventHandler, then forward to the ribbon tabs view model.
            // Handlers therefore already read the new value from this property.
            set
            {
                mSelectedGraphType = value;
                this.OnPropertyChanged("SelectedGraphType");
                if (this.OnSelectedGraphTypeChangedEventHandler != null)
                {
                    this.OnSelectedGraphTypeChangedEventHandler(this, new EventArgs());
                }
                if (this.VisibleTabsRibbonViewModel != null)
                {
                    this.VisibleTabsRibbonViewModel.SelectedGraphType = value;
                }
            }
            get
            {
                return this.mSelectedGraphType;
            }
        }


        /// <summary>
        /// Get's whether the graph header is Enabled or not.
        /// </summary>
        public bool IsGraphHeaderEnabled
        {
            get { return this.UserHasPermissionToEditGraph(); }
        }

        /// <summary>
        /// Permission to edit graph.
        /// </summary>
        /// <returns> True if has permission else false. </returns>
        public bool UserHasPermissionToEditGraph()
        {
            // Graph edit permission means default permission plus change reduction permission.
            // Many commands that are not graph commands use it as their gate, including column
            // edits and renaming.
            if (!IsUserHasDefaultPermission)
                return false;

            return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ChangeReductionPermission);
        }

        /// <summary>
        /// Get's whether the reader settings button is Enabled or not.
        /// </summary>
        public bool IsSettingsButtonEnabled
        {
            get
            {
                // Reader settings need a single selected section, and IsEditSettingsPermitted
                // decides the rest. A section that is not a plate or cuvette set becomes null
                // after the cast and returns false.
                if (!this.IsDocumentAndSingleSectionSelected)
                {
                    return false;
                }
                var plateOrCuvetteSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                return IsEditSettingsPermitted(plateOrCuvetteSection);
            }
        }

        /// <summary>
        /// Plate reader settings follow the general settings rule exactly.
        /// </summary>
        public bool IsPlateReaderSettingsButtonEnabled
        {
            get
            {
                return IsSettingsButtonEnabled;
            }
        }

        /// <summary>
        /// Get's whether the cuvette reader settings button is Enabled or not.
        /// </summary>
        public bool IsCuvetteReaderSettingsButtonEnabled
        {
            get
            {
                // Null-conditional reads make the getter return false, rather than throw, when no
                // document, experiment or plate or cuvette section is selected.
                var plateOrCuvetteSection = this.SelectedDocument?.SelectedExperiment?.SingleSelectedSection as PlateOrCuvetteSetSection;
                if (plateOrCuvetteSection == null)
                    return false;

                bool hasEmptyPlateOrCuvetteReadingPermission = this.SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ReadPlatePermission);
                // A section that already holds data needs read plate permission before its
                // settings can change, because changing them may lead to the data being read
                // again.
                if (plateOrCuvetteSection.HasData && !hasEmptyPlateOrCuvetteReadingPermission)
                    return false;

                // Cuvette settings also require the read controller to report that cuvettes can be
                // read, on top of the general settings rule.
                return this.DocumentController.ReadController.CanReadCuvettes() && IsSettingsButtonEnabled;
            }
        }

        /// <summary>
        /// Get's whether the mask button is Enabled or not.
        /// </summary>
        public bool IsMaskButtonEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission)
                    return false;

                // Masking needs default permission, an unlocked single selected plate or cuvette
                // set that allows masking, and change well mask permission.
                if (this.IsDocumentAndSingleSectionSelected)
                {
                    var plateOrCuvetteSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                    if (plateOrCuvetteSection != null)
                        return plateOrCuvetteSection.IsMaskEnabled() && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ChangeWellMaskPermission)
                            && !plateOrCuvetteSection.IsSelectedSectionLocked;
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Get's whether the zoom button is Enabled or not.
        /// </summary>
        public bool IsZoomButtonEnabled
        {
            get
            {
                // Zoom is available to guests as well. Beyond that it defers to the plate or
                // cuvette section's own zoom flag.
                if (!IsUserHasDefaultPermission && !mIsGuestPermissionEnabled)
                    return false;

                if (this.IsDocumentAndSingleSectionSelected)
                {
                    var plateOrCuvetteSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                    if (plateOrCuvetteSection != null)
                        return plateOrCuvetteSection.IsZoomEnabled();
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Get's whether the 3D graph button is Enabled or not.
        /// </summary>
        public bool Is3DGraphButtonEnabled
        {
            get
            {
                // The first test exits only for an unlocked selection when the user has no default
                // permission. A locked selection passes it but is rejected by the lock test below,
                // so the net rule is default permission plus an unlocked plate or cuvette section.
                if (!IsSelectedSectionLocked && !IsUserHasDefaultPermission)
                    return false;

                if (this.IsDocumentAndSingleSectionSelected)
                {
                    var plateOrCuvetteSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                    if (plateOrCuvetteSection != null && !plateOrCuvetteSection.IsSelectedSectionLocked)
                        return plateOrCuvetteSection.Is3DGraphEnabled();
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Get's whether the open TIF image button is Enabled or not.
        /// </summary>
        public bool IsOpenTifImageButtonEnabled
        {
            get
            {
                // Follows the same pattern as the 3D graph button. A locked section fails at the
                // lock test below, so the result needs default permission and an unlocked plate or
                // cuvette section that allows opening a TIF image.
                if (!IsSelectedSectionLocked && !IsUserHasDefaultPermission)
                    return false;

                if (this.IsDocumentAndSingleSectionSelected)
                {
                    var plateOrCuvetteSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                    if (plateOrCuvetteSection != null && !plateOrCuvetteSection.IsSelectedSectionLocked)
                        return plateOrCuvetteSection.IsOpenTifImageEnabled();
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Determines if the reader settings button is enabled or not.
        /// Permission && (CuvetteSection is not - null &&
        /// SelectedSection is not locked && Datafile no data present or user has ReadEmptyPlateOrCuvettePermission
        /// ) || PlateSection is not - null && ( IsReading ==> false)
        /// </summary>
        /// <returns> true if successfully corresponding edit </returns>
        public bool IsEditSettingsPermitted(PlateOrCuvetteSetSection plateOrCuvetteSection)
        {
            // Accepts a null section and returns false for it. Default permission and instrument
            // settings permission are checked before the section itself is looked at.
            if (!IsUserHasDefaultPermission || !SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.UseInstSettingPermission))
                return false;
            // A locked section, or one whose read is running, cannot have its settings edited.
            if (plateOrCuvetteSection == null || plateOrCuvetteSection.IsSelectedSectionLocked || plateOrCuvetteSection.IsReading)
                return false;
            bool hasEmptyPlateOrCuvetteReadingPermission = this.SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ReadPlatePermission);
            // Data already present requires read plate permission. A section without data needs no
            // read permission at this point.
            if (plateOrCuvetteSection?.HasData == true && !hasEmptyPlateOrCuvetteReadingPermission)
                return false;
            return true;
        }

        /// <summary>
        /// Determines whether the section image enabled, when user clicks on button add section
        /// image.
        /// Permission && (SelectedSection (Not empty) && (Is Not Section locked or NotesUI || MouseClickPointIsAvailable)
        /// || (SelectedDocument.IsComparisonView && SelectedSection.IsSelected && SelectedSection.IsSectionLoadedInMainView && SelectedSection.IsExpanded))
        /// </summary>
        /// <returns>return true if the button is enabled else false </returns>
        public bool IsAddSectionImageButtonEnabled
        {
            get
            {
                return CanAddSectionImageOrAddImageButtonEnable();
            }
        }


        /// <summary>
        /// An image can be added only to an unlocked, selected, expanded summary container whose
        /// notes UI exists and reports a mouse click point. Without a click point there is no
        /// position for the image.
        /// </summary>
        private bool CanAddSectionImageOrAddImageButtonEnable()
        {
            if (!IsUserHasDefaultPermission)
                return false;

            if (this.IsDocumentAndSingleSectionSelected)
            {
                ISummaryContainerSection summaryBase = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as ISummaryContainerSection;
                if (summaryBase == null)
                {
                    return false;
                }

                if (summaryBase.IsSelectedSectionLocked)
                {
                    return false;
                }
                if (summaryBase.NotesUI == null)
                {
                    return false;
                }

                // In comparison view the section must also be loaded in the main view. The click
                // point requirement applies in both views.
                if (this.SelectedDocument.IsComparisonView)
                {
                    return summaryBase.IsSelected && summaryBase.IsSectionLoadedInMainView && summaryBase.IsExpanded && summaryBase.NotesUI.IsMouseClickPointAvailable;
                }
                else
                {
                    return summaryBase.IsSelected && summaryBase.IsExpanded && summaryBase.NotesUI.IsMouseClickPointAvailable;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// True only when a single section is selected and it is a CuvetteSetSection.
        /// </summary>
        public bool IsSelectedSectionIsCuvetteSetSection()
        {
            if (IsDocumentAndSingleSectionSelected)
            {
                ISection selectedSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection;
                if (selectedSection as CuvetteSetSection == null)
                    return false;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Determines whether the section selected is a Plate or Cuvette Section or not.
        /// </summary>
        /// <returns>return true if the Seected Section is a plate section else returns false </returns>
        public bool IsSelectedSectionIsPlateOrCuvetteSection()
        {
            // True only when a single section is selected and it is a PlateOrCuvetteSetSection. No
            // selection gives false.
            if (IsDocumentAndSingleSectionSelected)
            {
                ISection selectedSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection;
                if (selectedSection as PlateOrCuvetteSetSection == null)
                    return false;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false when the single selected section has no SectionBaseUi, or when nothing
        /// single is selected. A selected section with a UI returns true.
        /// </summary>
        private bool IsSingleSelectedSectionHasUI()
        {
            if (this.IsDocumentAndSingleSectionSelected)
            {
                ISection selectedSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection;
                if (selectedSection != null && selectedSection.SectionBaseUi == null)
                {
                    return false;
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// Combines the type test and the UI test. Template, reduction and display editing all
        /// start from this check.
        /// </summary>
        private bool IsSelectedPlateOrCuvetteSectionHasUI
        {
            get
            {
                return (this.IsSelectedSectionIsPlateOrCuvetteSection() &&
                    this.IsSingleSelectedSectionHasUI());
            }
        }

        /// <summary>
        /// Determines one of the plate section control is enabled or not.
        /// iey if the plate ui is there and section is not locked
        /// </summary>
        /// <returns>true if the button is enabled.</returns>
        public bool IsPlateSectionOperationPossible
        {
            // Accepts plate sections only, not cuvette sets. The section must also have a UI and
            // be unlocked.
            get
            {
                return (this.IsSelectedSectionIsPlateSection() &&
                    this.IsSingleSelectedSectionHasUI() && !this.IsSelectedSectionLocked);
            }
        }

        /// <summary>
        /// Determines if selected section is plate section or not.
        /// </summary>
        /// <returns>true if section is plate section.</returns>
        public bool IsSelectedSectionIsPlateSection()
        {
            // Returns true only when the single selected section is a PlateSection.
            if (IsDocumentAndSingleSectionSelected)
            {
                ISection selectedSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection;
                if (selectedSection as PlateSection == null)
                    return false;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Graph type buttons follow the same rule as the other graph buttons: an unlocked
        /// selection and graph edit permission.
        /// </summary>
        public bool IsGraphTypeButtonsEnabled
        {
            get
            {
                return !IsSelectedSectionLocked && UserHasPermissionToEditGraph();
            }
        }

        /// <summary>
        /// Get's whether the paste button is Enabled or not (Copy Well(s) in Plate set).
        /// </summary>
        public bool IsPlateCloneEnabled
        {
            get
            {
                // Cloning wells needs default permission and instrument settings permission before
                // the selected section is examined.
                if (!IsUserHasDefaultPermission || !this.SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.UseInstSettingPermission))
                {
                    return false;
                }
                else
                {
                    if (this.IsSelectedSectionIsPlateSection())
                    {
                        // The direct cast is valid because IsSelectedSectionIsPlateSection has
                        // just confirmed that the section is a PlateSection. Cloning is refused
                        // while that plate is reading.
                        if (!((PlateSection)this.SelectedDocument.SelectedExperiment.SingleSelectedSection).IsReading)
                        {
                            var plateSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                            // When the second cast yields a section, its own clone flag decides.
                            // Otherwise the getter returns true.
                            if (plateSection != null) return plateSection.IsPlateCloneEnabled();

                            return true;
                        }
                    }
                    return false;
                }

            }
        }

        /// <summary>
        /// Determines if the AutoRead button is Enabled or not.
        /// </summary>
        public bool IsAutoReadEnabled
        {
            get
            {
                if (!IsUserHasDefaultPermission)
                    return false;
                if (this.SelectedDocument == null)
                    return false;

                // Any read in progress disables auto read, whichever plate is being read.
                if (this.DocumentController.ReadController.ReadIsInProgress())
                    return false;
                // Auto read is offered only for a single selected plate section. Cuvette sets are
                // not included.
                return IsSelectedSectionIsPlateSection();
            }
        }

        /// <summary>
        /// Determines if the palte stacker enabled or not.
        /// </summary>
        public bool IsPlateStackerEnabled
        {
            get
            {
                // Reads the stored login flag only. It does not recompute permissions or look at
                // any document.
                return IsUserLoggedIn;
            }
        }

        /// <summary>
        /// Determines if automation mode is enabled or not.
        /// </summary>
        public bool IsAutomationModeEnabled
        {
            get
            {
                // Automation mode needs an unlocked selection, or no single selection at all,
                // together with default permission.
                return !IsSelectedSectionLocked && IsUserHasDefaultPermission;
            }
        }

        /// <summary>
        /// Determines whether the Template control is enabled or not.
        /// </summary>
        public bool IsTemplateEditPossible
        {
            get
            {
                // Template editing needs a plate or cuvette section with a UI, no lock, and
                // IsTemplateEditorEnabled, which adds default permission and the section's own
                // template flag.
                return this.IsSelectedPlateOrCuvetteSectionHasUI &&
                    !this.IsSelectedSectionLocked && IsTemplateEditorEnabled;
            }
        }

        /// <summary>
        /// Determines whether the Reduction control is enabled or not.
        /// </summary>
        public bool IsReductionEditPossible
        {
            get
            {
                if (!IsUserHasDefaultPermission)
                    return false;
                // Requires a plate or cuvette section with a UI, no lock, and change reduction
                // permission before any external data is considered.
                bool enable = this.IsSelectedPlateOrCuvetteSectionHasUI &&
                    !this.IsSelectedSectionLocked && this.SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ChangeReductionPermission);

                if (!enable)
                    return false;

                return IsExternalReductionPossible();
            }
        }

        /// <summary>
        /// Non-plate sections always pass. For plates, the external data id starts from
        /// DefaultExternalDataId and is replaced by the attached external data's ID when one
        /// exists. An empty id passes. Otherwise the first plugin command registered for that id
        /// decides, and no plugin means false.
        /// </summary>
        private bool IsExternalReductionPossible()
        {
            PlateSection section = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateSection;
            // If not a plate section, return true
            if (section == null)
                return true;

            // If external data exists
            string externalDataId = section.DefaultExternalDataId;
            if (section.GetExternalData() != null)
                externalDataId = section.GetExternalData().ID;

            if (string.IsNullOrEmpty(externalDataId))
            {
                return true;
            }
            else
            {
                // A plugin manager utility is generated on each call, and the command is looked up
                // again every time the getter runs.
                IPluginManagerUtility pluginManager = PluginManagerUtility.Generate();
                IExternalDataReductionCommand command =
                    pluginManager.GetFirstPlugin<IExternalDataReductionCommand>(externalDataId);
                if (command == null)
                    return false;
                else
                    return command.CanExecute(ExternalOperationParam.Generate(section.GetPlateInfo(),
                        section.GetExternalData(), ViewControllerHelper.Convert(section.SelectedWellsOrCuvettes)));
            }
        }

        /// <summary>
        /// Determines whether the Display control is enabled or not.
        /// </summary>
        public bool IsDisplayEditPossible
        {
            get
            {
                // Display editing accepts guests as well as users with default permission. It
                // needs a plate or cuvette section with a UI and no lock.
                bool enable = (IsUserHasDefaultPermission || mIsGuestPermissionEnabled)
                   && this.IsSelectedPlateOrCuvetteSectionHasUI
                   && !this.IsSelectedSectionLocked;

                if (!enable)
                    return false;

                return IsExternalDisplayEditPossible();
            }
        }

        /// <summary>
        /// Resolves the external data id the same way as the reduction check. Any non-empty id
        /// disables display editing, and no plugin is consulted.
        /// </summary>
        private bool IsExternalDisplayEditPossible()
        {
            PlateSection section = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateSection;
            // If not a plate section, return true
            if (section == null)
                return true;

            // If external data exists
            string externalDataId = section.DefaultExternalDataId;
            if (section.GetExternalData() != null)
                externalDataId = section.GetExternalData().ID;

            if (string.IsNullOrEmpty(externalDataId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The enabled flags for the formatting tools all start true. Their setters raise
        /// PropertyChanged on every assignment, and EnableFormating sets them together.
        /// </summary>
        private bool mIsFormattingSubscriptEnabled = true;
        public bool IsFormattingSubscriptEnabled
        {
            get { return this.mIsFormattingSubscriptEnabled; }
            set
            {
                this.mIsFormattingSubscriptEnabled = value;
                this.OnPropertyChanged("IsFormattingSubscriptEnabled");
            }
        }

        private bool mIsFormattingSuperscriptEnabled = true;
        public bool IsFormattingSuperscriptEnabled
        {
            get { return this.mIsFormattingSuperscriptEnabled; }
            set
            {
                this.mIsFormattingSuperscriptEnabled = value;
                this.OnPropertyChanged("IsFormattingSuperscriptEnabled");
            }
        }

        private bool mIsBulletPointFormattingEnabled = true;
        public bool IsBulletPointFormattingEnabled
        {
            get { return this.mIsBulletPointFormattingEnabled; }
            set
            {
                this.mIsBulletPointFormattingEnabled = value;
                this.OnPropertyChanged("IsBulletPointFormattingEnabled");
            }
        }

        private bool mIsNumericPointFormattingEnabled = true;
        public bool IsNumericPointFormattingEnabled
        {
            get { return this.mIsNumericPointFormattingEnabled; }
            set
            {
                this.mIsNumericPointFormattingEnabled = value;
                this.OnPropertyChanged("IsNumericPointFormattingEnabled");
            }
        }

        private bool mIsUndoEnabled = true;
        public bool IsUndoEnabled
        {
            get { return this.mIsUndoEnabled; }
            set
            {
                this.mIsUndoEnabled = value;
                this.OnPropertyChanged("IsUndoEnabled");
            }
        }

        private bool mIsRedoEnabled = true;
        public bool IsRedoEnabled
        {
            get { return this.mIsRedoEnabled; }
            set
            {
                this.mIsRedoEnabled = value;
                this.OnPropertyChanged("IsRedoEnabled");
            }
        }

        private bool mIsAlignmentFormattingEnabled = true;
        public bool IsAlignmentFormattingEnabled
        {
            get { return this.mIsAlignmentFormattingEnabled; }
            set
            {
                this.mIsAlignmentFormattingEnabled = value;
                this.OnPropertyChanged("IsAlignmentFormattingEnabled");
            }
        }

        /// <summary>
        /// The checked-state flags raise PropertyChanged only when the value actually changes, so
        /// repeated updates from the note editor do not cause redundant notifications.
        /// </summary>
        private bool mIsFormattingBoldChecked = false;
        public bool IsFormattingBoldChecked
        {
            get { return mIsFormattingBoldChecked; }
            set
            {
                if (this.mIsFormattingBoldChecked != value)
                {
                    this.mIsFormattingBoldChecked = value;
                    this.OnPropertyChanged("IsFormattingBoldChecked");
                }
            }
        }

        private bool mIsFormattingItalicsChecked = false;
        public bool IsFormattingItalicChecked
        {
            get { return mIsFormattingItalicsChecked; }
            set
            {
                if (this.IsFormattingItalicChecked != value)
                {
                    this.mIsFormattingItalicsChecked = value;
                    this.OnPropertyChanged("IsFormattingItalicChecked");
                }
            }
        }

        private bool mIsFormattingUnderlineChecked = false;
        public bool IsFormattingUnderlineChecked
        {
            get { return mIsFormattingUnderlineChecked; }
            set
            {
                if (this.IsFormattingUnderlineChecked != value)
                {
                    this.mIsFormattingUnderlineChecked = value;
                    this.OnPropertyChanged("IsFormattingUnderlineChecked");
                }
            }
        }

        private bool mIsFormattingSubscriptChecked = false;
        public bool IsFormattingSubscriptChecked
        {
            get { return mIsFormattingSubscriptChecked; }
            set
            {
                if (this.mIsFormattingSubscriptChecked != value)
                {
                    this.mIsFormattingSubscriptChecked = value;
                    this.OnPropertyChanged("IsFormattingSubscriptChecked");
                }
            }
        }

        private bool mIsFormattingSuperscriptChecked = false;
        public bool IsFormattingSuperscriptChecked
        {
            get { return mIsFormattingSuperscriptChecked; }
            set
            {
                if (this.mIsFormattingSuperscriptChecked != value)
                {
                    this.mIsFormattingSuperscriptChecked = value;
                    this.OnPropertyChanged("IsFormattingSuperscriptChecked");
                }
            }
        }

        private bool mIsFormattingLeftJustifyChecked = false;
        public bool IsFormattingLeftJustifyChecked
        {
            get { return mIsFormattingLeftJustifyChecked; }
            set
            {
                if (this.mIsFormattingLeftJustifyChecked != value)
                {
                    this.mIsFormattingLeftJustifyChecked = value;
                    this.OnPropertyChanged("IsFormattingLeftJustifyChecked");
                }
            }
        }

        private bool mIsFormattingRightJustifyChecked = false;
        public bool IsFormattingRightJustifyChecked
        {
            get { return mIsFormattingRightJustifyChecked; }
            set
            {
                if (this.mIsFormattingRightJustifyChecked != value)
                {
                    this.mIsFormattingRightJustifyChecked = value;
                    this.OnPropertyChanged("IsFormattingRightJustifyChecked");
                }
            }
        }

        private bool mIsFormattingCenterJustifyChecked = false;
        public bool IsFormattingCenterJustifyChecked
        {
            get { return mIsFormattingCenterJustifyChecked; }
            set
            {
                if (this.mIsFormattingCenterJustifyChecked != value)
                {
                    this.mIsFormattingCenterJustifyChecked = value;
                    this.OnPropertyChanged("IsFormattingCenterJustifyChecked");
                }
            }
        }

        private bool mIsFormattingFullJustifyChecked = false;
        public bool IsFormattingFullJustifyChecked
        {
            get { return this.mIsFormattingFullJustifyChecked; }
            set
            {
                if (this.mIsFormattingFullJustifyChecked != value)
                {
                    this.mIsFormattingFullJustifyChecked = value;
                    this.OnPropertyChanged("IsFormattingFullJustifyChecked");
                }
            }
        }

        /// <summary>
        /// A null font name is ignored and the previous name is kept, so a selection without a
        /// single font family does not clear the box.
        /// </summary>
        private string mSelectedFontName;
        public string SelectedFontName
        {
            get { return this.mSelectedFontName; }
            set
            {
                if (value != null)
                {
                    this.mSelectedFontName = value;
                    this.OnPropertyChanged("SelectedFontName");
                }
            }
        }

        /// <summary>
        /// Color and font size notify on every assignment, with no comparison against the current
        /// value.
        /// </summary>
        private Color mSelectedColor;
        public Color SelectedColor
        {
            get { return this.mSelectedColor; }
            set
            {
                this.mSelectedColor = value;
                this.OnPropertyChanged("SelectedColor");
            }
        }

        private double mSelectedFontSize;
        public double SelectedFontSize
        {
            get { return this.mSelectedFontSize; }
            set
            {
                this.mSelectedFontSize = value;
                this.OnPropertyChanged("SelectedFontSize");
            }
        }

        private bool mIsBulletsChecked;
        public bool IsBulletsChecked
        {
            get { return this.mIsBulletsChecked; }
            set
            {
                if (this.mIsBulletsChecked != value)
                {
                    this.mIsBulletsChecked = value;
                    this.OnPropertyChanged("IsBulletsChecked");
                }
            }
        }

        private bool mIsNumberingChecked;
        public bool IsNumberingChecked
        {
            get { return this.mIsNumberingChecked; }
            set
            {
                if (this.mIsNumberingChecked != value)
                {
                    this.mIsNumberingChecked = value;
                    this.OnPropertyChanged("IsNumberingChecked");
                }
            }
        }

        /// <summary>
        /// Chat panel visibility is plain UI state. Nothing else in this class reads it.
        /// </summary>
        private bool mIsChatPanelVisible;
        public bool IsChatPanelVisible
        {
            get { return mIsChatPanelVisible; }
            set
            {
                mIsChatPanelVisible = value;
                OnPropertyChanged("IsChatPanelVisible");
            }
        }

        /// <summary>
        /// Created in the constructor and never replaced, so this getter returns the same instance
        /// for the controller's lifetime.
        /// </summary>
        private VisibleTabsRibbonViewModel mVisibleTabsRibbonViewModel;
        public VisibleTabsRibbonViewModel VisibleTabsRibbonViewModel
        {
            get { return mVisibleTabsRibbonViewModel; }
        }

        /// <summary>
        /// This is the guard used by most single-section getters. When it returns true,
        /// SelectedDocument.SelectedExperiment.SingleSelectedSection can be read without a null
        /// reference.
        /// </summary>
        public bool IsDocumentAndSingleSectionSelected
        {
            get
            {
                return this.SelectedDocument != null && this.SelectedDocument.SelectedExperiment != null
                    && this.SelectedDocument.SelectedExperiment.SingleSelectedSection != null;
            }
        }

        /// <summary>
        /// Without default permission, every formatting tool is disabled and the checked states are
        /// left as they were. Otherwise tools are enabled unless a formula is being edited, and
        /// each non-null property from the editor is copied across. A null property means the
        /// current value is kept.
        /// </summary>
        public void SetNewNoteSelectionProperties(NoteEditorEventArgs newNoteEditorProperties)
        {
            if (!IsUserHasDefaultPermission)
            {
                this.EnableFormating(false);
            }
            else
            {
                this.EnableDisableFormatting();
                if (newNoteEditorProperties.Bold != null)
                {
                    this.IsFormattingBoldChecked = newNoteEditorProperties.Bold.Value;
                }
                if (newNoteEditorProperties.Italic != null)
                {
                    this.IsFormattingItalicChecked = newNoteEditorProperties.Italic.Value;
                }
                if (newNoteEditorProperties.Underline != null)
                {
                    this.IsFormattingUnderlineChecked = newNoteEditorProperties.Underline.Value;
                }
                if (newNoteEditorProperties.Subscript != null)
                {
                    this.IsFormattingSubscriptChecked = newNoteEditorProperties.Subscript.Value;
                }
                if (newNoteEditorProperties.Superscript != null)
                {
                    this.IsFormattingSuperscriptChecked = newNoteEditorProperties.Superscript.Value;
                }
                if (newNoteEditorProperties.AlignLeft != null)
                {
                    this.IsFormattingLeftJustifyChecked = newNoteEditorProperties.AlignLeft.Value;
                }
                if (newNoteEditorProperties.AlignCenter != null)
                {
                    this.IsFormattingCenterJustifyChecked = newNoteEditorProperties.AlignCenter.Value;
                }
                if (newNoteEditorProperties.AlignRight != null)
                {
                    this.IsFormattingRightJustifyChecked = newNoteEditorProperties.AlignRight.Value;
                }
                if (newNoteEditorProperties.AlignJustify != null)
                {
                    this.IsFormattingFullJustifyChecked = newNoteEditorProperties.AlignJustify.Value;
                }
                if (newNoteEditorProperties.FontFamily != null)
                {
                    this.SelectedFontName = newNoteEditorProperties.FontFamily;
                }
                if (newNoteEditorProperties.FontSize != null)
                {
                    this.SelectedFontSize = newNoteEditorProperties.FontSize.Value;
                }
                if (newNoteEditorProperties.Bullets != null)
                {
                    this.IsBulletsChecked = newNoteEditorProperties.Bullets.Value;
                }
                if (newNoteEditorProperties.Numbering != null)
                {
                    this.IsNumberingChecked = newNoteEditorProperties.Numbering.Value;
                }

                if (newNoteEditorProperties.Color != null)
                {
                    // The color is converted through its text form by the WPF ColorConverter,
                    // which throws for text it cannot parse as a color.
                    this.SelectedColor = (Color)ColorConverter.ConvertFromString(newNoteEditorProperties.Color.ToString());
                }
            }
        }

        /// <summary>
        /// Formatting is the inverse of IsEditFormulaEnabled. When a single formula item is
        /// selected for editing, the rich-text tools are turned off.
        /// </summary>
        private void EnableDisableFormatting()
        {
            bool? isEnabled = !IsEditFormulaEnabled;
            this.EnableFormating(isEnabled);
        }

        /// <summary>
        /// Both callers pass a non-null value, so reading Value cannot throw here. Each flag's
        /// setter raises its own PropertyChanged.
        /// </summary>
        private void EnableFormating(bool? isEnabled)
        {
            this.IsFormattingSubscriptEnabled = isEnabled.Value;
            this.IsFormattingSuperscriptEnabled = isEnabled.Value;
            this.IsUndoEnabled = isEnabled.Value;
            this.IsRedoEnabled = isEnabled.Value;
            this.IsBulletPointFormattingEnabled = isEnabled.Value;
            this.IsNumericPointFormattingEnabled = isEnabled.Value;
            this.IsAlignmentFormattingEnabled = isEnabled.Value;
        }

        #region IDisposable
        /// <summary>
        /// Dispose all the resources
        /// </summary>
        public void Dispose()
        {
            // Follows the standard dispose pattern. Finalization is suppressed because the event
            // subscriptions are released here.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        private void Dispose(bool disposing)
        {
            // The disposed flag stops a second Dispose call from unsubscribing or disposing again.
            if (!disposed)
            {
                if (disposing)
                {
                    if (mVisibleTabsRibbonViewModel != null)
                    {
                        mVisibleTabsRibbonViewModel.Dispose();
                    }
                    this.UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Detaches only from the document that is selected right now. That is the one the
        /// constructor or the last selection change subscribed to.
        /// </summary>
        private void UnsubscribeEvents()
        {
            this.mVisibleTabsRibbonViewModel.Dispose();
            this.DocumentController.DocumentSelectionChanged -= this.OnDocumentSelectionChanged;
            if (this.SelectedDocument != null)
            {
                this.SelectedDocument.ExperimentListModified -= this.OnExperimentListModified;
                this.SelectedDocument.SectionSelectionModified -= this.OnSectionSelectionModified;
            }
            this.DocumentController.ReadController.ReaderStarted -= this.ReadController_ReaderStarted;
        }
        #endregion

        /// <summary>
        /// Edit layout permission.
        /// </summary>
        public bool IsEditLayoutPossible
        {
            get
            {
                // Layout editing needs default permission and the group layout permission.
                return IsUserHasDefaultPermission && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ModifyGroupLayoutPermission);
            }
        }

        /// <summary>
        /// Delete section permission for Group section
        /// </summary>
        private bool UserHasPermissionToDeleteGroupSection
        {
            // Used by CanDuplicateSection for group sections. Unlike most checks, it does not
            // include default permission.
            get { return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ModifyGroupLayoutPermission); }
        }

        /// <summary>
        /// Delete section permission for Note section
        /// </summary>
        private bool UserHasPermissionToDeleteNoteSection
        {
            // Used by CanDuplicateSection for note sections. Like the group check, it tests only
            // the plugin permission.
            get { return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.EditNotesPermission); }
        }

        public bool UserHasPermissionToReadEmptyPlateOrCuvette
        {
            get
            {
                // Reading empty sections and reading sections with data are decided by the same
                // read plate permission.
                return UserHasPermissionToReadPlateOrCuvette;
            }
        }

        public bool UserHasPermissionToReadPlateOrCuvette
        {
            get
            {
                bool canReadPlateOrCuvette = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ReadPlatePermission);
                return canReadPlateOrCuvette;
            }
        }

        /// <summary>
        /// Get Edit permission for Group section.
        /// </summary>
        public bool UserHasPermissionToEditGroupSection
        {
            // Editing a group section needs default permission, an unlocked selection and the
            // group properties permission.
            get { return IsUserHasDefaultPermission && !IsSelectedSectionLocked && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ModifyGroupPropertiesPermission); }
        }

        /// <summary>
        /// Get Save to File permission.
        /// </summary>
        public bool IsSaveButtonEnabled
        {
            get
            {
                // Saving depends only on the save data files permission. It does not require an
                // open document.
                return IsUserHasPermissionToSaveDataFile;
            }
        }

        public bool IsUserHasPermissionToSaveDataFile
        {
            get
            {
                return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission);
            }
        }


        public bool IsSaveAsButtonEnabled
        {
            get
            {
                // Starts from the save permission, clears it when no document is selected, and
                // asks again for signed documents. The result is then combined with a
                // non-short-circuit & against reading external data. For example, with permission
                // and a document open, it is still false while a plate with external data is being
                // read.
                bool hasPermission = false;
                hasPermission = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission);
                if (SelectedDocument == null) hasPermission = false;

                if (this.SelectedDocument != null)
                    if (this.SelectedDocument.IsDocumentSigned)
                        hasPermission = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission);

                return !IsReadingPlateWithExternalData & hasPermission;
            }
        }

        public bool UserHasPermissionToSaveDataOrProtocolFile
        {
            get
            {
                // True when either Save or Save As is available.
                return IsSaveButtonEnabled || IsSaveAsButtonEnabled;
            }
        }

        public bool IsAutoExportButtonEnabled
        {
            get { return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ChangeAutoExportPermission); }
        }

        public bool IsAutoSaveButtonEnabled
        {
            get { return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission); }
        }

        public bool HasUserPermissionToOverwritePlateCuvetteData
        {
            get
            {
                // A signed document never allows its plate or cuvette data to be overwritten.
                // Otherwise the read plate permission decides, even when no document is selected.
                if (this.SelectedDocument != null)
                    if (this.SelectedDocument.IsDocumentSigned)
                        return false;

                return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ReadPlatePermission);
            }
        }

        public bool HasUserPermissionToEditNotesText
        {
            get
            {
                // Editing note text needs default permission and the edit notes permission. The
                // Add Note button follows the same rule.
                if (!IsUserHasDefaultPermission)
                    return false;

                return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.EditNotesPermission);
            }
        }

        /// <summary>
        /// Determines whether the Add Experiment button is enabled or not.
        /// </summary>
        public bool IsAddExperimentButtonEnabled => IsUserHasDefaultPermission && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.UseInstSettingPermission);

        /// <summary>
        /// Determines whether the Add Note button is enabled or not.
        /// </summary>
        public bool IsAddNoteButtonEnabled => HasUserPermissionToEditNotesText;

        /// <summary>
        /// Determines whether the Add Plate button is enabled or not.
        /// </summary>
        public bool IsAddPlateButtonEnabled => IsUserHasDefaultPermission && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.UseInstSettingPermission);

        /// <summary>
        /// Determines whether the Add CuvetteSet button is enabled or not.
        /// </summary>
        public bool IsAddCuvetteSetButtonEnabled => IsUserHasDefaultPermission && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.UseInstSettingPermission);

        /// <summary>
        /// Every read recomputes the cached permission flags, so a getter that reads this before
        /// mIsGuestPermissionEnabled sees a fresh guest flag. In `!IsUserHasDefaultPermission
        /// &amp;&amp; !mIsGuestPermissionEnabled`, the guest flag is read only after that
        /// recomputation.
        /// </summary>
        public bool IsUserHasDefaultPermission
        {
            get
            {
                CalculateUserPermissions();
                return this.mIsUserHasDefaultPermission;
            }
        }

        public bool HasUserPermission(SMPAdminPermissions userPermission)
        {
            // Passes the request straight to the plugin, with no login, document or default
            // permission check.
            return this.SoftMaxProGxP.HasUserPermission(userPermission);
        }

        /// <summary>
        /// Determines if user has any permission.
        /// </summary>
        public void CheckUserDefaultPermission(bool isUserLoggedIn)
        {
            // Stores the login state, recomputes the flags, notifies permission listeners, sets
            // the options button from the new default permission, and raises PropertyChanged for
            // the listed properties. Properties not in the list are not notified from here.
            this.mIsUserLoggedIn = isUserLoggedIn;
            CalculateUserPermissions();
            if (this.OnUpdatePermissionChangedEventHandler != null)
                this.OnUpdatePermissionChangedEventHandler(this, new EventArgs());

            this.mVisibleTabsRibbonViewModel.IsOptionButtonEnabled = this.mIsUserHasDefaultPermission;
            this.OnPropertyChanged("IsUserHasDefaultPermission");

            this.OnPropertyChanged("IsTemplateEditorEnabled");
            this.OnPropertyChanged("IsTemplatePasteEnabled");
            this.OnPropertyChanged("IsTemplateImportEnabled");
            this.OnPropertyChanged("IsTemplateExportEnabled");
            this.OnPropertyChanged("IsConfigurePlateLayoutEnabled");
            this.OnPropertyChanged("IsAnalysisSettingEnabled");
            this.OnPropertyChanged("IsSelectedSectionLocked");
            this.OnPropertyChanged("IsEditGraphButtonEnabled");
            this.OnPropertyChanged("IsGraphAppearanceButtonEnabled");
            this.OnPropertyChanged("IsGraphSettingsButtonEnabled");
            this.OnPropertyChanged("IsPrintLockEnabled");
            this.OnPropertyChanged("IsSectionLockEnabled");
            this.OnPropertyChanged("IsInstrumentServiceIdle");
            this.OnPropertyChanged("OnlineStateImage");
        }

        /// <summary>
        /// The guest flag starts from the plugin's guest logon support. The default permission is
        /// granted only to a logged-in user or with guest support, and then only if the plugin
        /// grants the None permission.
        /// </summary>
        private void CalculateUserPermissions()
        {
            this.mIsGuestPermissionEnabled = SoftMaxProGxP.GuestLogonSupport;

            if (this.mIsUserLoggedIn || this.mIsGuestPermissionEnabled)
            {
                this.mIsUserHasDefaultPermission = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.None);
            }
            else
                this.mIsUserHasDefaultPermission = false;

            // A logged-in user without default permission falls back to guest permission, so
            // commands that accept guests stay available to them.
            if (this.mIsUserLoggedIn && !this.mIsUserHasDefaultPermission)
                this.mIsGuestPermissionEnabled = true;

            // For a logged-in user, a signed, locked or non-editable document removes default
            // permission and grants guest permission. For example, a fully permitted user opening
            // a signed document keeps zoom, which accepts guests, but loses masking.
            if (this.mIsUserLoggedIn && this.SelectedDocument != null
                && (this.SelectedDocument.IsDocumentSigned || this.SelectedDocument.IsLocked || !this.SelectedDocument.DocumentState.IsEditable()))
            {
                this.mIsGuestPermissionEnabled = true;
                this.mIsUserHasDefaultPermission = false;
            }
        }

        private bool IsTemplateEnabled
        {
            get
            {
                // With no document selected the template is treated as enabled. With a document,
                // the single selected section must be a plate or cuvette set whose own template
                // flag is set.
                if (this.SelectedDocument == null)
                    return true;


                var plateOrCuvetteSection = this.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;

                return plateOrCuvetteSection != null && plateOrCuvetteSection.IsTemplateEnabled();
            }
        }

        public bool IsTemplateEditorEnabled
        {
            get { return !IsSelectedSectionLocked && IsUserHasDefaultPermission && IsTemplateEnabled; }
        }

        public bool IsTemplatePasteEnabled
        {
            get
            {
                // Pasting a template needs a template waiting on the clipboard, an unlocked
                // selection, default permission, layout edit permission and an enabled template.
                return TemplateClipboard.TemplateToBeCopied != null && !this.IsSelectedSectionLocked && IsUserHasDefaultPermission && IsEditLayoutPossible && IsTemplateEnabled;
            }
        }

        /// <summary>
        /// Adds the group layout permission to the template paste rule, which IsEditLayoutPossible
        /// has already checked.
        /// </summary>
        public bool IsTeamplatePasteWithNewGroupsEnabled
        { get { return IsTemplatePasteEnabled && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.ModifyGroupLayoutPermission); } }

        public bool IsTemplateImportEnabled
        {
            get
            {
                return (!this.IsSelectedSectionLocked && IsUserHasDefaultPermission && IsTemplateEnabled);
            }
        }

        public bool IsTemplateExportEnabled
        {
            get
            {
                // Template export needs no lock check and accepts guests, provided the template
                // itself is enabled.
                return IsTemplateEnabled && (IsUserHasDefaultPermission || mIsGuestPermissionEnabled);
            }
        }

        public bool IsProtocolFolderLocationEnabled
        {
            get
            {
                return IsUserHasDefaultPermission;
            }
        }
         
        public bool IsConfigurePlateLayoutEnabled
        {
            get
            {
                return IsUserHasDefaultPermission;
            }
        }

        public bool IsAnalysisSettingEnabled
        {
            get
            {
                return IsUserHasDefaultPermission;
            }
        }

        /// <summary>
        /// Before the first CheckUserDefaultPermission call, the user counts as logged in. Any read
        /// of IsUserHasDefaultPermission replaces the default flag with a computed value.
        /// </summary>
        private bool mIsUserHasDefaultPermission = true;
        private bool mIsUserLoggedIn = true;
        private bool mIsGuestPermissionEnabled;

        /// <summary>
        /// User logged status.
        /// </summary>
        public bool IsUserLoggedIn
        {
            get { return this.mIsUserLoggedIn; }
            // Setting this does not recompute permissions or raise PropertyChanged. The new value
            // takes effect the next time IsUserHasDefaultPermission is read.
            set { this.mIsUserLoggedIn = value; }
        }

        /// <summary>
        /// Determines if guest permission is enabled.
        /// </summary>
        public bool IsGuestPermissionEnabled
        {
            // Returns the cached flag, which is only as current as the last
            // CalculateUserPermissions run.
            get { return mIsGuestPermissionEnabled; }
        }

        /// <summary>
        /// Determines if lock print button is enabled.
        /// </summary>
        public bool IsPrintLockEnabled
        {
            get
            {
                // When the plugin shows a GxP menu, print lock is off with no document, a
                // non-editable document or a locked document. Without that menu, document state is
                // not considered.
                if (SoftMaxProGxP.HasGxPMenu
                    && (this.SelectedDocument == null || !this.SelectedDocument.DocumentState.IsEditable() || this.SelectedDocument.IsLocked))
                    return false;

                // Print lock otherwise needs default or guest permission together with the edit
                // print options permission.
                return (this.IsUserHasDefaultPermission||mIsGuestPermissionEnabled) && SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.EditPrintOptionsPermission);
            }
        }

        /// <summary>
        /// User has permission to lock/unlock section permission.
        /// </summary>
        public bool IsSectionLockEnabled
        {
            get
            {
                // Locking sections needs default permission and the lock sections permission. It
                // does not depend on the selected section.
                if (!IsUserHasDefaultPermission) return false;
                
                return SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.LockSectionsPermission);
            }
        }






        /// <summary>
        /// Get's whether the Save is required before reading or not.
        /// </summary>
        public bool IsSaveBeforeReadRequired
        {
            get
            {
                IDocument document = this.SelectedDocument;
                if (document == null)
                    return false;

                // Reads SelectedExperiment without a null test, so a selected document is expected
                // to have a selected experiment. Non-plate and non-cuvette selections return
                // false.
                var plateSection = document.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                if (plateSection == null)
                    return false;

                // Only reader settings that implement IReaderSettingBaseVersion2 can require a
                // save before the read. Other settings return false.
                var readerSetting = plateSection.CurrentReaderSettings as IReaderSettingBaseVersion2;
                return readerSetting != null && readerSetting.IsSaveBeforeDataOperationRequired();
            }
        }

        /// <summary>
        /// Determine whether read operation is external data operation or not.
        /// </summary>
        public bool IsReadingPlateWithExternalData
        {
            get
            {
                // Looks at the section the read controller is reading, not at the selected one.
                // Only a PlateSection with external data returns true.
                var plateSection = this.DocumentController.ReadController.ReadingPlateOrCuvetteSet as PlateSection;
                if (plateSection != null && plateSection.HasExternalData())
                {
                    return true;
                }
                return false;
            }
        }

        public bool CanRenameSelectedSection
        {
            get
            {
                // Permissions are read through DocumentController.CommandController rather than
                // directly from this instance, both here and in the rename helpers.
                if (!this.DocumentController.CommandController.IsUserHasDefaultPermission)
                {
                    return false;
                }
                // If the section is locked, then no rename is allowed.
                if (IsSelectedSectionLocked)
                    return false;

                bool canRenameSection = false;
                // With no document open, there is no experiment and rename stays disallowed.
                IExperimentSection selectedExperiment = this.SelectedDocument?.SelectedExperiment;
                // Renaming applies when the experiment itself or exactly one of its sections is
                // selected. With no document, the null-conditional leaves the result false.
                if (selectedExperiment != null && (selectedExperiment.IsSelected || selectedExperiment.IsSingleSectionSelected))
                {
                    // No single section means the experiment itself is being renamed. Group
                    // sections use group edit permission, plate and cuvette sets use the
                    // read-aware helper, and every other section type uses graph edit permission.
                    if (selectedExperiment.SingleSelectedSection == null)
                    {
                        canRenameSection = CanRenameExperiment(selectedExperiment);
                    }
                    else
                    {
                        //This checks whether the selected section is a group section and if the user has permission to edit group section
                        if (selectedExperiment.SingleSelectedSection is GroupSection)
                        {
                            canRenameSection = this.DocumentController.CommandController.UserHasPermissionToEditGroupSection;
                        }
                        else if (selectedExperiment.SingleSelectedSection is PlateOrCuvetteSetSection)
                        {
                            canRenameSection = CanRenamePlateOrCuvetteSetSection(selectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection);
                        }
                        else
                        {
                            //For Scan /ViabiliityProperties section Edit graph permission is used.
                            canRenameSection = this.DocumentController.CommandController.UserHasPermissionToEditGraph();
                        }
                    }
                }

                return canRenameSection;
            }
        }

        public bool CanDuplicateSection
        {
            get
            {
                if (!this.DocumentController.CommandController.IsUserHasDefaultPermission)
                {
                    return false;
                }
                // If document is null, return false
                if (this.SelectedDocument == null)
                    return false;

                // Get the selected experiment
                bool canDuplicate = false;
                // The experiment is read directly here, because the document has just been
                // confirmed non-null.
                IExperimentSection selectedExperiment = this.SelectedDocument.SelectedExperiment;
                if (selectedExperiment != null && (selectedExperiment.IsSelected || selectedExperiment.IsSingleSectionSelected))
                {
                    // Each kind of section maps to its own permission. Duplicating an experiment
                    // uses the save data files permission, and any section type not listed leaves
                    // the result false.
                    if (selectedExperiment.SingleSelectedSection == null)
                    {
                        canDuplicate = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission);
                    }
                    else
                    {
                        //This checks whether the selected section is a group section and if the user has permission to Delete group section
                        if (selectedExperiment.SingleSelectedSection is GroupSection)
                        {
                            canDuplicate = this.UserHasPermissionToDeleteGroupSection;
                        }
                        else if (selectedExperiment.SingleSelectedSection is GraphSection)
                        {
                            canDuplicate = this.UserHasPermissionToEditGraph();
                        }
                        else if (selectedExperiment.SingleSelectedSection is PlateSection)
                        {
                            canDuplicate = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.UseInstSettingPermission);
;
                        }
                        else if (selectedExperiment.SingleSelectedSection is CuvetteSetSection)
                        {
                            canDuplicate = SoftMaxProGxP.HasUserPermission(SMPAdminPermissions.UseInstSettingPermission);
                        }
                        else if (selectedExperiment.SingleSelectedSection is NoteSection)
                        {
                            canDuplicate = this.UserHasPermissionToDeleteNoteSection;
                        }
                    }
                }

                return canDuplicate;
            }
        }

        public bool CanExecuteExternalCommands
        {
            get
            {
                bool canExecute = false;
                // With no document open, there is no experiment and this getter returns false.
                IExperimentSection selectedExperiment = this.SelectedDocument?.SelectedExperiment;
                // Only a single selected plate or cuvette set can run external commands. An
                // experiment selection or any other section type gives false.
                if (selectedExperiment != null && (selectedExperiment.IsSelected || selectedExperiment.IsSingleSectionSelected))
                {

                    if (selectedExperiment.SingleSelectedSection is PlateOrCuvetteSetSection)
                    {
                        canExecute = this.CanExecuteExternalCommandOnPlateOrCuvetteSetSection(selectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection);
                    }
                }

                return canExecute;
            }
        }

        public bool IsSelectedPlateOrCuvetteHasData
        {
            get
            {
                // The null-conditional chain gives false, not an exception, when nothing suitable
                // is selected.
                PlateOrCuvetteSetSection plateOrCuvetteSetSection = SelectedDocument?.SelectedExperiment?.SingleSelectedSection as PlateOrCuvetteSetSection;
                return plateOrCuvetteSetSection != null && plateOrCuvetteSetSection.HasData;
            }
        }

        /// <summary>
        /// An external command is blocked only when this exact section is the one being read and
        /// its reader settings forbid data operations during a read. Reading a different plate
        /// leaves the command available.
        /// </summary>
        private bool CanExecuteExternalCommandOnPlateOrCuvetteSetSection(PlateOrCuvetteSetSection plateOrCuvetteSetSection)
        {
            bool canExecute;
            var readingPlateOrCuvetteSetSection = this.DocumentController.ReadController.ReadingPlateOrCuvetteSet;
            bool isReadInProgress = readingPlateOrCuvetteSetSection != null && readingPlateOrCuvetteSetSection == plateOrCuvetteSetSection && readingPlateOrCuvetteSetSection.IsReading;
            if (isReadInProgress)
            {
                bool isDataOperationAllowedDuringRead =
                    ReaderSettingsHelper.IsDataOperationAllowedDuringRead(plateOrCuvetteSetSection.CurrentReaderSettings);
                canExecute = isDataOperationAllowedDuringRead;
            }
            else
            {
                canExecute = true;
            }
            return canExecute;
        }

        /// <summary>
        /// Uses graph edit permission. While this section is being read, it also requires the
        /// reader settings to allow data operations during the read.
        /// </summary>
        private bool CanRenamePlateOrCuvetteSetSection(PlateOrCuvetteSetSection plateOrCuvetteSetSection)
        {
            bool canRename;
            var readingPlateOrCuvetteSetSection = this.DocumentController.ReadController.ReadingPlateOrCuvetteSet;
            bool isReadInProgress = readingPlateOrCuvetteSetSection != null && readingPlateOrCuvetteSetSection == plateOrCuvetteSetSection && readingPlateOrCuvetteSetSection.IsReading;
            if (isReadInProgress)
            {
                canRename = ReaderSettingsHelper.IsDataOperationAllowedDuringRead(
                  plateOrCuvetteSetSection.CurrentReaderSettings) && this.DocumentController.CommandController.UserHasPermissionToEditGraph();
            }
            else
            {
                canRename = this.DocumentController.CommandController.UserHasPermissionToEditGraph();
            }
            return canRename;
        }

        /// <summary>
        /// Renaming an experiment is read-aware only when a read is running on a section inside
        /// this experiment's section list. In that case the reading section's settings must allow
        /// data operations, and graph edit permission is always required.
        /// </summary>
        private bool CanRenameExperiment(IExperimentSection selectedExperiment)
        {
            bool canRename;
            var readingPlateOrCuvetteSetSection = this.DocumentController.ReadController.ReadingPlateOrCuvetteSet;
            bool isPlateSetInProgress = readingPlateOrCuvetteSetSection != null && readingPlateOrCuvetteSetSection.IsReading;
            bool isSelectedExperimentContainsReadingPlateOrCuvetteSet = readingPlateOrCuvetteSetSection != null && selectedExperiment.SectionList.Contains(readingPlateOrCuvetteSetSection);
            if (isPlateSetInProgress && isSelectedExperimentContainsReadingPlateOrCuvetteSet)
            {
                canRename = ReaderSettingsHelper.IsDataOperationAllowedDuringRead(
                  readingPlateOrCuvetteSetSection.CurrentReaderSettings) && this.DocumentController.CommandController.UserHasPermissionToEditGraph();
            }
            else
            {
                canRename = this.DocumentController.CommandController.UserHasPermissionToEditGraph();
            }
            return canRename;
        }
    }
}
