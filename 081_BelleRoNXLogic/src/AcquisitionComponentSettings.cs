/*
 * Holds the persisted acquisition settings: the active camera driver name, the default camera
 * channels, the master and user hardware profile files, the camera configuration folder, the
 * scratch folder and the limits of the save-images queue. The constructor creates every parameter
 * against this suite with a string ID, a display name, a description and a default. FromXml and
 * ToXml share _defaultActiveCameraName: a non-empty camera name read on load is remembered, and on
 * save it is written back whenever the current name is empty or equals
 * AcquisitionManager.NoActiveCamera.
 */
using BelleRo.Acquisition;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace BelleRo.NX.Logic
{
    [Scriptable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AcquisitionComponentSettings : ParameterSuite
    {
        #region Parameters IDs

        /// <summary>
        /// These strings are the IDs handed to the parameter factories in the constructor. The two
        /// int constants among them are default values, not IDs.
        /// </summary>
        private const string _ActiveImageAcquisitionDeviceDriverParameterName = "ActiveImageAcquisitionDeviceDriver";
        private const string _CameraConfigurationFolderPathParameterName = "CameraConfigurationFolderPath";
        private const string _DefaultCameraChannelsParameterName = "DefaultCameraChannels";
        /// <summary>
        /// Default cap of 50 MB for the save-images queue.
        /// </summary>
        private const int _DefaultSaveImagesQueueMaximumMemoryUsageMB = 50;
        /// <summary>
        /// Default of two time steps for the save-images queue.
        /// </summary>
        private const int _DefaultSaveImagesQueueMaximumNumberOfTimeSteps = 2;
        private const string _MasterHardwareProfilePathParameterName = "MasterHardwareProfilePath";
        private const string _SaveImagesQueueMaximumMemoryUsageMbid = "SaveImagesQueueMaximumMemoryUsageMB";
        private const string _SaveImagesQueueMaximumNumberOfTimeStepsID = "SaveImagesQueueMaximumNumberOfTimeSteps";
        private const string _ScratchFolderPathID = "ScratchFolderPath";
        private const string _UserHardwareProfilePathParameterName = "UserHardwareProfilePath";

        /// <summary>
        /// Last non-empty camera name seen by FromXml. It stays null until a load supplies one, and
        /// while it is null or empty ToXml leaves ActiveCameraName as it is.
        /// </summary>
        private string _defaultActiveCameraName;

        #endregion Parameters IDs

        #region 'Structors

        internal AcquisitionComponentSettings()
            : base("AcquisitionComponentSettings", UserStrings.AdministrationAcquisitionConfigurationTitle)
        {
            // Read once, so the configuration folder must be known before this suite is built. The
            // default master profile is this folder plus "masterhwprofile.xml", the user profile
            // is the folder plus "hwprofile.xml", and the camera configuration folder defaults to
            // the folder itself.
            string configurationFolder = ApplicationLogic.UniqueInstance.ConfigurationFolder;

            // Defaults to "Demonstration". It is persisted but hidden, so it is not shown to the
            // user as an editable setting.
            ActiveCameraName = ValueParameter<string>.Create(this, _ActiveImageAcquisitionDeviceDriverParameterName, UserStrings.ActiveCameraNameDisplayName, UserStrings.ActiveCameraNameDescription, "Demonstration");
            ActiveCameraName.SetIsPersistent(true);
            ActiveCameraName.SetIsVisible(false);

            // Hidden, so it gets empty display name and description strings.
            DefaultCameraChannels = CollectionParameter<ValueParameter<int>>.Create(this, _DefaultCameraChannelsParameterName,
                string.Empty, string.Empty);
            DefaultCameraChannels.SetIsPersistent(true);
            DefaultCameraChannels.SetIsVisible(false);
            MasterHardwareProfilePath = PathParameter.CreatePathParameter(this, _MasterHardwareProfilePathParameterName, UserStrings.MasterHardwareProfilePathDisplayName,
                UserStrings.MasterHardwareProfilePathDescription, Path.Combine(configurationFolder, "masterhwprofile.xml"), PathType.FileOpen);
            MasterHardwareProfilePath.SetIsPersistent(true);
            MasterHardwareProfilePath.DialogTitle = UserStrings.HardwareProfileChooserDialogTitle;
            MasterHardwareProfilePath.BrowsingFilter = UserStrings.HardwareProfileChooserDialogBrowsingFilter;
            UserHardwareProfilePath = PathParameter.CreatePathParameter(this, _UserHardwareProfilePathParameterName, UserStrings.UserHardwareProfilePathDisplayName,
                UserStrings.UserHardwareProfilePathDescription, Path.Combine(configurationFolder, "hwprofile.xml"), PathType.FileOpen);
            UserHardwareProfilePath.SetIsPersistent(true);
            UserHardwareProfilePath.DialogTitle = UserStrings.HardwareProfileChooserDialogTitle;
            UserHardwareProfilePath.BrowsingFilter = UserStrings.HardwareProfileChooserDialogBrowsingFilter;

            CameraConfigurationFolderPath = PathParameter.CreatePathParameter(this, _CameraConfigurationFolderPathParameterName, UserStrings.CameraConfigurationFolderPathDisplayName,
                UserStrings.CameraConfigurationFolderPathDescription, configurationFolder, PathType.Directory);
            CameraConfigurationFolderPath.SetIsPersistent(true);
            CameraConfigurationFolderPath.SetIsVisible(false);
            CameraConfigurationFolderPath.DialogTitle = UserStrings.CameraConfigurationChooserDialogTitle;
            CameraConfigurationFolderPath.BrowsingFilter = UserStrings.CameraConfigurationChooserDialogBrowsingFilter;

            // Defaults to the system temp directory. SetWritableCheck and SetSkipExistenceCheck
            // set how a chosen folder is validated.
            ScratchFolderPath = PathParameter.CreatePathParameter(this, _ScratchFolderPathID, UserStrings.ScratchFolderDisplayName, UserStrings.ScratchFolderDescription,
              Path.GetTempPath(), PathType.Directory);
            ScratchFolderPath.SetIsPersistent(true);
            ScratchFolderPath.DialogTitle = UserStrings.ScratchFolderSelectDialogTitle;
            ScratchFolderPath.SetWritableCheck();
            ScratchFolderPath.SetSkipExistenceCheck();

            // Both queue limits are persisted but hidden, so they keep their defaults unless a
            // loaded file holds other values.
            SaveImagesQueueMaximumMemoryUsageMB = ValueParameter<int>.Create(this, _SaveImagesQueueMaximumMemoryUsageMbid, UserStrings.SaveImagesQueueMaximumMemoryUsageMBDisplayName,
                UserStrings.SaveImagesQueueMaximumMemoryUsageMBDescription, _DefaultSaveImagesQueueMaximumMemoryUsageMB);
            SaveImagesQueueMaximumMemoryUsageMB.SetIsPersistent(true);
            SaveImagesQueueMaximumMemoryUsageMB.SetIsVisible(false);
            SaveImagesQueueMaximumNumberOfTimeSteps = ValueParameter<int>.Create(this, _SaveImagesQueueMaximumNumberOfTimeStepsID, UserStrings.SaveImagesQueueMaximumNumberOfTimeStepsDisplayName,
                UserStrings.SaveImagesQueueMaximumNumberOfTimeStepsDescription, _DefaultSaveImagesQueueMaximumNumberOfTimeSteps);
            SaveImagesQueueMaximumNumberOfTimeSteps.SetIsPersistent(true);
            SaveImagesQueueMaximumNumberOfTimeSteps.SetIsVisible(false);
        }

        #endregion 'Structors

        #region Properties

        internal ValueParameter<string> ActiveCameraName { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        internal CollectionParameter<ValueParameter<int>> DefaultCameraChannels { get; private set; }

        [Scriptable]
        public PathParameter MasterHardwareProfilePath { get; private set; }

        [Scriptable]
        public PathParameter UserHardwareProfilePath { get; private set; }

        [Scriptable]
        public PathParameter CameraConfigurationFolderPath { get; private set; }

        [Scriptable]
        public PathParameter ScratchFolderPath { get; private set; }

        [Scriptable]
        public ValueParameter<int> SaveImagesQueueMaximumMemoryUsageMB { get; private set; }

        [Scriptable]
        public ValueParameter<int> SaveImagesQueueMaximumNumberOfTimeSteps { get; private set; }

        #endregion Properties

        #region Implementation

        /// <summary>
        /// The base class loads every parameter first, so ActiveCameraName already holds the loaded
        /// value here. An empty loaded name does not clear a name remembered from an earlier load.
        /// </summary>
        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);
            if (!string.IsNullOrEmpty(ActiveCameraName.GetValue()))
            {
                _defaultActiveCameraName = ActiveCameraName.GetValue();
            }
        }

        /// <summary>
        /// Example: a load reads "CamA", then the session runs without a camera and the name
        /// becomes NoActiveCamera. Before writing, the name is reset to "CamA", so the saved file
        /// keeps "CamA". This changes the live parameter, not only the output, so ActiveCameraName
        /// reads "CamA" after the save too. The reset has to come before base.ToXml, or the marker
        /// value would be written instead.
        /// </summary>
        public override void ToXml(XmlWriter xmlWriter)
        {
            if (ActiveCameraName.GetValue() == AcquisitionManager.NoActiveCamera || string.IsNullOrEmpty(ActiveCameraName.GetValue()))
            {
                if (!string.IsNullOrEmpty(_defaultActiveCameraName))
                {
                    ActiveCameraName.SetValue(_defaultActiveCameraName);
                }
            }
            base.ToXml(xmlWriter);
        }

        #endregion Implementation
    }
}
