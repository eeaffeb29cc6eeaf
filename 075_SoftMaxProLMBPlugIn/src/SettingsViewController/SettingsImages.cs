/*
 * Turns well positions held in the settings into display names. A factory creates SettingsImages
 * over a settings object, and SettingsImages keeps a well-plate model matching the plate's current
 * column and row counts, rebuilding it when those counts change. The ROI, max and min wells are
 * each looked up in that plate to get a well name. The max and min image names wrap the well name,
 * or a not-acquired text, in a localised label.
 */
using System.Globalization;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal class SettingsImagesFactory
    {
        /// <summary>
        /// The settings object that the ref variable holds at this moment is kept. Later
        /// reassigning the caller's variable does not change what this instance reads.
        /// </summary>
        internal static ISettingsImages CreateSettingImages(ref IMiniMaxSettings settings)
        {
            return new SettingsImages(ref settings);
        }
    }

    internal class SettingsImages : ISettingsImages
    {
        internal SettingsImages(ref IMiniMaxSettings settings)
        {
            _lmbSettings = settings;
            // This sets a static flag on WellHelper, so it affects every later user of WellHelper
            // and not only this instance.
            WellHelper.Add0Perefix = false;
        }

        private IWellPlate _WellPlate
        {
            get
            {
                // The plate is built lazily and rebuilt when its shape no longer matches the
                // settings. For example, switching the settings from 12 by 8 to 24 by 16 replaces
                // the cached plate on the next read.
                if (_wellPlate == null || _wellPlate.ColumnCount() != _lmbSettings.PlateNumberOfColumns
                    || _wellPlate.RowCount() != _lmbSettings.PlateNumberOfRows)
                {
                    _wellPlate = WellHelper.GetWellPlate(_lmbSettings.PlateNumberOfColumns, _lmbSettings.PlateNumberOfRows);
                }
                return _wellPlate;
            }
        }

        private string _ImageName(RowColumnBase well)
        {
            // The well's row and column index must lie inside the current plate, since GetWell is
            // called with them directly.
            return _WellPlate.GetWell(well.RowIndex, well.ColumnIndex).WellName();
        }

        public string ROIWellName
        {
            get
            {
                if (_lmbSettings.ImageAnalysisSettings.ROIWellRowColumn == null)
                {
                    return string.Empty;
                }
                return _ImageName(_lmbSettings.ImageAnalysisSettings.ROIWellRowColumn);
            }
        }

        public string MaxImageName
        {
            get
            {
                // The current culture is used because the result is shown to the user. An unset
                // well gives the not-acquired text inside the label instead of an empty name.
                return string.Format(CultureInfo.CurrentCulture, Properties.Resources.LabelMaxIntensity,
                    _lmbSettings.ImageSetupSettings.MaxSelectedWellRowColumn != null ? _ImageName(_lmbSettings.ImageSetupSettings.MaxSelectedWellRowColumn) : Properties.Resources.ImageNotAcquiredText);
            }
        }

        public string MinImageName
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Properties.Resources.LabelMinIntensity,
                    _lmbSettings.ImageSetupSettings.MinSelectedWellRowColumn != null ? _ImageName(_lmbSettings.ImageSetupSettings.MinSelectedWellRowColumn) : Properties.Resources.ImageNotAcquiredText);
            }
        }

        public string MaxWellName
        {
            get
            {
                // Unlike MaxImageName, a missing well gives an empty string here.
                if (_lmbSettings.ImageSetupSettings.MaxSelectedWellRowColumn == null)
                {
                    return string.Empty;
                }
                return _ImageName(_lmbSettings.ImageSetupSettings.MaxSelectedWellRowColumn);
            }
        }

        public string MinWellName
        {
            get
            {
                if (_lmbSettings.ImageSetupSettings.MinSelectedWellRowColumn == null)
                {
                    return string.Empty;
                }
                return _ImageName(_lmbSettings.ImageSetupSettings.MinSelectedWellRowColumn);
            }
        }

        private readonly IMiniMaxSettings _lmbSettings;

        private IWellPlate _wellPlate;
    }
}
