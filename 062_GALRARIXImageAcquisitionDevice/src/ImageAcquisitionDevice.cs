using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.CommonComponents;
using CommunicationError = GALRARIX.ImageAcquisitionInterface.CommunicationError;
using CommunicationErrorEventArgs = GALRARIX.ImageAcquisitionInterface.CommunicationErrorEventArgs;

namespace GALRARIX.ImageAcquisitionDevice
{
    /// <summary>
    /// Own class for handling Image acquisition devices.
    /// </summary>
    internal class ImageAcquisitionDevice : IImageAcquisitionInterface, IDisposable
    {
        /// <summary>
        /// Static constructor
        /// </summary>
        static ImageAcquisitionDevice()
        {
            // first thing (no matter what is done)
            // register this assembly's errors
            ErrorRegistration.RegisterErrors();

            // now this assembly's errors have been registered
            // and this object can reference assembly codes
        }

        #region Public Methods

        /// <Summary>
        /// Constructor for imageAcquisitionInterface
        /// </Summary>
        internal ImageAcquisitionDevice()
        {
            _timer.Elapsed += _TimerElapsed;
            // One shot per start: the handler restarts the timer itself, so a slow image read can
            // never overlap the next tick.
            _timer.AutoReset = false;
            _timer.Interval = 500.0;

            // Get all the sample image files and their full path name
            string devicepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            // Sample images live under a SampleImages folder beside the assembly; a missing folder
            // makes GetDirectories throw out of the constructor.
            devicepath += @"\SampleImages\";
            _imageFileDictionary = new Dictionary<int, String[]>();
            string[] wellDirs = Directory.GetDirectories(devicepath);
            // With no folders the dictionary stays empty and _nImageFiles stays 0, so every later
            // tick reports that no files match a wavelength.
            if (!wellDirs.Any())
            {
                _SetLastError("No sample image directories found.");
                return;
            }

            foreach (var wellDir in wellDirs)
            {
                string dirName = Path.GetFileNameWithoutExtension(wellDir);
                if (dirName != null && dirName.StartsWith("W"))
                {
                    // A name such as "W520" splits into "" and "520"; the number becomes the
                    // dictionary key that is matched against the emission wavelength.
                    string[] wellDirNameSplit = Regex.Split(dirName, "W");
                    if (wellDirNameSplit.Length >= 2)
                    {
                        int nWell;
                        // A folder whose number does not parse stops the scan, so folders listed
                        // after it are never loaded.
                        if(!Int32.TryParse(wellDirNameSplit[1], out nWell))
                            {break;}
                        string[] imageFileNames = Directory.GetFiles(wellDir);
                        if (imageFileNames.Length < 1) 
                            {continue;}
                        // The first folder with files sets the expected count; later folders with
                        // a different count are skipped, so every loaded folder has exactly
                        // _nImageFiles files.
                        if (_nImageFiles == 0)
                        {
                            _nImageFiles = imageFileNames.Length;
                        }
                        else if (_nImageFiles != imageFileNames.Length)
                        {
                            continue;
                        }
                        // Sorting fixes the order, so the same well always maps to the same file
                        // whatever order the file system lists them in.
                        Array.Sort(imageFileNames);
                        // Two folders that parse to the same number make Add throw and abort
                        // construction.
                        _imageFileDictionary.Add(nWell, imageFileNames);
                    }
                    
                }

            }
        }

        ///<summary>
        /// Image ready event for the worker
        /// </summary>
        public event ImageReady ImageReadyEvent;

        ///<summary>
        /// Communication error event
        /// </summary>
        public event CommunicationError DeviceErrorEvent;

        /// <summary>
        /// Configure the acquisition device.
        /// </summary>
        /// <param name="deviceConfig">The configuration to be used.</param>
        /// <returns>True if configured correctly, false otherwise.</returns>
        public bool StartListeningMode(IAcquisitionDeviceConfig deviceConfig)
        {
            lock (_lockImages)
            {
                if (deviceConfig == null)
                {
                    throw new ArgumentNullException();
                }
                _deviceConfig = deviceConfig;
                // ToArray fixes the tag list at start, so later changes in the configuration do
                // not move the position counter.
                _imageTags = _deviceConfig.GetImageTags().ToArray();
                if ( _imageTags == null || !_imageTags.Any() )
                {
                    throw new ArgumentException("deviceConfig does not contain any image tags");
                }
                // Each start replays the tag list from the first tag.
                _iCurrentImageTag = 0;

                _timer.Enabled = true;

                _isRunning = true;
                _timer.Start();
                
                return true;
            }
        }

        /// <summary>
        /// End the listening mode and do things required to shut down the hardware, thread, etc
        /// </summary>
        public void EndListeningMode()
        {
            lock (_lockImages)
            {
                _isRunning = false;
                _timer.Stop();
            }
        }
       


        #region IDisposable Members

        /// <summary>
        /// Closes the instrument.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Clean up function for this object
        /// </summary>
        /// <param name="disposing">True if disposing, false if finalizing</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_timer != null)
                        _timer.Dispose();
                }
                _timer = null;
                _disposed = true;
            }
        }

        /// <summary>
        /// Function extracting the pixel information
        /// </summary>
        /// <param name="file">file name of the bitmap</param>
        /// <returns></returns>
        private static ImageInfo ImageInfo(String file)
        {
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
			{
                var decoder = new TiffBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                BitmapFrame bmap = decoder.Frames[0];
                int bytesPerPixel = (bmap.PixelWidth * bmap.Format.BitsPerPixel + 7) / 8;
                var data = new byte[bmap.PixelHeight * bytesPerPixel];
                bmap.CopyPixels(data, bytesPerPixel, 0);
                var ImgInfo = new ImageInfo(data, bmap.PixelWidth, bmap.PixelHeight, bytesPerPixel, bmap.Format);
                fs.Close();

                return ImgInfo;
            }
        }

        /// <summary>
        /// Timer has elapsed timer has elapsed event handler
        /// </summary>
        /// <param name="sender">Timer.</param>
        /// <param name="e">Elapsed time since last event.</param>
        private void _TimerElapsed(Object sender, ElapsedEventArgs e)
        {
            _GetNextImage();
        }

        /// <summary>
        /// Function sending the bitmap file to its listener
        /// </summary>
        /// <param name="imageTag">tag of the simulated image to be processed</param>
        /// <param name="imageFile">name of the image file to be processed</param>
        private void _ProcessImage(ImageTag imageTag, string imageFile)
        {
            try
            {
                ImageInfo image = ImageInfo(imageFile);
                if (ImageReadyEvent != null)
                {
                    // BeginInvoke raises the event on a thread-pool thread, so listeners run
                    // outside the lock and do not hold up the timer; each listener is started with
                    // its own BeginInvoke, since a multicast BeginInvoke throws.
                    var readyArgs = new ImageReadyEventArgs(_deviceConfig.GetSettings(), imageTag, image);
                    foreach (ImageReady handler in ImageReadyEvent.GetInvocationList())
                    {
                        handler.BeginInvoke(this, readyArgs, null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                _SetLastError(ex.Message);
            }
        }

        /// <summary>
        /// Gets the next image to process, if there is one.
        /// </summary>
        private void _GetNextImage()
        {
            lock (_lockImages)
            {
                // Stop timer so the events don't overlap
                _timer.Stop();

                try
                {
                    // Find the next image tag to process
                    ImageTag imageTag = _imageTags.ElementAt(_iCurrentImageTag);
                    ImageDescription imageDescription = imageTag.AssignedData as ImageDescription;
                    if (imageDescription == null)
                    {
                        throw new InvalidCastException("Could not cast ImageTag.AssignedData to ImageDescription");
                    }

                    // Find the next image file to process
                    int emissionWavelength = (int) imageDescription.Channel.EmissionWavelength;
                    string[] imageFileNames;
                    if (!_imageFileDictionary.TryGetValue(emissionWavelength, out imageFileNames))
                    {
                        throw new InvalidDataException(
                            string.Format("No simulated image files for {0} nm emission wavelength", emissionWavelength));
                    }

                    // Find the correct image file to use for this well
                    int fileIndex = _nImageFiles * imageDescription.SiteInfo.WellY + imageDescription.SiteInfo.WellX;
                    // Wraps the well index onto the available files: 6 % 4 picks the third sorted
                    // file. If _nImageFiles is 0 this divides by zero and is reported as an error.
                    int image = fileIndex % _nImageFiles;

                    // Process the image
                    _ProcessImage(imageTag, imageFileNames[image]);
                    // The counter moves only after a successful lookup; a tag that throws above
                    // stays current and, since the timer is not restarted, ends the run.
                    ++_iCurrentImageTag;
                    
                    // See if we have any more images to process
                    if (_iCurrentImageTag < _imageTags.Count() && _isRunning)
                    {
                        _timer.Start();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is reported to listeners instead of escaping onto the timer
                    // thread.
                    _SetLastError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Set last error in the acquisition device.
        /// </summary>
        /// <param name="error">The error to set.</param>
        private void _SetLastError(String error)
        {
            // Every failure uses the single ImageReadingError code, with the message filled into
            // its display string.
            IComponentError err = new ComponentError(AssemblyErrorCodes.ImageReadingError, new object[] { error }, null);
            if (DeviceErrorEvent != null)
            {
                var errorArgs = new CommunicationErrorEventArgs(err);
                foreach (CommunicationError handler in DeviceErrorEvent.GetInvocationList())
                {
                    handler.BeginInvoke(this, errorArgs, null, null);
                }
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Device Configuration settings.
        /// </summary>
        private IAcquisitionDeviceConfig _deviceConfig;

        /// <summary>
        /// Current target to simulate imaging
        /// </summary>
        private int _iCurrentImageTag;
        
        /// <summary>
        /// Number of images found 
        /// </summary>
        private readonly int _nImageFiles;

        /// <summary>
        /// Sorted sample image file names, keyed by the number in their directory name
        /// </summary>
        private readonly Dictionary<int, string[]> _imageFileDictionary;

        /// <summary>
        /// Timer for timing events.
        /// </summary>
        private Timer _timer = new Timer();
         
        /// <summary>
        /// Whether to continue running the device.
        /// </summary>
        private bool _isRunning;

        /// <summary>
        /// The image tags to simulate imaging.
        /// </summary>
        private IEnumerable<ImageTag> _imageTags = new List<ImageTag>();

        /// <summary> 
        /// Thread mutual exclusion lock
        /// </summary>
        private readonly object _lockImages = new object();
        
        /// <summary>
        /// Flag to track dispose state
        /// </summary>
        private bool _disposed;
        
        #endregion
    }
}
