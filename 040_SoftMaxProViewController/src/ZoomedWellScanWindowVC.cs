using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using DocumentModelWrapper;
using SoftMaxPro.ViewController.DisplayModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace SoftMaxPro.ViewController
{
    public class ZoomedWellScanWindowVC : NotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// Legend names and values are joined with tabs, and each entry, including the last, is
        /// followed by one.
        /// </summary>
        private const string TABSEPERATOR = "\t";

        /// <summary>
        /// The legend is filled only when this many wells or fewer are selected; above that, names
        /// and values stay empty.
        /// </summary>
        private const int NUMBEROFWELLSTODISPLAYINLEGEND = 8;

        #endregion

        #region Private Member Variables

        private PlateOrCuvetteSetSection mControllerPlateSection;

        private int mSelectedWavelength = 0;

        private string mMinimumScaleValue = string.Empty;
        private string mMaximumScaleValue = string.Empty;
        private string mWavelengthCombination = string.Empty;
        private string mWellScanReductionOption = string.Empty;

        private string mWellNames = string.Empty;
        private string mWellValues = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for ZoomedWellScanWindowVC.
        /// </summary>
        /// <param name="controllerPlateSection">PlateOrCuvetteSetSection.</param>
        public ZoomedWellScanWindowVC(PlateOrCuvetteSetSection controllerPlateSection)
        {
            mControllerPlateSection = controllerPlateSection;

            // The range is computed before the legend, both from the section's current display
            // options.
            UpdateValueRange();
            UpdateLegendData();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the number of selected wells.
        /// </summary>
        public int SelectedWellCount
        {
            // Counted again on every read from the section's current selection.
            get { return mControllerPlateSection.SelectedWellsOrCuvettes.Count(); }
        }

        public int SelectedWavelength
        {
            get { return mSelectedWavelength; }
            set { mSelectedWavelength = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the whole wellscan graph is displayed.
        /// </summary>
        public bool IsScaleToData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating the minimum value of the raw data.
        /// </summary>
        public string MinimumScaleValue
        {
            get { return mMinimumScaleValue; }

            private set
            {
                mMinimumScaleValue = value;
                OnPropertyChanged("MinimumScaleValue");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the maximum value of the raw data.
        /// </summary>
        public string MaximumScaleValue
        {
            get { return mMaximumScaleValue; }

            private set
            {
                mMaximumScaleValue = value;
                OnPropertyChanged("MaximumScaleValue");
            }
        }

        /// <summary>
        /// Gets the wavelength label.
        /// </summary>
        public static string WavelengthLabel
        {
            get { return Properties.Resources.WavelengthCombinationLabel; }
        }

        /// <summary>
        /// Gets or sets a value indicating the wavelength combination.
        /// This is only displayed when working with Reduced Data.
        /// </summary>
        public string WavelengthCombination
        {
            get { return mWavelengthCombination; }

            private set
            {
                mWavelengthCombination = value;
                OnPropertyChanged("WavelengthCombination");
            }
        }

        /// <summary>
        /// Gets the Well label. This is only displayed when working with Reduced Data.
        /// </summary>
        public static string WellLabel
        {
            get { return Properties.Resources.WellLabel; }
        }

        /// <summary>
        /// Gets or sets the well names.
        /// This is only displayed when working with Reduced Data.
        /// </summary>
        public string WellNames
        {
            get { return mWellNames; }

            private set
            {
                mWellNames = value;
                OnPropertyChanged("WellNames");
            }
        }

        /// <summary>
        /// Gets or sets the reduction option.
        /// This is only displayed when working with Reduced Data.
        /// </summary>
        public string WellScanReductionOption
        {
            get
            {
                return mWellScanReductionOption;
            }

            private set
            {
                mWellScanReductionOption = value;
                OnPropertyChanged("WellScanReductionOption");
            }
        }

        /// <summary>
        /// Gets or sets a string value indicating the values of each well.
        /// This is only displayed when working with Reduced Data.
        /// </summary>
        public string WellValues
        {
            get { return mWellValues; }

            private set
            {
                mWellValues = value;
                OnPropertyChanged("WellValues");
            }
        }

        /// <summary>
        /// Gets the visibility of the wavelength combination and wavelength value.
        /// This is only displayed when working with Raw Data.
        /// </summary>
        public Visibility IsWavelengthVisible
        {
            get
            {
                return mControllerPlateSection.CurrentDisplayOptions.IsRawDataSelected
                           ? Visibility.Visible
                           : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the legend is visible or not.
        /// </summary>
        public bool IsLegendVisible
        {
            // Uses the same limit as UpdateWellNames and UpdateWellValues, so the legend is hidden
            // exactly when they leave it empty.
            get { return SelectedWellCount <= NUMBEROFWELLSTODISPLAYINLEGEND; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to get the number of wavelengths.
        /// </summary>
        /// <returns>Number of wavelengths.</returns>
        public int GetNumberOfWavelength()
        {
            return mControllerPlateSection.GetNumSpectralSamples();
        }

        /// <summary>
        /// Method to update the value based on the selected well.
        /// </summary>
        public void UpdateValueRange()
        {
            double min, max;

            // Raw data takes its range from the section; reduced data uses the stored reduced
            // minimum and maximum.
            if (mControllerPlateSection.CurrentDisplayOptions.IsRawDataSelected)
            {
                mControllerPlateSection.GetYAxisRawDataRange(out min, out max);
            }
            else
            {
                min = mControllerPlateSection.YMinReducedDataValue;
                max = mControllerPlateSection.YMaxReducedDataValue;
            }

            // Four decimals in the current culture, e.g. 1.5 becomes "1.5000", or "1,5000" where
            // comma is the decimal separator.
            MinimumScaleValue = min.ToString("#0.0000", CultureInfo.CurrentCulture);
            MaximumScaleValue = max.ToString("#0.0000", CultureInfo.CurrentCulture);
        }

        private void UpdateWavelengthCombination()
        {
            // Shows the custom formula when the combination's text equals CUSTOM; otherwise the
            // combination itself.
            WavelengthCombination = mControllerPlateSection.ReductionSettings.WavelengthCombination
            .Equals(ReductionOptions.Custom.ToString()) ? mControllerPlateSection.ReductionSettings.CustomWavelengthCombinationFormula
            : mControllerPlateSection.ReductionSettings.WavelengthCombination;
        }

        private void UpdateReductionOption()
        {
            // This compares the option value with CUSTOM directly, while the wavelength check
            // compares strings.
            WellScanReductionOption = mControllerPlateSection.ReductionSettings.ReductionOption.Equals(ReductionOptions.Custom)
                    ? mControllerPlateSection.ReductionSettings.CustomReductionFormula
                    : mControllerPlateSection.ReductionSettings.ReductionOption.ToString();
        }

        private void UpdateWellNames()
        {
            WellNames = string.Empty;

            // Always reset first, so a selection above the limit clears any earlier names.
            if (SelectedWellCount <= NUMBEROFWELLSTODISPLAYINLEGEND)
            {
                foreach (WellControlViewModel well in mControllerPlateSection.SelectedWellsOrCuvettes)
                {
                    // Each view model is cast to WellBase to read its name.
                    WellNames += well.Name + TABSEPERATOR;
                }
            }
        }

        private void UpdateWellValues()
        {
            WellValues = string.Empty;

            if (SelectedWellCount <= NUMBEROFWELLSTODISPLAYINLEGEND)
            {
                foreach (WellControlViewModel well in mControllerPlateSection.SelectedWellsOrCuvettes)
                {
                    WellValues += well.LabelData + TABSEPERATOR;
                }
            }
        }

        /// <summary>
        /// Method to update the legend data.
        /// </summary>
        public void UpdateLegendData()
        {
            UpdateWellNames();
            UpdateWavelengthCombination();
            UpdateWellValues();
            UpdateReductionOption();
        }
        /// <summary>
        /// Scale to Data method.
        /// </summary>
        /// <param name="selectedWells">List of selected wells.</param>
        public void ScaleToData(Collection<WellControlViewModel> selectedWells)
        {
            // Uses only the first selected well, and throws if the collection is empty.
            WellPointsVM wellRPm = selectedWells.ElementAt(0) as WellPointsVM;
            if (wellRPm != null && wellRPm.WellPoints.Count() > 0)
            {
                if (!wellRPm.HasData())
                    return;
                // NaN points are dropped first; if every point is NaN the scale is left unchanged.
                var existingFiniteDataValues = wellRPm.WellPoints.Where(x => !Double.IsNaN(x.Value)).Select(x => x.Value);
                if (existingFiniteDataValues.Count() > 0)
                {
                    // Pushes the range to the well and also updates the displayed scale text.
                    double maxDataMultiple = existingFiniteDataValues.Max();
                    double minDataMultiple = existingFiniteDataValues.Min();
                    wellRPm.SetDataRange(minDataMultiple, maxDataMultiple);
                    MinimumScaleValue = minDataMultiple.ToString("#0.0000", CultureInfo.CurrentCulture);
                    MaximumScaleValue = maxDataMultiple.ToString("#0.0000", CultureInfo.CurrentCulture);
                }
            }
        }

        #endregion
    }
}
