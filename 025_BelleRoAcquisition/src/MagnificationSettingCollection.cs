/*
 * Holds the magnification settings and saves or loads them as .NXMGS files. An import checks the
 * extension, snapshots and clears the collection, then reads from disk. A failed read clears the
 * collection again and reloads the snapshot, and a UemFailureException is rewrapped as
 * AcquisitionFailureException. However the import ends, index 0 is selected afterward.
 */
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

using System.Xml.Linq;
namespace BelleRo.Acquisition
{
	public class MagnificationSettingCollection : SelectableCollectionParameter<MagnificationSetting>
    {
        #region Private Methods

        private const string _id = "MagnificationSettingCollection";

        private const string _MagnificationSettingFileExtension = ".NXMGS";

        /// <summary>
        /// Snapshot taken by _PrepareForImportMagnificationSettings just before Clear; the rollback
        /// in the finally block reloads it.
        /// </summary>
        XElement _backupParameter = null;

        public MagnificationSettingCollection()
            : base(null, _id, UserStrings.MagnificationSettingCollectionDisplayName, UserStrings.MagnificationSettingCollectionDescription)
        {
            IsSelectionPersisted = false;

            this.GetDefaultCollectionView();
        }

        private void _PrepareForImportMagnificationSettings()
        {
            _backupParameter = ParameterSerialization.ExportParameterToStream(this);
            Clear();
        }
        #endregion

        internal void ExportSettings(string path)
        {
            PathUtilities.PathExtensionCheck(path, _MagnificationSettingFileExtension);
            _ExportMagnificationSettingsToDisk(path);
        }

        internal void ImportSettings(string path)
        {
            // Checked before the snapshot and Clear, so a wrong extension throws with the current
            // settings still in place.
            PathUtilities.PathExtensionCheck(path, _MagnificationSettingFileExtension);
            _PrepareForImportMagnificationSettings();
            _ImportMagnificationSettingsFromDisk(path);
        }

        private void _ExportMagnificationSettingsToDisk(string path)
        {
            UemStorage.ExportParameterToDisk(this, path);
        }

        private void _ImportMagnificationSettingsFromDisk(string path)
        {
            // Starts false and is set only after a complete import, so any exception
            // triggers the rollback.
            bool importSucceed = false;
            try
            {
                UemStorage.ImportParameterFromDisk(this, path);
                importSucceed = true;
            }
            catch (UemFailureException exception)
            {
                importSucceed = false;
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Rethrow);
                // The inner exception is kept. The finally block below still restores the snapshot
                // before this exception reaches the caller.
                throw new AcquisitionFailureException("Fail to import magnification settings from disk", exception);
            }
            finally
            {
                // The finally block also runs while an exception propagates, so the restore, then
                // the selection that follows, happen before the caller sees the error.
                if (!importSucceed)
                {
                    this.Clear();
                    ParameterSerialization.ImportParameterFromStream(this, _backupParameter);
                }

                // Always select Invalid Magnification Setting
                this.SelectParameter(0);
            }
        }
    }
}
