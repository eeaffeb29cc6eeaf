/*
 * Drives the export-options dialog: it builds a tree of experiments with their plate, cuvette-set,
 * group and note sections plus registered extension exportables, and keeps the output formats
 * (time, plate, XML, XML 5) and data formats (raw, reduced, both) consistent with what is ticked
 * in that tree. Choices are stored on the shared mCurrentDisplayOptions object, and tree nodes
 * call back through SelectedEvent into CheckForAllUncheckSections or SetStatesForSectionSelection.
 * Most enable and selection changes end in SetEnabledStateOfSectionsAndParents, which recomputes
 * the All checkboxes and format enables from the tree. ExportFileSelected then passes the chosen
 * sections, format and exportables to the serializer, writes an audit entry and saves the options.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using SoftMaxPro.Constants;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Enums;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.OptionsModel;
using SoftMaxPro.ViewController.Services;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.AuditTrail.Messages;

namespace SoftMaxPro.ViewController.ViewModel
{
    public class ExportOptionsViewModel : ExportOptionsViewModelBase
    {
        /// <summary>
        /// Fixed prefix that marks top-level tree entries as extension exportables rather than
        /// document sections; each id is this prefix, a running counter and the exportable's name,
        /// and GetSelectedExportables and CheckIfSectionsSelectedForExport recognise entries by it.
        /// </summary>
        private const string DocumentExtendedExportIdPreFix = "{CFCC1A57-E20E-4F4E-B784-B6C4D90E8FBA}";

        public ExportOptionsViewModel(DataExportOptions displayOptions, DocumentController documentController)
            : base(displayOptions, documentController)
        {
            // Walks mPopulateTreeViewModel.DocumentContent, so that tree must already exist when
            // the base constructor returns; the boolean result is discarded and only the enable
            // side effects matter here.
            CheckIfSectionsSelectedForExport();

            EnablePlateFormat = false;
            // Reset after the check so that the next SetEnabledStateOfSectionsAndParents call, for
            // example from PopulateTreeView, applies the first-load defaults (time format on,
            // plate format off) again, whatever the check did.
            mInitialLoadPerformed = false;
        }

        public bool IsTimeFormatSelected
        {
            get { return mCurrentDisplayOptions.IsTimeFormatSelected; } //Used for initializing the values
            // Acts only on a real change; that guard also stops
            // SetEnabledStateOfSectionsAndParents from recursing without end when it sets this to
            // true during first load.
            set
            {
                if (mCurrentDisplayOptions.IsTimeFormatSelected != value)
                {
                    mCurrentDisplayOptions.IsTimeFormatSelected = value;
                    OnPropertyChanged("IsTimeFormatSelected");
                    if (mCurrentDisplayOptions.IsTimeFormatSelected) //Set states if user select some option manually
                    {
                        // when selected plates are located to grid after selecting Plate Format
                        // and after that selecting Format Time then Plate, Note, Group check box
                        // should be enabled (same must've happened when we selected Plate Format).
                        IsAllPlatesSelectedEnabled = true;
                        // Turning every section type back on uses CanSectionBeEnabled, so sections
                        // without exportable data stay disabled.
                        IsAllGroupsSelectedEnabled = true;
                        IsAllNotesSelectedEnabled = true;
                        ChangeEnableStateOfSections(new SerializablePlateSectionData(), true);
                        ChangeEnableStateOfSections(new SerializableGroupSectionData(), true);
                        ChangeEnableStateOfSections(new SerializableNoteSectionData(), true);
                        ChangeEnableStateOfSections(new SerializableCuvetteSetSectionData(), true);
                    }
                }
            }
        }

        public bool IsPlateFormatSelected
        {
            get { return mCurrentDisplayOptions.IsPlateFormatSelected; }
            // Unlike the time format, this setter has no change guard: assigning the same value
            // still raises the notification and re-enables the sections.
            set
            {
                // this helps in showing the possible options in data formatting grid list 
                // when Plate Format option is selected.
                mCurrentDisplayOptions.IsPlateFormatSelected = value;
                OnPropertyChanged("IsPlateFormatSelected");
                if (mCurrentDisplayOptions.IsPlateFormatSelected)
                {
                    IsAllPlatesSelectedEnabled = true;
                    IsAllGroupsSelectedEnabled = true;
                    IsAllNotesSelectedEnabled = true;
                    ChangeEnableStateOfSections(new SerializablePlateSectionData(), true);
                    ChangeEnableStateOfSections(new SerializableGroupSectionData(), true);
                    ChangeEnableStateOfSections(new SerializableNoteSectionData(), true);
                    ChangeEnableStateOfSections(new SerializableCuvetteSetSectionData(), true);
                }
            }
        }

        public bool IsXmlFormatSelected
        {
            get { return mCurrentDisplayOptions.IsXmlFormatSelected; }
            set
            {
                mCurrentDisplayOptions.IsXmlFormatSelected = value;
                OnPropertyChanged("IsXmlFormatSelected");
                // SignXMLVisibility is derived from this flag, so the view has to be told to
                // re-read it too.
                OnPropertyChanged("SignXMLVisibility");

                if (mCurrentDisplayOptions.IsXmlFormatSelected)
                {
                    // When notes cannot go to XML, selecting XML clears the group and note All
                    // checkboxes and disables those sections, leaving only plates and cuvette sets
                    // exportable.
                    if (!SupportNoteSectionXmlExport)
                    {
                        IsAllGroupsSelected = false;
                        IsAllNotesSelected = false;
                        SetStateOfNoteAndGroupSection(false);
                    }
                    // XML output always offers all three raw/reduced/both choices.
                    EnableRawDataFormat = true;
                    EnableReducedDataFormat = true;
                    EnableBothDataFormat = true;
                }
                else
                {
                    // Deselecting XML gives group and note sections back their data-dependent
                    // enabled state.
                    if (!SupportNoteSectionXmlExport)
                        SetStateOfNoteAndGroupSection(true);
                }
            }
        }

        public bool IsXmlFormat5Selected
        {
            get => mCurrentDisplayOptions.IsXmlFormat5Selected;
            set
            {
                mCurrentDisplayOptions.IsXmlFormat5Selected = value;
                OnPropertyChanged("IsXmlFormat5Selected");
                // Mirrors IsXmlFormatSelected for the XML 5 format; the shared SignXMLVisibility
                // depends on both flags.
                OnPropertyChanged("SignXMLVisibility");

                if (mCurrentDisplayOptions.IsXmlFormat5Selected)
                {
                    if (!SupportNoteSectionXmlExport)
                    {
                        IsAllGroupsSelected = false;
                        IsAllNotesSelected = false;
                        SetStateOfNoteAndGroupSection(false);
                    }
                    EnableRawDataFormat = true;
                    EnableReducedDataFormat = true;
                    EnableBothDataFormat = true;
                }
                else
                {
                    if (!SupportNoteSectionXmlExport)
                        SetStateOfNoteAndGroupSection(true);
                }
            }
        }

        /// <summary>
        /// Clears every group and note selection first, then sets the All checkboxes and sections
        /// to the requested enabled state. Clearing with enableState true means a section that was
        /// disabled is briefly re-evaluated before the final enable pass decides it.
        /// </summary>
        private void SetStateOfNoteAndGroupSection(bool state)
        {
            // With note export to XML supported, a request to disable is ignored, so group and
            // note selections survive.
            if (!state && SupportNoteSectionXmlExport) // do not disable selection for Xml v5 export
                return;
            ChangeStateOfSections(new SerializableGroupSectionData(), false, true);
            ChangeStateOfSections(new SerializableNoteSectionData(), false, true);

            IsAllGroupsSelectedEnabled = state;
            IsAllNotesSelectedEnabled = state;
            ChangeEnableStateOfSections(new SerializableGroupSectionData(), state);
            ChangeEnableStateOfSections(new SerializableNoteSectionData(), state);
        }

        public bool IsRawFormatSelected
        {
            // The three raw/reduced/both getters all read ExportOptionSelected, so at most one of
            // them reports true at a time.
            get { return mCurrentDisplayOptions.ExportOptionSelected.Equals(ExportOption.Raw); }
            set
            {
                // Setting false only records the flag; ExportOptionSelected is unchanged, so an
                // option stops reading as selected only when another one is chosen.
                mCurrentDisplayOptions.IsRawFormatSelected = value;
                if(value)
                {
                    mCurrentDisplayOptions.ExportOptionSelected = ExportOption.Raw;
                    // The partner setters are called with false, which does not reach their
                    // if(value) branch, so this mutual reset cannot loop.
                    IsReducedFormatSelected = false;
                    IsRawAndReducedFormatSelected = false;
                }
                OnPropertyChanged("IsRawFormatSelected");
            }
        }

        public bool IsReducedFormatSelected
        {
            get { return mCurrentDisplayOptions.ExportOptionSelected.Equals(ExportOption.Reduced); }
            set
            {
                mCurrentDisplayOptions.IsReducedFormatSelected = value;
                if(value)
                {
                    mCurrentDisplayOptions.ExportOptionSelected = ExportOption.Reduced;
                    IsRawFormatSelected = false;
                    IsRawAndReducedFormatSelected = false;
                }
                OnPropertyChanged("IsReducedFormatSelected");
            }
        }

        public bool IsRawAndReducedFormatSelected
        {
            get { return mCurrentDisplayOptions.ExportOptionSelected.Equals(ExportOption.RawAndReduced); }
            set
            {
                mCurrentDisplayOptions.IsRawAndReducedFormatSelected = value;
                if(value)
                {
                    mCurrentDisplayOptions.ExportOptionSelected = ExportOption.RawAndReduced;
                    IsRawFormatSelected = false;
                    IsReducedFormatSelected = false;
                }
                OnPropertyChanged("IsRawAndReducedFormatSelected");
            }
        }

        public string SelectedFileName
        {
            get { return mCurrentDisplayOptions.SelectedFileName; }
            set
            {
                mCurrentDisplayOptions.SelectedFileName = value;
                OnPropertyChanged("SelectedFileName");
            }
        }

        public bool IsAllPlatesSelected
        {
            get { return mAllPlatesSelected; }
            set
            {
                // mSetAllSelectionsSelection is true while SetStatesForSectionSelection is syncing
                // the checkbox from the tree; then the sections are not overwritten.
                if(mAllPlatesSelected != value)
                {
                    mAllPlatesSelected = value;
                    if(!mSetAllSelectionsSelection)
                    {
                        // Plate and cuvette-set sections share the plates checkbox;
                        // ChangeStateOfSections only ticks enabled sections and forces disabled
                        // ones to unselected.
                        ChangeStateOfSections(new SerializablePlateSectionData(), mAllPlatesSelected, true);
                        ChangeStateOfSections(new SerializableCuvetteSetSectionData(), mAllPlatesSelected, true);
                    }
                    // Recomputed from enabled plate sections only (cuvette sets are not checked
                    // here). For example, ticking the box with no enabled plate section stores
                    // false, and the notification lets the view show that corrected value.
                    mAllPlatesSelected = AreAllEnabledSectionsSelected(typeof(SerializablePlateSectionData));
                    OnPropertyChanged("IsAllPlatesSelected");
                }
            }
        }

        public bool IsAllGroupsSelected
        {
            get { return mAllGroupsSelected; }
            set
            {
                if(mAllGroupsSelected != value)
                {
                    mAllGroupsSelected = value;
                    if(!mSetAllSelectionsSelection)
                    {
                        ChangeStateOfSections(new SerializableGroupSectionData(), mAllGroupsSelected, true);
                    }
                    // As with plates, the stored value is whatever the tree actually holds after
                    // the change, not the value assigned.
                    mAllGroupsSelected = AreAllEnabledSectionsSelected(typeof(SerializableGroupSectionData));
                    OnPropertyChanged("IsAllGroupsSelected");
                }
            }
        }

        public bool IsAllNotesSelected
        {
            get { return mIsAllNotesSelected; }
            set
            {
                if(mIsAllNotesSelected != value)
                {
                    mIsAllNotesSelected = value;
                    if(!mSetAllSelectionsSelection)
                    {
                        ChangeStateOfSections(new SerializableNoteSectionData(), mIsAllNotesSelected, true);
                    }
                    mIsAllNotesSelected = AreAllEnabledSectionsSelected(typeof(SerializableNoteSectionData));
                    OnPropertyChanged("IsAllNotesSelected");
                }
            }
        }

        /// <summary>
        /// Enable flags for the three All checkboxes; SetEnabledStateOfSectionsAndParents sets them
        /// from whether any section of the matching type is enabled.
        /// </summary>
        public bool IsAllPlatesSelectedEnabled
        {
            get { return mIsAllPlatesSelectedEnabled; }
            set
            {
                if(mIsAllPlatesSelectedEnabled != value)
                {
                    mIsAllPlatesSelectedEnabled = value;
                    OnPropertyChanged("IsAllPlatesSelectedEnabled");
                }
            }
        }

        public bool IsAllGroupsSelectedEnabled
        {
            get { return mIsAllGroupsSelectedEnabled; }
            set
            {
                if(mIsAllGroupsSelectedEnabled != value)
                {
                    mIsAllGroupsSelectedEnabled = value;
                    OnPropertyChanged("IsAllGroupsSelectedEnabled");
                }
            }
        }

        public bool IsAllNotesSelectedEnabled
        {
            get { return mIsAllNotesSelectedEnabled; }
            set
            {
                if(mIsAllNotesSelectedEnabled != value)
                {
                    mIsAllNotesSelectedEnabled = value;
                    OnPropertyChanged("IsAllNotesSelectedEnabled");
                }
            }
        }

        public bool IsAutomated
        {
            // Read-only pass-through to the read controller's automation state.
            get => DocumentController.ReadController.IsInAutomationMode;
        }

        public bool EnablePlateFormat
        {
            get { return mEnablePlateFormat; }
            set
            {
                if(mEnablePlateFormat != value)
                {
                    mEnablePlateFormat = value;
                    // Disabling the plate format switches off the time, plate and XML output
                    // choices only when notes cannot be exported to XML; otherwise those choices
                    // keep their current enable state.
                    if(value || !SupportNoteSectionXmlExport)
                    {
                        EnableTimeOutputFormat = value;
                        EnablePlateOutputFormat = value;
                        EnableXmlOutputFormat = value;
                    }
                    OnPropertyChanged("EnablePlateFormat");
                }
            }
        }

        public bool EnableTimeOutputFormat
        {
            get { return mEnableTimeOutputFormat; }
            set
            {
                if(mEnableTimeOutputFormat != value)
                {
                    mEnableTimeOutputFormat = value;
                    OnPropertyChanged("EnableTimeOutputFormat");
                }
            }
        }        
        
        public bool EnablePlateOutputFormat
        {
            get { return mEnablePlateOutputFormat; }
            set
            {
                if(mEnablePlateOutputFormat != value)
                {
                    mEnablePlateOutputFormat = value;
                    OnPropertyChanged("EnablePlateOutputFormat");
                }
            }
        }        
        
        public bool EnableXmlOutputFormat
        {
            get { return mEnableXmlOutputFormat; }
            set
            {
                if(mEnableXmlOutputFormat != value)
                {
                    mEnableXmlOutputFormat = value;
                    OnPropertyChanged("EnableXmlOutputFormat");
                }
            }
        }

        public bool EnableRawDataFormat
        {
            get { return mEnableRawDataFormat; }
            set
            {
                if(mEnableRawDataFormat != value)
                {
                    mEnableRawDataFormat = value;
                    OnPropertyChanged("EnableRawDataFormat");
                }
            }
        }        
        
        public bool EnableReducedDataFormat
        {
            get { return mEnableReducedDataFormat; }
            set
            {
                if(mEnableReducedDataFormat != value)
                {
                    mEnableReducedDataFormat = value;
                    OnPropertyChanged("EnableReducedDataFormat");
                }
            }
        }        
        
        public bool EnableBothDataFormat
        {
            get { return mEnableBothDataFormat; }
            set
            {
                if(mEnableBothDataFormat != value)
                {
                    mEnableBothDataFormat = value;
                    OnPropertyChanged("EnableBothDataFormat");
                }
            }
        }

        /// <summary>
        /// mIsXmlFormat5Visibility is mapped to Collapsed rather than Hidden, so the XML 5 option
        /// takes no layout space when off.
        /// </summary>
        public Visibility IsXmlFormat5Visibility => mIsXmlFormat5Visibility ? Visibility.Visible : Visibility.Collapsed;

        public bool SignXML
        {
            get { return mCurrentDisplayOptions.SignXML; }
            set
            {
                if (mCurrentDisplayOptions.SignXML != value)
                {
                    mCurrentDisplayOptions.SignXML = value;
                    OnPropertyChanged("SignXML");
                }
            }
        }

        /// <summary>
        /// Visible only when an XML format is selected and the electronic-record feature is logged
        /// in on the licence; either condition failing collapses the option.
        /// </summary>
        public Visibility SignXMLVisibility =>
            !(IsXmlFormatSelected || IsXmlFormat5Selected) || !DocumentController.License.IsFeatureLoggedIn(Features.ElectronicRecord) ?
                Visibility.Collapsed : Visibility.Visible;

        public SMPFileType SelectedFileExtension()
        {
            // With the plate format disabled the export is forced to XML, whatever file type the
            // options hold.
            if (!EnablePlateFormat)
                return SMPFileType.Xml;
            return mCurrentDisplayOptions.SelectedFileExtension();
        }

        public void ExportFileSelected()
        {
            // A null or empty file name makes this a no-op: no export, no audit entry and no saved
            // options.
            if (!String.IsNullOrEmpty(SelectedFileName))
            {
                Collection<SerializableBaseSectionData> docSections = GetSectionsToExport();
                bool exportOnlyAnalyzed = false;
                // The file name is passed for two parameters. If ExportData throws, the exception
                // propagates and neither the audit entry nor the saved options are written.
                this.DocumentController.SMPSerializer.ExportData(docSections, SelectedFileExtension(), SelectedFileName, SelectedFileName, mCurrentDisplayOptions.ExportOptionSelected, exportOnlyAnalyzed, GetSelectedExportables(), SignXML);
                this.DocumentController.SelectedDocument.AuditLog.Audit(new DocumentExportAuditMessage(this.DocumentController.SelectedDocument, SelectedFileName));
                mCurrentDisplayOptions.SaveLastDataExportOptionsToAppConfig();
            }
        }

        /// <summary>
        /// Picks the top-level entries whose id carries the exportable prefix and that are ticked,
        /// and maps each id back through Exportables. The query is deferred, so it runs when the
        /// serializer enumerates it and sees the tree and dictionary as they are then.
        /// </summary>
        private IEnumerable<DocumentExtensions.IExportable> GetSelectedExportables()
        {
            return (from section in mPopulateTreeViewModel.DocumentContent.Where(section => section.UniqueID != null)
                                .Where(section => section.UniqueID.StartsWith(DocumentExtendedExportIdPreFix))
                                .Where(section => section.IsSectionSelected)
                    select Exportables[section.UniqueID]);
        }

        /// <summary>
        /// Assigns the stored value to itself so the XML setter's side effects (visibility
        /// notifications, group and note enabling, data-format enables) run again.
        /// </summary>
        public void RefreshUi()
        {
            IsXmlFormatSelected = mCurrentDisplayOptions.IsXmlFormatSelected;
        }

        /// <summary>
        /// Besides answering whether OK may be pressed, this recomputes the format enables as a
        /// side effect; with something selected the answer still defers to the export command's own
        /// enabled state.
        /// </summary>
        public bool ValidateExportOption()
        {
            //Check if reports are selected for export else disable the OK Button.
            if (CheckIfSectionsSelectedForExport())
                return DocumentController.CommandController.IsExportCommandEnabled;
            return false;
        
        }
              
        public PopulateTreeViewModel PopulateTreeView()
        {
            // The tree is rebuilt from scratch on each call; the exportable dictionary is cleared
            // further down for the same reason.
            mPopulateTreeViewModel.DocumentContent.Clear();            
            
            // Add all the sections into the document, depending on the different states
            SerializableDocumentData docData = new SerializableDocumentData();
            // Copies the current document into a serializable snapshot; the tree nodes hold these
            // snapshot sections, not the live document objects.
            SerializableDocument.CopyToSerializableProperties(DocumentController.SelectedDocument, docData, SMPFileType.Sepz, String.Empty, false, true);

            for(int i = 0; i < docData.ExperimentList.Count; i++)
            {
                // Experiment nodes react to selection through CheckForAllUncheckSections, which
                // clears the All checkboxes when nothing is left to export.
                TreeViewSection expSection = new TreeViewSection(docData.ExperimentList[i]) { SelectedEvent = CheckForAllUncheckSections };
                mPopulateTreeViewModel.DocumentContent.Add(expSection);
                foreach (SerializableBaseSectionData baseSectionData in docData.ExperimentList[i].SectionList)
                {
                    // Only plate, group, cuvette-set and note sections become child nodes; every
                    // other section type in the experiment is left out of the tree.
                    if (baseSectionData.GetType() == typeof(SerializablePlateSectionData) ||
                       baseSectionData.GetType() == typeof(SerializableGroupSectionData) ||
                       baseSectionData.GetType() == typeof(SerializableCuvetteSetSectionData) ||
                       baseSectionData.GetType() == typeof(SerializableNoteSectionData))
                    {
                        TreeViewSection section = new TreeViewSection(baseSectionData);
                        expSection.Children.Add(section);
                        section.Parent = expSection;
                        // Enablement depends on the section content (see CanSectionBeEnabled), so
                        // empty sections appear but cannot be ticked.
                        section.IsSectionEnabled = CanSectionBeEnabled(baseSectionData);
                        section.SelectedEvent = SetStatesForSectionSelection;
                    }
                }
            }

            DocumentExport documentExporter = DocumentController.ApplicationServiceProvider.GetDocumentServices(DocumentController.SelectedDocument).Export as DocumentExport;
            // If no export service is registered or it is not a DocumentExport, an empty list is
            // used and only document sections are offered.
            IEnumerable<DocumentExtensions.IExportable> exportables = documentExporter?.GetAllRegisteredExportables() ?? new DocumentExtensions.IExportable[0];

            Exportables.Clear();

            int counter = 0;
            foreach (var exportItem in exportables)
            {
                // Items that can export neither as text nor as XML are skipped and do not consume
                // a counter value.
                if (!exportItem.CanExportAsString && !exportItem.CanExportAsXElement)
                {
                    continue;
                }

                // The counter keeps ids unique even when names repeat; for example, the first kept
                // item named Log gets the prefix followed by 0Log.
                string exportId = $"{DocumentExtendedExportIdPreFix}{counter}{exportItem.Name}";
                Exportables.Add(exportId, exportItem);
                counter++;

                string formatExportPostFix;
                // A label suffix appears only when an item supports exactly one format; items
                // supporting both keep their plain name.
                if (exportItem.CanExportAsString && !exportItem.CanExportAsXElement)
                {
                    formatExportPostFix = $" ({Resources.ExportableToTextOnly})";
                }
                else if (exportItem.CanExportAsXElement && !exportItem.CanExportAsString)
                {
                    formatExportPostFix = $" ({Resources.ExportableToXmlOnly})";
                }
                else
                {
                    formatExportPostFix = string.Empty;
                }

                mPopulateTreeViewModel.DocumentContent.Add(new TreeViewSection
                {
                    Name = exportItem.Name + formatExportPostFix,
                    UniqueID = exportId,
                    IsSectionEnabled = true
                });
            }

            // Syncs the All checkboxes and format enables with the freshly built tree before it is
            // handed back.
            SetStatesForAllSectionSelection();

            return mPopulateTreeViewModel;
        }

        /// <summary>
        /// Each flag becomes true as soon as one section of that kind is ticked under a ticked
        /// experiment, with cuvette sets counting towards plates. Assigning a changed value to an
        /// All setter then applies it to every section of that type before the setter recomputes
        /// it.
        /// </summary>
        private void SetStatesForAllSectionSelection()
        {
            bool groupAllSelected = false;
            bool noteAllSelected = false;
            bool plateAllSelected = false;
            
            foreach (TreeViewSection treeViewSection in mPopulateTreeViewModel.DocumentContent)
            {
                foreach (TreeViewSection section in treeViewSection.Children)
                {
                    if (section.SelectedSection.GetType() == typeof(SerializablePlateSectionData))
                    {
                        if (section.IsSectionSelected && treeViewSection.IsSectionSelected)
                            plateAllSelected = true;
                    }
                    if (section.SelectedSection.GetType() == typeof(SerializableCuvetteSetSectionData))
                    {
                        if (section.IsSectionSelected && treeViewSection.IsSectionSelected)
                            plateAllSelected = true;
                    }
                    if (section.SelectedSection.GetType() == typeof(SerializableNoteSectionData))
                    {
                        if (section.IsSectionSelected && treeViewSection.IsSectionSelected)
                            noteAllSelected = true;
                    }
                    if (section.SelectedSection.GetType() == typeof(SerializableGroupSectionData))
                    {
                        if (section.IsSectionSelected && treeViewSection.IsSectionSelected)
                            groupAllSelected = true;
                    }
                }
            }

            IsAllPlatesSelected = plateAllSelected;
            IsAllNotesSelected = noteAllSelected;
            IsAllGroupsSelected = groupAllSelected;

            SetEnabledStateOfSectionsAndParents();
        }

        /// <summary>
        /// Plates need data and no external data; groups and notes need data; cuvette sets need at
        /// least one cuvette with data. Any other section type is never enabled.
        /// </summary>
        private static bool CanSectionBeEnabled(SerializableBaseSectionData baseSection)
        {
            if (baseSection.GetType() == typeof(SerializablePlateSectionData))
            {
                SerializablePlateSectionData plateSection = baseSection as SerializablePlateSectionData;
                return plateSection != null && (plateSection.PlateData.GetExternalData() == null && plateSection.HasData);
            }

            if (baseSection.GetType() == typeof(SerializableGroupSectionData))
            {
                return (baseSection as SerializableGroupSectionData).HasData;
            }

            if (baseSection.GetType() == typeof(SerializableNoteSectionData))
            {
                return (baseSection as SerializableNoteSectionData).HasData;
            }

            if (baseSection.GetType() == typeof(SerializableCuvetteSetSectionData))
            {
                SerializableCuvetteSetSectionData cuvetteSection = baseSection as SerializableCuvetteSetSectionData;
                return cuvetteSection != null && cuvetteSection.CuvetteSetData.Cuvettes != null &&
                       cuvetteSection.CuvetteSetData.Cuvettes.Select(x => x.HasData).Contains(true);
            }

            return false;
        }

        /// <summary>
        /// Returns the path with the given extension removed from the last segment. For
        /// C:\data\run.txt and .txt the last backslash sits at index 7, so the folder is C:\data,
        /// the name run.txt has its dot at 3, and the result is C:\data\run.
        /// </summary>
        public static string StripFileExtension(string fileName, string fileExtension)
        {
            string strippedExtension = fileExtension;
            int totalLength = fileName.Length;
            // The name must contain a backslash: with none, lastIndex is -1 and Substring(0, -1)
            // throws.
            int lastIndex = fileName.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase);
            string initialPath = fileName.Substring(0, lastIndex);

            fileName = fileName.Substring(lastIndex + 1, totalLength - lastIndex - 1);
            lastIndex = fileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
            // A dot at index 0 (a name such as .txt) or a name not ending in the extension leaves
            // the name unchanged; the match is on the text ending, so the last dot is cut even if
            // the extension was passed without one.
            if (lastIndex > 0 && fileName.EndsWith(strippedExtension))
            {
                fileName = fileName.Substring(0, lastIndex);
            }

            return initialPath + "\\" + fileName;
        }

        /// <summary>
        /// Enabled sections of the given type take the requested selection. Disabled ones are
        /// always unselected and become enabled only if enableState is true and their content
        /// allows it. The parent flags are recomputed afterwards.
        /// </summary>
        private void ChangeStateOfSections(SerializableBaseSectionData sectionType, bool state, bool enableState)
        {
            if(mPopulateTreeViewModel != null && mPopulateTreeViewModel.DocumentContent != null)
            {
                foreach (TreeViewSection treeViewSection in mPopulateTreeViewModel.DocumentContent)
                {
                    foreach (TreeViewSection section in treeViewSection.Children)
                    {
                        // Types are compared exactly, so the passed instance only serves as a type
                        // marker; its data is never read.
                        if (section.SelectedSection.GetType() == sectionType.GetType())
                        {
                            if (section.IsSectionEnabled)
                            {
                                section.IsSectionSelected = state;
                            }
                            else
                            {
                                section.IsSectionEnabled = CanSectionBeEnabled(section.SelectedSection) && enableState;
                                section.IsSectionSelected = false;
                            }
                        }
                    }
                }
                SetEnabledStateOfSectionsAndParents();
            }
        }

        /// <summary>
        /// With enableState false every section of the type is disabled; with true only those with
        /// exportable content are enabled. Selections are left as they are.
        /// </summary>
        private void ChangeEnableStateOfSections(SerializableBaseSectionData sectionType, bool enableState)
        {
            if (mPopulateTreeViewModel != null && mPopulateTreeViewModel.DocumentContent != null)
            {
                foreach (TreeViewSection treeViewSection in mPopulateTreeViewModel.DocumentContent)
                {
                    foreach (TreeViewSection section in treeViewSection.Children)
                    {
                        if (section.SelectedSection.GetType() == sectionType.GetType())
                        {
                            section.IsSectionEnabled = CanSectionBeEnabled(section.SelectedSection) && enableState;
                        }
                    }
                }
                SetEnabledStateOfSectionsAndParents();
            }
        }

        /// <summary>
        /// Recomputes the All-checkbox enables and the format enables from the tree; the local
        /// AllSelected flags only record that some section was ticked once an enabled section of
        /// that kind had been seen.
        /// </summary>
        private void SetEnabledStateOfSectionsAndParents()
        {
            if (mPopulateTreeViewModel != null && mPopulateTreeViewModel.DocumentContent != null)
            {
                bool groupEnabled = false;
                bool noteEnabled = false;
                bool plateEnabled = false;

                bool noteAllSelected = false;
                bool plateAllSelected = false;

                foreach (TreeViewSection treeViewSection in mPopulateTreeViewModel.DocumentContent)
                {
                    foreach (TreeViewSection section in treeViewSection.Children)
                    {
                        if (section.SelectedSection.GetType() == typeof(SerializablePlateSectionData) || section.SelectedSection.GetType() == typeof(SerializableCuvetteSetSectionData))
                        {
                            if (section.IsSectionEnabled)
                                plateEnabled = true;

                            // plateEnabled accumulates across the loop, so a ticked plate or
                            // cuvette section counts once any plate or cuvette section seen so far
                            // was enabled.
                            if ((section.IsSectionSelected && plateEnabled))
                                plateAllSelected = true;
                        }
                        if (section.SelectedSection.GetType() == typeof(SerializableNoteSectionData))
                        {
                            if (section.IsSectionEnabled)
                                noteEnabled = true;

                            if ((section.IsSectionSelected && noteEnabled))
                                noteAllSelected = true;
                        }

                        if (section.SelectedSection.GetType() == typeof(SerializableGroupSectionData))
                        {
                            if (section.IsSectionEnabled)
                                groupEnabled = true;

                            // A ticked group also sets the note flag, so group and note selections
                            // both enable the plate format below.
                            if ((section.IsSectionSelected && groupEnabled))
                                noteAllSelected = true;
                        }
                    }
                }

                IsAllPlatesSelectedEnabled = plateEnabled;
                IsAllNotesSelectedEnabled = noteEnabled;
                IsAllGroupsSelectedEnabled = groupEnabled;

                // Reset first and re-enabled only if a qualifying selection exists;
                // raw/reduced/both are offered only when plate or cuvette data is ticked.
                EnablePlateFormat = false;
                if (noteAllSelected)
                {
                    EnablePlateFormat = true;
                }
                if (plateAllSelected)
                {
                    EnablePlateFormat = true;
                    EnableRawDataFormat = true;
                    EnableReducedDataFormat = true;
                    EnableBothDataFormat = true;
                }
                else
                {
                    EnableRawDataFormat = false;
                    EnableReducedDataFormat = false;
                    EnableBothDataFormat = false;
                }
                // First-load defaults. Setting the time format re-enters this method through
                // ChangeEnableStateOfSections before the flag is set; the nested pass assigns true
                // again, which the setter's change guard ignores, so the recursion stops there.
                if(!mInitialLoadPerformed)
                {
                    IsTimeFormatSelected = true;
                    EnablePlateFormat = false;
                    mInitialLoadPerformed = true;
                }
            }
        }
        
        /// <summary>
        /// Returns true when any plate, cuvette, group or note section, or any extension exportable
        /// entry, is ticked; children count only when their experiment node is ticked. It also
        /// resets and re-enables the output formats to match.
        /// </summary>
        private bool CheckIfSectionsSelectedForExport()
        {
            bool hasAnySelected = false;
            EnablePlateFormat = false;
            foreach (TreeViewSection treeViewSection in mPopulateTreeViewModel.DocumentContent)
            {
                if (treeViewSection.IsSectionSelected)
                {
                    bool hasDataSelected = false;
                    bool hasNoteDataSelected = false;
                    foreach (TreeViewSection section in treeViewSection.Children)
                    {
                        if (section.SelectedSection.GetType() == typeof(SerializablePlateSectionData) && section.IsSectionSelected)
                        {
                            hasDataSelected = true;
                            hasAnySelected = true;
                        }
                        if (section.SelectedSection.GetType() == typeof(SerializableCuvetteSetSectionData) && section.IsSectionSelected)
                        {
                            hasDataSelected = true;
                            hasAnySelected = true;
                        }

                        if ((section.SelectedSection.GetType() == typeof(SerializableGroupSectionData) 
                            || section.SelectedSection.GetType() == typeof(SerializableNoteSectionData)) && section.IsSectionSelected)
                        {
                            hasNoteDataSelected = true;
                            hasAnySelected = true;
                        }                        
                    }

                    // Exportable entries have no children, so they are recognised by their id
                    // being a key of Exportables.
                    if (treeViewSection.UniqueID != null && Exportables.ContainsKey(treeViewSection.UniqueID))
                    {
                        hasAnySelected = true;
                    }

                    // Plate or cuvette data always enables every output format; notes or groups
                    // alone do so only when they can be exported to XML.
                    if (hasDataSelected || (hasNoteDataSelected && SupportNoteSectionXmlExport))
                    {
                        EnableXmlOutputFormat = true;
                        EnablePlateOutputFormat = true;
                        EnableTimeOutputFormat = true;
                        EnablePlateFormat = true;
                    }
                    else if (IsAllNotesSelectedEnabled && !EnablePlateFormat)
                    {
                        EnablePlateFormat = true;
                        EnableXmlOutputFormat = SupportNoteSectionXmlExport;
                        EnablePlateOutputFormat = SupportNoteSectionXmlExport;
                        EnableTimeOutputFormat = SupportNoteSectionXmlExport;
                        if(!IsPlateFormatSelected && !IsTimeFormatSelected)
                        {
                            IsTimeFormatSelected = true;
                            IsRawFormatSelected = true;
                        }
                    }
                }
            }
            // Runs after the loop, so the enables it computes replace those set above for the
            // cases it covers.
            SetEnabledStateOfSectionsAndParents();
            
            if (hasAnySelected) 
            {
                return true;

            }
            return false;        
        }        
        
        /// <summary>
        /// Handler for experiment nodes: once nothing is left to export, the All checkboxes are
        /// cleared, and the plates one also unticks every plate and cuvette section through its
        /// setter.
        /// </summary>
        private void CheckForAllUncheckSections(object sender, EventArgs e)
        {
            if (!CheckIfSectionsSelectedForExport())
            {
                IsAllPlatesSelected = false;
                // Group and note checkboxes are touched only while enabled, so disabled ones keep
                // their state.
                if (IsAllGroupsSelectedEnabled)
                {
                    IsAllGroupsSelected = false;
                }
                if (IsAllNotesSelectedEnabled)
                {
                    IsAllNotesSelected = false;
                }
            }
        }

        /// <summary>
        /// Handler for section nodes; only deselection is handled, and it recomputes the matching
        /// All checkbox from the tree.
        /// </summary>
        private void SetStatesForSectionSelection(object sender, EventArgs e)
        {
            // When any section is deselected then update the All___ check boxes
            if (sender != null)
            {
                TreeViewSection section = sender as TreeViewSection;
                if (section != null && section.SelectedSection != null)
                {
                    if (section.SelectedSection.GetType() == typeof(SerializablePlateSectionData))
                    {
                        if (!section.IsSectionSelected)
                        {
                            // The flag stops the All setter from pushing its new value back onto
                            // every section, which would undo the user's individual choices.
                            mSetAllSelectionsSelection = true;
                            IsAllPlatesSelected = AreAllEnabledSectionsSelected(typeof(SerializablePlateSectionData));
                            mSetAllSelectionsSelection = false;
                        }
                    }
                    if (section.SelectedSection.GetType() == typeof(SerializableCuvetteSetSectionData))
                    {
                        if (!section.IsSectionSelected)
                        {
                            mSetAllSelectionsSelection = true;
                            // Recomputed from cuvette-set sections only, unlike the plates setter,
                            // which recomputes from plate sections.
                            IsAllPlatesSelected = AreAllEnabledSectionsSelected(typeof(SerializableCuvetteSetSectionData));
                            mSetAllSelectionsSelection = false;
                        }
                    }
                    if (section.SelectedSection.GetType() == typeof(SerializableNoteSectionData))
                    {
                        if (!section.IsSectionSelected)
                        {
                            mSetAllSelectionsSelection = true;
                            IsAllNotesSelected = AreAllEnabledSectionsSelected(typeof(SerializableNoteSectionData));
                            mSetAllSelectionsSelection = false;
                        }
                    }

                    if (section.SelectedSection.GetType() == typeof(SerializableGroupSectionData))
                    {
                        if (!section.IsSectionSelected)
                        {
                            mSetAllSelectionsSelection = true;
                            IsAllGroupsSelected = AreAllEnabledSectionsSelected(typeof(SerializableGroupSectionData));
                            mSetAllSelectionsSelection = false;                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when at least one enabled section of exactly this type exists and every
        /// enabled one is ticked; disabled sections and the parent experiment's state are ignored.
        /// For example, plate A enabled and ticked with plate B disabled gives true, while no
        /// enabled plates gives false.
        /// </summary>
        private bool AreAllEnabledSectionsSelected(Type sectionDataType)
        {            
            bool returnValue = false;
            bool isAllSelected = true;
            bool isAnySelectionEnabled = false;
            foreach (TreeViewSection treeViewSection in mPopulateTreeViewModel.DocumentContent)
            {
                foreach(TreeViewSection section in treeViewSection.Children)
                {
                    if (section.SelectedSection.GetType() == sectionDataType)
                    {
                        if (!section.IsSectionSelected && section.IsSectionEnabled)
                            isAllSelected = false;
                        if (section.IsSectionEnabled)
                            isAnySelectionEnabled = true;
                    }
                }
            }

            if (isAllSelected && isAnySelectionEnabled)
                returnValue = true;
            return returnValue;
        }
    }
}
