/*
 * Builds the administration settings suite for experiments: load, save and image-open directories,
 * experiment and dataset name prefixes, a recent-experiments list, and boolean import flags for
 * Leica tile scans and Olympus OIF series. The internal constructor creates every parameter,
 * passing this suite as owner and a constant ID as key, then marks it persistent and adds
 * per-parameter checks. One path parameter gets a null owner and a set-value action that posts a
 * warning through the static notification helper. Every property has a private setter, so only the
 * constructor assigns them.
 */
using System.Linq;
using BelleRo.Utilities.Parameters;
using System.Collections.Concurrent;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.ComponentModel.Composition;
using BelleRo.ErrorHandling;
using BelleRo.Utilities.BaseTypes;
using BelleRo.ExperimentManager;


namespace BelleRo.NX.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [Scriptable]
    public class ExperimentComponentSettings : ParameterSuite
    {
        /// <summary>
        /// These string constants are the IDs passed to the Create calls, so renaming one changes
        /// the key the matching parameter is registered under.
        /// </summary>
        private const string _ExperimentLoadDirectoryPathID = "ExperimentLoadDirectoryPath";

        /// <summary>
        /// The constant's name differs from its value: it keys OpenImageDirectoryPath under the ID
        /// "DatasetLinkDirectoryPath", while the DatasetLinkDirectoryPath property uses a separate
        /// literal ID.
        /// </summary>
        private const string _OpenImageDirectoryPathID = "DatasetLinkDirectoryPath";

        private const string _ExperimentSaveDirectoryPathID = "ExperimentSaveDirectoryPath";
        private const string _ExperimentNamePrefixID = "ExperimentNamePrefix";
        private const string _DatasetNamePrefixID = "DatasetNamePrefix";
        private const string _RecentExperimentsListId = "RecentExperimentsList";
        private const string _LeicaTileScanInvertXModeId = "LeicaTileScanInvertXMode";
        private const string _LeicaTileScanInvertYModeId = "LeicaTileScanInvertYMode";
        private const string _LeicaTileScanSwapXyModeId = "LeicaTileScanSwapXYMode";
        private const string _OlympusOifSeriesOpenModeId = "OlympusOifSeriesOpenMode";

        /// <summary>
        /// Used only to build the static notification helper at the end of the class.
        /// </summary>
        private const string _FacilityID = "ExperimentComponent";

        /// <summary>
        /// Provides ParameterSuite to configure BelleRo NX custom pages in 
        /// BelleRo Administration panel.
        /// </summary>
        /// <remarks>Used for BelleRo NX only</remarks>
        internal ExperimentComponentSettings() : 
            base("ExperimentComponentSettings", UserStrings.AdministrationExperimentConfigurationTitle)
        {
            // The load, save and open-image directories all start from
            // Experiment.DefaultExperimentFolderPath as PathType.Directory parameters.
            ExperimentLoadDirectoryPath = 
                PathParameter.CreatePathParameter(this,
                                                  _ExperimentLoadDirectoryPathID,
                                                  UserStrings.ExperimentLoadPathDisplayName,
                                                  UserStrings.ExperimentLoadPathDescription,
                                                  Experiment.DefaultExperimentFolderPath,
                                                  PathType.Directory);
            ExperimentLoadDirectoryPath.SetIsPersistent(true);
                

            ExperimentSaveDirectoryPath = 
                PathParameter.CreatePathParameter(this,
                                                  _ExperimentSaveDirectoryPathID,
                                                  UserStrings.ExperimentSavePathDisplayName,
                                                  UserStrings.ExperimentSavePathDescription,
                                                  Experiment.DefaultExperimentFolderPath,
                                                  PathType.Directory);
            ExperimentSaveDirectoryPath.SetIsPersistent(true);
            // Only the save directory gets a writable check; the load and open-image directories
            // set no such check.
            ExperimentSaveDirectoryPath.SetWritableCheck();

            // Although typed as PathType.FileSave, the value is a name prefix, so the existence
            // check is skipped and the dialog is turned off.
            ExperimentNamePrefix = 
                PathParameter.CreatePathParameter(this,
                                                  _ExperimentNamePrefixID,
                                                  UserStrings.ExperimentNamePrefixDisplayName,
                                                  UserStrings.ExperimentNamePrefixDescription,
                                                  Experiment.DefaultExperimentNamePrefix,
                                                  PathType.FileSave);
            ExperimentNamePrefix.SetIsPersistent(true);
            ExperimentNamePrefix.SetSkipExistenceCheck();
            ExperimentNamePrefix.DialogEnabled = false;

            // Deprecated parameter, not attached to this suite.
            DatasetLinkDirectoryPath = 
                PathParameter.CreatePathParameter(null, "deprecatedDataLinkDirectoryPathId",
                                                  string.Empty, string.Empty,
                                                  string.Empty, PathType.Directory);
            // The action runs whenever a value is set on this parameter and always posts warning
            // 1051. The ID, display name, description and default are empty or literal because the
            // parameter has no owning suite.
            DatasetLinkDirectoryPath.SetValueAction = _DisplayWarningOnSetLinkDirectory;

            // Registered under _OpenImageDirectoryPathID, whose value is
            // "DatasetLinkDirectoryPath", the same text as the deprecated property's name.
            OpenImageDirectoryPath = 
                PathParameter.CreatePathParameter(this,
                                                  _OpenImageDirectoryPathID,
                                                  UserStrings.OpenImageDirectoryPathDisplayName,
                                                  UserStrings.OpenImageDirectoryPathDescription,
                                                  Experiment.DefaultExperimentFolderPath,
                                                  PathType.Directory);
            OpenImageDirectoryPath.SetIsPersistent(true);
            // Set up like ExperimentNamePrefix, but starts from
            // Experiment.DefaultDatasetNamePrefix.
            DatasetNamePrefix = 
                PathParameter.CreatePathParameter(this,
                                                  _DatasetNamePrefixID,
                                                  UserStrings.DatasetNamePrefixDisplayName,
                                                  UserStrings.DatasetNamePrefixDescription,
                                                  Experiment.DefaultDatasetNamePrefix,
                                                  PathType.FileSave);
            DatasetNamePrefix.DialogEnabled = false;
            DatasetNamePrefix.SetIsPersistent(true);
            DatasetNamePrefix.SetSkipExistenceCheck();

            // Add Most Recent Experiments parameter, hidden in the UI
            RecentExperimentsList =
                RecentExperiments.Create(this,
                                         _RecentExperimentsListId,
                                         UserStrings.RecentExperimentsTitle,
                                         string.Empty);
            // Created through RecentExperiments.Create rather than PathParameter or
            // ValueParameter, with an empty description string.
            RecentExperimentsList.SetIsPersistent(true);
            RecentExperimentsList.SetIsVisible(false);

            // Leica
            LeicaTileScanInvertXMode =
                ValueParameter<bool>.Create(this, _LeicaTileScanInvertXModeId,
                                            UserStrings.ImagePrefLeicaInvertXAxisDisplayName,
                                            UserStrings.ImagePrefLeicaInvertXAxisDescription,
                                            false);
            // All three Leica tile-scan flags and the Olympus flag start as false and are each
            // marked persistent right after creation.
            LeicaTileScanInvertXMode.SetIsPersistent(true);

            LeicaTileScanInvertYMode =
                ValueParameter<bool>.Create(this, _LeicaTileScanInvertYModeId,
                                            UserStrings.ImagePrefLeicaInvertYAxisDisplayName,
                                            UserStrings.ImagePrefLeicaInvertYAxisDescription,
                                            false);
            LeicaTileScanInvertYMode.SetIsPersistent(true);

            LeicaTileScanSwapXYMode =
                ValueParameter<bool>.Create(this, _LeicaTileScanSwapXyModeId,
                                            UserStrings.ImagePrefLeicaSwapXYDisplayName,
                                            UserStrings.ImagePrefLeicaSwapXYDescription,
                                            false);
            LeicaTileScanSwapXYMode.SetIsPersistent(true);

            // Olympus
            OlympusOifSeriesOpenMode =
                ValueParameter<bool>.Create(this, _OlympusOifSeriesOpenModeId,
                                            UserStrings.ImagePrefOlympusOifSeriesLoadModeDisplayName,
                                            UserStrings.ImagePrefOlympusOifSeriesLoadModeDescription,
                                            false);
            OlympusOifSeriesOpenMode.SetIsPersistent(true);
        }


        /// <summary>
        /// Used to determine where the experiments should be loaded from.
        /// </summary>
        [Scriptable]
        public PathParameter ExperimentLoadDirectoryPath { get; private set; }
        /// <summary>
        /// Used to determine where the experiments should be saved.
        /// </summary>
        [Scriptable]
        public PathParameter ExperimentSaveDirectoryPath { get; private set; }

        /// <summary>
        /// If one exists, used to determine the name of the experiment.
        /// </summary>
        [Scriptable]
        public PathParameter ExperimentNamePrefix { get; private set; }

        /// <summary>
        /// Unlike most properties here it carries no Scriptable attribute; it holds the unattached
        /// parameter whose set action only posts a warning.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public PathParameter DatasetLinkDirectoryPath { get; private set; }

        /// <summary>
        /// This parameter's stored key is "DatasetLinkDirectoryPath", taken from
        /// _OpenImageDirectoryPathID.
        /// </summary>
        [Scriptable]
        public PathParameter OpenImageDirectoryPath { get; private set; }

        [Scriptable]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public PathParameter DatasetNamePrefix { get; private set; }

        /// <summary>
        /// Not marked Scriptable, and the constructor hides it in the UI.
        /// </summary>
        public RecentExperiments RecentExperimentsList { get; private set; }


        [Scriptable]
        public ValueParameter<bool> LeicaTileScanInvertXMode { get; private set; }
        [Scriptable]
        public ValueParameter<bool> LeicaTileScanInvertYMode { get; private set; }
        [Scriptable]
        public ValueParameter<bool> LeicaTileScanSwapXYMode { get; private set; }

        [Scriptable]
        public ValueParameter<bool> OlympusOifSeriesOpenMode { get; private set; }



        // Private



        private void _DisplayWarningOnSetLinkDirectory(ValueParameter<string> parameter)
        {
            // Always display this warning
            s_notificationHelper.Post(_SetLinkDirectoryWarning,
                                      Globals.NotificationSeverity.Warning);
        }

        /// <summary>
        /// Notification number posted with Warning severity by _DisplayWarningOnSetLinkDirectory.
        /// </summary>
        private const int _SetLinkDirectoryWarning = 1051;
        /// <summary>
        /// Static, so every instance of the suite shares one helper created with the _FacilityID
        /// value.
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper =
            new NotificationHelper(_FacilityID);
    }
}
