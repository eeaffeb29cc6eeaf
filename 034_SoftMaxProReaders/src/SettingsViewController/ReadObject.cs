using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers.SettingsViewController
{
    using System;

    using SoftMaxPro.ReaderInterface;

    /// <summary>
    /// A generic set of properties for read types and pipettes objects
    /// This is used while determining the read mode and read type
    /// </summary>
    public class ReadObject : NotifyPropertyChanged
    {
        #region Members
        private bool mIsSelected = false;
        private bool mIsVisible = true;
        private bool mIsEnable = true;
        private string mToolTipString = string.Empty;
        #endregion


        /// <summary>
        /// Gets or Sets the Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the Unselected Image
        /// </summary>
        public BitmapImage UnselectedImage { get; set; }
        /// <summary>
        /// Gets or sets the Unsupported Image
        /// </summary>
        public BitmapImage UnsupportedImage { get; set; }
        /// <summary>
        /// Gets or sets the Supported Image
        /// </summary>
        public BitmapImage SupportedImage { get; set; }


        #region friend constructor used to hide event from public


        /// <summary>
        /// Callers should assign SelectedEvent before the first selection, since the event is
        /// raised only while it is set.
        /// </summary>
        public ReadObject()
        {
        }
        public EventHandler SelectedEvent;
        #endregion

        private string imageText;
        public string ImageText
        {
            get
            {
                return this.imageText;
            }
            set
            {
                this.imageText = value;
                this.OnPropertyChanged("ImageText");
            }
        }

        private BitmapImage mImage;
        public BitmapImage Image
        {
            get
            {
                return this.mImage;
            }
            set
            {
                this.mImage = value;
                this.OnPropertyChanged("Image");
            }
        }
        /// <summary>
        /// Gets or sets the flag to determine the selection
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.mIsSelected;
            }
            set
            {
                // A change is ignored while the item is disabled, but IsSelected is still raised,
                // so the binding snaps back to the stored value.
                if (this.mIsSelected != value)
                {
                    if (this.IsEnable)
                    {
                        this.mIsSelected = value;
                        // SelectedEvent fires only on a change to true, with null event args.
                        if (this.mIsSelected && this.SelectedEvent != null)
                        {
                            this.SelectedEvent(this, null);
                        }

                        // Selecting does not change the image; only deselecting resets it to the
                        // unselected image.
                        if (!this.mIsSelected)
                        {
                            this.Image = this.UnselectedImage;
                        }
                    }
                }
                // This is raised even when nothing changed.
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets or sets the flag use to determine the visibility
        /// </summary>
        public bool IsVisible
        {
            get
            {

                return this.mIsVisible;
            }
            set
            {
                if (this.mIsVisible != value)
                {
                    this.mIsVisible = value;
                }

                // This is raised even when the value is unchanged.
                this.OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Gets or sets the flag use to determine the enabled state
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return this.mIsEnable;
            }
            set
            {
                // The image swaps between the supported and unsupported image, which replaces any
                // unselected image set earlier.
                this.mIsEnable = value;
                this.SetImage();
                this.OnPropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// Gets or sets the tooltip
        /// </summary>
        public String ToolTipString
        {
            get
            {
                return this.mToolTipString;
            }
            set
            {
                this.mToolTipString = value;
                this.OnPropertyChanged("ToolTipString");
            }
        }
        #region Public functions

        #endregion
        #region Private functions

        private void SetImage()
        {
            this.Image = this.IsEnable ? this.SupportedImage : this.UnsupportedImage;
        }
        #endregion
    }
}
