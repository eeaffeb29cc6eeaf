/*
 * Holds the illumination settings and imports them from one of two formats, chosen by file
 * extension. .NXILS files go through the parameter storage layer. .ILS files go through a parser
 * whose results follow an inserted "< None >" entry. Export writes only .NXILS. Each import
 * snapshots and clears the collection first; on any failure it clears again and reloads the
 * snapshot, and on success it selects the first entry.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using BelleRo.Hardware;
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.FileEngine;
using System.IO;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Acquisition
{
    public class IlluminationSettingCollection : SelectableCollectionParameter<IlluminationSetting>
    {
        #region Constructors

        public IlluminationSettingCollection()
            : base(null, _id, UserStrings.IlluminationSettingCollectionDisplayName, UserStrings.IlluminationSettingCollectionDescription)
        {
            IsSelectionPersisted = false;
            this.GetDefaultCollectionView();
        }
        #endregion Constructors

        /// <summary>
        /// Snapshot taken by _PrepareForImportIlluminationSettings before Clear; the finally block
        /// of _ImportIlluminationSettingsFromDisk reloads it when the import fails.
        /// </summary>
        XElement _backupParameter = null;

        private void _ImportSettings(string path)
        {
            // Path.GetExtension returns an empty string for a path without an extension and null
            // for a null path, so both are rejected just below.
            string settingFileExtension = Path.GetExtension(path);

            if (string.IsNullOrEmpty(settingFileExtension))
            {
                throw new ArgumentException("The path should not be null or empty", "path");
            }

            // The extension is upper-cased before comparing with the upper-case constants. For
            // example, "scope.ils" gives ".ILS" and takes the parser branch, while "scope.nxils"
            // takes the storage branch.
            if (settingFileExtension.ToUpper(CultureInfo.InvariantCulture).Equals(_NXIlluminationSettingFileExtension))
            {
                // The ImportStarted and ImportEnded notifications bracket only a recognised
                // format; an exception from the import itself skips ImportEnded.
                RaisePropertyChanged("ImportStarted");

                UemStorage.ImportParameterFromDisk(this, path);

                RaisePropertyChanged("ImportEnded");
            }
            else if (settingFileExtension.ToUpper(CultureInfo.InvariantCulture).Equals(_MMIlluminationSettingFileExtension))
            {
                RaisePropertyChanged("ImportStarted");

                _ImportMMIlluminationSettings(path);

                RaisePropertyChanged("ImportEnded");
            }
            else
            {
                throw new FileFormatException("The file format is not correct");
            }
        }

        private void _PrepareForImportIlluminationSettings()
        {
            _backupParameter = ParameterSerialization.ExportParameterToStream(this);
            Clear();
        }

        #region Public Methods
        internal void ExportSettings(string path)
        {
            PathUtilities.PathExtensionCheck(path, _NXIlluminationSettingFileExtension);
            _ExportIlluminationSettingsToDisk(path);
        }

        internal void ImportSettings(string path)
        {
            _PrepareForImportIlluminationSettings();
            _ImportIlluminationSettingsFromDisk(path);
        }

        private void _ExportIlluminationSettingsToDisk(string path)
        {
            UemStorage.ExportParameterToDisk(this, path);
        }

        private void _ImportIlluminationSettingsFromDisk(string path)
        {
            bool importSucceed = false;
            try
            {
                _ImportSettings(path);
                // Reached only when the import returned without an exception. For .ILS files,
                // index 0 is the "< None >" entry inserted by _ImportMMIlluminationSettings. After
                // a rollback, this method makes no selection.
                SelectParameter(0);
                importSucceed = true;
            }
            catch (ConfigurationImporterException exception)
            {
                importSucceed = false;
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Rethrow);
                throw new AcquisitionFailureException("Fail to import MM illumination settings from disk", exception);
            }
            catch (UemFailureException exception)
            {
                importSucceed = false;
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Rethrow);
                throw new AcquisitionFailureException("Fail to import NX illumination settings from disk", exception);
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

        private void _ImportMMIlluminationSettings(string path)
        {
            PathUtilities.PathExtensionCheck(path, _MMIlluminationSettingFileExtension);
            var illuminationSettings = ConfigurationImporter.ParseMMProcFile(path);

            // Stamp out the empty setting
            var emptyIllumSetting = new IlluminationSetting("< None >");
            // The prepare step has already cleared the collection, so this entry takes index 0 and
            // the parsed settings follow it in the order the parser returned them.
            Insert(0, emptyIllumSetting);

            foreach (var newSetting in illuminationSettings)
            {
                // Parsed items that are not IlluminationSetting instances are skipped without any
                // error.
                var illumSetting = newSetting as IlluminationSetting;
                if (illumSetting != null)
                {
                    Add(illumSetting);
                }
            }
        }
        #endregion

        private const string _id = "IlluminationSettingCollection";

        private const string _NXIlluminationSettingFileExtension = ".NXILS";

        private const string _MMIlluminationSettingFileExtension = ".ILS";
    }
}
