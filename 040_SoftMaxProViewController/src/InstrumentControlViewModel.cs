/*
 * Backs the instrument selection view by listing connection choices and the supported reader
 * models, then applying the user's choice to the global ReaderManager. The connection list always
 * starts with an Offline entry followed by each detected device, and the models are sorted by
 * family rank. The constructor takes the current port and model from ReaderManager, fills both
 * lists and preselects a connection and a model. AutoDetect rescans devices and rebuilds the
 * connection list. SetInstrumentConnectionSettings either installs a new offline reader configured
 * from the cached config UI or sets a port and model, then flags a configuration change and writes
 * an audit entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using SoftMaxPro.AuditTrail;
using GALRARIX.DeviceDetection;
using GALRARIX.DeviceInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.AuditTrail.Messages;

namespace SoftMaxPro.ViewController
{
    public class InstrumentControlViewModel : NotifyPropertyChanged, IDisposable
    {
        private Instrument mSelectedInstrumentConnection;
        private string mSelectedReaderModel;
        private ObservableCollection<string> mSupportedReaderModels = new ObservableCollection<string>();
        private readonly ObservableCollection<Instrument> mAvailableInstrumentConnections = new ObservableCollection<Instrument>();
        /// <summary>
        /// Snapshot of the port and model current at construction, with the model name passed as
        /// both model and display name. Every rebuild of the connection list preselects by this
        /// port, so later reader changes do not move the preselection.
        /// </summary>
        private readonly Instrument mInitialInstrument;
        /// <summary>
        /// Config UI object obtained from a reader plugin. Read it through SelectedReaderConfigUI,
        /// which hides it when the GxP permission check fails.
        /// </summary>
        private object mSelectedReaderConfigUI = null;
        private bool disposed = false;

        private DocumentController DocumentController { get; set; }

        public event EventHandler AutoDetectComplete;

        public InstrumentControlViewModel(DocumentController documentController)
        {
            DocumentController = documentController;
            // The read controller now holds a reference to this view model until Dispose removes
            // the handler.
            DocumentController.ReadController.ReaderStatusChanged += ReadController_ReaderStatusChanged;

            mInitialInstrument = new Instrument(ReaderManager.Instance.CurrentComPortName,
                ReaderManager.Instance.CurrentReaderModelName, ReaderManager.Instance.CurrentReaderModelName);

            InitializeSupportedReaderModels();

            UpdateAvailableInstrumentConnections();

            // This goes through the setter, which replaces an internal model name with its display
            // name when the name is not already in the display-name list.
            SelectedReaderModel = mInitialInstrument.ModelName;
        }

        public void AutoDetect()
        {
            // While a read is running, nothing is rescanned.
            if (IsReaderIdle == false) return;

            IReaderPlugin reader = DocumentController.ReadController.Reader;
            IReaderModel readerModel = reader.ReaderModel;

            // Am offline...need to make this current to get an initi, request.
            if (readerModel.Status == ReaderStatus.Offline)
            {
                DocumentController.ReadController.SetCurrentReaderToOffline();
            }

            // Simulated readers are never uninitialized. A real reader that is idle or in
            // communication error is closed around the scan and then reinitialized with the string
            // that Uninitialize returned.
            var reinitilize = (readerModel.Status == ReaderStatus.Idle || readerModel.Status == ReaderStatus.CommunicationError) && !readerModel.IsSimulated;

            string reservedMessage = string.Empty;
            if (reinitilize)
            {
                reservedMessage = reader.Uninitialize();
            }

            ReaderManager.Instance.AutoDetect();

            if (reinitilize)
            {
                readerModel.Initialize(reservedMessage);
            }

            UpdateAvailableInstrumentConnections();

            // Let whoever wants to know there are new instruments available.
            EventHandler handler = AutoDetectComplete;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns an empty string instead of null when ReaderManager reports no connected model
        /// display name.
        /// </summary>
        public static string GetReaderModelDisplayName()
        {
            string displayModelName = ReaderManager.Instance.GetConnectedReaderModelDisplayName();

            return displayModelName ?? string.Empty;
        }

        /// <summary>
        /// Asks the reader currently held by ReaderManager for its config UI and caches it. The
        /// value returned passes through the permission-checked getter, so it can be null even when
        /// the plugin supplied a UI.
        /// </summary>
        public object GetCurrentReaderConfigUI()
        {
            IReaderPlugin readerPlugin = ReaderManager.Instance.GetCurrentReaderObject();
            SelectedReaderConfigUI = GetReaderConfigUI(readerPlugin);
            return SelectedReaderConfigUI;
        }

        /// <summary>
        /// When the GxP plugin shows its menu and the user lacks the instrument-settings
        /// permission, every read returns null while the stored object stays as it is. The setter
        /// always stores the value.
        /// </summary>
        private object SelectedReaderConfigUI
        {
            get
            {
                if(DocumentController.GetGxpPlugin().HasGxPMenu)
                {
                    if (!DocumentController.GetGxpPlugin().HasUserPermission(GALRARIX.SoftMaxProGxPInterface.SMPAdminPermissions.UseInstSettingPermission))
                    {
                        return null;
                    }
                }
                return mSelectedReaderConfigUI;
            }
            set
            {
                mSelectedReaderConfigUI = value;
            }
        }

        /// <summary>
        /// Maps the display name to its model name, where First throws if nothing matches. It
        /// builds a disposable offline reader only to obtain that model's config UI. The cached UI
        /// is replaced only when one side is null or the two types differ, so two models whose UIs
        /// share a type keep the existing object and any edits made in it.
        /// </summary>
        public object GetReaderConfigUIForSelectedReaderModel(string modelDisplayName)
        {
            object newUI;
            var modelName = ReaderManager.Instance.SupportedDisplayNameModelNameMap().First(d => d.GetDisplayName() == modelDisplayName).GetName();
            using (var readerPlugin = ReaderManager.Instance.GetNewOfflineReaderObject(modelName))
            {
                newUI = GetReaderConfigUI(readerPlugin);
            }

            if (SelectedReaderConfigUI == null || newUI == null ||
                SelectedReaderConfigUI.GetType() != newUI.GetType())
            {
                SelectedReaderConfigUI = newUI;
            }
            return SelectedReaderConfigUI;
        }

        private static object GetReaderConfigUI(IReaderPlugin readerPlugin)
        {
            return readerPlugin != null ? readerPlugin.GetReaderConfigUI() : null;
        }

        public static void SetReaderOnPort(string portName, string readerModelName)
        {
            ReaderManager.Instance.SetNewPortAndReaderModel(portName, readerModelName);
        }

        /// <summary>
        /// While a read is running, and also for a null instrument or an empty port, this returns
        /// Ok and changes nothing. The model text comes from the instrument's display name, or from
        /// SelectedReaderModel when that is empty.
        /// </summary>
        public SetInstrumentConnectionResult SetInstrumentConnectionSettings(Instrument instrument)
        {
            if (!IsReaderIdle)
            {
                return SetInstrumentConnectionResult.Ok;
            }

            if (instrument != null && !string.IsNullOrEmpty(instrument.PortName))
            {                
                string lastModelsDisplayName = instrument.DisplayName;
                if (string.IsNullOrEmpty(lastModelsDisplayName))
                {
                    lastModelsDisplayName = mSelectedReaderModel;
                }

                // The Offline entry is recognised by the same localized string that
                // AddOfflineToInstrumentConnections gives it as a port name.
                if (instrument.PortName == ReaderFrameworkResourceHelper.GetString("Offline"))
                {
                    // Holds the internal model name found for the chosen display name. First
                    // throws InvalidOperationException when the display name is not in the
                    // supported map.
                    var lastModelDisplayName = ReaderManager.Instance.SupportedDisplayNameModelNameMap().First(d => d.GetDisplayName() == lastModelsDisplayName).GetName();
                    //
                    // Offline is selected.
                    //
                    IReaderPlugin newOfflineReader = ReaderManager.Instance.GetNewOfflineReaderObject(lastModelDisplayName);

                    // If the new reader model needs to be configured, return an error and don't change any settings.
                    if (!newOfflineReader.ApplyReaderConfig(SelectedReaderConfigUI) && SelectedReaderConfigUI != null)
                    {
                        return SetInstrumentConnectionResult.InvalidSetting;
                    }

                    ReaderManager.Instance.SetCurrentReaderToNewOfflineReader(newOfflineReader);
                }
                else
                {
                    // The chosen text may be either an internal model name or a display name. A
                    // model name is used as is and a display name is mapped to its model name.
                    // Text that matches neither leaves the reader unchanged, but the steps after
                    // this block still run.
                    if (ReaderManager.Instance.SupportedDisplayNameModelNameMap().Any(d => d.GetName() == lastModelsDisplayName))
                    {
                        ReaderManager.Instance.SetNewPortAndReaderModel(instrument.PortName, lastModelsDisplayName);
                    }
                    else if (ReaderManager.Instance.SupportedDisplayNameModelNameMap().Any(d => d.GetDisplayName() == lastModelsDisplayName))
                    {
                        var modelName = ReaderManager.Instance.SupportedDisplayNameModelNameMap().First(d => d.GetDisplayName() == lastModelsDisplayName).GetName();
                        ReaderManager.Instance.SetNewPortAndReaderModel(instrument.PortName, modelName);
                    }
                }
                
                if (DocumentController.ReadController != null) DocumentController.ReadController.SetReaderConfigurationChange();
                // Clears the field directly, bypassing the permission check, so the next call to
                // GetReaderConfigUIForSelectedReaderModel stores the new UI whatever its type.
                mSelectedReaderConfigUI = null;

                DocumentController.AuditLog.Audit(new InstrumentSelectedAuditMessage(lastModelsDisplayName));
            }
            return SetInstrumentConnectionResult.Ok;
        }

        public string SelectedReaderModel
        {
            get
            {
                return mSelectedReaderModel;
            }
            // A display name found in SupportedReaderModels is kept as is. Any other text is
            // matched case-insensitively against internal model names and replaced by the display
            // name, or kept unchanged when no match is found. No change notification is raised.
            set
            {
                if (mSupportedReaderModels.Contains(value))
                {
                    mSelectedReaderModel = value;
                }
                else
                {
                    mSelectedReaderModel = FindSelectedReaderModel(value);
                }
            }
        }

        public Instrument SelectedInstrumentConnection
        {
            get
            {
                return mSelectedInstrumentConnection;
            }
            set
            {
                // This compares references, so two Instrument objects with equal fields still
                // count as a change and raise PropertyChanged.
                if (!ReferenceEquals(mSelectedInstrumentConnection, value))
                {
                    mSelectedInstrumentConnection = value;
                    OnPropertyChanged("SelectedInstrumentConnection");
                }
            }
        }

        public ObservableCollection<string> SupportedReaderModels
        {
            get
            {
                return mSupportedReaderModels;
            }
        }

        /// <summary>
        /// Returns the live collection that UpdateAvailableInstrumentConnections clears and refills
        /// while holding the same lock.
        /// </summary>
        public ObservableCollection<Instrument> InstrumentConnections
        {
            get
            {
                lock (mAvailableInstrumentConnections)
                {
                    return mAvailableInstrumentConnections;
                }
            }
        }

        public bool IsReaderIdle
        {
            get { return DocumentController.ReadController.IsReaderIdle; }
        }

        /// <summary>
        /// Sorts first by family rank and then alphabetically by display name. For example, an LMB
        /// model (rank 5) comes before a Paradigm model (rank 11), and models of unlisted families
        /// (999) come last. A new collection instance is assigned with no notification, and the
        /// constructor is the only caller.
        /// </summary>
        private void InitializeSupportedReaderModels()
        {
            var modelNames = ReaderManager.Instance.SupportedDisplayNameModelNameMap()
                .OrderBy(d => GetFamilyOrder(d.GetFamilyName()))
                .ThenBy(d => d.GetDisplayName())
                .Select(d => d.GetDisplayName());

            mSupportedReaderModels = new ObservableCollection<string>(modelNames);
        }

        // we will have a Dictionary containing our Family order...this is how we will organize the Intstruments
        private static readonly Dictionary<string, int> FamilyOrder = new Dictionary<string, int>()
        {
            {"Gimli", 1},
            {"LMBX", 3},
            {"LMB", 5},
            {"Paradigm", 11},
            {"Maxline", 111},
            {"FilterMax", 222},
            {"Series1", 333},
        };

        // just the method we use to retrieve the index or order to assign for sorting
        // but with a default for unnamed Families, so that means families we don't have a name or order for will be placed at the end
        private static int GetFamilyOrder(string familyName)
        {
            // Family names match case-insensitively, and a null family name throws. With no match,
            // SingleOrDefault yields the default pair (null key, 0), which the comparison detects,
            // so the rank becomes 999. For example, lmb gives 5 and an unlisted family gives 999.
            var kVP = FamilyOrder.SingleOrDefault(item => familyName.Equals(item.Key, StringComparison.OrdinalIgnoreCase));
            return kVP.Equals(default(KeyValuePair<string, int>)) ? 999 : kVP.Value;
        }

        /// <summary>
        /// Rebuilds in a fixed order: Offline first, then the detected devices in ReaderManager
        /// order, and finally the preselection.
        /// </summary>
        private void UpdateAvailableInstrumentConnections()
        {
            lock (mAvailableInstrumentConnections)
            {
                mAvailableInstrumentConnections.Clear();

                AddOfflineToInstrumentConnections();
                AddDetectedReadersToInstrumentConnections();
                AutoSelectLastUsedComPort();
            }
        }

        private void AddOfflineToInstrumentConnections()
        {
            // The Offline entry has null model and display names, so both of its labels show only
            // the port text.
            var offlineConnection = new Instrument(ReaderFrameworkResourceHelper.GetString("Offline"), null, null);
            mAvailableInstrumentConnections.Add(offlineConnection);
        }

        private void AddDetectedReadersToInstrumentConnections()
        {
            foreach (var instrumentConnection in ReaderManager.Instance.DeviceConnectionNames)
            {
                // A connection whose Device is null gets null model names and is therefore shown
                // by its communication name only.
                var instrumentConnectionModel = instrumentConnection.Device;

                var modelName = instrumentConnectionModel == null ? null : instrumentConnectionModel.GetName();
                var modelDisplayName = instrumentConnectionModel == null ? null : instrumentConnectionModel.DisplayName();
                var instrument = new Instrument(instrumentConnection.CommunicationName, modelName, modelDisplayName);

                mAvailableInstrumentConnections.Add(instrument);
            }
        }

        /// <summary>
        /// Starts from the first entry, which is always Offline, and prefers the entry whose port
        /// equals the initial port. When the chosen entry has a null model name, selection moves to
        /// the first entry with a non-empty model. For example, if the initial port was Offline and
        /// a known device was detected, that device is selected.
        /// </summary>
        private void AutoSelectLastUsedComPort()
        {
            Instrument selectedInstrument = mAvailableInstrumentConnections.First();
            foreach (Instrument instrumentConnection in mAvailableInstrumentConnections)
            {
                if (instrumentConnection.PortName == mInitialInstrument.PortName)
                {
                    selectedInstrument = instrumentConnection;
                    break;
                }
            }

            if (selectedInstrument.ModelName == null)
            {
                foreach (Instrument instrumentConnection in mAvailableInstrumentConnections)
                {
                    if (!string.IsNullOrEmpty(instrumentConnection.ModelName))
                    {
                        selectedInstrument = instrumentConnection;
                        break;
                    }
                }
            }

            SelectedInstrumentConnection = selectedInstrument;
        }

        private static string FindSelectedReaderModel(string value)
        {
            var reader = ReaderManager.Instance.SupportedDisplayNameModelNameMap()
                .FirstOrDefault(d => string.Equals(d.GetName(), value, StringComparison.OrdinalIgnoreCase));

            return (reader != null) ? reader.GetDisplayName() : value;
        }

       private void ReadController_ReaderStatusChanged(object sender, StatusChangedEventArgs e)
            {
                // Forwards every reader status change as a change of IsReaderIdle so the view
                // re-reads it.
                OnPropertyChanged("IsReaderIdle");
            }

        #region Disposable


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call with disposing set to true unsubscribes, and later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            DocumentController.ReadController.ReaderStatusChanged -= ReadController_ReaderStatusChanged;
        }

        #endregion
    }
}
