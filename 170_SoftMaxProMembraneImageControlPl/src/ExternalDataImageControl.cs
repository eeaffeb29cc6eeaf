using GALRARIX.ImageUtility;
using GALRARIX.ImageUtility.LookupTables;
using GALRARIX.ZoomableImageControl;
using SoftMaxPro.MembraneImageControlPlugIn.DisplayOptions;
using SoftMaxPro.MembraneImageControlPlugIn.Toolbar;
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.MembraneReadLibrary.ScanData;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace SoftMaxPro.MembraneImageControlPlugIn
{
    /// <summary>
    /// Image control for one well view: keeps the last data, renders it with the toolbar settings
    /// and re-displays when the image file on disk changes.
    /// </summary>
    internal class ExternalDataImageControl : IExternalDataControl, IDisposable, ISelectionProvider
    {
        // name for SoftMax Pro
        private const string c_uniqueId = "MembraneImageControlPlugIn.ImageControl";

        // last data which we processed
        private IExternalDataControlParam mLastData;
        private FileSystemWatcher mWatcher;
        private IExternaDataProcessor mExternalDataProcessor;
        private IImageControlHeader mHeaderViewModel;

        private ImageControlViewModel mImageControlViewModel;

        // Generate the member
        internal static IExternalDataControl Generate()
        {
            var control = new ExternalDataImageControl();
            control.Initialize();
            control.mExternalDataProcessor = ExternaDataProcessor.Generate();
            return control;
        }

        internal static IExternalDataControl GenerateSimulated()
        {
            var control = new ExternalDataImageControl();
            control.Initialize();
            control.mExternalDataProcessor = ExternaDataProcessorSimulated.Generate();
            return control;
        }

        /// <summary>
        /// Guards mLastData and image generation between UpdateData on a background thread and
        /// DisplayData on the UI thread.
        /// </summary>
        private readonly Object mLock = new Object();

        ///<summary>
        /// Private constructor, use the Generate functions
        ///</summary>
        private ExternalDataImageControl()
        {
            mLastData = null;
        }

        ///<summary>
        /// This function sets up the object
        ///</summary>
        private void Initialize()
        {
            // Created disabled; it only raises events after SetFileWatcher points it at a real
            // image file.
            mWatcher = new FileSystemWatcher { EnableRaisingEvents = false, NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite };

            // generate the components
            mImageControlViewModel = new ImageControlViewModel();
            // The header starts with no image, which also forces IsUnlocked to true until a file
            // is checked.
            mHeaderViewModel = ImageControlHeaderViewModel.Generate(LookupTableLoader.LutNames, LookupTableLoader.DefaultLut);
            mHeaderViewModel.ImageControlHasImage = false;

            mHeaderViewModel.SubtractValueMin = 0;
            mHeaderViewModel.SubtractValueMax = 65535;
            mHeaderViewModel.IsNormalized = true;
            mHeaderViewModel.SelectedImageResolution = "Low";

            mImageControlViewModel.CropRegionChangedEvent += imageControlViewModel_CropRegionChanged;
            mHeaderViewModel.SettingsChanged += ImageHeaderOnSettingsChanged;
            mHeaderViewModel.RestoreExecuted += ImageHeaderOnRestoreExecuted;
            mHeaderViewModel.SelectedLutChanged += ImageHeaderOnSelectedLutChanged;

            // update the display for the toolbar 
            var displayOptions = MembraneImageDisplayOptions.Generate();
            // Called with an empty file name so the lock state is left as is while defaults fill
            // the toolbar.
            SetupImageToolbar(string.Empty, displayOptions);

            // Initialize variables
            IsDirty = false;
        }

        /// <summary>
        /// A crop change is a user edit, so it marks the control dirty and re-renders with the new
        /// region.
        /// </summary>
        private void imageControlViewModel_CropRegionChanged(object sender, EventArgs eventArgs)
        {
            IsDirty = true;
            StoreSettingsAndUpdateImage();
        }

        #region IExternalDataControl

        /// <summary>
        /// Is the control dirty
        /// </summary>
        public bool IsDirty { get; set; }

        // Image header control changed the lut. 
        // Update the image with (currently) general processing data that don't regenerate the binary (which we shouldn't have to care about)
        private void ImageHeaderOnSelectedLutChanged(object sender, EventArgs eventArgs)
        {
            mImageControlViewModel.SelectedLutName = mHeaderViewModel.SelectedLut;
            IsDirty = true;

            // The LUT is still shown on the view model even when there is no data to re-render.
            if (mLastData == null || mLastData.GetExternalDataSource() == null)
            {
                return;
            }


            // refresh using current data
            var data = mLastData;
            var newSettings = CurrentDisplaySettingsFromToolbar;

            // Uses VerifyAndGenerateImage, so an existing image file is reused rather than
            // regenerated for the new LUT.
            var filepath = mExternalDataProcessor.VerifyAndGenerateImage(
                MembraneOperationParameters.Generate(data, newSettings));

            if (string.IsNullOrEmpty(filepath))
            {
                return;
            }
            DisplayImage(filepath);
        }

        // Image control restored executed from the header
        private void ImageHeaderOnRestoreExecuted(object sender, EventArgs eventArgs)
        {
            // check stuff
            if (mLastData == null)
            {
                return;
            }
            // Restore is ignored when the image folder cannot be saved to, leaving the crop
            // untouched.
            bool mUnlocked = CheckSumUtility.CanSaveImageToFolder(
                MembraneDataFolderUtility.GetImagePathAndPrepareFolder(mLastData.PlateInfo), true);
            if (mUnlocked == false)
            {
                return;
            }

            // Only a real crop marks the control dirty; restoring an uncropped image changes
            // nothing worth saving.
            if (mImageControlViewModel.CalculatedCropRegion.Height > Double.Epsilon)
            {
                IsDirty = true;
            }

            // set the zoom region to 0
            mImageControlViewModel.CalculatedCropRegion = new Rect(0,0,0,0);

            StoreSettingsAndUpdateImage();
        }

        private void ImageHeaderOnSettingsChanged(object sender, EventArgs eventArgs)
        {
            mImageControlViewModel.SelectedLutName = mHeaderViewModel.SelectedLut;
            mImageControlViewModel.IsImageInverted = mHeaderViewModel.IsInverted;
            StoreSettingsAndUpdateImage();
            IsDirty = true;
        }

        /// <summary>
        /// Re-renders from the last data; with no data or source it does nothing.
        /// </summary>
        private void StoreSettingsAndUpdateImage()
        {
            // do we need to update the image
            if (mLastData == null || mLastData.GetExternalDataSource() == null)
            {
                return;
            }

            UpdateData(mLastData);
        }

        // helper function to get the current display settings from the toolbar
        protected string CurrentDisplaySettingsFromToolbar
        {
            get
            {
                // The crop comes from the image view model, the rest from the header, so both must
                // be current before serializing.
                return SerializeImageToolbarSettings(mImageControlViewModel.CalculatedCropRegion);
            }
        }

        /// <summary>
        /// Sets up the toolbar
        /// </summary>
        private void SetupImageToolbar(string fileName, IMembraneImageDisplayOptions displayOptions)
        {

            // update the toolbar, but we want to silence events when we do
            mHeaderViewModel.SettingsChanged -= ImageHeaderOnSettingsChanged;
            mHeaderViewModel.SelectedLutChanged -= ImageHeaderOnSelectedLutChanged;
            mHeaderViewModel.IsNormalized = displayOptions.IsScale;
            mHeaderViewModel.IsLog = displayOptions.IsLog;
            mHeaderViewModel.IsInverted = displayOptions.Invert;

            // With no file name the lock state and crop permission are left unchanged.
            if (string.IsNullOrEmpty(fileName) == false)
            {
                mHeaderViewModel.IsUnlocked = CheckSumUtility.CanSaveImageToFolder(fileName, false);

                // update the image control
                mImageControlViewModel.AllowCrop = mHeaderViewModel.IsUnlocked;
            }

            mHeaderViewModel.SelectedLut = displayOptions.LookupTable;
            mHeaderViewModel.SubtractValue = displayOptions.SubtractValue.ToString(CultureInfo.CurrentCulture);
            mHeaderViewModel.SelectedImageResolution = displayOptions.SelectedImageResolution;

            // Reattached before the image view model is updated, which raises no header events.
            mHeaderViewModel.SettingsChanged += ImageHeaderOnSettingsChanged;
            mHeaderViewModel.SelectedLutChanged += ImageHeaderOnSelectedLutChanged;

            mImageControlViewModel.IsImageInverted = displayOptions.Invert;
            mImageControlViewModel.SelectedLutName = displayOptions.LookupTable;

            mImageControlViewModel.CalculatedCropRegion = displayOptions.CropRect;
        }

        private string SerializeImageToolbarSettings(Rect cropRect)
        {
            if (mHeaderViewModel != null)
            {
                var displayOptions = MembraneImageDisplayOptions.Generate();
                displayOptions.IsScale = mHeaderViewModel.IsNormalized;
                displayOptions.IsLog = mHeaderViewModel.IsLog;
                displayOptions.Invert = mHeaderViewModel.IsInverted;
                displayOptions.LookupTable = mHeaderViewModel.SelectedLut;
                // Keeps the default when SubtractValue is not an integer in the current culture; the header
                // binding validates the range but does not stop the text reaching the view model.
                int subtractValue;
                if (int.TryParse(mHeaderViewModel.SubtractValue, NumberStyles.Integer, CultureInfo.CurrentCulture, out subtractValue))
                {
                    displayOptions.SubtractValue = subtractValue;
                }
                displayOptions.CropRect = cropRect;
                displayOptions.SelectedImageResolution = mHeaderViewModel.SelectedImageResolution;
                // Returns the options in their serialized text form; empty when there is no header
                // yet.
                return displayOptions.ToString();
            }
            return String.Empty;
        }

        ///<summary>
        /// Displays an image on the control
        ///</summary>
        ///<param name="imagePath">path to the image</param>
        private void DisplayImage(string imagePath)
        {
            mImageControlViewModel.ImageFile = imagePath;
            // The lock check only runs for a real file; an empty path keeps the previous lock
            // state.
            if (string.IsNullOrEmpty(mImageControlViewModel.ImageFile) == false)
            {
                mHeaderViewModel.IsUnlocked = CheckSumUtility.CanSaveImageToFolder(mImageControlViewModel.ImageFile, false);

                // update the image control
                mImageControlViewModel.AllowCrop = mHeaderViewModel.IsUnlocked;
            }
        }

        /// <summary>
        /// Clears everything on the control
        /// Note should be done in a callback and we need call back to do this
        /// </summary>
        private void ClearControl()
        {
            // A pattern that should match no image file, so the watcher stops tracking the old one
            // before it is disabled.
            mWatcher.Filter = "*.xxx";
            mLastData = null;

            mWatcher.EnableRaisingEvents = false;
            // Detached here and reattached in SetFileWatcher so handlers never stack up across
            // repeated updates.
            mWatcher.Deleted -= WatcherChanged;
            mWatcher.Changed -= WatcherChanged;
        }

        /// <summary>
        /// Watcher event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatcherChanged(object sender, FileSystemEventArgs e)
        {
            // need to wait a bit for the image control to deplete its watch
            mWatcher.EnableRaisingEvents = false;
            // Gives the image writer time to finish before the file is read again.
            Thread.Sleep(50);
            if (mLastData != null)
            {
                DisplayData(mLastData);
            }
        }

        /// <summary>
        /// Opens the watch on the current file
        /// </summary>
        /// <param name="externalData"></param>
        private void SetFileWatcher(string externalData)
        {
            // An empty path leaves the watcher disabled and without handlers.
            if (string.IsNullOrEmpty(externalData))
            {
                return;
            }
            var file = new FileInfo(externalData);
            mWatcher.Path = file.DirectoryName;
            mWatcher.Filter = file.Name;


            mWatcher.Changed += WatcherChanged;
            mWatcher.Deleted += WatcherChanged;

            mWatcher.EnableRaisingEvents = true;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Implement IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code and the watcher can be disposed.
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Returning here skips setting _disposed, so a later call repeats this check.
                    if (mWatcher == null)
                    {
                        return;
                    }
                    mWatcher.Changed -= WatcherChanged;
                    mWatcher.Deleted -= WatcherChanged;
                    mWatcher.Dispose();
                    mWatcher = null;
                }
            }
            _disposed = true;
        }
        private bool _disposed;

        #endregion

        #region IExternalDataControl

        ///<summary>
        /// ControlUI - this is the actual control that will be defined by the image control team
        ///</summary>
        public UIElement GetControlUI()
        {
            return ImageControlFactory.Generate(mImageControlViewModel).GetControlUI();
        }

        /// <summary>
        /// Get the header.
        /// </summary>
        /// <returns></returns>
        public UIElement GetControlHeaderUI()
        {
            // Cast succeeds only because Initialize always creates the header through
            // ImageControlHeaderViewModel.Generate.
            return new ImageControlHeaderGui((ImageControlHeaderViewModel)mHeaderViewModel);
        }
        /// <summary>
        /// Note this is called by a background thread
        /// UpdateData - 
        /// </summary>
        /// <param name="data"> the data</param>
        /// <returns></returns>
        public void UpdateData(IExternalDataControlParam data)
        {
            // Runs inside the lock, so the watcher is stopped as part of this update.
            lock (mLock)
            {
                ClearControl();
                mLastData = data;
                if (mLastData == null || mLastData.GetExternalDataSource() == null)
                {
                    // Disables the toolbar and, through ImageControlHasImage, resets IsUnlocked to
                    // true.
                    mHeaderViewModel.ImageControlHasImage = false;
                    DisplayImage("");

                    return;
                }

                mHeaderViewModel.ImageControlHasImage = true;

                var optionsFromSerialized = MembraneImageDisplayOptions.Generate(SerializedSettings);

                // While acquiring, the image is partial, so any crop is dropped and the lowest
                // resolution forced for a fast redraw.
                if (mLastData.GetExternalDataSource().IsAcquiringData)
                {
                    var crop = optionsFromSerialized.CropRect;
                    if (crop.Height > Double.Epsilon)
                    {
                        mImageControlViewModel.CalculatedCropRegion = new Rect(0, 0, 0, 0);
                        optionsFromSerialized.CropRect = new Rect(0, 0, 0, 0);
                    }
                    // force the image resolution to showing real data
                    optionsFromSerialized.SelectedImageResolution = "Low";
                    mImageControlViewModel.ResetZoomViewModifierMode();
                }

                // These adjusted settings are used only for this render; the toolbar keeps the
                // user's settings.
                string tempSeialized = optionsFromSerialized.Serialize();
                // generate the temp image to display
                var imagepath = mExternalDataProcessor.ProcessDataAndGenerateImage(MembraneOperationParameters.Generate(data, tempSeialized));

                DisplayImage(imagepath);
                SetFileWatcher(imagepath);

            }
        }

        ///<summary>
        /// Displays/update the data on the control, called in the context of a UI thread
        ///</summary>
        public void DisplayData(IExternalDataControlParam data)
        {

            lock (mLock)
            {
                ClearControl();
                mLastData = data;
                // no data to display
                if (mLastData == null || mLastData.GetExternalDataSource() == null)
                {
                    return;
                }

                // check to see if we have an image file, if not, generate it
                // pass back the serialized settings
                var serializedSettings = SerializedSettings;
                // Reuses an image already on disk; generates one only when missing.
                var filepath = mExternalDataProcessor.VerifyAndGenerateImage(
                    MembraneOperationParameters.Generate(data, serializedSettings));

                if (string.IsNullOrEmpty(filepath))
                {
                    return;
                }

                mHeaderViewModel.ImageControlHasImage = true;

                var displayOptions = MembraneImageDisplayOptions.Generate(serializedSettings);
                // Sets IsUnlocked from the file's folder, which decides the hi-res regeneration
                // below.
                SetupImageToolbar(filepath, displayOptions);
                // special case for image control header
                if (displayOptions.IsCropRectEmtpy == false)
                {
                    mImageControlViewModel.CalculatedCropRegion = displayOptions.CropRect;
                }

                // generate the updated image up front if unlocked, otherwise lets never update the hi-res images, they aren't needed or displayed
                if (mHeaderViewModel.IsUnlocked)
                {
                    // Its returned path is ignored; it rewrites the same file that is then
                    // displayed.
                    mExternalDataProcessor.ProcessDataAndGenerateImage(MembraneOperationParameters.Generate(data, serializedSettings));
                }

                DisplayImage(filepath);
                // Watching starts only after generation, so this method's own writes do not
                // trigger a re-display.
                SetFileWatcher(filepath);
            }
        }

        public string ControlUniqueID
        {
            get
            {
                return c_uniqueId;
            }
        }

        /// <summary>
        /// gets and sets the serialized settings that this control was given on the last
        /// call to display data or uses the new setting to update the control
        /// </summary>
        public string SerializedSettings
        {
            get
            {
                // Always read back from the toolbar and crop, so it reflects user edits rather
                // than the last value set.
                return CurrentDisplaySettingsFromToolbar;
            }
            set
            {
                // Loading settings does not re-render; the image updates on the next display or
                // update call.
                var displayOptions = MembraneImageDisplayOptions.Generate(value);
                SetupImageToolbar(string.Empty, displayOptions);
                mImageControlViewModel.CalculatedCropRegion = displayOptions.CropRect;
            }
        }

        #endregion

        #region ISelectionProvider
        /// <summary>
        /// Gets the selected rectangular region from the Image
        /// </summary>
        /// <returns></returns>
        public Rect GetSelectedRegion()
        {
            return mImageControlViewModel.SelectedRegion;
        }

        /// <summary>
        /// Gets the size of the unselected region of the image.
        /// </summary>
        /// <returns></returns>
        public Size GetSizeOfUnselectedArea()
        {
            return mImageControlViewModel.UnSelectedRegion;
        }


        #endregion

        private delegate void SourceUpdate(IExternalDataControlParam data);
    }
}
