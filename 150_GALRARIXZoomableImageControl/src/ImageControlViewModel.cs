/*
 * Holds the state behind the zoomable image control and raises PropertyChanged for its bindings.
 * Setting ImageFile loads the first frame of a TIFF file, renders it with the current inversion
 * and lookup table through the external bitmap operations, and exposes the result and its size for
 * display. Crop rectangles arriving in on-screen pixels are converted into percentages of the full
 * image, nested inside any earlier crop, and announced through CropRegionChangedEvent. Selections
 * are then shifted into full-image pixel coordinates using that crop.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using GALRARIX.ImageUtility.BitmapSources;
using GALRARIX.ZoomableImageControl.Resources;
using WPFExtensions.Controls;
using WPFExtensions.ValueConverters;

namespace GALRARIX.ZoomableImageControl
{
    public class ImageControlViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Last crop in on-screen pixels, as pushed by the control.
        /// </summary>
        private Rect mOnScreenCropRegion = new Rect(0.0, 0.0,0,0);
        /// <summary>
        /// Crop as percentages from 0 to 100 of the full uncropped image. Width and height stay 0
        /// until the first crop, and CalculateCropRegionOnImageScaledTo100 treats that as having no
        /// earlier crop.
        /// </summary>
        private Rect mCalculatedCropRegion = new Rect(0.0, 0.0, 0, 0);
        private string mImageFile;
        private Size mImageSize;
        private ZoomViewModifierMode mZoomControlSelectionMode;
        private ZoomControlModes mZoomControlMode;
        private Rect mZoomBoxRect;
        private Rect mSelectedRegion;
        private bool mIsImageInverted;
        private string mSelectedLutName;
        private bool mAllowCrop;
        private bool mHasImage;
        /// <summary>
        /// Starts with an empty handler, so OnCropRegionChanged can invoke the field without a null
        /// check. Subscribers hold no reference to that handler and cannot remove it.
        /// </summary>
        private event EventHandler<EventArgs> mCropRegionChangedEvent = (s, e) => { };
        private TransformInfo mZoomTransformInfo;
        /// <summary>
        /// Decoded frame before inversion and the lookup table are applied. RefreshImageDisplay
        /// renders from it.
        /// </summary>
        private BitmapFrame mImageBitmapSource;

        private BitmapSource mLutAppliedBitmapSource;

        public event EventHandler<EventArgs> CropRegionChangedEvent
        {
            add { mCropRegionChangedEvent += value; }

            remove { mCropRegionChangedEvent -= value; }
        }

        /// <summary>
        /// Changing the lookup table name, or IsImageInverted, only raises PropertyChanged. The
        /// rendered bitmap picks up the new value on the next ImageFile assignment.
        /// </summary>
        public string SelectedLutName
        {
            get
            {
                return mSelectedLutName;
            }
            set
            {
                mSelectedLutName = value;
                OnPropertyChanged("SelectedLutName");
            }
        }

        public bool IsImageInverted
        {
            get
            {
                return mIsImageInverted;
            }
            set
            {
                mIsImageInverted = value;
                OnPropertyChanged("IsImageInverted");
            }
        }

        public string ImageFile
        {
            get
            {
                return mImageFile;
            }
            set
            {
                // The file is decoded first and then rendered. A failed load sets HasImage false
                // and leaves the previously rendered bitmap and ImageSize in place.
                mImageFile = value;
                UpdateImageBitmapSource();
                RefreshImageDisplay();
            }
        }

        public BitmapSource SettingsAppliedImageBitmapSource
        {
            get
            {
                return mLutAppliedBitmapSource;
            }
            set
            {
                mLutAppliedBitmapSource = value;
                OnPropertyChanged("SettingsAppliedImageBitmapSource");
            }
        }
        public Size ImageSize
        {
            get
            {
                return mImageSize;
            }
            set
            {
                // Only a real change notifies. It also switches the zoom control back to Zoom mode
                // through the bound ZoomControlMode.
                if (!mImageSize.Equals(value))
                {
                    mImageSize = value;
                    OnPropertyChanged("ImageSize");
                    ZoomControlMode = ZoomControlModes.Zoom;
                }
            }
        }

        public Rect SelectedRegion
        {
            get
            {
                return mSelectedRegion;
            }
            set
            {
                // The incoming value is an on-screen selection from the control. What is stored
                // and reported is that selection shifted by the current crop offset.
                mSelectedRegion = CalculateScaledSelectedRegion(value);
                OnPropertyChanged("SelectedRegion");
            }
        }

        /// <summary>
        /// Gets the unselected image area, ie the outer rectangle not selected
        /// </summary>
        public Size UnSelectedRegion
        {
            get
            {
                return CalculateScaledUnselectedArea();
            }
        }

        /// <summary>
        /// Gets or sets crop region on whole image (not cropped image) scaled to 100% - left,top,width,height or left = 1 - if it starts from the left
        /// </summary>
        public Rect CalculatedCropRegion
        {
            get
            {
                return mCalculatedCropRegion;
            }
            set
            {
                if (mCalculatedCropRegion != value)
                {
                    mCalculatedCropRegion = value;
                    OnPropertyChanged("CalculatedCropRegion");
                }
            }
        }

        /// <summary>
        /// Gets or sets crop region used at last crop execution on the loaded image. In relative pixel values according to loaded raw image.
        /// </summary>
        public Rect OnScreenCropRegion
        {
            get
            {
                return mOnScreenCropRegion;
            }
            set
            {
                // The change check keeps a repeated rectangle from nesting the crop a second time.
                // CalculatedCropRegion is recomputed from the previous percentage crop before the
                // event fires, so CropRegionChangedEvent handlers already see the new percentages.
                // The event is raised with null EventArgs.
                if (mOnScreenCropRegion != value)
                {
                    mOnScreenCropRegion = value;
                    CalculatedCropRegion = CalculateCropRegionOnImageScaledTo100(value, mCalculatedCropRegion);
                    OnPropertyChanged("OnScreenCropRegion");
                    OnCropRegionChanged(null);
                }
            }
        }

        public bool AllowCrop
        {
            get
            {
                return mAllowCrop;
            }
            set
            {
                mAllowCrop = value;
                OnPropertyChanged("AllowCrop");
            }
        }

        public bool HasImage
        {
            get
            {
                return mHasImage;
            }
            set
            {
                mHasImage = value;
                OnPropertyChanged("HasImage");
            }
        }

        public TransformInfo ZoomTransformInfo
        {
            get
            {
                return mZoomTransformInfo;
            }
            set
            {
                mZoomTransformInfo = value;
                OnPropertyChanged("ZoomTransformInfo");
            }
        }

        public ZoomViewModifierMode ZoomControlSelectionMode
        {
            get
            {
                return mZoomControlSelectionMode;
            }
            set
            {
                mZoomControlSelectionMode = value;
                OnPropertyChanged("ZoomControlSelectionMode");
            }
        }

        public ZoomControlModes ZoomControlMode
        {
            get
            {
                return mZoomControlMode;
            }
            set
            {
                mZoomControlMode = value;
                OnPropertyChanged("ZoomControlMode");
            }
        }

        public Rect ZoomBoxRect
        {
            get
            {
                return mZoomBoxRect;
            }
            set
            {
                mZoomBoxRect = value;
                OnPropertyChanged("ZoomBoxRect");
            }
        }

#region methods

        /// <summary>
        /// Calculates the size of the whole image from the image size and the crop region percentages.
        /// </summary>
        /// <returns>Returns the scaled unselected area.</returns>
        private Size CalculateScaledUnselectedArea()
        {
            var area = ImageSize;
            var crtRect = CalculatedCropRegion;

            // A crop height under 1 percent, which includes having no crop yet, returns ImageSize
            // unchanged.
            if (crtRect.Height < 1.0)
            {
                return area;
            }

            // Works back to the full image size. For example, ImageSize 100x50 with crop width 50
            // and crop height 25 gives 200x200.
            var percentN = area.Height / crtRect.Height * 100;
            var percentM = area.Width / crtRect.Width * 100;

            return new Size(percentM, percentN);
        }

        /// <summary>
        /// Calculates the scaled selected region. This currently from the screen area not working properly!
        /// </summary>
        /// <param name="selectedRegionRect">Region .</param>
        /// <returns>Returns scaled selected region.</returns>
        private Rect CalculateScaledSelectedRegion(Rect selectedRegionRect)
        {
            var inputArea = ImageSize;
            var crtPercentages = CalculatedCropRegion;

            // Without a crop (height 0), the selection is returned as given.
            if (crtPercentages.Height > 0)
            {
                var unselectedArea = UnSelectedRegion;

                // Crop offsets in full-image pixels. For example, ImageSize 100x50 with a crop of
                // (10, 20, 50, 25) percent gives a full size of 200x200, so the offsets are left
                // 20 and top 40, and a selection (5, 5, 10, 10) becomes (25, 45, 10, 10).
                double offsetTopPixel = unselectedArea.Height / 100.0 * crtPercentages.Top;
                double offsetLeftPixel = unselectedArea.Width / 100.0 * crtPercentages.Left;

                // Each of these four lines multiplies and divides by the same ImageSize dimension,
                // so for a nonzero size it equals the input value.
                var relativeTopPixels = inputArea.Height * (selectedRegionRect.Top / inputArea.Height);
                var relativeLeftPixels = inputArea.Width * (selectedRegionRect.Left / inputArea.Width);
                var relativeHeightPixels = inputArea.Height * (selectedRegionRect.Height / inputArea.Height);
                var relativeWidthPixels = inputArea.Width * (selectedRegionRect.Width / inputArea.Width);

                selectedRegionRect = new Rect(offsetLeftPixel + relativeLeftPixels,
                    offsetTopPixel + relativeTopPixels, relativeWidthPixels, relativeHeightPixels);
            }

            return selectedRegionRect;
        }

        /// <summary>
        /// Converts an on-screen crop in pixels to percentages of ImageSize and clamps each to
        /// 0..100. When an earlier crop exists, it maps those percentages inside it. For example,
        /// ImageSize 200x100 with an on-screen crop (50, 25, 100, 50) gives (25, 25, 50, 50). A
        /// later crop (0, 0, 100, 50) at the same ImageSize then nests to (25, 25, 25, 25).
        /// </summary>
        private Rect CalculateCropRegionOnImageScaledTo100(Rect onScreenCropRect, Rect currentScaledCropRectOnImage)
        {
            var a = ImageSize.Height;
            var b = ImageSize.Width;

            var imageLeft = onScreenCropRect.Left / b * 100.0;
            var imageWidth = onScreenCropRect.Width / b * 100.0;

            var imageTop = onScreenCropRect.Top / a * 100.0;
            var imageHeight = onScreenCropRect.Height / a * 100;

            imageHeight = CheckMinMaxLimit(imageHeight);
            imageWidth = CheckMinMaxLimit(imageWidth);
            imageLeft = CheckMinMaxLimit(imageLeft);
            imageTop = CheckMinMaxLimit(imageTop);

            // Width and height are nested independently. A previous crop with zero width leaves
            // the horizontal values as plain percentages of ImageSize.
            if (currentScaledCropRectOnImage.Width > 0)
            {
                imageLeft = currentScaledCropRectOnImage.Left + (currentScaledCropRectOnImage.Width / 100) * imageLeft;
                imageWidth = currentScaledCropRectOnImage.Width * (imageWidth / 100);
            }

            if (currentScaledCropRectOnImage.Height > 0)
            {
                imageTop = currentScaledCropRectOnImage.Top + (currentScaledCropRectOnImage.Height / 100) * imageTop;
                imageHeight = currentScaledCropRectOnImage.Height * (imageHeight / 100);
            }

            // The second clamp keeps the nested results inside 0..100 as well.
            imageHeight = CheckMinMaxLimit(imageHeight);
            imageWidth = CheckMinMaxLimit(imageWidth);
            imageLeft = CheckMinMaxLimit(imageLeft);
            imageTop = CheckMinMaxLimit(imageTop);
            System.Diagnostics.Trace.WriteLine(string.Format("Crop Rectangle in % l:t w:h {0}%:{1}%  {2}%:{3}%", imageLeft.ToString("0.0"), imageTop.ToString("0.0"),imageWidth.ToString("0.0"), imageHeight.ToString("0.0")));
            return new Rect(imageLeft, imageTop, imageWidth, imageHeight);
        }

        /// <summary>
        /// Limits a value to the range 0 to 100. NaN passes through unchanged, because both
        /// comparisons are false for it.
        /// </summary>
        private double CheckMinMaxLimit(double input)
        {
            if (input > 100.0)
            {
                return 100.0;
            }

            if (input < 0.0)
            {
                return 0.0;
            }

            return input;
        }

        /// <summary>
        /// ZoomControlSelectionMode is bound TwoWay to the zoom control's ModifierMode, so this
        /// also clears the mode there.
        /// </summary>
        public void ResetZoomViewModifierMode()
        {
            ZoomControlSelectionMode = ZoomViewModifierMode.None;
        }

        private void UpdateImageBitmapSource()
        {
            // A null result marks HasImage false. After a successful load, RefreshImageDisplay
            // sets HasImage.
            mImageBitmapSource = GetImageBitmapSource(ImageFile);
            if (mImageBitmapSource == null)
            {
                HasImage = false;
            }
        }

        private void RefreshImageDisplay()
        {
            // Renders the decoded frame with the current IsImageInverted and SelectedLutName,
            // publishes the result and writes the time taken to trace output.
            if (mImageBitmapSource == null)
            {
                return;
            }

            var start = DateTime.Now;
            var bitmapSourceOperations = BitmapSourceOperationsFactory.Create(mImageBitmapSource, IsImageInverted);
            bitmapSourceOperations.ApplyLookupTable(SelectedLutName);
            SettingsAppliedImageBitmapSource = bitmapSourceOperations.GetBitmapSource();
            HasImage = true;

            // Reads the backing field to choose the size, so a null rendered bitmap yields 0x0
            // instead of an exception.
            ImageSize = mLutAppliedBitmapSource != null
                    ? new Size(SettingsAppliedImageBitmapSource.Width, SettingsAppliedImageBitmapSource.Height)
                    : new Size(0, 0);

            var timeused = DateTime.Now.Subtract(start);
            System.Diagnostics.Trace.WriteLine(string.Format("{1} - {0} ms", timeused.TotalMilliseconds.ToString("0").PadLeft(6), "Applying LUT".PadRight(40)));
        }

        private BitmapFrame GetImageBitmapSource(string imagePath)
        {
            BitmapFrame bitmapSource = null;
            // A missing or empty path returns null without opening the file.
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                return null;
            }

            try
            {
                // FileShare.ReadWrite lets other processes keep reading and writing the file while
                // it is read here.
                using (var source = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // BitmapCacheOption.OnLoad decodes the whole image while the stream is open.
                    // That is why closing the stream before reading Frames[0] still works. Only
                    // the first frame is used.
                    var tiffDecoder = new TiffBitmapDecoder(source, BitmapCreateOptions.IgnoreColorProfile | BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad);
                    source.Close();
                    bitmapSource = tiffDecoder.Frames[0];
                }
            }
            catch (FieldAccessException fieldAccessEx)
            {
                System.Diagnostics.Trace.WriteLine("ImageRenderer: " + fieldAccessEx.Message);
            }
            catch (UriFormatException uriFormatEx)
            {
                System.Diagnostics.Trace.WriteLine("ImageRenderer: " + uriFormatEx.Message);
            }
            catch (ArgumentNullException argNullEx)
            {
                System.Diagnostics.Trace.WriteLine("ImageRenderer: " + argNullEx.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, such as content the TIFF decoder rejects, is traced as well.
                // Every caught exception ends in a null return.
                System.Diagnostics.Trace.WriteLine("ImageRenderer: " + ex.Message);
            }
            finally
            {
                System.Diagnostics.Trace.WriteLine("done.");
            }

            return bitmapSource;
        }

        #endregion methods

        protected virtual void OnCropRegionChanged(EventArgs e)
        {
            mCropRegionChangedEvent(this, e);
        }

        /// <summary>
        /// Used for notifying UI about binded property changed events.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a subscriber removed on another thread
            // between the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
