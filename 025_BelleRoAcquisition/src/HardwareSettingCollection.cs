/*
 * Holds the hardware settings, writes them to .NXHWS files and reads them back, and queues a newly
 * selected setting when it is modifiable. An import checks the extension, then snapshots the
 * current contents into an XElement and clears the collection before loading from disk. If the
 * load fails, the collection is cleared again and the snapshot is read back, so the earlier
 * settings return. Selection handling only runs between SubscribeSelectedParameterChanged and
 * UnsubscribeSelectedParameterChanged.
 */
using System.Xml.Linq;
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.BaseTypes;
using BelleRo.FileEngine;

namespace BelleRo.Acquisition
{
	public class HardwareSettingCollection : SelectableCollectionParameter<HardwareSetting>
    {
        #region Constructors

        public HardwareSettingCollection()
            : base(null, _id, UserStrings.HardwareSettingCollectionDisplayName, UserStrings.HardwareSettingCollectionDescription)
        {
            IsSelectionPersisted = false;
            this.GetDefaultCollectionView();
        }

        #endregion Constructors

        #region Non-Public Methods
        /// <summary>
        /// Snapshot written by _PrepareForImportHardwareSettings just before Clear and read back by
        /// the rollback in _ImportHardwareSettingsFromDisk, so the prepare step must run before
        /// every disk import.
        /// </summary>
        XElement _backupParameter = null;

        private void _PrepareForImportHardwareSettings()
        {
            _backupParameter = ParameterSerialization.ExportParameterToStream(this);
            Clear();
        }
        #endregion

        #region Public Methods
        internal void ExportSettings(string path)
        {
            PathUtilities.PathExtensionCheck(path, _HardwareSettingFileExtension);
            _ExportHardwareSettingsToDisk(path);
        }

        internal void ImportSettings(string path)
        {
            // The extension is checked before the snapshot and Clear, so a path with the wrong
            // extension throws while the collection is still untouched.
            PathUtilities.PathExtensionCheck(path, _HardwareSettingFileExtension);
            _PrepareForImportHardwareSettings();
            _ImportHardwareSettingsFromDisk(path);
        }

        private void _ExportHardwareSettingsToDisk(string path)
        {
            UemStorage.ExportParameterToDisk(this, path);
        }

        private void _ImportHardwareSettingsFromDisk(string path)
        {
            // Set true only after ImportParameterFromDisk returns. Any exception type, not just
            // UemFailureException, leaves it false, so the finally block restores the snapshot.
            bool importSucceed = false;
            try
            {
                UemStorage.ImportParameterFromDisk(this, path);
                importSucceed = true;
            }
            catch (UemFailureException exception)
            {
                importSucceed = false;
                // A UemFailureException is wrapped in AcquisitionFailureException with the
                // original as inner exception. The finally rollback still runs before the new
                // exception reaches the caller.
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Rethrow);
                throw new AcquisitionFailureException("fail to import hardware settings from disk", exception);
            }
            finally
            {
                if (!importSucceed)
                {
                    this.Clear();
                    ParameterSerialization.ImportParameterFromStream(this, _backupParameter);
                }
            }
        }
        #endregion

        public void UnsubscribeSelectedParameterChanged()
        {
            this.SelectedParameterChanged -= _HandleSelectedHardwareSettingChangedEvent;
        }

        public void SubscribeSelectedParameterChanged()
        {
            // Standard event semantics apply: calling this twice attaches the handler twice, so
            // each selection change would queue the setting twice.
            this.SelectedParameterChanged += _HandleSelectedHardwareSettingChangedEvent;
        }

        private static void _HandleSelectedHardwareSettingChangedEvent(
              object sender,
              SelectedParameterChangedEventArgs<HardwareSetting> e)
        {
            HardwareSetting newSelectedSetting = e.NewSelectedParameter;
            // a null here implicitly means that there is no parameter selected
            if (newSelectedSetting != null && newSelectedSetting.IsModifiable)
            {
                newSelectedSetting.AddToQueue();
            }
        }

        private const string _id = "HardwareSettingCollection";

        private const string _HardwareSettingFileExtension = ".NXHWS";
    }
}
