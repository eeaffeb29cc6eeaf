/*
 * Bindable items for a reader-settings screen, each with a name, tooltip and an image that swaps
 * between supported, unsupported and unselected pictures. ReadObject holds selection and enable
 * state and raises SelectedEvent when an enabled item becomes selected. The two subclasses attach
 * a Spec L read type or read mode, and the read-type item can check reader settings or push its
 * type into the pane view model.
 */
using System;
using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReadersSpecLSettings.Interface;

namespace SoftMaxPro.ReadersSpecLSettings.UiComponents
{
    public class ReadObject : NotifyPropertyChanged
    {
        private bool _mIsSelected;

        /// <summary>
        /// Public delegate field, invoked with a null EventArgs only on a change to selected.
        /// </summary>
        public EventHandler SelectedEvent;

        public string Name { get; set; }
        public BitmapImage UnselectedImage { get; set; }
        public BitmapImage UnsupportedImage { get; set; }
        public BitmapImage SupportedImage { get; set; }

        private string _mImageText;

        public string ImageText
        {
            get { return _mImageText; }
            set
            {
                _mImageText = value;
                OnPropertyChanged("ImageText");
            }
        }

        private BitmapImage _mImage;

        public BitmapImage Image
        {
            get { return _mImage; }
            set
            {
                _mImage = value;
                OnPropertyChanged("Image");
            }
        }

        public bool IsSelected
        {
            get { return _mIsSelected; }
            set
            {
                // A disabled item keeps its current selection, so a set is ignored rather than
                // applied.
                if (_mIsSelected != value && IsEnable)
                {
                    _mIsSelected = value;

                    if (_mIsSelected && SelectedEvent != null)
                    {
                        SelectedEvent(this, null);
                    }
                    if (!_mIsSelected)
                    {
                        // Only deselection changes the image here; selecting leaves Image as it
                        // was.
                        Image = UnselectedImage;
                    }
                }
                // Raised even when the set was ignored, so bindings re-read the stored value.
                OnPropertyChanged("IsSelected");
            }
        }

        private bool _mIsVisible = true;
        public bool IsVisible
        {
            get { return _mIsVisible; }
            set
            {
                if (_mIsVisible != value)
                {
                    _mIsVisible = value;
                }
                OnPropertyChanged("IsVisible");
            }
        }

        private bool _mIsEnable = true;
        public bool IsEnable
        {
            get { return _mIsEnable; }
            set
            {
                _mIsEnable = value;
                // Every set replaces Image with the supported or unsupported picture, overriding
                // an unselected image, and leaves IsSelected unchanged.
                SetImage();
                OnPropertyChanged("IsEnable");
            }
        }

        private string _mToolTipString = string.Empty;
        public string ToolTipString
        {
            get { return _mToolTipString; }
            set
            {
                _mToolTipString = value;
                OnPropertyChanged("ToolTipString");
            }
        }

        private void SetImage()
        {
            Image = IsEnable ? SupportedImage : UnsupportedImage;
        }
    }

    public class SpecLReadTypeObject : ReadObject
    {
        public ReadTypeSpecL ReadTypeSpecL { get; set; }

        public virtual bool IsSettingsSetForThisReadType(SpectraMaxLSettings readerSettings)
        {
            // Asks the settings whether this item's read type is the one selected there.
            return readerSettings.IsReadTypeSelected(ReadTypeSpecL);
        }

        public void SetSpecLReadType(SpectraMaxLSettingsPaneViewModel specLSettingsPaneViewModel)
        {
            // A null pane is ignored and nothing is set.
            if (specLSettingsPaneViewModel != null)
            {
                specLSettingsPaneViewModel.SelectedSpecLReadType = ReadTypeSpecL;
            }
        }
    }

    public class SpecLReadModeObject : ReadObject
    {
        public ReadModeSpecL ReadModeSpecL { get; set; }
    }
}
