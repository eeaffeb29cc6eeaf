/*
 * Drives the reference-read button, the read detail panel, temperature control and the status
 * messages pushed to the reader. The constructor subscribes to reader status and configuration
 * changes, to document selection changes, and to section selection on the currently selected
 * document; Instance_DocumentSelectionChanged moves that last subscription whenever the selected
 * document changes. Most handlers end in OnReaderRelatedPropertyChanged, which refreshes both
 * commands and raises notifications so bound views re-run the computed getters. While the reader
 * is Ready, state and protocol info go to it through ExecuteCommand with
 * DeviceCommand.StatusChanged. Dispose removes the constructor's subscriptions and the one on the
 * currently selected document.
 */
#region Using

using SoftMaxPro.ReaderInterface;
using GALRARIX.Utilities;

using SoftMaxPro.DynamicHelp;
using System;
using System.Windows;
using SoftMaxPro.ViewController.ViewModel;
using GALRARIX.SoftMaxProGxPInterface;
using System.Collections.Generic;
using SoftMaxPro.Constants;
using SoftMaxPro.Services;
using System.Globalization;

#endregion Using

namespace SoftMaxPro.ViewController.ViewModel
{
	/// <summary>
	/// View model used for handling reference read, temperature and read status controls
	/// </summary>
	public class InstrumentControlReadStatusViewModel : ViewModelControllerBase
	{
		#region Fields
		readonly IInstrumentService _instrumentService;

		/// <summary>
		/// Backs IsTemperatureControlOn. Reading TargetTemperature overwrites it from the value the
		/// reader reports.
		/// </summary>
		bool mIsTemperatureControlOn;
		double mTargetTemperature;
		/// <summary>
		/// Starts false, so a target counts as invalid until TargetTemperature is first assigned.
		/// </summary>
		bool mIsValidTemperature = false;
		/// <summary>
		/// The limits are loaded from the reader in the constructor and on every configuration
		/// change, and IsValidTemperature compares against them.
		/// </summary>
		double mMaximumTemperature;
		double mMinimumTemperature;

		/// <summary>
		/// Raised from the reader status handler after the property notifications, passing on the
		/// original sender and status arguments.
		/// </summary>
		public event EventHandler UpdateGUIOnReaderStatusChange = null;

        bool disposed = false;

        /// <summary>
        /// Holds the last protocol info list so SendProtocolInfoToPlugin can skip sending an
        /// identical one.
        /// </summary>
        List<string> mInfoOld = new List<string>();
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes the instance of InstrumentControlReadStatusViewModel.
        /// </summary>
        /// <param name="documentController">The controller of the current application.</param>
        public InstrumentControlReadStatusViewModel(IDocumentController documentController)
			: base(documentController)
		{
			_instrumentService = documentController.ApplicationServiceProvider.Instrument;

			// The handlers call Invalidate on both commands, so both must exist before the
			// subscriptions below.
			ReadStopCommand = new ReadStopCommand(documentController);
			AppendInteruptCommand = new AppendInteruptReadCommand(documentController);
			DocumentController.ReadController.ReaderStatusChanged += ReadController_ReaderStatusChanged;
			DocumentController.ReadController.ReaderConfigurationChanged += ReadController_ReaderConfigurationChanged;

			DocumentController.DocumentSelectionChanged += Instance_DocumentSelectionChanged;

			// Only the document selected at construction is subscribed here; documents selected
			// later are picked up by Instance_DocumentSelectionChanged.
			if (DocumentController.SelectedDocument != null)
			{
				DocumentController.SelectedDocument.SectionSelectionModified += SelectedDocument_SectionSelectionModified;
			}

			// Loads the temperature limits so IsValidTemperature has a range before any
			// configuration change event arrives.
			RefreshMaximumAndMinimumTemperaturesFromReader();
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Checks run in order: permission, reader error, running reference read, then whether a
		/// new one can start. While a reference read runs, the button stays enabled unless the
		/// section being read denies read permission; a null reading section counts as enabled.
		/// </summary>
		public bool IsRefReadButtonEnabled
		{
			get
			{
				if (DocumentController.CommandController == null || !DocumentController.CommandController.IsUserHasDefaultPermission)
				{
					return false;
				}
				if (DocumentController.ReadController.IsReaderInErrorState())
				{
					return false;
				}
				if (DocumentController.ReadController.RefReadIsInProgress())
				{
					var readSection = DocumentController.ReadController.ReadingPlateOrCuvetteSet;
					return readSection == null ? true : readSection.IsReadPermissionGranted();
				}

				if (RefReadCanBeStarted())
				{
					if (DocumentController.SelectedDocument != null)
					{
						var selectedSection = DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
						// Fails when the selection is not a PlateOrCuvetteSetSection (the as cast
						// yields null) or when that section lacks read permission.
						return selectedSection != null && selectedSection.IsReadPermissionGranted();
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The first entry is the header "OutboundProtocolInfo". It is followed by one
		/// pipe-separated line per PlateSection in every experiment of the selected document:
		/// document name, experiment id, experiment name, section id, section name and selection
		/// flag.
		/// </summary>
		public void SendProtocolInfoToPlugin()
		{
            if (DocumentController?.SelectedDocument == null) return;
			// The null-conditional chain yields null when any link is missing, and null is not
			// Ready, so a missing reader also returns here.
			if (DocumentController?.ReadController?.Reader?.Status != ReaderStatus.Ready) return;

            List<string> info = new List<string>();
            info.Add("OutboundProtocolInfo");

            // send outbound protocol infos for each PlateSection in every Experiment
            foreach (var experiment in DocumentController.SelectedDocument.ExperimentList)
            {
                foreach (var section in experiment.SectionList)
                {
                    // Only PlateSection instances are reported; other section types add nothing to
                    // the list.
                    if (section is PlateSection)
                        info.Add(string.Format("{0}|{1}|{2}|{3}|{4}|{5}", DocumentController.SelectedDocument.Name, experiment.UniqueID, experiment.Name, section.UniqueID, section.Name, section.IsSelected));
                }
            }

            // Sending is skipped when the new joined list equals the previous one. The first call
            // always sends, because the old list is empty while the new one holds at least the
            // header.
            var exists = string.Join(" ", info.ToArray()) == string.Join(" ", mInfoOld.ToArray());

            if (DocumentController.ReadController?.Reader != null && !exists)
                DocumentController.ReadController.Reader.ExecuteCommand(DeviceCommand.StatusChanged, info);

            // Stored after every call that gets past the early returns, so the next call compares
            // against this list.
            mInfoOld = info;
        }

		/// <summary>
		/// The panel is hidden whenever the reader is in error, even mid-read. Otherwise it shows
		/// while either a reference read or a normal read runs.
		/// </summary>
		public bool IsReadDetailPanelVisible
		{
			get
			{
				if (DocumentController.ReadController.IsReaderInErrorState())
				{
					return false;
				}

				return DocumentController.ReadController.RefReadIsInProgress() || DocumentController.ReadController.ReadIsInProgress();
			}
		}

		/// <summary>
		/// Returns a WPF pack resource path as a string. The cuvette reference image is used when
		/// no reference read runs or when the stop command reports its dual button in read state;
		/// otherwise the stop image is used.
		/// </summary>
		public object RefReadButtonImage
		{
			get
			{
				if (!DocumentController.ReadController.IsReadingReference)
				{
					string imageUri = "/SoftMaxProApp;component/Resources/CuvetteRef.png";
					return imageUri;
				}
				if (ReadStopCommand.IsDualReadStopButtonInReadState())
				{
					string imageUri = "/SoftMaxProApp;component/Resources/CuvetteRef.png";
					return imageUri;
				}
				string imageUri2 = "/SoftMaxProApp;component/Resources/Stop.png";
				return imageUri2;
			}
		}

		/// <summary>
		/// The text, tooltip header and tooltip content all switch on RefReadButtonTag: "Read"
		/// selects the reference-read resources and any other tag selects the stop resources.
		/// </summary>
		public string RefReadButtonText
		{
			get
			{
				if (RefReadButtonTag == "Read")
				{
					return Properties.Resources.RefReadButtonText;
				}
				else
				{
					return Properties.Resources.ReaderStopButtonText;
				}
			}
		}

		public string RefButtonToolTipHeader
		{
			get
			{
				if (RefReadButtonTag == "Read")
				{
					return Properties.Resources.Ref;
				}
				else
				{
					return Properties.Resources.ReaderStopButtonText;
				}
			}
		}

		public string RefButtonToolTipContent
		{
			get
			{
				if (RefReadButtonTag == "Read")
				{
					return Properties.Resources.RefToolTipContent;
				}
				else
				{
					return Properties.Resources.RefStopButtonToolTipContent;
				}
			}
		}

		/// <summary>
		/// With no reference read running the tag is "Read"; otherwise the stop command supplies
		/// it. ReadCuvetteRef uses the same tag to choose between starting and stopping.
		/// </summary>
		internal string RefReadButtonTag
		{
			get
			{
				if (DocumentController.ReadController.IsReadingReference)
				{
					return ReadStopCommand.GetReadStopButtonTag();
				}
				return "Read";
			}
		}

		/// <summary>
		/// Requires default permission and a reader status of exactly Ready.
		/// </summary>
		public bool IsTemperatureButtonEnabled
		{
			get
			{
				if (!DocumentController.CommandController.IsUserHasDefaultPermission)
				{
					return false;
				}
				return DocumentController.ReadController.ReaderStatusEnum == ReaderStatus.Ready;
			}
		}

		public bool IsTargetTemperatureValid
		{
			get { return mIsValidTemperature; }
			set
			{
				mIsValidTemperature = value;
				OnPropertyChanged("IsTargetTemperatureValid");
			}
		}

		/// <summary>
		/// Reflects the last assignment, which includes the one made inside the TargetTemperature
		/// getter.
		/// </summary>
		public bool IsTemperatureControlOn
		{
			get
			{
				return mIsTemperatureControlOn;
			}
			set
			{
				mIsTemperatureControlOn = value;

				// The field is assigned first so that validating 0 takes the control-off branch.
				// Trace: setting false stores false, TargetTemperature = 0 runs,
				// IsValidTemperature("0") sees control off, 0 == 0 holds, and
				// IsTargetTemperatureValid becomes true.
				if (!value)
					TargetTemperature = 0;

				OnPropertyChanged("IsTemperatureControlOn");
			}
		}

		/// <summary>
		/// The setter stores the value and validates it; the getter ignores the stored value and
		/// asks the reader instead. Reading the getter also sets IsTemperatureControlOn from
		/// whether the reported value is nonzero. This does not recurse, because that setter only
		/// assigns TargetTemperature and never reads it.
		/// </summary>
		public double TargetTemperature
		{
			set
			{
				mTargetTemperature = value;
				// Formats with InvariantCulture because IsValidTemperature parses its string
				// argument with InvariantCulture, so the number survives the round trip.
				IsTargetTemperatureValid = IsValidTemperature(mTargetTemperature.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				var response = StringFormatter.RemoveFormattingCharactersFromResponseString(DocumentController.ReadController.GetTemperature());
				// A response with fewer than two parts yields 0 and leaves IsTemperatureControlOn
				// untouched.
				if (response.Length < 2)
					return 0;

				// The second part is parsed with the current culture. A reported 0 turns control
				// off, which in turn zeroes the stored target.
				var temperature = double.Parse(response[1], CultureInfo.CurrentCulture);
				//if 0 then turned off
				IsTemperatureControlOn = (temperature != 0);

				return temperature;
			}
		}

		public double MinimumTemperature
		{
			set
			{
				mMinimumTemperature = value;
				OnPropertyChanged("MinimumTemperature");
			}
			get
			{

				return mMinimumTemperature;
			}

		}

		public double MaximumTemperature
		{
			set
			{
				mMaximumTemperature = value;
				OnPropertyChanged("MaximumTemperature");
			}
			get
			{

				return mMaximumTemperature;
			}

		}

		/// <summary>
		/// Visible only when the selected experiment reports a single cuvette set section selected;
		/// with no document the button collapses.
		/// </summary>
		public Visibility IsRefReadButtonVisible
		{
			get
			{
				return SingleCuvetteSetSectionIsSelected() ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public ReadStopCommand ReadStopCommand
		{
			get;
			private set;
		}

		public AppendInteruptReadCommand AppendInteruptCommand
		{
			get;
			private set;
		}
		#endregion Properties

		#region Public and internal functions
		/// <summary>
		/// Applies the same tag check as the button text, so a click starts a reference read when
		/// the tag is "Read" and stops the current read otherwise.
		/// </summary>
		public void ReadCuvetteRef()
		{
			if (RefReadButtonTag == "Read")
			{
				DocumentController.StartReadRef();
			}
			else
			{
				DocumentController.ReadController.StopRead();
			}
		}
		#endregion Public and internal functions

		#region Private functions

		/// <summary>
		/// With control on, this is an inclusive range check against the stored limits; with limits
		/// of 15 and 45, for example, 45 passes and 45.1 fails. With control off, only exactly 0 is
		/// valid.
		/// </summary>
		bool IsValidTemperature(string temperature)
		{
			double targetTemperature = Double.Parse(temperature, CultureInfo.InvariantCulture);

			if (IsTemperatureControlOn)
			{
				return (targetTemperature >= mMinimumTemperature && targetTemperature <= mMaximumTemperature);
			}
			else
			{
				return targetTemperature == 0;
			}
		}

		/// <summary>
		/// With control off, the stored target is forced to 0 before sending, so the reader gets 0
		/// in that state. Returns the read controller's result.
		/// </summary>
		public bool SetTemperature()
		{
			if (!IsTemperatureControlOn)
				mTargetTemperature = 0;

			return DocumentController.ReadController.SetTemperature(mTargetTemperature);
		}

		/// <summary>
		/// Needs both the document controller's approval for the selected section and a reader
		/// status of exactly Ready.
		/// </summary>
		bool RefReadCanBeStarted()
		{
			bool canStart = DocumentController.IsReferenceReadPossibleForSelectedSection() && DocumentController.ReadController.ReaderStatusEnum == ReaderStatus.Ready;
			return canStart;
		}

		void SelectedDocument_SectionSelectionModified(object sender, ClickedOnEventArgs e)
		{
			OnReaderRelatedPropertyChanged();
		}

		bool SingleCuvetteSetSectionIsSelected()
		{
			IDocument document = DocumentController.SelectedDocument;
			if (document == null) return false;

			return (document.SelectedExperiment.IsSingleCuvetteSetSectionSelected);
		}

		/// <summary>
		/// Calls Invalidate on both commands, then raises notifications for every reference-read
		/// and panel property so bindings re-run their getters.
		/// </summary>
		public void OnReaderRelatedPropertyChanged()
		{
			AppendInteruptCommand.Invalidate();
			ReadStopCommand.Invalidate();
			OnPropertyChanged("IsRefReadButtonEnabled");
			OnPropertyChanged("RefReadButtonImage");
			OnPropertyChanged("RefReadButtonText");
			OnPropertyChanged("RefReadButtonTag");
			OnPropertyChanged("IsRefReadButtonVisible");
			OnPropertyChanged("IsReadDetailPanelVisible");
			OnPropertyChanged("RefButtonToolTipHeader");
			OnPropertyChanged("RefButtonToolTipContent");
			OnPropertyChanged("RefButtonToolTipContent");
		}

		/// <summary>
		/// Passes null arguments, which UpdateReaderModelStateInfo labels "LoginChanged".
		/// </summary>
		public void OnGxpUserRelatedPropertyChanged()
		{
			UpdateReaderModelStateInfo(null);
		}

		/// <summary>
		/// Order of steps: notifications, then forwarding to UpdateGUIOnReaderStatusChange
		/// subscribers, wait visual, pushing state info to the reader, and finally re-marking a
		/// selected plate or cuvette set section.
		/// </summary>
		void ReadController_ReaderStatusChanged(object sender, StatusChangedEventArgs e)
		{
			OnPropertyChanged("IsTemperatureButtonEnabled");
			OnReaderRelatedPropertyChanged();

			if (UpdateGUIOnReaderStatusChange != null)
			{
				UpdateGUIOnReaderStatusChange(sender, e);
			}

			// The wait visual shows only while the stop command reports the reader as
			// transitioning and is normal otherwise. The step is skipped when there is no user.
			if (DocumentController.User != null)
			{
				if (ReadStopCommand.ReaderTransitioning)
				{
					DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
				}
				else
				{
					DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
				}
			}

			UpdateReaderModelStateInfo(e);

			if (DocumentController.SelectedDocument == null) return;
			ISection section = DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection;
			if (section is PlateOrCuvetteSetSection)
			{
				// Reassigns IsSelected only for a PlateOrCuvetteSetSection; other section types
				// are left alone.
				section.IsSelected = true;
			}
		}

		/// <summary>
		/// Sends a two-entry list while the reader is Ready: a kind tag, then one pipe-separated
		/// line of user info, document, experiment and section names, and an empty secure-mode
		/// field. "N/A" stands in for any missing name.
		/// </summary>
		void UpdateReaderModelStateInfo(StatusChangedEventArgs e)
		{
			if (DocumentController?.ReadController?.Reader?.Status != ReaderStatus.Ready) return;

			string docName = DocumentController.SelectedDocument != null ? DocumentController.SelectedDocument.Name : "N/A";
            string experimentName = DocumentController.SelectedDocument?.SelectedExperiment != null ? DocumentController.SelectedDocument.SelectedExperiment.Name : "N/A";
			string sectionName = DocumentController.SelectedDocument?.SelectedExperiment.SingleSelectedSection != null ? DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.Name : "N/A";
			string secureMode = string.Empty;

            // The kind is "LoginChanged" when e is null or the status moved from NotLoggedIn to
            // Ready, and "StatusChanged" for any other transition.
            List<string> info = new List<string>() { e == null || (e.OldReaderStatus == ReaderStatus.NotLoggedIn && e.NewReaderStatus == ReaderStatus.Ready) ? "LoginChanged" : "StatusChanged",
                string.Format("{0}|{1}|{2}|{3}|{4}", DocumentController.GetCurrentUserInfo(), docName, experimentName, sectionName, secureMode)
            };

            if (DocumentController.ReadController?.Reader != null) DocumentController.ReadController.Reader.ExecuteCommand(DeviceCommand.StatusChanged, info);
        }



		/// <summary>
		/// Moves the section selection subscription to the newly selected document.
		/// </summary>
		void Instance_DocumentSelectionChanged(object sender, DocumentSelectedEventArgs e)
		{
			// Unsubscribes from the previous document first, so a document selected again later
			// does not receive the handler twice.
			if (e.LastSelectedDocument != null)
			{
				e.LastSelectedDocument.SectionSelectionModified -= SelectedDocument_SectionSelectionModified;
			}
			if (e.SelectedDocument != null)
			{
				e.SelectedDocument.SectionSelectionModified += SelectedDocument_SectionSelectionModified;
			}

			OnReaderRelatedPropertyChanged();
		}

		/// <summary>
		/// Writes the backing fields directly, so no MinimumTemperature or MaximumTemperature
		/// change notification is raised here.
		/// </summary>
		void RefreshMaximumAndMinimumTemperaturesFromReader()
		{
			mMinimumTemperature = DocumentController.Reader.MinimumTemperature;
			mMaximumTemperature = DocumentController.Reader.MaximumTemperature;
		}

		/// <summary>
		/// Reloads the limits before refreshing the reference-read state, so later validation uses
		/// the new reader's range.
		/// </summary>
		void ReadController_ReaderConfigurationChanged(object sender, EventArgs e)
		{
			RefreshMaximumAndMinimumTemperaturesFromReader();
			OnReaderRelatedPropertyChanged();
		}
        #endregion Private functions

        #region Dispose pattern
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the disposing path unsubscribes; after the first call, later calls do nothing.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose of managed resources.
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            DocumentController.ReadController.ReaderStatusChanged -= ReadController_ReaderStatusChanged;
            DocumentController.ReadController.ReaderConfigurationChanged -= ReadController_ReaderConfigurationChanged;
            DocumentController.DocumentSelectionChanged -= Instance_DocumentSelectionChanged;
            // Only the currently selected document is unsubscribed;
            // Instance_DocumentSelectionChanged already removed the handler from earlier
            // documents.
            if (DocumentController.SelectedDocument != null)
            {
                DocumentController.SelectedDocument.SectionSelectionModified -= SelectedDocument_SectionSelectionModified;
            }
        }
        #endregion Dispose pattern
    }
}
