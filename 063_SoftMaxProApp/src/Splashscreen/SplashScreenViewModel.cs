using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading;
using System.Windows.Media.Imaging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxProApp.Splashscreen
{
    /// <summary>
    /// Viewmodel used by the splash dialog
    /// </summary>
    internal class SplashScreenViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Set each time the presentation completes a step. The manager waits on it before showing,
        /// rebranding or closing.
        /// </summary>
        private readonly AutoResetEvent _sync;

        //The version number rendered by default can have the following depth:
        //1 => "1" // (Version number major component)
        //2 => "1.0" // (Version number major.minor)
        //3 => "1.0.0" (Version number major.minor.Build)
        //4 => "1.0.0.0" (IntermediateBuild number)
        //* => "1.0.0.0" + a non 0 major.minor.build.intermediatebuild

        private readonly int _minimumVersionNumberDepth = 1;
        /// <summary>
        /// The depth is allowed from 1 to 4. Depth 3 is used for the version line and depth 1 for
        /// the product name.
        /// </summary>
        private readonly int _maximumVersionNumberDepth = 4;
        private readonly int _currentVersionNumberDepth = 3;
        
        //Initialize the viewmodel with default configuration
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public SplashScreenViewModel(AutoResetEvent autoResetEvent)
        {
            if(autoResetEvent == null) throw new ArgumentNullException("autoResetEvent");
            _sync = autoResetEvent;
            // The version comes from the executing assembly, so it reflects the build of this
            // application.
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            SoftwareName = BuildSoftwareName();
            SoftwareDescription = BuildSoftwareDescription();
            SoftwareVersion = string.Format("Version {0} build {1}",GetShortHandVersion(version,_currentVersionNumberDepth), "257478");
            SoftwareImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/SoftMaxProApp.png"));
        }

        private string BuildSoftwareName(string productName = null)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("SoftMax® Pro {0} {1}", GetShortHandVersion(version, _minimumVersionNumberDepth), productName ?? string.Empty);
        }

        private string BuildSoftwareDescription(string productDescription= "Data Acquisition and Analysis Software")
        {
            return productDescription;
        }

        private string GetShortHandVersion(Version version)
        {
            return GetShortHandVersion(version, _maximumVersionNumberDepth);
        }

        private string GetShortHandVersion(Version version,int requiredVersionNumberDepth)
        {
            if (version == null)
            {
                throw new ArgumentException("Version argument cannot be null");
            }
            if (requiredVersionNumberDepth < _minimumVersionNumberDepth)
            {
                throw new ArgumentException("Version number format depth cannot be less than " +
                                            _minimumVersionNumberDepth);
            }
            if (requiredVersionNumberDepth > _maximumVersionNumberDepth)
            {
                throw new ArgumentException("Version number format depth cannot be greater than " +
                                            _maximumVersionNumberDepth);
            }
            // A non-zero revision wins over the requested depth.
            if (version.Revision > 0)
            {
                return version.ToString();
            }
            if (requiredVersionNumberDepth == _maximumVersionNumberDepth &&
                version.MinorRevision > 0)
            {
                return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            }
            // Depth 3 and depth 4 both reach here when the revision is zero.
            if (requiredVersionNumberDepth >= _maximumVersionNumberDepth - 1)
            {
                return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
            if (requiredVersionNumberDepth >= _minimumVersionNumberDepth + 1)
            {
                return string.Format("{0}.{1}", version.Major, version.Minor);
            }
            if (requiredVersionNumberDepth >= _minimumVersionNumberDepth)
            {
                return string.Format("{0}", version.Major);
            }
            return version.Major.ToString();
        }
        
        #region SPLASH BRANDING CONFIGURATION PROPERTIES

        //Properties related to default branding (when there is no special version related to the splash screen)

        public string SoftwareName
        {
            get;
            private set; }
        public string SoftwareDescription { get; private set; }
        public string SoftwareVersion { get; private set; }
        public BitmapSource SoftwareImage { get; private set; }

        //Properties related to product specific splash screen branding (when there is a special version related to the splash screen)

        public bool ProductSpecificVersionAvailable { get;private set; }

        public BitmapSource ProductSpecificSoftwareImage { get; private set; }
        
        /// <summary>
        /// Call this method when there is a need to update the splash screen with product specific branding
        /// We show these properties only after the splash screen drop window animation had completed
        /// this is blocked by the thead which has the loop to update the animation 
        /// We want to skip some control for the presentation as it will be very tricky to marshal these call in another thread
        /// and the miminum gain in functionality will not justify the amount of work required
        /// </summary>
        public void SetProductBranding(BitmapSource productImage, string softwareName, string softwareDescription)
        {
            ProductSpecificSoftwareImage = productImage;
            // The image and flag are set before the property notifications, so the hidden image
            // becomes visible together with its source. This must run on the splash thread.
            ProductSpecificVersionAvailable = true;
            SoftwareName = BuildSoftwareName(softwareName);
            SoftwareDescription = BuildSoftwareDescription(softwareDescription);
            OnPropertyChanged(() => ProductSpecificVersionAvailable);
            OnPropertyChanged(() => ProductSpecificSoftwareImage);
            OnPropertyChanged(() => SoftwareName);
            OnPropertyChanged(() => SoftwareDescription);
        }
        #endregion

        #region METHODS

        public void NotifyPresentationHasCompleted()
        {
            // Set may be called more than once. An AutoResetEvent holds at most one pending
            // signal, so repeated calls before a wait count as one.
            if (_sync != null)
            {
                _sync.Set();
            }
        }

        #endregion
    }
}
