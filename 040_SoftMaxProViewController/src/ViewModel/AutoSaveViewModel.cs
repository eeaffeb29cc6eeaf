namespace SoftMaxPro.ViewController.ViewModel
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Security;
	using System.Security.AccessControl;
	using System.Security.Principal;
	using System.Windows.Input;
	using SoftMaxPro.Constants;
	using SoftMaxPro.DataPersistence;
	using SoftMaxPro.DocumentExtensions;
	using SoftMaxPro.Enums;
	using SoftMaxPro.ViewController;
	using SoftMaxPro.ViewController.Properties;
	using GALRARIX.CommonComponents.Logging;
	using GALRARIX.PluginManager;
	using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using SoftMaxPro.Utilities;
	/// <summary>
	/// Provides Auto Save settings.
	/// </summary>
	////////////////////////////////////////////////////////////////////////////////////////////////////
	/// project=SoftMaxPro.ViewController
	////////////////////////////////////////////////////////////////////////////////////////////////////
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "WPF")]
	public class AutoSaveViewModel : ViewModelControllerBase, ICloneable
	{
		#region Constants
		private AutoSaveSettingsForLocation mDefaultAutoSaveSettingsForLocation;
		/// <summary>
		/// This is static and shared by every instance, and it is written by constructors, loads,
		/// deletes and saves alike.
		/// </summary>
		private static bool _mHasLocations;
		private string mProtocolName = Resources.DefaultProtocolFileName;

		#region Default Fields
		/// <summary>
		/// This is used both as the initial plate count and as the value that replaces zero when
		/// append is chosen.
		/// </summary>
		private const int DEFAULTNOOFPLATES = 10;
		#endregion
		#endregion

		#region Private Data
		private bool? mIsDialogClose;
		private bool? mIsSettingsDialogClose;

		private bool mIsAssignedNameSelected = true;
		private bool mIsProtocolNameSelected = false;
		private bool mIsAssignedFolderSelected = true;
		private bool mIsProtocolFolderSelected = false;
		private bool mIsCreateNewFileSelected = true;
		private bool mIsOverwriteFileSelected = false;
		private bool mIsSaveDataAfterReadChecked = false;
		private bool mIsAddButtonClicked = true;
		private bool mIsTimeToBeAppended = false;
		private bool mIsDateToBeAppended = false;
		private bool mIsNotSdaFormat;
		private bool mIsAppendToFileSelected = false;
		private bool mIsAppendToFileVisible = true;
		private bool mIsDataGroupVisible = true;
		private bool mIsSignXMLVisible = false;
        private bool mIsSignXMLSelected = false;
        private bool mIsXMLFormat5Selected = false;
        private bool mIsXMLFormat5Visible = false;

		#region Data Format Options
		private bool mIsRawFormatSelected;
		private bool mIsReducedFormatSelected;
		private bool mIsRawAndReducedFormatSelected;
		#endregion

		private int mNoOfPlates;

		private string mSelectedFileFormat;
		private string mAssignedFileName;
		private string mAssignedFolderName;
		private string mSelectedFolderName = null;
		private string mProtocolFolder = "(Protocol Folder)";

        private Guid mAssignedFolderGuid;
        private Guid mSelectedFolderGuid;

		private IDocument mParentDocument = null;
		//Changes related to AutosaveSettingsForLocation adding to an Observable Collection
		private AutoSaveSettingsForLocation mSelectedAutoSaveLocation;
		private Collection<string> mFileFilterList;
		ObservableCollection<AutoSaveSettingsForLocation> mAutoSaveLocationsSettings;


		private RelayCommand mAddOrEditAutoSaveSettings;
		private RelayCommand mDeleteAssignedFileNameLocation;
		private RelayCommand mSaveSettingsForDocument; 

        private IOpenSaveData mStorageSystem;
		#endregion
        //Function TO override Equals function
        public override bool Equals(object obj)
        {
            AutoSaveViewModel autosaveViewModel = obj as AutoSaveViewModel;

            if (autosaveViewModel == null)
            {
                return false;
            }
            if (autosaveViewModel.IsSaveDataAfterReadChecked != this.IsSaveDataAfterReadChecked)
            {
                return false;
            }
            if (autosaveViewModel.IsSignXMLSelected != this.IsSignXMLSelected)
             {
                    return false;
             }
            if(autosaveViewModel.IsXMLFormat5Selected != this.IsXMLFormat5Selected)
             {
                    return false;
             }
			// Two models are equal when the three top-level flags match and each location list
			// contains every entry of the other. List order is ignored and so are duplicates, once
			// the counts agree.
			if (!autosaveViewModel.AutoSaveLocationsSettings.Count.Equals(this.AutoSaveLocationsSettings.Count))
			{
				return false;
			}
			foreach (AutoSaveSettingsForLocation autosaveSettings in autosaveViewModel.AutoSaveLocationsSettings)
			{
				if (!this.AutoSaveLocationsSettings.Contains(autosaveSettings))
				{
					return false;
				}
			}

			foreach (AutoSaveSettingsForLocation autosaveSettings in this.AutoSaveLocationsSettings)
			{
				if (!autosaveViewModel.AutoSaveLocationsSettings.Contains(autosaveSettings))
				{
					return false;
				}
			} 

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Is parent document name set.
        /// </summary>
        /// <remarks>project=GALRARIX.SoftMaxPro.SoftMaxPro.ViewController.WPF</remarks>
        /// <returns>true if it succeeds, false if it fails.</returns>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        private bool IsParentDocumentNameSet()
        {
            // An untitled document does not count as named, even if it has a name string.
            return !string.IsNullOrEmpty(ParentDocumentName) && !this.mParentDocument.IsUntitled;
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the name of the parent document.
        /// </summary>
        /// <value>
        /// The name of the parent document.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public string ParentDocumentName
        {
            get
            {
                return this.mParentDocument.Name;
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the parent document protocol path.
        /// </summary>
        /// <value>
        /// The parent document protocol path.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        private FileInfo ParentDocumentProtocolPath
        {
            get
            {
                return this.mParentDocument.ProtocolPath;
            }
        }

		#region Constructors
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the AutoSaveViewModel class.
		/// </summary>
		/// <param name="documentController">The document controller.</param>
		/// <param name="parentDocument">    The parent document.</param>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public AutoSaveViewModel(IDocumentController documentController, IDocument parentDocument, IOpenSaveData storageSystem = null)
			: base(documentController)
		{
            // With no storage system supplied, the one chosen automatically by the persistence
            // settings is used. The AssignedFileName setter depends on it being set.
            mStorageSystem = storageSystem ?? OpenSaveDialogHelper.DataPersistence.AutoSelect;
			mParentDocument = parentDocument;
			PopulateFileFilterList();
			this.mSelectedFileFormat = this.mFileFilterList.ElementAt(0);
			this.mNoOfPlates = DEFAULTNOOFPLATES;
			this.mAssignedFileName = Resources.DefaultAssignedFileName;
            // When a database store is selected the folder starts empty, so OK stays disabled
            // until a folder is chosen.
            this.mAssignedFolderName = OpenSaveDialogHelper.DataPersistence.IsDatabaseSelected ? "" : ViewController.DocumentController.GetAutoSaveFolder();
			this.mSelectedFolderName = mAssignedFolderName;
			// This must run before line 214. The lazily built default entry reads
			// SelectedExportDataFormat and the other fields set above.
			this.IsRawFormatSelected = true;
			// The field is always null here, so this block runs for every new instance.
			if (mAutoSaveLocationsSettings == null)
			{
				mAutoSaveLocationsSettings = new ObservableCollection<AutoSaveSettingsForLocation>();
				// The default entry is captured once with the constructor's values, and later
				// edits do not change it.
				this.mSelectedAutoSaveLocation = this.DefaultAutoSaveSettingsForLocation;
				// The flag is static, so a newly built instance sets it for every instance, even
				// though its own list is empty.
				_mHasLocations = true;
			}
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the default AutoSaveLocation.
		/// </summary>
		/// <value>
		/// Default AutoSaveLocation.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public AutoSaveSettingsForLocation DefaultAutoSaveSettingsForLocation
		{
			get
			{
				if (mDefaultAutoSaveSettingsForLocation == null)
				{
					mDefaultAutoSaveSettingsForLocation =
						   new AutoSaveSettingsForLocation
						   {
							   FileLocation = this.mAssignedFolderName,
							   FileName = this.mAssignedFileName,
							   IsAssignedFolderSelected = this.mIsAssignedFolderSelected,
							   IsAssignedNameSelected = this.mIsAssignedNameSelected,
							   IsCreateNewFileSelected = this.mIsCreateNewFileSelected,
							   IsOverwriteFileSelected = this.mIsOverwriteFileSelected,
							   IsDateToBeAppended = this.mIsDateToBeAppended,
							   IsTimeToBeAppended = this.mIsTimeToBeAppended,
							   IsProtocolFolderSelected = this.mIsProtocolFolderSelected,
							   IsProtocolNameSelected = this.mIsProtocolNameSelected,
							   IsNotSdaFormat = this.mIsNotSdaFormat,
							   ExportDataFormat = this.SelectedExportDataFormat,
							   FileFormat = this.mSelectedFileFormat,
							   IsAppendToFileSelected = this.mIsAppendToFileSelected,
							   NoOfPlates = this.mNoOfPlates,
                               IsSignXMLSelected = this.mIsSignXMLSelected,
                               IsXMLFormat5Selected = this.mIsXMLFormat5Selected
						   };
				}
				return this.mDefaultAutoSaveSettingsForLocation;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel has locations.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel has locations, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public static bool HasLocations
		{
			get
			{
				return _mHasLocations;
			}
			 set
			{
			  _mHasLocations = value;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is add button clicked.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is add button clicked, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsAddButtonClicked
		{
			get
			{
				return this.mIsAddButtonClicked;
			}
			set
			{
				this.mIsAddButtonClicked = value;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the protocol folder.
		/// </summary>
		/// <value>
		/// The protocol folder.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public string ProtocolFolder
		{
			get
			{
				return mProtocolFolder;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the name of the protocol.
		/// </summary>
		/// <value>
		/// The name of the protocol.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public string ProtocolName
		{
			get
			{
				return mProtocolName;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets a value indicating whether the is dialog close.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is dialog close, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool? IsDialogClose
		{
			get
			{
				return this.mIsDialogClose;
			}
			set
			{
				this.mIsDialogClose = value;
				this.OnPropertyChanged("IsDialogClose");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
	    /// <summary>
		/// Gets a value indicating whether the is setting dialog close.
        /// </summary>
        /// <value>
		/// true if this AutoSaveViewModel is setting dialog close, false if not.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool? IsSettingsDialogClose
        {
            get
            {
				return this.mIsSettingsDialogClose;
            }
            set
            {
				this.mIsSettingsDialogClose = value;
				this.OnPropertyChanged("IsSettingsDialogClose");
            }
        }
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the no of plates.
		/// </summary>
		/// <value>
		/// The no of plates.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public int NoOfPlates
		{
			get
			{
				return this.mNoOfPlates;
			}
			set
			{
				this.mNoOfPlates = value;
				this.OnPropertyChanged("NoOfPlates");
			}
		}
		//Changes related to AutosaveSettingsForLocation adding to an Observable Collection
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the automatic save locations settings.
		/// </summary>
		/// <value>
		/// The automatic save locations settings.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public ObservableCollection<AutoSaveSettingsForLocation> AutoSaveLocationsSettings
		{
			get
			{
				return mAutoSaveLocationsSettings;
			}
		}
		#region Dropdown capability
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the format of the selected file.
		/// </summary>
		/// <value>
		/// The format of the selected file.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public string SelectedFileFormat
		{
			get
			{
				return this.mSelectedFileFormat;
			}

			set
			{
				this.mSelectedFileFormat = value;
                // Sign, XML 5 and data-group visibility are reset before the branches, so only the
                // branch that matches turns them back on.
                this.mIsSignXMLVisible = false;
                this.mIsXMLFormat5Visible = false;
                this.mIsDataGroupVisible = true;
                // This is a substring test on the combo item text. The protocol and data extension
                // is tested first, so an item that also contains another extension is treated as
                // the native format.
                if (this.mSelectedFileFormat.Contains(PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension()))
                {
                    mIsNotSdaFormat = false;
                    mIsAppendToFileVisible = false;
                }
                else
                {
                    if (this.mSelectedFileFormat.Contains(Resources.XmlFileExtension))
                    {
                        mIsNotSdaFormat = true;
                        mIsAppendToFileVisible = false;
                        // The sign option is offered only while the electronic-signature feature
                        // is logged in, and this is checked each time the format changes.
                        if (this.DocumentController.License.IsFeatureLoggedIn(LoggedInFeatures.ElectronicSignatures))
                        {
                            this.mIsSignXMLVisible = true;
                        }
                        this.mIsXMLFormat5Visible = true;
                    }
                    else if (this.mSelectedFileFormat.Contains(Resources.PdfFileExtension))
                    {
                        mIsNotSdaFormat = true;
                        mIsAppendToFileVisible = false;
                        // PDF hides the data-type group. ExportTriggerExplanationText then
                        // switches to the on-close text, so the notification for it is raised
                        // below.
                        mIsDataGroupVisible = false;
                    }
                    else
                    {
                        // Every other format, the text and spreadsheet list or plate types, allows
                        // appending to an existing file.
                        mIsNotSdaFormat = true;
                        mIsAppendToFileVisible = true;
                    }
                }
				this.OnPropertyChanged("SelectedFileFormat");
				this.OnPropertyChanged("IsNotSdaFormat");
                this.OnPropertyChanged("IsAppendToFileVisible");
                this.OnPropertyChanged("IsDataGroupVisible");
                this.OnPropertyChanged("IsSignXMLVisible");
                this.OnPropertyChanged("IsXMLFormat5Visible");
                this.OnPropertyChanged("ExportTriggerExplanationText");
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the type of the selected export data from Raw,Reduced and Raw And Reduced.
		/// </summary>
		/// <value>
		/// The type of the selected export data.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public string SelectedExportDataFormat
		{
			get
			{
				// If more than one flag were true, Raw takes priority, then Reduced. When none is
				// true the result falls back to RawAndReduced.
				if (this.IsRawFormatSelected)
					return ExportOption.Raw.ToString();
				if (this.IsReducedFormatSelected)
					return ExportOption.Reduced.ToString();

				return ExportOption.RawAndReduced.ToString();
			}
		}

		#endregion
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the name of the assigned file.
		/// </summary>
		/// <value>
		/// The name of the assigned file.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public string AssignedFileName
		{
			get
			{
				return mAssignedFileName;
			}
			set
			{
				// The storage system may change the name it is given, so the stored value can
				// differ from what was typed.
				mAssignedFileName = this.mStorageSystem.GetValidDocumentName(value);
				this.OnPropertyChanged("AssignedFileName");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the name of the assigned folder.
		/// </summary>
		/// <value>
		/// The name of the assigned folder.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
        public string AssignedFolderName
        {
            get
            {
                return mAssignedFolderName;
            }
            set
            {
                if (value != null)
                {
                    mAssignedFolderName = value;
                    // Assigning a folder also moves the shown selection to it. A null value is
                    // ignored entirely.
                    SelectedFolderName = AssignedFolderName;
                    this.OnPropertyChanged("AssignedFolderName");
                }
            }
        }

        public Guid AssignedFolderGuid
        {
            get
            {
                return mAssignedFolderGuid;
            }
            set
            {
                mAssignedFolderGuid = value;
                // Setting the assigned GUID also moves the selected GUID to it.
                SelectedFolderGuid = AssignedFolderGuid;
            }
        }

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether the is time to be appended.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is time to be appended, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsTimeToBeAppended
		{
			get
			{
				return this.mIsTimeToBeAppended;
			}
			set
			{
				this.mIsTimeToBeAppended = value;
				this.OnPropertyChanged("IsTimeToBeAppended");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether [is append to file selected].
		/// </summary>
		/// <value>
		/// <c>true</c> if [is append to file selected]; otherwise, <c>false</c>.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsAppendToFileSelected
		{
			get
			{
				return this.mIsAppendToFileSelected;
			}
			set
			{
				this.mIsAppendToFileSelected = value;
				// Append excludes create-new, overwrite and the date and time suffixes. A plate
				// count of zero is raised to the default of 10 so an appended file has a usable
				// limit.
				if (this.mIsAppendToFileSelected)
				{
					this.IsCreateNewFileSelected = false;
					this.IsOverwriteFileSelected = false;
					this.IsTimeToBeAppended = false;
					this.IsDateToBeAppended = false;
					if (this.mNoOfPlates == 0)
					{
						this.NoOfPlates = DEFAULTNOOFPLATES;
					}
				}
				this.OnPropertyChanged("IsAppendToFileSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating the is date to be appended.
		/// </summary>
		/// <value>
		/// true if is date to be appended, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsDateToBeAppended
		{
			get
			{
				return this.mIsDateToBeAppended;
			}
			set
			{
				this.mIsDateToBeAppended = value;
				this.OnPropertyChanged("IsDateToBeAppended");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the name of the selected folder.
		/// </summary>
		/// <value>
		/// The name of the selected folder.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public string SelectedFolderName
		{
			get
			{
				return this.mSelectedFolderName;
			}
			set
			{
				this.mSelectedFolderName = value;
				this.OnPropertyChanged("SelectedFolderName");
			}
		}

        public Guid SelectedFolderGuid
        {
            get
            {
                return mSelectedFolderGuid;
            }
            set
            {
                mSelectedFolderGuid = value;
            }
        }
		//Changes related to AutosaveSettingsForLocation adding to an Observable Collection
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the selected auto save location.
		/// </summary>
		/// <value>
		/// The selected auto save location.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public AutoSaveSettingsForLocation SelectedAutoSaveLocation
		{
			get
			{
				return mSelectedAutoSaveLocation;
			}
			set
			{
				// A null selection is ignored, so the list always keeps its last selection.
				if (value != null)
				{
					mSelectedAutoSaveLocation = value;
					// Selecting an entry copies all of its values into the editing fields, and
					// those fields are what AddCurrentAutoSaveSettings later reads.
					this.SyncPropertiesToAutoSaveLocation();
					this.OnPropertyChanged("SelectedAutoSaveLocation");
				}
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Synchronize auto save with current document.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public void SyncAutoSaveWithCurrentDocument()
		{
			var protocolNameSelectedAutoSaveLocations = this.AutoSaveLocationsSettings.Where(locationSettings => locationSettings.IsProtocolNameSelected == true);
			foreach (var autoSaveLocation in protocolNameSelectedAutoSaveLocations)
			{
				// Entries that use the protocol name are renamed to the current protocol file
				// name. This needs the document to have a protocol path.
				autoSaveLocation.FileName = GetCurrentProtocolName();
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Synchronize properties to auto save location.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public void SyncPropertiesToAutoSaveLocation()
		{
			// A location uses either the protocol name or the assigned name. Its FileName goes
			// into whichever field matches, and the other field is left untouched.
			if (this.mSelectedAutoSaveLocation.IsProtocolNameSelected)
			{
				this.mProtocolName = this.mSelectedAutoSaveLocation.FileName;
			}
			else
			{
                this.mAssignedFileName = this.mSelectedAutoSaveLocation.FileName;
			}
			if (this.mSelectedAutoSaveLocation.IsProtocolFolderSelected)
			{
				this.mProtocolFolder = this.mSelectedAutoSaveLocation.FileLocation;
			}
			else
			{
                // Only assigned-folder entries carry a GUID into the view model. Protocol-folder
                // entries leave the last assigned GUID in place.
                this.mAssignedFolderName = this.mSelectedAutoSaveLocation.FileLocation;
                this.mAssignedFolderGuid = this.mSelectedAutoSaveLocation.PathGuid;
			}
			// The order matters here. Each radio-style setter clears its partners, so the stored
			// values are applied in sequence and the later setters decide the final state.
			this.IsCreateNewFileSelected = this.mSelectedAutoSaveLocation.IsCreateNewFileSelected;
			this.IsOverwriteFileSelected = this.mSelectedAutoSaveLocation.IsOverwriteFileSelected;
			this.IsAssignedNameSelected = this.mSelectedAutoSaveLocation.IsAssignedNameSelected;
			this.IsAssignedFolderSelected = this.mSelectedAutoSaveLocation.IsAssignedFolderSelected;
			this.IsProtocolNameSelected = this.mSelectedAutoSaveLocation.IsProtocolNameSelected;
			this.IsProtocolFolderSelected = this.mSelectedAutoSaveLocation.IsProtocolFolderSelected;
			this.IsTimeToBeAppended = this.mSelectedAutoSaveLocation.IsTimeToBeAppended;
			this.IsDateToBeAppended = this.mSelectedAutoSaveLocation.IsDateToBeAppended;
			// Setting the format recomputes the visibility flags. The stored IsNotSdaFormat is
			// written over it on the next line, so the saved value wins.
			this.SelectedFileFormat = this.mSelectedAutoSaveLocation.FileFormat;
            this.mIsNotSdaFormat = this.mSelectedAutoSaveLocation.IsNotSdaFormat;
            // The sign selection goes through the setter, which forces false when the signature
            // feature is not logged in.
            this.IsSignXMLSelected = this.mSelectedAutoSaveLocation.IsSignXMLSelected;
            // The XML 5 flag is written directly, so no change notification is raised for it here.
            this.mIsXMLFormat5Selected = this.mSelectedAutoSaveLocation.IsXMLFormat5Selected;
			// Append is applied after create and overwrite. When it is true it clears them, along
			// with the date and time options.
			this.IsAppendToFileSelected = this.mSelectedAutoSaveLocation.IsAppendToFileSelected;
			// The plate count is applied after append, so the stored count replaces the default of
			// 10 that the append setter may have set.
			this.NoOfPlates = this.mSelectedAutoSaveLocation.NoOfPlates;
            // An unrecognised format string leaves the current data-type selection unchanged.
            this.SetExportDataFormat(this.mSelectedAutoSaveLocation.ExportDataFormat);
			
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets a value indicating whether this AutoSaveViewModel is not sda format.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is not sda format, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsNotSdaFormat
		{
			get
			{
				return this.mIsNotSdaFormat;
			}
			
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is assigned name selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is assigned name selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsAssignedNameSelected
		{
			get
			{
				return this.mIsAssignedNameSelected;
			}
			set
			{
				this.mIsAssignedNameSelected = value;
				// Choosing the assigned name clears the protocol-name option. The reverse is done
				// in IsProtocolNameSelected.
				if (this.mIsAssignedNameSelected)
				{
					this.IsProtocolNameSelected = false;
				}
				this.OnPropertyChanged("IsAssignedNameSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is assigned folder selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is assigned folder selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsAssignedFolderSelected
		{
			get
			{
				return this.mIsAssignedFolderSelected;
			}
			set
			{
				this.mIsAssignedFolderSelected = value;
				if (this.mIsAssignedFolderSelected)
				{
					this.IsProtocolFolderSelected = false;
                    // A null assigned folder falls back to the application data folder. An empty
                    // string, as set when a database store is used, is kept as it is.
                    mAssignedFolderName = mAssignedFolderName == null ? SMPConstants.GetSmpApplicationDataFolder() : mAssignedFolderName;
					SelectedFolderName = mAssignedFolderName;
				}
				this.OnPropertyChanged("IsAssignedFolderSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is protocol name selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is protocol name selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsProtocolNameSelected
		{
			get
			{
				return this.mIsProtocolNameSelected;
			}
			set
			{
				this.mIsProtocolNameSelected = value;
				if (this.mIsProtocolNameSelected)
				{
					this.IsAssignedNameSelected = false;
					// Without a protocol path the previous protocol name is kept.
					if (this.ParentDocumentProtocolPath != null)
					{
						this.mProtocolName = GetCurrentProtocolName();
					}
				}
				this.OnPropertyChanged("IsProtocolNameSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating the is protocol folder selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is protocol folder selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsProtocolFolderSelected
		{
			get
			{
				return this.mIsProtocolFolderSelected;
			}
			set
			{
				this.mIsProtocolFolderSelected = value;
				if (this.mIsProtocolFolderSelected)
				{
					this.IsAssignedFolderSelected = false;
					if (this.ParentDocumentProtocolPath != null)
					{
                        // The protocol folder is refreshed from the document's current path.
                        // Without a path it keeps its last value, which starts as the "(Protocol
                        // Folder)" placeholder.
                        mProtocolFolder = ParentDocumentProtocolPath.DirectoryName;
					}
					this.SelectedFolderName = this.mProtocolFolder;
				}
				this.OnPropertyChanged("IsProtocolFolderSelected");
				// The OK command reads this flag, so a notification for it is raised here as well.
				this.OnPropertyChanged("IsOkEnabled");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is create new file selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is create new file selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsCreateNewFileSelected
		{
			get
			{
				return this.mIsCreateNewFileSelected;
			}
			set
			{
				this.mIsCreateNewFileSelected = value;
				// Setting one of the three file modes to true clears the other two. Setting it to
				// false does not select another mode.
				if (this.mIsCreateNewFileSelected)
				{
					this.IsOverwriteFileSelected = false;
					this.IsAppendToFileSelected = false;
				}
				this.OnPropertyChanged("IsCreateNewFileSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is overwrite file selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is overwrite file selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsOverwriteFileSelected
		{
			get
			{
				return this.mIsOverwriteFileSelected;
			}
			set
			{
				this.mIsOverwriteFileSelected = value;
				// Overwrite targets one fixed file name, so the date and time suffixes are cleared
				// as well.
				if (this.mIsOverwriteFileSelected)
				{
					this.IsCreateNewFileSelected = false;
					this.IsAppendToFileSelected = false;
					this.IsTimeToBeAppended = false;
					this.IsDateToBeAppended = false;
				}
				this.OnPropertyChanged("IsOverwriteFileSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is document name defined.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is document name defined, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsDocumentNameDefined
		{
			get
			{
				// This is true only while saving after read is on. Its setter, however, writes
				// straight to the assigned-name flag.
				return (this.IsAssignedNameSelected || this.IsProtocolNameSelected)
                      && this.IsSaveDataAfterReadChecked;
			}
			set
			{
				// Setting this property also restores the default assigned name when the current
				// one is empty.
				this.IsAssignedNameSelected = value;
				if (string.IsNullOrEmpty(this.AssignedFileName))
					this.AssignedFileName = Resources.DefaultAssignedFileName;
				this.OnPropertyChanged("IsDocumentNameDefined");
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is save data after read checked.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is save data after read checked, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsSaveDataAfterReadChecked
		{
			get
			{
				return this.mIsSaveDataAfterReadChecked;
			}
			set
			{
				this.mIsSaveDataAfterReadChecked = value;
				// Turning saving after read off also clears the assigned-name selection through
				// IsDocumentNameDefined.
				if (!value)
					this.IsDocumentNameDefined = false;
				// The static flag is recomputed from the list size every time this is set.
				AutoSaveViewModel._mHasLocations = this.AutoSaveLocationsSettings.Count > 0;
				// Turning the option on with no selection falls back to the lazily built default
				// entry.
				if (this.mIsSaveDataAfterReadChecked && this.mSelectedAutoSaveLocation == null)
				{
					this.mSelectedAutoSaveLocation = this.DefaultAutoSaveSettingsForLocation;
				}
				this.OnPropertyChanged("IsSaveDataAfterReadChecked");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating the is raw format selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is raw format selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsRawFormatSelected
		{
			get
			{
				return this.mIsRawFormatSelected;
			}
			set
			{
				this.mIsRawFormatSelected = value;

				// The three data-type flags form a radio group. Setting one true clears the other
				// two, and the nested setters do not recurse further because they receive false.
				if (value)
				{
					this.IsReducedFormatSelected = false;
					this.IsRawAndReducedFormatSelected = false;
				}
				this.OnPropertyChanged("IsRawFormatSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating whether this AutoSaveViewModel is reduced format selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is reduced format selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsReducedFormatSelected
		{
			get
			{
				return this.mIsReducedFormatSelected;
			}
			set
			{
				this.mIsReducedFormatSelected = value;

				if (value)
				{
					this.IsRawFormatSelected = false;
					this.IsRawAndReducedFormatSelected = false;
				}
				this.OnPropertyChanged("IsReducedFormatSelected");
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating the is raw and reduced format selected.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is raw and reduced format selected, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsRawAndReducedFormatSelected
		{
			get
			{
				return this.mIsRawAndReducedFormatSelected;
			}
			set
			{
				this.mIsRawAndReducedFormatSelected = value;

				if (value)
				{
					this.IsRawFormatSelected = false;
					this.IsReducedFormatSelected = false;
				}
				this.OnPropertyChanged("IsRawAndReducedFormatSelected");
			}
		}
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets or sets a value indicating whether the is sign XML selected.
        /// </summary>
        /// <value>
        /// true if this AutoSaveViewModel is sign XML selected, false if not.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool IsSignXMLSelected
        {
            get
            {
                // Reading re-checks the license, so a saved true reads as false once the feature
                // is logged out.
                return this.DocumentController.License.IsFeatureLoggedIn(LoggedInFeatures.ElectronicSignatures) && this.mIsSignXMLSelected;
            }
            set
            {
                // An unchanged value raises no notification. A true value set while unlicensed is
                // stored as false but still raises one.
                if (!this.mIsSignXMLSelected.Equals(value))
                {
                    mIsSignXMLSelected = value;
                    if (!this.DocumentController.License.IsFeatureLoggedIn(LoggedInFeatures.ElectronicSignatures))
                    {
                        mIsSignXMLSelected = false;
                    }
                    this.OnPropertyChanged("IsSignXMLSelected");
                }
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets or sets a value indicating whether the is XML format 5 selected.
        /// </summary>
        /// <value>
        /// true if this AutoSaveViewModel is XML format 5 selected, false if not.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool IsXMLFormat5Selected
        {
            get
            {
                return this.mIsXMLFormat5Selected;
            }
            set
            {
                // Setting the same value again raises no notification.
                if (!this.mIsXMLFormat5Selected.Equals(value))
                {
                    mIsXMLFormat5Selected = value;
                    this.OnPropertyChanged("IsXMLFormat5Selected");
                }
            }
        }
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the file filter list.
		/// </summary>
		/// <value>
		/// The file filter list.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public IEnumerable<string> FileFilterList
		{
			get
			{
				return this.mFileFilterList;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the delete assigned file name location.
		/// </summary>
		/// <value>
		/// The delete assigned file name location.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public ICommand DeleteAssignedFileNameLocation
		{
			get
			{
				if (this.mDeleteAssignedFileNameLocation == null)
				{
					mDeleteAssignedFileNameLocation = new RelayCommand(new Action<object>(param => this.DeleteFromListView()), param => this.IsDeleteEnabled());
				}

				return mDeleteAssignedFileNameLocation;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the save settings for document.
		/// </summary>
		/// <value>
		/// The save settings for document.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public ICommand SaveSettingsForDocument
		{
			get
			{
				if (this.mSaveSettingsForDocument == null)
				{
					mSaveSettingsForDocument = new RelayCommand(new Action<object>(param => this.SaveAutoSaveSettings()), param => this.IsOkEnabled());
				}

				return mSaveSettingsForDocument;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the add or edit automatic save settings.
		/// </summary>
		/// <value>
		/// The add or edit automatic save settings.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public ICommand AddOrEditAutoSaveSettings
		{
			get
			{
				if (this.mAddOrEditAutoSaveSettings == null)
				{
					mAddOrEditAutoSaveSettings = new RelayCommand(new Action<object>(param => this.AddOrEditInListView()), param => this.IsOkEnabled());
				}

				return mAddOrEditAutoSaveSettings;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets a value indicating the is append to file visible.
		/// </summary>
		/// <value>
		/// true if this AutoSaveViewModel is append to file visible, false if not.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool IsAppendToFileVisible
		{
			get
			{
                return this.mIsAppendToFileVisible;
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets a value indicating whether this AutoSaveViewModel is data group visible.
        /// </summary>
        /// <value>
        /// true if this AutoSaveViewModel is data group visible, false if not.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool IsDataGroupVisible
        {
            get
            {
                return this.mIsDataGroupVisible;
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets a value indicating whether the is sign XML visible.
        /// </summary>
        /// <value>
        /// true if this AutoSaveViewModel is sign XML visible, false if not.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool IsSignXMLVisible
        {
            get
            {
                return this.mIsSignXMLVisible;
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets a value indicating whether the is XML format 5 visible.
        /// </summary>
        /// <value>
        /// true if this AutoSaveViewModel is XML format 5 visible, false if not.
        /// </value>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool IsXMLFormat5Visible
        {
            get
            {
                // This reads the selected location, which the constructor sets to the default
                // entry, so it is not null during normal use. The option shows only when that
                // entry supports XML 5 and the current format is XML.
                return (this.mSelectedAutoSaveLocation.IsXMLFormat5Supported && this.mIsXMLFormat5Visible);
            }
        }

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the export trigger explanation text.
		/// </summary>
		/// <value>
		/// The export trigger explanation text.
		/// </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public string ExportTriggerExplanationText
		{
			get
			{
				// This uses the same substring test as the format setter, so any combo item that
				// contains the PDF extension counts as an export on close.
				if (this.mSelectedFileFormat.Contains(Resources.PdfFileExtension))
				{
					return Resources.ExportTriggerInfo_OnClose;
				}
				else
				{
					return Resources.ExportTriggerInfo_OnRead;
				}
			}
		}
		#region Behaviour Methods
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Populate file filter list.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void PopulateFileFilterList()
		{
			this.mFileFilterList = new Collection<string>();
			// The first entry is always the protocol and data extension, and the constructor uses
			// it as the default format.
			this.mFileFilterList.Add(string.Format(CultureInfo.CurrentCulture, ".{0}", PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension()));
			this.mFileFilterList.Add(string.Format(CultureInfo.CurrentCulture, ".{0}", Resources.XmlFileExtension));
			this.mFileFilterList.Add(Resources.TextListFileExtensionComoItem);
			this.mFileFilterList.Add(Resources.TextPlateFileExtensionComboItem);
			this.mFileFilterList.Add(Resources.XlsListFileExtensionComboItem);
			this.mFileFilterList.Add(Resources.XlsPlateFileExtensionComboItem);
			this.mFileFilterList.Add(Resources.PdfPlateFileExtensionComboItem);
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Adds an or edit in list view.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void AddOrEditInListView()
		{
			// The same command either adds or edits, depending on the IsAddButtonClicked flag that
			// the view sets beforehand.
			if (IsAddButtonClicked)
				this.AddToListView();
			else
				this.EditAutoSaveSettings();
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the name of the current protocol.
		/// </summary>
		/// <returns>
		/// The current protocol name.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private string GetCurrentProtocolName()
		{
			// This strips the extension text from the file name. For example, Assay.xml becomes
			// Assay.
			return this.ParentDocumentProtocolPath.Name.Replace(ParentDocumentProtocolPath.Extension, "");
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Deletes the from list view.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void DeleteFromListView()
		{

			// After removal the last remaining entry becomes selected, which syncs its values into
			// the form. An empty list only clears the static flag and keeps the old selection.
			this.AutoSaveLocationsSettings.Remove(SelectedAutoSaveLocation);

			if (this.AutoSaveLocationsSettings.Count > 0)
			{
				SelectedAutoSaveLocation = AutoSaveLocationsSettings[this.AutoSaveLocationsSettings.Count - 1];
			}
			else
			{
				_mHasLocations = false;
			}

		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Is delete enabled.
		/// </summary>
		/// <returns>
		/// true if it succeeds, false if it fails.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsDeleteEnabled()
		{
			if (this.AutoSaveLocationsSettings.Count > 0)
			{
				return true;
			}
			else
				return false;

		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the automatic save location.
		/// </summary>
		/// <returns>
		/// The automatic save location.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public AutoSaveSettingsForLocation GetAutoSaveLocation()
		{
			if (this.AutoSaveLocationsSettings.Count == 0)
			{
				// With no entries the read-after flag is cleared without notification and null is
				// returned. Otherwise only the first entry is returned.
				mIsSaveDataAfterReadChecked = false;
				return null;
			}
			return this.AutoSaveLocationsSettings[0];
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Sets the type of the export data.
		/// </summary>
		/// <param name="exportDataFormat">The type of the export data.</param>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public void SetExportDataFormat(string exportDataFormat)
		{
			// The input is upper-cased with the current culture before matching. "BOTH" is
			// accepted as another spelling of RawAndReduced, and any other value selects nothing.
			switch (exportDataFormat.ToUpper(CultureInfo.CurrentCulture))
			{
				// A null argument would throw at ToUpper, so callers pass the stored
				// ExportDataFormat, which this class always fills.
				case "RAW":
					this.IsRawFormatSelected = true;
					break;
				case "REDUCED":
					this.IsReducedFormatSelected = true;
					break;
				case "RAWANDREDUCED":
				case "BOTH":
					this.IsRawAndReducedFormatSelected = true;
					break;
			}
		}

        private void DisplayInsufficientPermissionToWriteMessage()
        {
            this.DocumentController.DisplayErrorMessage("InsufficientPermissionToWrite");
        }

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Saves the automatic save settings.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void SaveAutoSaveSettings()
		{
			if (this.AutoSaveLocationsSettings != null)
			{
				this.IsDialogClose = true;
				// The static flag mirrors whether any locations exist when the main dialog closes.
				AutoSaveViewModel._mHasLocations = this.AutoSaveLocationsSettings.Count > 0;
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Adds the current automatic save to list view.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void AddToListView()
		{
			this.AddCurrentAutoSaveSettings(); 
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Edits the automatic save settings.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void EditAutoSaveSettings()
		{
			// This returns only when every selection flag is false. Any single true flag lets the
			// edit go ahead.
			if (!IsAssignedNameSelected && !IsProtocolNameSelected && !IsAssignedFolderSelected && !IsProtocolFolderSelected && !IsSaveDataAfterReadChecked)
				return;
			// The entry being edited is removed before the permission check in
			// AddCurrentAutoSaveSettings. If that check fails, the removed entry is put back.
			AutoSaveSettingsForLocation editedLocation = SelectedAutoSaveLocation;
			int editedIndex = this.AutoSaveLocationsSettings.IndexOf(editedLocation);
			this.AutoSaveLocationsSettings.Remove(SelectedAutoSaveLocation);
			this.AddCurrentAutoSaveSettings();
			if (this.IsSettingsDialogClose == null && editedIndex >= 0 && !this.AutoSaveLocationsSettings.Contains(editedLocation))
				this.AutoSaveLocationsSettings.Insert(Math.Min(editedIndex, this.AutoSaveLocationsSettings.Count), editedLocation);
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Adds the current AutoSaveLocationsSettings to collection.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void AddCurrentAutoSaveSettings()
		{
			// If either name is null nothing is added and IsSettingsDialogClose is left unchanged.
			if (this.AssignedFileName != null && this.AssignedFolderName != null)
			{
				string file;
                // Protocol-folder entries always store Guid.Empty, so they always go through the
                // path permission check.
                Guid fileLocationGuid = IsProtocolFolderSelected ? Guid.Empty : AssignedFolderGuid;

                // A protocol-folder entry stores the resolved protocol folder text, or the
                // "(Protocol Folder)" placeholder when the document has no protocol path yet.
                string currAssignedFolderName = IsProtocolFolderSelected ? ProtocolFolder : AssignedFolderName;
				if (IsAssignedNameSelected)
					file = AssignedFileName;
				else
				{
					if (IsParentDocumentNameSet())
					{
						// For an untitled document the protocol name keeps its earlier value,
						// which starts as the resource default.
						this.mProtocolName = ParentDocumentName;
					}

					file = ProtocolName;
				}
                // Only locations without a folder GUID get the ACL check here. A GUID location is
                // added without any permission test at this point.
                if (fileLocationGuid.Equals(Guid.Empty) ? CheckAutoSaveDirectory(currAssignedFolderName, false, false) : true)
				{
					AutoSaveSettingsForLocation autoSaveSettingForLocation;
					autoSaveSettingForLocation =
								   new AutoSaveSettingsForLocation
								   {
                                       FileLocation = currAssignedFolderName,
									   FileName = file,
                                       PathGuid = fileLocationGuid,
									   IsAssignedFolderSelected = this.mIsAssignedFolderSelected,
									   IsAssignedNameSelected = this.mIsAssignedNameSelected,
									   IsProtocolFolderSelected = this.mIsProtocolFolderSelected,
									   IsProtocolNameSelected = this.mIsProtocolNameSelected,
									   IsCreateNewFileSelected = this.mIsCreateNewFileSelected,
									   IsOverwriteFileSelected = this.mIsOverwriteFileSelected,
									   IsDateToBeAppended = this.mIsDateToBeAppended,
									   IsTimeToBeAppended = this.mIsTimeToBeAppended,
									   ExportDataFormat = this.SelectedExportDataFormat,
									   FileFormat = this.mSelectedFileFormat,
									   IsNotSdaFormat = this.mIsNotSdaFormat,
									   IsAppendToFileSelected = this.mIsAppendToFileSelected,
                                       NoOfPlates = this.mNoOfPlates,
                                       IsSignXMLSelected = this.mIsSignXMLSelected,
                                       IsXMLFormat5Selected = this.mIsXMLFormat5Selected
								   };

					// Contains relies on the entry type's own equality. An identical entry is not
					// added again, but the settings dialog is still told to close, so the
					// duplicate is dropped silently.
					if (!this.mAutoSaveLocationsSettings.Contains(autoSaveSettingForLocation))
					{
						this.AutoSaveLocationsSettings.Add(autoSaveSettingForLocation);
						SelectedAutoSaveLocation = autoSaveSettingForLocation;
						_mHasLocations = true;
					}
					// true tells the bound view to close the settings dialog. null at the failure
					// branch keeps it open after the error message.
					this.IsSettingsDialogClose = true;
				}
				else
				{
                    DisplayInsufficientPermissionToWriteMessage(); 
					this.IsSettingsDialogClose = null;
				}
			}
		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Is ok enabled.
		/// </summary>
		/// <returns>
		/// true if it succeeds, false if it fails.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private bool IsOkEnabled()
		{
			// With auto-save off, OK is always enabled. With it on, a protocol folder is always
			// enough. An assigned folder must be non-empty, and when the assigned name is used the
			// name must also be non-empty.
			if (!this.IsSaveDataAfterReadChecked)
				return true;

			return (this.IsProtocolFolderSelected ||
						 (!string.IsNullOrEmpty(this.AssignedFolderName) &&
							(!this.IsAssignedNameSelected ||
								(this.IsAssignedNameSelected && !string.IsNullOrEmpty(this.AssignedFileName))
							)
						 )
					   );

		}
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Loads the saved settings.
		/// </summary>
		/// <param name="autoSaveViewModel">The automatic save view model.</param>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		private void LoadSavedSettings(AutoSaveViewModel autoSaveViewModel)
		{
			if (autoSaveViewModel != null)
			{
				// The read-after flag is copied without notification because no view is bound to
				// the new instance yet.
				mIsSaveDataAfterReadChecked = autoSaveViewModel.IsSaveDataAfterReadChecked;
                mIsAppendToFileVisible = autoSaveViewModel.IsAppendToFileVisible;
                this.mIsSignXMLVisible = autoSaveViewModel.IsSignXMLVisible;
                // The source's IsXMLFormat5Visible getter already includes its selected entry's
                // support flag, so the copied field carries that combined value.
                this.mIsXMLFormat5Visible = autoSaveViewModel.IsXMLFormat5Visible;
				// The old collection is emptied before the field is replaced. Anything still bound
				// to the old instance sees an empty list and is not moved to the new one.
				AutoSaveLocationsSettings.Clear();
				// A fresh collection replaces the one the constructor made, so later additions go
				// to a list that existing bindings do not watch.
				mAutoSaveLocationsSettings = new ObservableCollection<AutoSaveSettingsForLocation>();
				foreach (var autoLoc in autoSaveViewModel.AutoSaveLocationsSettings)
				{
					// A stored data-type format that is no longer offered in the filter list is
					// reset to the protocol and data extension, so the combo box can show it.
					SMPFileType t = ViewController.DocumentController.GetSMPFiletype(autoLoc.FileFormat);
                    if (!this.FileFilterList.Contains(autoLoc.FileFormat) && t == SMPFileType.Data)
                    {
						// The entry object is shared with the source model, so this format rewrite
						// also changes the source's entry.
						autoLoc.FileFormat = string.Format(CultureInfo.CurrentCulture, ".{0}", PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension());
					}
					// Entries are added by reference, not copied, so the clone and its source edit
					// the same location objects.
					AutoSaveLocationsSettings.Add(autoLoc);
				}
				// The per-location flags are copied only when the source has at least one entry.
				// Otherwise this instance keeps its constructor defaults.
				if (mAutoSaveLocationsSettings.Count > 0)
				{
					this.mAssignedFileName = mAutoSaveLocationsSettings[0].FileName;
					this.mSelectedFolderName = mAutoSaveLocationsSettings[0].FileLocation;
                    this.mSelectedFolderGuid = mAutoSaveLocationsSettings[0].PathGuid;
					this.mIsAssignedNameSelected = autoSaveViewModel.IsAssignedNameSelected;
					this.mIsAssignedFolderSelected = autoSaveViewModel.IsAssignedFolderSelected;
					this.mIsProtocolNameSelected = autoSaveViewModel.IsProtocolNameSelected;
					this.mIsProtocolFolderSelected = autoSaveViewModel.IsProtocolFolderSelected;
					this.mIsCreateNewFileSelected = autoSaveViewModel.IsCreateNewFileSelected;
					this.mIsOverwriteFileSelected = autoSaveViewModel.IsOverwriteFileSelected;
					this.mIsTimeToBeAppended = autoSaveViewModel.IsTimeToBeAppended;
					this.mIsDateToBeAppended = autoSaveViewModel.IsDateToBeAppended;
                    this.mIsNotSdaFormat = autoSaveViewModel.IsNotSdaFormat;
                    this.mIsSignXMLSelected = autoSaveViewModel.IsSignXMLSelected;
                    this.mIsXMLFormat5Selected = autoSaveViewModel.IsXMLFormat5Selected;
					this.mIsAppendToFileSelected = autoSaveViewModel.IsAppendToFileSelected;
					this.mNoOfPlates = autoSaveViewModel.NoOfPlates;
					// The format is written to the field directly, so the visibility flags are not
					// recomputed here. The SelectedAutoSaveLocation assignment below recomputes
					// them.
					this.mSelectedFileFormat = autoSaveViewModel.SelectedFileFormat;
					this.SetExportDataFormat(autoSaveViewModel.SelectedExportDataFormat);
					
					AutoSaveViewModel._mHasLocations = true;
					// Setting the selection runs SyncPropertiesToAutoSaveLocation, which
					// overwrites the flags copied above with the values stored in entry 0.
					SelectedAutoSaveLocation = mAutoSaveLocationsSettings[0];
				}
			}
		}

        public void CleanUpOldDefaultFolders(string protocolFolder)
        {
            if (mAutoSaveLocationsSettings == null)
            {
                return;
            }

            foreach (AutoSaveSettingsForLocation location in mAutoSaveLocationsSettings)
            {
                // Protocol-folder entries are always pointed at the given folder, whether or not
                // their stored path was an old default.
                if (location.IsProtocolFolderSelected)
                {
                    location.FileLocation = protocolFolder;
                }
                else
                {
                    // Entries under either legacy default root are moved to the current auto-save
                    // folder. Any other custom folder is left as it is.
                    if (IsOldDefaultFolderUsed(location.FileLocation))
                        location.FileLocation = ViewController.DocumentController.GetAutoSaveFolder();
                }
            }
        }

        public void CleanUpLocations()
        {
            if (mAutoSaveLocationsSettings == null)
            {
                return;
            }

            // ToArray takes a snapshot so entries can be removed while iterating. Removing from
            // the live collection inside foreach would throw.
            foreach (AutoSaveSettingsForLocation location in mAutoSaveLocationsSettings.ToArray())
                if (location.PathGuid == Guid.Empty && !CheckAutoSaveDirectory(location.FileLocation, false, false))
                    mAutoSaveLocationsSettings.Remove(location);
        }

        private static bool IsOldDefaultFolderUsed(string folder)
        {
            // Matching is by case-insensitive prefix, so any subfolder of the old roots also
            // counts as an old default.
            return folder.StartsWith(mOldXpDefaultFolder, StringComparison.OrdinalIgnoreCase) || folder.StartsWith(mOldWindows7DefaultFolder, StringComparison.OrdinalIgnoreCase);
        }

        private const string mOldXpDefaultFolder = @"C:\Documents and Settings\All Users\Application Data\IxleRix\SMP6";
        private const string mOldWindows7DefaultFolder = @"C:\ProgramData\IxleRix\SMP6";

        public bool CheckAllAutoSaveFiles(bool showMessage)
        {
            foreach (AutoSaveSettingsForLocation autoSaveSetting in AutoSaveLocationsSettings)
            {
                 // Only overwrite entries whose target file already exists are checked. New or
                 // appended files are skipped here, and the first refusal stops the loop.
                 if (!autoSaveSetting.IsOverwriteFileSelected)
                 {
                     continue;
                 }
                 // The file name is built by the entry itself, so it includes any date or time
                 // suffix that the entry adds.
                 FileSelection file = autoSaveSetting.GetFileSelection();
                 if (!File.Exists(file.FileName))
                 {
                     continue;
                 }
                 if (!CheckAutoSaveFile(file.FileName, showMessage))
                     return false;
            }
            return true;
        }

        public bool CheckAutoSaveFile(string fileName, bool showMessage)
        {
            if (!IsWriteAccessAvailableForFile(fileName))
            {
                if (showMessage)
                    DocumentController.DisplayErrorMessage("InsufficientPermissionForAutoExportLocation");
                return false;
            }
            return true;
        }

        public bool CheckAllAutoSaveDirectories(bool showMessage)
        {
            foreach (AutoSaveSettingsForLocation autoSaveSetting in AutoSaveLocationsSettings)
            {
                if (autoSaveSetting.PathGuid != Guid.Empty)
                {
                    // A GUID location is checked by asking the storage system to resolve its path
                    // back to a GUID. An empty result is taken to mean the location is not
                    // accessible.
                    Guid checkGuid = mStorageSystem.GetFolderGuid(autoSaveSetting.FileLocation);    //validate path given by guid for insufficient permission
                    if (Guid.Empty.Equals(checkGuid))
                    {
                        if (showMessage)
                            DocumentController.DisplayErrorMessage("InsufficientPermissionForAutoSaveLocation");
                        return false;
                    }
                }
                else if (!CheckAutoSaveDirectory(autoSaveSetting.FileLocation, showMessage, false))
                    return false;
            }
            return true;
        }


        public bool CheckAutoSaveDirectory(string path, bool showMessage, bool createIfNotExists)
        {
            // createIfNotExists is accepted but this body never reads it. A folder that does not
            // exist fails the ACL read and is reported as having no access.
            if (!IsWriteAccessAvailableForDirectory(path))
            {
                if (showMessage)
                    DocumentController.DisplayErrorMessage("InsufficientPermissionForAutoExportLocation");
                return false;
            }
            return true;
        }

		#region Method to check write permission
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Determine if we have access to the resource
		/// </summary>
		/// <remarks>
		/// http://www.codeproject.com/Articles/9251/Check-User-Access-Rights-for-Folders-Files-and-Re
		/// </remarks>
		/// <param name="acl">           [in,out] The acl.</param>
		/// <param name="systemRights">  The system rights.</param>
		///
		/// <returns>
		/// true if it succeeds, false if it fails.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsAccessAvailableForItem(AuthorizationRuleCollection acl, FileSystemRights systemRights)
		{
			// With no matching Allow rule the result stays false. An empty rule list therefore
			// means no access.
			bool allow = false;
            try
            {
                // The check uses the identity of the running process token, so an impersonating
                // thread is judged by the process account.
                WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                for (int i = 0; i < acl.Count; i++)
                {


                    // The list comes from file or directory security, so each entry is expected to
                    // be a FileSystemAccessRule. A cast failure would fall into the
                    // SystemException handler below and return false.
                    FileSystemAccessRule rule = (FileSystemAccessRule)acl[i];
                    if (rule == null)
                    { continue; }
                    // If the token reports no groups, the identity filter is skipped and every
                    // rule in the list is weighed, whoever it names.
                    if (currentUser != null && currentUser.Groups != null)
                    {
                        // A rule only counts when its identity is the current user's own SID or
                        // one of the user's group SIDs. The comparison works because the rules
                        // were read as SecurityIdentifier values rather than account names.
                        if ((currentUser.User.Value != rule.IdentityReference.Value) && (!currentUser.Groups.Contains(rule.IdentityReference)))
                        { continue; }
                    }
                    AccessControlType type = rule.AccessControlType;
                    // A matching Deny returns false at once, whatever Allow rules come before or
                    // after it. HasFlag needs every bit of systemRights, so a Deny that covers
                    // only part of the requested right does not block.
                    if (type == AccessControlType.Deny && rule.FileSystemRights.HasFlag(systemRights))
                    {
                        return false;
                    }
                    // An Allow rule only records a match and the loop goes on, so a later Deny can
                    // still win.
                    if (type != AccessControlType.Deny && rule.FileSystemRights.HasFlag(systemRights))
                    {
                        allow = true;
                    }
                }

                // Every failure path below logs at debug level and returns false, so callers
                // cannot tell a denied folder from an unreadable ACL.
                return allow;
            }
            catch (UnauthorizedAccessException uaEx)
            {
                LoggerFactory.Logger.Debug("UnauthorizedAccessException checking access to: " + systemRights);
                LoggerFactory.Logger.Debug(uaEx.Message);
				return false;
            }
            catch (SecurityException uaEx)
            {
                LoggerFactory.Logger.Debug("SecurityException checking delete deny to: " + systemRights);
                LoggerFactory.Logger.Debug(uaEx.Message);
				return false;
            }
            //This one is necessary for systemRights.Write in IsWriteAccessAvailableForDirectory on UNC file path.
            catch (IOException uaEx)
            {
                LoggerFactory.Logger.Debug("IOException checking delete deny to: " + systemRights);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            catch (InvalidOperationException uaEx)
            {
                LoggerFactory.Logger.Debug("InvalidOperationException checking access to: " + systemRights);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            catch(SystemException uaEx)
            {
                LoggerFactory.Logger.Debug("SystemException checking access to: " + systemRights);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Query if 'path' is write access available for directory
		/// </summary>
		/// <remarks>
		/// http://www.codeproject.com/Articles/9251/Check-User-Access-Rights-for-Folders-Files-and-Re
		/// </remarks>
		/// <param name="path">  Full pathname of the file.</param>
		///
		/// <returns>
		/// true if write access available for directory, false if not.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsWriteAccessAvailableForDirectory(string path)
		{
            try
            {
                DirectoryInfo info = new DirectoryInfo(path);
                DirectorySecurity dSecurity = info.GetAccessControl();
                // The two true arguments include both explicit and inherited rules, so permissions
                // granted on a parent folder are counted.
                AuthorizationRuleCollection acl = dSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));
                // Folders are checked for the full Write right, which is stricter than the
                // WriteData check used for files.
                return IsAccessAvailableForItem(acl, FileSystemRights.Write);
            }
            catch (UnauthorizedAccessException uaEx)
            {
                LoggerFactory.Logger.Debug("UnauthorizedAccessException checking access to: " + path);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            catch (SecurityException uaEx)
            {
                LoggerFactory.Logger.Debug("SecurityException checking delete deny to: " + path);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            //This one is necessary for systemRights.Write on UNC file path.
            catch (IOException uaEx)
            {
                LoggerFactory.Logger.Debug("IOException checking delete deny to: " + path);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            catch (InvalidOperationException uaEx)
            {
                LoggerFactory.Logger.Debug("InvalidOperationException checking access to: " + path);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            catch (SystemException uaEx)
            {
                LoggerFactory.Logger.Debug("SystemException checking access to: " + path);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Query if 'filePath' is write access available for file
		/// </summary>
		/// <remarks>
		/// http://www.codeproject.com/Articles/9251/Check-User-Access-Rights-for-Folders-Files-and-Re
		/// </remarks>
		/// <param name="filePath">  Full pathname of the file.</param>
		///
		/// <returns>
		/// true if write access available for file, false if not.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool IsWriteAccessAvailableForFile(string filePath)
		{
            try
            {
                FileSecurity fSecurity;
                AuthorizationRuleCollection acl;
                // An existing file is judged by its own ACL. A file not yet created is judged by
                // the ACL of its parent folder, because that folder decides whether the file can
                // be made.
                if (File.Exists(filePath))
                {
                    FileInfo file = new FileInfo(filePath);
                    fSecurity = file.GetAccessControl();
                    acl = fSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));
                    // WriteData is the right to change a file's contents. On the parent folder the
                    // same bit allows creating a file.
                    return IsAccessAvailableForItem(acl, FileSystemRights.WriteData);
                }
                else
                {
                    FileInfo file = new FileInfo(filePath);
                    // If the path has no parent folder, Directory is null and the resulting
                    // exception is not among those caught here, so it reaches the caller.
                    DirectorySecurity dSecurity = file.Directory.GetAccessControl();
                    acl = dSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));
                    return IsAccessAvailableForItem(acl, FileSystemRights.WriteData);
                }
            }
            catch (UnauthorizedAccessException uaEx)
            {
                LoggerFactory.Logger.Debug("Checking write access to: " + filePath);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            catch (SecurityException uaEx)
            {
                LoggerFactory.Logger.Debug("Checking write access to: " + filePath);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
            catch (IOException uaEx)
            {
                LoggerFactory.Logger.Debug("Checking write access to: " + filePath);
                LoggerFactory.Logger.Debug(uaEx.Message);
                return false;
            }
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////
		public object Clone()
		{
			// The constructor first builds defaults, including the file filter list and the
			// default location. LoadSavedSettings then overlays the source's state onto them.
			AutoSaveViewModel autoSaveViewModel = new AutoSaveViewModel(this.DocumentController, mParentDocument, mStorageSystem);
			// LoadSavedSettings is private, so copying state is only possible through Clone.
			autoSaveViewModel.LoadSavedSettings(this);
			return autoSaveViewModel;
		}
		#endregion
	}
}
