/*
 * Presents the connected reader's image, name, status text and colour, temperature, and simulated
 * and diagnostics indicators for a ribbon group. The constructor subscribes to six events across
 * the read controller, command controller and document controller. Each handler raises
 * notifications for the properties it can affect, and the getters re-read current values from the
 * read controller instead of caching them. Document selection changes move the section-selection
 * subscription to the new document and, when the GxP plugin has a GxP menu, can force a simulated
 * reader offline for users without the instrument-settings permission. Dispose removes all these
 * subscriptions.
 */
#region Using

using System;
using System.Windows;
using GALRARIX.Utilities;
using System.Windows.Media;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using GALRARIX.SoftMaxProGxPInterface;

#endregion Using

namespace SoftMaxPro.ViewController.ViewModel
{
	/// <summary>
	/// View model used for showing the instrument status in the ribbon
	/// </summary>
	public class InstrumentStatusRibbonGroupViewModel : ViewModelControllerBase
	{
		#region Constructors

		/// <summary>
		/// Initializes the instance of InstrumentStatusRibbonGroupViewModel.
		/// </summary>
		/// <param name="documentController">The controller of the current application.</param>
		public InstrumentStatusRibbonGroupViewModel(IDocumentController documentController)
			: base(documentController)
		{
			// No section-selection subscription is made here. The first one is made on the first
			// document selection change, so a document already selected at construction is not
			// tracked until then.
			DocumentController.ReadController.ReaderStatusChanged += ReadController_ReaderStatusChanged;
			DocumentController.ReadController.ReaderConfigurationChanged += ReadController_ReaderConfigurationChanged;
			DocumentController.ReadController.ReaderTemperatureChanged += ReadController_ReaderTemperatureChanged;
			DocumentController.CommandController.OnUpdatePermissionChangedEventHandler += CommandController_OnUpdatePermissionChangedEventHandler;

			DocumentController.DocumentSelectionChanged += DocumentController_DocumentSelectionChanged;
			DocumentController.ReadController.ReaderDiagnosticsModeChanged += ReadController_DiagnosticsModeChanged;
			
		}

        /// <summary>
        /// Refreshes only IsReaderStatusControlVisible, whose getter consults
        /// DocumentController.ReadCanBeStarted().
        /// </summary>
        void SelectedDocument_SectionSelectionModified(object sender, ClickedOnEventArgs e)
        {
            OnPropertyChanged("IsReaderStatusControlVisible");
        }
        #endregion Constructors


        #region Properties

        /// <summary>
        /// The subscription move and the GxP check run before the notifications, so the views read
        /// the reader state after any switch to offline.
        /// </summary>
        void DocumentController_DocumentSelectionChanged(object sender, DocumentSelectedEventArgs e)
        {
            if (e.LastSelectedDocument != null)
            {
                e.LastSelectedDocument.SectionSelectionModified -= this.SelectedDocument_SectionSelectionModified;
            }
            if (e.SelectedDocument != null)
            {
                e.SelectedDocument.SectionSelectionModified += this.SelectedDocument_SectionSelectionModified;
            }
			
			// With a GxP menu present, a simulated reader is set offline and a configuration
			// change is signalled when the user lacks UseInstSettingPermission.
			if (DocumentController.GetGxpPlugin().HasGxPMenu)
			{
				if (DocumentController.ReadController.IsSimulated && !DocumentController.GetGxpPlugin().HasUserPermission(SMPAdminPermissions.UseInstSettingPermission))
				{
					DocumentController.ReadController.SetCurrentReaderToOffline();
					DocumentController.ReadController.SetReaderConfigurationChange();
				}
			}

            OnPropertyChanged("VisibilitySimulated");
            OnPropertyChanged("ReaderImage");
            OnPropertyChanged("VisibilityTemperature");
            OnPropertyChanged("StatusText");
            OnPropertyChanged("StatusTextColorBrush");
            OnPropertyChanged("ReaderName");
            OnPropertyChanged("IsReaderStatusControlVisible");
            OnPropertyChanged("VisibilityDiagnosticsMode");
        }

		public Uri ReaderImage
		{
			get
			{
				return DocumentController.GetReaderConnectedImageUri();
			}
		}

		public string ReaderName
		{
			get
			{
				return DocumentController.ReadController.ReaderName;
			}
		}

        /// <summary>
        /// Reads the simulated flag from the reader model, while IsReaderStatusControlVisible uses
        /// ReadController.IsSimulated.
        /// </summary>
        public Visibility VisibilitySimulated
        {
            get
            {
                return DocumentController.ReadController.Reader.ReaderModel.IsSimulated ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

	    /// <summary>
	    /// Returns Hidden rather than Collapsed, so in WPF the indicator keeps its layout space
	    /// when diagnostics mode is off.
	    /// </summary>
	    public Visibility VisibilityDiagnosticsMode
	    {
	        get
	        {
	            return DocumentController.ReadController.DiagnosticsModeEnabled
	                       ? Visibility.Visible
	                       : Visibility.Hidden;
	        }
	    }

        public Brush StatusTextColorBrush
        {
            get
            {
                // Warning gives red, and every other status gives the fixed opaque colour built
                // from these ARGB values. Each read creates a new brush.
                var brushColor = DocumentController.ReadController.ReaderStatusEnum == ReaderStatus.Warning ? Colors.Red : Color.FromArgb(255, 68, 143, 68);
                return new SolidColorBrush(brushColor);
            }
        }

        public string StatusText
        {
            get
            {
                return DocumentController.ReadController.ReaderStatusString;
            }
        }

        public string ReaderTemperatureString
        {
            get
            {
                return DocumentController.ReadController.ReaderTemperatureString;
            }
        }

        /// <summary>
        /// Collapses when the temperature string is null or empty or the reader is offline.
        /// </summary>
        public Visibility VisibilityTemperature
		{
			get
			{
				var noTemperature = String.IsNullOrEmpty(ReaderTemperatureString);
				return (noTemperature || DocumentController.ReadController.IsOffline) ?
					Visibility.Collapsed : Visibility.Visible;
			}
		}

		#endregion Properties

        /// <summary>
        /// Collapsed only when the reader is offline, not simulated and unable to start a read,
        /// with no read in progress. Trace: an offline simulated reader makes the inner conjunction
        /// false, its negation true, so the control is Visible.
        /// </summary>
        public Visibility IsReaderStatusControlVisible
        {
            get
            {
                if (
                    !(DocumentController.ReadController.IsOffline &&
                    !DocumentController.ReadController.IsSimulated &&
                    !DocumentController.ReadCanBeStarted())
                    ||
                    DocumentController.ReadController.ReadIsInProgress()
                    )
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

		/// <summary>
		/// Requires default permission and no read in progress. Permission changes and status
		/// changes both re-raise this property.
		/// </summary>
		public bool IsConnectionDialogEnabled
		{
            get
            {
				if (!DocumentController.CommandController.IsUserHasDefaultPermission)
				{
					return false;
				}
                return !DocumentController.ReadController.ReadIsInProgress();
            }
        }

		#region Event handler functions

		/// <summary>
		/// Raises the same set of notifications as a document selection change.
		/// </summary>
		void ReadController_ReaderConfigurationChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("VisibilitySimulated");
			OnPropertyChanged("ReaderImage");
			OnPropertyChanged("VisibilityTemperature");
			OnPropertyChanged("StatusText");
			OnPropertyChanged("StatusTextColorBrush");
			OnPropertyChanged("ReaderName");
			OnPropertyChanged("IsReaderStatusControlVisible");
            OnPropertyChanged("VisibilityDiagnosticsMode");
		}

		/// <summary>
		/// VisibilitySimulated, ReaderName and the temperature properties are left to the
		/// configuration and temperature handlers.
		/// </summary>
		void ReadController_ReaderStatusChanged(object sender, StatusChangedEventArgs e)
		{
            OnPropertyChanged("IsConnectionDialogEnabled");
            OnPropertyChanged("StatusText");
			OnPropertyChanged("StatusTextColorBrush");
			OnPropertyChanged("ReaderImage");
			OnPropertyChanged("IsReaderStatusControlVisible");
		    OnPropertyChanged("VisibilityDiagnosticsMode");
        }

	    void ReadController_DiagnosticsModeChanged(object sender, DiagnosticsModeEventArgs e)
	    {
            OnPropertyChanged("VisibilityDiagnosticsMode");
	    }

		/// <summary>
		/// Both properties are raised because VisibilityTemperature depends on whether the
		/// temperature string is empty.
		/// </summary>
		void ReadController_ReaderTemperatureChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("VisibilityTemperature");
			OnPropertyChanged("ReaderTemperatureString");
		}

	    void CommandController_OnUpdatePermissionChangedEventHandler(object sender, EventArgs e)
	    {
	        OnPropertyChanged("IsConnectionDialogEnabled");
	    }

		#endregion Event handler functions

		#region Disposing the object

		/// <summary>
		/// Removes the six constructor subscriptions plus the section handler on the currently
		/// selected document; handlers on earlier documents were removed during selection changes.
		/// </summary>
		public void Dispose()
        {
            DocumentController.ReadController.ReaderStatusChanged -= ReadController_ReaderStatusChanged;
            DocumentController.ReadController.ReaderConfigurationChanged -= ReadController_ReaderConfigurationChanged;
            DocumentController.ReadController.ReaderTemperatureChanged -= ReadController_ReaderTemperatureChanged;
            DocumentController.CommandController.OnUpdatePermissionChangedEventHandler -= CommandController_OnUpdatePermissionChangedEventHandler;
            DocumentController.DocumentSelectionChanged -= DocumentController_DocumentSelectionChanged;
            DocumentController.ReadController.ReaderDiagnosticsModeChanged -= ReadController_DiagnosticsModeChanged;
            if (DocumentController.SelectedDocument != null)
            {
                DocumentController.SelectedDocument.SectionSelectionModified -= this.SelectedDocument_SectionSelectionModified;
            }
        }
		#endregion
	}
}
