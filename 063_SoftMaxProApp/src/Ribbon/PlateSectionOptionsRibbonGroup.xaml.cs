/*
 * Runs the clone-plate command and keeps the zoom button's caption, tooltip and image in step with
 * the selected plate. The control is its own data context and implements INotifyPropertyChanged,
 * so the XAML binds to the zoom properties on this class. The refresh runs inside the clone
 * command's CanExecute handler. It asks the plate's reader settings for a zoom-well control and
 * copies its name, description and bitmap, falling back to resource defaults when any link in that
 * chain is missing. It then raises change notifications for all five zoom properties.
 */
namespace SoftMaxProApp.Ribbon
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.ViewController;
    using SoftMaxProApp.Properties;
    using ApplicationController = SoftMaxPro.ApplicationController;

    /// <summary>
    /// Interaction logic for PlateSectionOptionsRibbonGroup.xaml
    /// </summary>
    public partial class PlateSectionOptionsRibbonGroup : UserControl, INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// These initial values match what AssignDefaultZoomWellProperties sets, so the button
        /// shows the generic zoom caption before any refresh.
        /// </summary>
        private string mZoomButtonCaption = SoftMaxProApp.Properties.Resources.WellTools_Zoom;
        private string mZoomButtonToolTipCaption = SoftMaxProApp.Properties.Resources.WellTools_Zoom;
        private string mZoomButtonToolTipContent = SoftMaxProApp.Properties.Resources.WellTools_ZoomTooltipContents;
        /// <summary>
        /// This one field backs both ZoomSmallImage and ZoomLargeImage, so the two properties
        /// return the same image.
        /// </summary>
        private ImageSource mZoomImage = AppButtonUtilities.GetDefaultZoomBitmap();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateSectionOptionsRibbonGroup" /> class.
        /// </summary>
        public PlateSectionOptionsRibbonGroup() : base()
        {
            this.InitializeComponent();
            // Binding to the control itself lets the XAML read the zoom properties and receive the
            // notifications raised below.
            this.DataContext = this;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null and the call is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        /// <summary>
        /// Clones the plate_ execute.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void ClonePlate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection is PlateSection plateSection)
            {
                plateSection.ClonePlate();
            }
        }

        /// <summary>
        /// Clones the plate_ can execute.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        private void ClonePlate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF re-queries CanExecute handlers as input and focus change, so the zoom button is
            // refreshed on each query before the clone state is reported.
            UpdateZoomButton();
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPlateCloneEnabled;
        }

        private void UpdateZoomButton()
        {
            // When the selection check fails no notification is raised, so the button keeps
            // whatever it last showed.
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
            {
                return;
            }

            // Every false return in TryUpdateFromExternal happens before any property is set, so
            // the button never mixes external and default values.
            if (!this.TryUpdateFromExternal())
            {
                this.AssignDefaultZoomWellProperties();
            }

            // The property setters raise no notifications themselves, so this batch is what makes
            // the bindings pick up the new values.
            this.DoPropertyChange();
        }

        private void AssignDefaultZoomWellProperties()
        {
            this.ZoomButtonCaption = SoftMaxProApp.Properties.Resources.WellTools_Zoom;
            this.ZoomToolTipCaption = SoftMaxProApp.Properties.Resources.WellTools_Zoom;
            this.ZoomToolTipContent = SoftMaxProApp.Properties.Resources.WellTools_ZoomTooltipContents;
            this.ZoomSmallImage = AppButtonUtilities.GetDefaultZoomBitmap();
            this.ZoomLargeImage = AppButtonUtilities.GetDefaultZoomBitmap();
        }

        private void DoPropertyChange()
        {
            // These strings must match the public property names exactly, or the bindings will not
            // refresh.
            this.OnPropertyChanged("ZoomToolTipCaption");
            this.OnPropertyChanged("ZoomToolTipContent");
            this.OnPropertyChanged("ZoomButtonCaption");
            this.OnPropertyChanged("ZoomLargeImage");
            this.OnPropertyChanged("ZoomSmallImage");
        }

        private bool TryUpdateFromExternal()
        {
            // Each cast below ends the lookup with false on a mismatch: a non-plate section,
            // reader settings that are not IReaderSettingBaseVersion2, or a zoom control that is
            // not IZoomWellControlVer1.
            PlateSection platesection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateSection;
            if (platesection == null)
            {
                return false;
            }

            IReaderSettingBaseVersion2 readersetting = platesection.CurrentReaderSettings as IReaderSettingBaseVersion2;
            if (readersetting == null)
            {
                return false;
            }

            IZoomWellControlVer1 zoomWellControl = readersetting.GetZoomWellControl(platesection.GetPlateInfo()) as IZoomWellControlVer1;
            if (zoomWellControl == null)
            {
                return false;
            }

            // A null or empty Name or Description falls back to the resource text. For example, a
            // control with Name "X" and an empty Description shows "X" with the default tooltip
            // body.
            this.ZoomToolTipCaption = !string.IsNullOrEmpty(zoomWellControl.Name) ? zoomWellControl.Name : SoftMaxProApp.Properties.Resources.WellTools_Zoom;
            this.ZoomToolTipContent = !string.IsNullOrEmpty(zoomWellControl.Description) ? zoomWellControl.Description : SoftMaxProApp.Properties.Resources.WellTools_ZoomTooltipContents;
            this.ZoomButtonCaption = !string.IsNullOrEmpty(zoomWellControl.Name) ? zoomWellControl.Name : SoftMaxProApp.Properties.Resources.WellTools_Zoom;
            // Both image properties are set from SmallBitmap, and since they share one field the
            // second assignment writes the same value again.
            this.ZoomLargeImage = zoomWellControl.SmallBitmap();
            this.ZoomSmallImage = zoomWellControl.SmallBitmap();
            return true;
        }

        /// <summary>
        /// Gets the caption to use for the Zoom button on the Ribbon control.
        /// </summary>
        public string ZoomButtonCaption
        {
            get
            {
                return this.mZoomButtonCaption;
            }
            set
            {
                // Setting does not raise PropertyChanged; callers rely on DoPropertyChange
                // afterwards, and the other zoom setters behave the same way.
                this.mZoomButtonCaption = value;
            }
        }

        /// <summary>
        /// Gets the Tooltip values for the Zoom ribbon button.
        /// </summary>
        public string ZoomToolTipCaption
        {
            get
            {
                return this.mZoomButtonToolTipCaption;
            }
            set
            {
                this.mZoomButtonToolTipCaption = value;
            }
        }

        /// <summary>
        /// Gets the Tooltip content for the Zoom ribbon button.
        /// </summary>
        public string ZoomToolTipContent
        {
            get
            {
                return this.mZoomButtonToolTipContent;
            }
            set
            {
                this.mZoomButtonToolTipContent = value;
            }
        }

        /// <summary>
        /// Gets the image source to use for Zoom ribbon button.
        /// </summary>
        public ImageSource ZoomSmallImage
        {
            get
            {
                return this.mZoomImage;
            }
            set
            {
                this.mZoomImage = value;
            }
        }

        /// <summary>
        /// Gets the image source to use for the Zoom ribbon button.
        /// </summary>
        public ImageSource ZoomLargeImage
        {
            get
            {
                return this.mZoomImage;
            }
            set
            {
                this.mZoomImage = value;
            }
        }
    }
}
