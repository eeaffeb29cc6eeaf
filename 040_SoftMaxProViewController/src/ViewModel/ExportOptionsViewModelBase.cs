namespace SoftMaxPro.ViewController.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using SoftMaxPro.DataPersistence;
    using SoftMaxPro.DocumentExtensions;
    using SoftMaxPro.ViewController.OptionsModel;
    using System.Linq;
    using GALRARIX.PlateMap.ViewModel;

    public class ExportOptionsViewModelBase : ViewModelControllerBase
    {
        /// <summary>
        /// Shared with the caller; the Is...IncludedSelected properties read and write it directly
        /// without raising changes.
        /// </summary>
        protected readonly DataExportOptions mCurrentDisplayOptions;
        protected readonly PopulateTreeViewModel mPopulateTreeViewModel;
        protected bool mAllPlatesSelected;
        protected bool mAllGroupsSelected;
        protected bool mIsAllGroupsSelectedEnabled;
        protected bool mIsAllNotesSelectedEnabled;
        protected bool mIsAllNotesSelected;
        protected bool mIsAllPlatesSelectedEnabled;
        protected bool mEnablePlateFormat;
        protected bool mEnableTimeOutputFormat;
        protected bool mEnablePlateOutputFormat;
        protected bool mEnableXmlOutputFormat;
        protected bool mEnableRawDataFormat;
        protected bool mEnableReducedDataFormat;
        protected bool mEnableBothDataFormat;
        protected bool mSetAllSelectionsSelection;
        protected bool mInitialLoadPerformed;

        // This bool and property are used to enable or disable exporting note section when experiment format is selected as 5, in XML format, exporting note section will cause crash. (export and open in UnitTest)
        // We disable this function when it causes crash.
        protected bool mIsXmlFormat5Visibility = GroupTableViewModel.IsXmlFormat5Supported;

        /// <summary>
        /// dictionary for keeping track of IExportables
        /// </summary>
        protected readonly Dictionary<string, IExportable> Exportables;

        public bool SupportNoteSectionXmlExport { get; set; } = true;

        public ExportOptionsViewModelBase(DataExportOptions displayOptions, DocumentController documentController) : base(documentController)
        {
            mCurrentDisplayOptions = displayOptions;
            mPopulateTreeViewModel = new PopulateTreeViewModel();
            Exportables = new Dictionary<string, IExportable>();
            SupportNoteSectionXmlExport = mIsXmlFormat5Visibility;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is labels included selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is labels included selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsLabelsIncludedSelected
        {
            get
            {
                return mCurrentDisplayOptions.IsLabelsIncludedSelected;
            }

            set
            {
                mCurrentDisplayOptions.IsLabelsIncludedSelected = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is file name included selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is file name included selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsFileNameIncludedSelected
        {
            get
            {
                return mCurrentDisplayOptions.IsFileNameIncludedSelected;
            }

            set
            {
                mCurrentDisplayOptions.IsFileNameIncludedSelected = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user account information included selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user account information included selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserAccountInformationIncludedSelected
        {
            get
            {
                return mCurrentDisplayOptions.IsUserAccountInformationIncludedSelected;
            }

            set
            {
                mCurrentDisplayOptions.IsUserAccountInformationIncludedSelected = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is interpolate included selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is interpolate included selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsInterpolateIncludedSelected
        {
            get
            {
                return mCurrentDisplayOptions.IsInterpolateIncludedSelected;
            }

            set
            {
                mCurrentDisplayOptions.IsInterpolateIncludedSelected = value;
            }
        }

        /// <summary>
        /// Gets the name of the file to save the selected plate to.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName
        {
            get
            {
                // Throws if the selected document does not implement IDocumentPublic.
                return DocumentController.SelectedDocument.Name;
            }
        }

        /// <summary>
        /// Gets or sets the selected export folder.
        /// </summary>
        /// <value>
        /// The selected export folder.
        /// </value>
        public string SelectedExportFolder
        {
            get
            {
                return DocumentController.LastImportExportFolder;
            }

            set
            {
                DocumentController.LastImportExportFolder = value;
            }
        }

        /// <summary>
        /// Gets the sections to export.
        /// </summary>
        /// <returns>Collection of SerializableBaseSectionData objects.</returns>
        public Collection<SerializableBaseSectionData> GetSectionsToExport()
        {
            // Built as an ObservableCollection, though returned as its Collection base.
            Collection<SerializableBaseSectionData> data = new ObservableCollection<SerializableBaseSectionData>();
            bool currentDataHasContent;

            foreach (TreeViewSection element in mPopulateTreeViewModel.DocumentContent)
            {
                // Loop through all sections 
                foreach (TreeViewSection child in element.Children)
                {
                    // Reset per child so the experiment name is written only to a section added in
                    // this pass.
                    currentDataHasContent = false;

                    // Exact type comparison: a subclass of any of these section types matches none
                    // of the branches and is skipped.
                    if (child.SelectedSection.GetType() == typeof(SerializablePlateSectionData))
                    {
                        if (child.IsSectionSelected && ((SerializablePlateSectionData)child.SelectedSection).HasData)
                        {
                            data.Add(child.SelectedSection as SerializablePlateSectionData);
                            currentDataHasContent = true;
                        }
                    }

                    if (child.SelectedSection.GetType() == typeof(SerializableCuvetteSetSectionData))
                    {
                        // A cuvette set counts as having data when at least one cuvette has data;
                        // an empty array is excluded.
                        if (child.IsSectionSelected && ((SerializableCuvetteSetSectionData)child.SelectedSection).CuvetteSetData.Cuvettes.Length > 0 &&
                            ((SerializableCuvetteSetSectionData)child.SelectedSection).CuvetteSetData.Cuvettes.Select(x => x.HasData).Contains(true))
                        {
                            data.Add(child.SelectedSection as SerializableCuvetteSetSectionData);
                            currentDataHasContent = true;
                        }
                    }

                    if (child.SelectedSection.GetType() == typeof(SerializableGroupSectionData))
                    {
                        if (child.IsSectionSelected && ((SerializableGroupSectionData)child.SelectedSection).HasData)
                        {
                            data.Add(child.SelectedSection as SerializableGroupSectionData);
                            currentDataHasContent = true;
                        }
                    }

                    if (child.SelectedSection.GetType() == typeof(SerializableNoteSectionData))
                    {
                        if (child.IsSectionSelected && ((SerializableNoteSectionData)child.SelectedSection).HasData)
                        {
                            data.Add(child.SelectedSection as SerializableNoteSectionData);
                            currentDataHasContent = true;
                        }
                    }

                    if (currentDataHasContent)
                    {
                        // The last item is the one just added, so it gets the parent tree
                        // element's name as its experiment name.
                        data[data.Count - 1].ExperimentName = element.Name;
                    }
                }
            }

            return data;
        }
    }
}
