/*
 * Tracks background-correction images, one per illumination setting, and drives their collection.
 * The constructor wires it to the acquisition manager's illumination settings, builds a
 * per-setting state collection whose status text comes from the age of each background file, and
 * starts a timer that refreshes that text. SetBackgroundHandler supplies the manager that does the
 * actual acquisition; until it is called, collection does nothing and IsAvailable stays false.
 * SubscribeToEvents should follow construction so the blacklist reflects the Zallevel component's
 * background setting. Files are named from the setting name and the current binning, under the
 * folder held in BackgroundFilePath.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using BelleRo.Acquisition;
using BelleRo.Licensing;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.NX.Logic
{
    public class BackgroundCorrection : IDisposable
    {
        private readonly SelectableCollectionParameter<IlluminationSetting> _illuminationSettings;
        private IBackgroundCorrectionManager _backgroundCorrectionManager;
        private Timer _timerToUpdateIlluminationAcquisitionStates;

        /// <summary>
        /// Builds the state collection from the current illumination settings, creates the path,
        /// availability and command parameters, then starts the refresh timer last.
        /// </summary>
        public BackgroundCorrection()
        {
            _illuminationSettings = AcquisitionManager.Manager.IlluminationSettingCollection;
            _illuminationSettings.CollectionChanged += _IlluminationSettingsCollectionChanged;


            // The status-text callback is handed over before BackgroundFilePath is assigned;
            // _GenerateBackgroundFilePath returns an empty string for any call made in that
            // window.
            IlluminationAcquisitionStates = new IlluminationAcquisitionStateCollection(_HandleIlluminationAcquisitionStatusText);
            IlluminationAcquisitionStates.ResetContents(_illuminationSettings);

            BackgroundFilePath = PathParameter.CreatePathParameter(null, "Background Path",
                                                                   UserStrings.BackgroundFilePathDisplayName,
                                                                   UserStrings.BackgroundFilePathDescription,
                                                                   ApplicationLogic.UniqueInstance.ConfigurationFolder,
                                                                   PathType.Directory);
            BackgroundFilePath.PropertyChanged += _HandleBackgroundFilePathPropertyChanged;

            // Starts false and is only changed by SetBackgroundHandler, which sets it to whether a
            // manager is present.
            IsAvailable = ValueParameter<bool>.Create(null, "IsAvailable", string.Empty, string.Empty, false);

            CollectBackgrounds = CommandParameter.Create(null, "CollectBackgrounds", UserStrings.CollectBackgroundsDisplayName,
                                                         UserStrings.CollectBackgroundsDescription,
                                                         _CollectBackgrounds);

            // A due time of 0 and a period of 60000 ms make the callback fire at once and then
            // every minute, so displayed file ages stay roughly current.
            _timerToUpdateIlluminationAcquisitionStates = new Timer(_HandleTimerToUpdateIlluminationAcquisitionStates, null, 0, 60000);
        }

        public IlluminationAcquisitionStateCollection IlluminationAcquisitionStates { get; private set; }

        /// <summary>
        /// Gets whether the background correction section of the instrument wizard should be
        /// visible. It will be visible only if Zallevel is present
        /// </summary>
        public ValueParameter<bool> IsAvailable { get; private set; }

        public CommandParameter CollectBackgrounds { get; private set; }

        /// <summary>
        /// Set true once a collection request has been handed to the manager, and reset from the
        /// manager's callback when it reports on a null setting.
        /// </summary>
        public bool IsCollectingBackgrounds { get; private set; }

        public PathParameter BackgroundFilePath { get; private set; }

        /// <summary>
        /// Standard dispose pattern: the timer is released and finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Must be paired with UnsubscribeFromEvents; both skip the handler when the Zallevel
        /// component has no background setting name.
        /// </summary>
        public void SubscribeToEvents()
        {
            ValueParameter<string> illuminationSettingName = ApplicationLogic.ZallevelDsdComponent.BackgroundCorrectionIlluminationSettingName;
            if (illuminationSettingName != null)
            {
                illuminationSettingName.PropertyChanged += _HandleBackgroundIlluminationSettingChanged;
            }
            // The blacklist is built here rather than in the constructor because it reads the
            // Zallevel component's setting, which may not exist until this is called.
            _UpdateIlluminationAcquisitionStatesBlackList();
        }

        public void UnsubscribeFromEvents()
        {
            ValueParameter<string> illuminationSettingName = ApplicationLogic.ZallevelDsdComponent.BackgroundCorrectionIlluminationSettingName;
            if (illuminationSettingName != null)
            {
                illuminationSettingName.PropertyChanged -= _HandleBackgroundIlluminationSettingChanged;
            }
        }

        private void _HandleBackgroundIlluminationSettingChanged(object sender, PropertyChangedEventArgs args)
        {
            _UpdateIlluminationAcquisitionStatesBlackList();
        }

        /// <summary>
        /// Only an idle row with a known setting gets text; every other state returns an empty
        /// string. An existing file shows its age since last write, for example a file written 90
        /// minutes ago is passed as that TimeSpan to the valid-format string.
        /// </summary>
        private string _HandleIlluminationAcquisitionStatusText(AcquisitionState state, DeviceSetting<IlluminationSettingItem> illuminationSetting)
        {
            var statusText = string.Empty;
            if (state == AcquisitionState.Idle && illuminationSetting != null)
            {
                string fullName = _GenerateBackgroundFilePath(illuminationSetting.Name.GetValue());
                if (File.Exists(fullName))
                {
                    DateTime lastUpdateTime = File.GetLastWriteTime(fullName);
                    var ageTimeSpan = DateTime.Now - lastUpdateTime;
                    statusText = string.Format(CultureInfo.CurrentCulture, UserStrings.BackgroundCorrectionValidFormat, TimeSpanAsText.GetTimeSpanAsDuration(ageTimeSpan));
                }
                else
                {
                    statusText = UserStrings.BackgroundCorrectionNotFound;
                }
            }
            return statusText;
        }

        /// <summary>
        /// Only changes to the Value property matter; other property notifications would not alter
        /// any generated path.
        /// </summary>
        private static void _HandleBackgroundFilePathPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                _RefreshProtocolFilePaths();
            }
        }

        /// <summary>
        /// Accepts null to detach. The CollectBackgrounds dependency is moved from the old
        /// manager's CanCollectBackgrounds to the new one's, so the command never tracks two
        /// managers. The active protocol's channel series is then given this class's path
        /// generator.
        /// </summary>
        public void SetBackgroundHandler(IBackgroundCorrectionManager backgroundCorrectionManager)
        {
            if (_backgroundCorrectionManager != null)
            {
                CollectBackgrounds.RemoveModifiableDependencyOn(_backgroundCorrectionManager.CanCollectBackgrounds);
            }
            _backgroundCorrectionManager = backgroundCorrectionManager;
            if (_backgroundCorrectionManager != null)
            {
                CollectBackgrounds.AddModifiableDependencyOn(_backgroundCorrectionManager.CanCollectBackgrounds);
            }
            IsAvailable.SetValue(_backgroundCorrectionManager != null);
            IAcquisitionProtocol activeProtocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
            activeProtocol.ChannelSeries.GetBackgroundFilePath = _GenerateBackgroundFilePath;
        }

        /// <summary>
        /// A changed settings list invalidates both the displayed rows and every path the protocol
        /// has computed, so both are rebuilt.
        /// </summary>
        private void _IlluminationSettingsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IlluminationAcquisitionStates.ResetContents(_illuminationSettings);
            _RefreshProtocolFilePaths();
        }

        private static void _RefreshProtocolFilePaths()
        {
            IAcquisitionProtocol activeProtocol = AcquisitionManager.Manager.ProtocolManager.ActiveProtocol;
            activeProtocol.ChannelSeries.RefreshBackgroundFilePaths();
        }

        /// <summary>
        /// A new list is built on each call, replacing the previous blacklist. It excludes the
        /// setting named "&lt; None &gt;" and the setting used for background illumination itself;
        /// either is skipped if it cannot be found.
        /// </summary>
        private void _UpdateIlluminationAcquisitionStatesBlackList()
        {
            Collection<IlluminationSetting> blackList = new Collection<IlluminationSetting>();
            AcquisitionManager manager = AcquisitionManager.Manager;
            var nullIlluminationSetting = manager.GetIlluminationSettingByName("< None >");
            if (nullIlluminationSetting != null)
            {
                blackList.Add(nullIlluminationSetting);
            }
            IZallevelDsdComponent component = ApplicationLogic.ZallevelDsdComponent;
            ValueParameter<string> illuminationSettingName = component.BackgroundCorrectionIlluminationSettingName;
            if (illuminationSettingName != null)
            {
                IlluminationSetting backgroundIlluminationSetting = manager.GetIlluminationSettingByName(illuminationSettingName.GetValue());
                if (backgroundIlluminationSetting != null)
                {
                    blackList.Add(backgroundIlluminationSetting);
                }
            }
            IlluminationAcquisitionStates.SetBlacklist(blackList);
        }

        /// <summary>
        /// Success and Failure both map to Completed, so the state collection cannot tell them
        /// apart; unknown values become Undefined.
        /// </summary>
        private static AcquisitionState _ConvertToIlluminationAcquisitionState(BackgroundCorrectionAcquisitionState inState)
        {
            AcquisitionState state;
            switch (inState)
            {
                case BackgroundCorrectionAcquisitionState.Idle:
                    state = AcquisitionState.Idle;
                    break;
                case BackgroundCorrectionAcquisitionState.Pending:
                    state = AcquisitionState.Pending;
                    break;
                case BackgroundCorrectionAcquisitionState.Acquiring:
                    state = AcquisitionState.Acquiring;
                    break;
                case BackgroundCorrectionAcquisitionState.Success:
                    state = AcquisitionState.Completed;
                    break;
                case BackgroundCorrectionAcquisitionState.Failure:
                    state = AcquisitionState.Completed;
                    break;
                default:
                    state = AcquisitionState.Undefined;
                    break;
            }
            return state;
        }

        public void CollectSelectedBackgrounds(ICollection<string> illuminationNames)
        {
            // An empty name list does nothing; collection also needs the Zallevel component's
            // background illumination setting.
            if (illuminationNames.Count >= 1)
            {
                IlluminationSetting backgroundIlluminationSetting = ApplicationLogic.ZallevelDsdComponent.BackgroundCorrectionIlluminationSetting;
                if (backgroundIlluminationSetting != null)
                {
                    _CollectBackgrounds(backgroundIlluminationSetting, illuminationNames);
                }
            }
        }

        /// <summary>
        /// Handler for the CollectBackgrounds command. A row counts only when its check box is both
        /// visible and checked, so checked rows hidden by the blacklist are ignored.
        /// </summary>
        private void _CollectBackgrounds(object obj)
        {
            Collection<string> illuminationSettingNames = new Collection<string>();
            foreach (var state in from candidate in IlluminationAcquisitionStates
                                  where candidate.IsSelected.GetIsVisible() && candidate.IsSelected.GetValue()
                                  select candidate)
            {
                illuminationSettingNames.Add(state.IlluminationSetting.Name.GetValue());
            }
            CollectSelectedBackgrounds(illuminationSettingNames);
        }

        /// <summary>
        /// For a setting "DAPI" with binning 2 this yields "DAPI_2x2.Background"; the binning value
        /// is written twice.
        /// </summary>
        private static string _CalculateFileName(string illuminationSettingName)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}x{1}{2}", illuminationSettingName,
                                 ApplicationLogic.Acquisition.Binning.GetValue(), ".Background");
        }

        private string _GenerateBackgroundFilePath(string illuminationSettingName)
        {
            if (BackgroundFilePath != null)
            {
                char[] invalidCharacters = Path.GetInvalidFileNameChars();
                string baseFileName = _CalculateFileName(illuminationSettingName);

                if (string.IsNullOrEmpty(baseFileName))
                {
                    baseFileName = UserStrings.BackgroundCorrectionDefaultBaseFileName;
                }

                // Each invalid file-name character is replaced with 'x' one at a time, rescanning
                // from the start after each swap; for example "A/B_1x1.Background" becomes
                // "AxB_1x1.Background".
                int indexOf = baseFileName.IndexOfAny(invalidCharacters);
                while (indexOf >= 0)
                {
                    baseFileName = baseFileName.Remove(indexOf, 1);
                    baseFileName = baseFileName.Insert(indexOf, "x");
                    indexOf = baseFileName.IndexOfAny(invalidCharacters);
                }
                string result = Path.Combine(BackgroundFilePath.GetValue(), baseFileName);
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// When the manager reports that it cannot save, the file is not written and no error is
        /// raised.
        /// </summary>
        private void _SaveBackground(string fullName)
        {
            if (_backgroundCorrectionManager.CanSaveBackgroundFile)
            {
                _backgroundCorrectionManager.SaveBackgroundFile(fullName);
            }
        }

        /// <summary>
        /// Does nothing without a manager. Names that do not resolve to a setting are dropped, and
        /// if none remain no request is made.
        /// </summary>
        private void _CollectBackgrounds(IlluminationSetting backgroundIlluminationSetting, IEnumerable<string> illuminationNames)
        {
            if (_backgroundCorrectionManager != null)
            {
                List<IlluminationSetting> illuminationSettings = (from name in illuminationNames
                                                                  select AcquisitionManager.Manager.GetIlluminationSettingByName(name) into setting
                                                                  where setting != null
                                                                  select setting).ToList();
                if (illuminationSettings.Count >= 1)
                {
                    // The manager reports progress through this callback for each setting. A
                    // success saves the file before the row's state is updated, so the refreshed
                    // status text can find it.
                    _backgroundCorrectionManager.CollectBackgrounds(backgroundIlluminationSetting,
                                                                    illuminationSettings, (illuminationSetting, state) =>
                    {
                        if (state == BackgroundCorrectionAcquisitionState.Success)
                        {
                            string fullName = _GenerateBackgroundFilePath(illuminationSetting.Name.GetValue());
                            _SaveBackground(fullName);
                        }
                        IlluminationAcquisitionStates.AcquisitionStateChangeNotification(illuminationSetting, _ConvertToIlluminationAcquisitionState(state));
                        // A null setting is treated as a report on the whole run: collection stays
                        // flagged only while that state is Pending.
                        if (illuminationSetting == null)
                        {
                            IsCollectingBackgrounds = (state == BackgroundCorrectionAcquisitionState.Pending);
                        }
                    });
                    IsCollectingBackgrounds = true;
                }
            }
        }

        /// <summary>
        /// Runs on the timer's thread, so the refresh is passed to AppContext.BeginInvoke rather
        /// than done here.
        /// </summary>
        private void _HandleTimerToUpdateIlluminationAcquisitionStates(object state)
        {
            Action action = IlluminationAcquisitionStates.RefreshAllStatusText;
            AppContext.BeginInvoke(action);
        }

        /// <summary>
        /// Nulling the timer makes repeated calls harmless; a call with isDisposing false releases
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing && _timerToUpdateIlluminationAcquisitionStates != null)
            {
                _timerToUpdateIlluminationAcquisitionStates.Dispose();
                _timerToUpdateIlluminationAcquisitionStates = null;
            }
        }
    }
}
