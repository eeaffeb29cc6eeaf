using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Keeps the max and min wells of an image setup inside the read area while images are
    /// acquired: the first selected well is the max well and the last one the min well. Images
    /// taken in wells that left the read area, or on another plate type, are given up.
    /// </summary>
    internal class AcquisitionImageSetupSettingsController : IImageSetupSettingsController
    {
        private readonly ParadigmImageSetupSettings _imageSetupSettings;

        protected AcquisitionImageSetupSettingsController(ParadigmImageSetupSettings imageSetupSettings)
        {
            _imageSetupSettings = imageSetupSettings;
        }

        internal static IImageSetupSettingsController Generate(ParadigmImageSetupSettings imageSetupSettings)
        {
            return new AcquisitionImageSetupSettingsController(imageSetupSettings);
        }

        /// <summary>
        /// Whether wells that changed also give up the images taken in them.
        /// </summary>
        protected virtual bool InvalidatesImagesOfMovedWells
        {
            get { return true; }
        }

        public void ReadAreaSettingsChanged(ReadAreaSettings readAreaSettings, PlateDescriptor plate)
        {
            var selected = readAreaSettings.SelectedRowColumns;
            if (selected == null || selected.Count == 0)
            {
                return;
            }

            // Wells still inside the read area are kept.
            bool maxKept = _imageSetupSettings.MaxSelectedWellRowColumn != null && selected.Contains(_imageSetupSettings.MaxSelectedWellRowColumn);
            bool minKept = _imageSetupSettings.MinSelectedWellRowColumn != null && selected.Contains(_imageSetupSettings.MinSelectedWellRowColumn);
            if (maxKept && minKept)
            {
                return;
            }

            if (InvalidatesImagesOfMovedWells)
            {
                if (!maxKept) _imageSetupSettings.InvalidateMaxImageSetting(selected);
                if (!minKept) _imageSetupSettings.InvalidateMinImageSetting(selected);
            }

            _imageSetupSettings.UpdateWellInformation(
                maxKept ? null : new RowColumn(selected.First().RowIndex, selected.First().ColumnIndex),
                minKept ? null : new RowColumn(selected.Last().RowIndex, selected.Last().ColumnIndex),
                false);
        }

        public void PlateTypeChanged(PlateDescriptor oldPlate, PlateDescriptor newPlate, ReadAreaSettings readAreaSettings)
        {
            var selected = readAreaSettings.SelectedRowColumns;
            if (selected == null || selected.Count == 0)
            {
                return;
            }

            _imageSetupSettings.UpdateWellInformation(
                new RowColumn(selected.First().RowIndex, selected.First().ColumnIndex),
                new RowColumn(selected.Last().RowIndex, selected.Last().ColumnIndex),
                InvalidatesImagesOfMovedWells);
        }
    }

    /// <summary>
    /// The same well choice for re-analysis, whose images come from an earlier read and are kept.
    /// </summary>
    internal class AnalysisImageSetupSettingsController : AcquisitionImageSetupSettingsController
    {
        private AnalysisImageSetupSettingsController(ParadigmImageSetupSettings imageSetupSettings) : base(imageSetupSettings)
        {
        }

        internal static new IImageSetupSettingsController Generate(ParadigmImageSetupSettings imageSetupSettings)
        {
            return new AnalysisImageSetupSettingsController(imageSetupSettings);
        }

        protected override bool InvalidatesImagesOfMovedWells
        {
            get { return false; }
        }
    }
}
