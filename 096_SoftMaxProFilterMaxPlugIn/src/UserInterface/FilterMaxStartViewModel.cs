namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
    using System;
    using System.Diagnostics;
    using Apex.Device;
    using Apex.Extensibility.Interfaces;
    using Apex.Extensibility.Layouts;
    using Apex.LabwareLib;
    using GALRARIX.ExceptionLogging;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using SoftMaxPro.ParadigmPlugIn;
    using SoftMaxPro.ParadigmPlugIn.Settings;
    using SoftMaxPro.ParadigmPlugIn.Utilities;
    using System.Windows;

    /// <summary>
    /// StartView model for the MaxlineFilterSet measurement settings used for the Method Builder and Plate Reading procedure
    /// </summary>
    public class FilterMaxStartViewModel : NotifyPropertyChanged
    {
        private IFilterMaxReader mReader;
        private FilterMaxSettings mSettings;
        private ILayout mLayout;
        private ILabware mLabware;
        private bool mCanDoLabwareOptimization = false;
        private IDetectMethod mMethodMicroplate;
        private bool mCanDoReadHeightOptimization = false;
        private IDetectMethod mMethodReadHeight;
        private bool labwareOptimized = true;
        private bool readHOptimized = true;
        /// <summary>
        /// Constructor for the FilterMaxStartViewModel.
        /// </summary>
        /// <param name="reader">IFilterMaxReader interface for providing a measurement engine.</param>
        /// <param name="layout">ILayout interface for interacting with the plate and lid settings.</param>
        /// <param name="labware">ILabware interface for interacting with Labware Optimizer Functionality.</param>
        /// <param name="settings">FilterMaxSettings for the measurement.</param>
        public FilterMaxStartViewModel(IFilterMaxReader reader, ILayout layout, ILabware labware, FilterMaxSettings settings, IDetectMethod method)
        {
            mReader = reader;
            mSettings = settings;
            mLabware = labware;
            mLayout = layout;

            // The microplate and read-height optimizers each get their own method derived from the
            // one passed in, so the visibility checks and both dialogs below work on different
            // methods.
            mMethodMicroplate = mReader.GetMethodForOptimization(method, true);
            mMethodReadHeight = mReader.GetMethodForOptimization(method, false);
            mCanDoLabwareOptimization = mReader.CanDoLabwareOptimization(mMethodMicroplate, mLabware);
            // Bottom reading counts only when sensitivity settings exist. With null settings the
            // read-height check is made as a top read.
            mCanDoReadHeightOptimization = mReader.CanOptimizeReadHeight(mMethodReadHeight.MeasTech, new System.Collections.Generic.List<IDetectMethod>() { mMethodReadHeight }, (mSettings.SensitivitySettings != null) && (mSettings.SensitivitySettings.IsReadFromBottom));
            // Starts as valid so the view does not ask for an optimizer run before the user has
            // checked one.
            IsValidOptimized = true;
        }

        /// <summary>
        /// Gets the settings for the measurement.
        /// </summary>
        public FilterMaxSettings Settings
        {
            get 
            {
                return mSettings; 
            }
        }

        /// <summary>
        /// Gets or sets the value of the layout lid state.
        /// </summary>
        public bool IsLidded
        {
            get
            {
                return mLayout.Lidded;
            }

            set
            {
                mLayout.Lidded = value;
            }
        }

        /// <summary>
        /// Gets the value of the visibility of the Labware Optimization CheckBox.
        /// </summary>
        public Visibility CanDoLabwareOptimization
        {
            get
            {
                return mCanDoLabwareOptimization ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets the value of the visibility of the Optimize Reading Height CheckBox.
        /// </summary>
        public Visibility CanDoReadHeightOptimization
        {
            get
            {
                return mCanDoReadHeightOptimization ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets the value of the visibility of the Optimization groupbox.
        /// </summary>
        public Visibility OptimizationOptions
        {
            get
            {
                // The group box is shown when either optimizer is available, and collapsed only
                // when neither is.
                return CanDoLabwareOptimization == Visibility.Visible ? Visibility.Visible : (CanDoReadHeightOptimization == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Gets or sets the value of the Optimize Microplate CheckBox.
        /// </summary>
        public bool OptimizeMicroplate { get; set; }

        /// <summary>
        /// Gets or sets the value of the Optimize Reading Height CheckBox.
        /// </summary>
        public bool OptimizeReadHeight { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the Optimizers have been run succesfull with the current settings.
        /// </summary>
        public bool IsValidOptimized { get; set; }

        /// <summary>
        /// Gets or sets the Plate orientation.
        /// </summary>
        public PlateOrientation Orientation
        {
            get 
            {
                return mLayout.Orientation;
            }    
            set
            {
                mLayout.Orientation = value;
            }
        }

        #region IOptimization
        /// <summary>
        /// Starts (Re-run) the optimization procedures.
        /// </summary>
        /// <returns>True if succesful, otherwise false.</returns>
        /// <remarks>Precondition: Check OptimizeMicroplate and/or OptimizeReadingHeight</remarks>
        public bool StartOptimization()
        {
            // The microplate step is treated as passed unless it runs and fails, so an unchecked
            // microplate optimizer does not block the read-height step.
            labwareOptimized = true;
            if (OptimizeMicroplate)
            {

                // On success the optimized lot is copied back into the plate's microplate
                // definition, carrying the settings' microplate group along with it.
                labwareOptimized = RunMicroplateOptimizer();
                if (labwareOptimized)
                {
                    //Save information in MicroplatePattern
                    mSettings.Plate.Microplate.MicroplateGroup = mSettings.MicroplateGroup;
                    LabwareUtil.UpdateMicroplateFromOptimizedLabware(mLabware, mSettings.Plate, ParadigmFilterMaxReaderSetting.PlateLibrary, string.Empty);
                }                       
            }

            // Read height runs only after a successful microplate step, because the labware result
            // sets the starting height for the read-height search.
            if (OptimizeReadHeight && labwareOptimized)
                readHOptimized = RunReadHeightOptimizer();
            //readheight after labware because labware defines startingHeight of readheight
            if (this.labwareOptimized && this.readHOptimized)
            {
                // Both checkboxes are cleared after a full success, so a later call does nothing
                // until the user checks them again.
                OptimizeMicroplate = false;
                OptimizeReadHeight = false;
                IsValidOptimized = true;
            }
            else
                IsValidOptimized = false;
            // Always returns true, even on failure. Callers must read IsValidOptimized,
            // LabwareIsOptimzed or ReadingHeightIsOptimzed to learn the outcome.
            return true;   
        }

        /// <summary>
        /// Gets a value indicating whether the labware has been optimized.
        /// </summary>
        public bool LabwareIsOptimzed
        {
            get
            {
                return this.labwareOptimized;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Reading height has been optimized.
        /// </summary>
        public bool ReadingHeightIsOptimzed
        {
            get
            {
                return this.readHOptimized;
            }
        }
        /// <summary>
        /// Gets the text to display behind the OptimizeReadHeight option
        /// </summary>
        public string OptimizeReadHeightText
        {
            get
            {
                double result = mSettings.ReadingHeight;
                // Zero means no reading height has been set yet. The plate's value is divided by
                // 100, and anything above 25 is replaced by 1.0; for example, 1150 gives 11.50,
                // but 3000 gives 1.00. The result is written back to the settings, so this getter
                // has a side effect.
                if (result == 0.0)
                {
                    result = (mSettings.Plate.Microplate.PlateSpecification.ReadingHeight / 100.0);
                    result = result > 25 ? 1.0 : result;
                    mSettings.ReadingHeight = result;
                }      
                return string.Format(SoftMaxPro.FilterMaxPlugIn.Properties.Resources.ReadHeightOptimizer, result.ToString("0.00"));
            }
            // The setter does nothing. Assigning it from the read-height optimizer only marks the
            // text as changed.
            set
            {
            }
        }

        /// <summary>
        /// Gets the text to display behind the OptimizeMicroplate option
        /// </summary>
        public string OptimizeMicroplateText
        {
            get
            {
                return SoftMaxPro.FilterMaxPlugIn.Properties.Resources.MicroplateOptimizer;
            }
        }

        private bool RunMicroplateOptimizer()
        {
            LabwareOptimizer optimizer = null;
            try
            {
                Trace.WriteLine("Starting Labware Optimizer");

                var oldLabwareName = mLabware.Name;

                // Any earlier " [orientation]" suffix is cut off before the current one is added,
                // so repeated runs leave a single suffix, for example "Plate [Landscape]".
                var nameToUse = string.Format(" [{0}]", Orientation);
                int iOri = mLabware.Name.IndexOf(" [", 0);
                if (iOri != -1)
                    mLabware.Name = mLabware.Name.Remove(iOri);
                mLabware.Name += nameToUse;

                // Spacing strings follow the form "Y.X". The default well spacing comes from the
                // labware's row and column counts, and the SpectraDrop and µMax 64- and 24-well
                // plates use fixed values instead.
                var expectedPlateSpacingValues = "1.1";
                var expectedWellSpacingValues = string.Format("{0}.{1}", mLabware.Wells_Y, mLabware.Wells_X);

                if (mLabware.Name.Contains("SpectraDrop 64") || mLabware.Name.Contains("µMax 64 Well"))
                {
                    expectedPlateSpacingValues = "8.7";
                    expectedWellSpacingValues = "11.22";
                }
                else if (mLabware.Name.Contains("SpectraDrop 24") || mLabware.Name.Contains("µMax 24 Well"))
                {
                    expectedPlateSpacingValues = "4.4";
                    expectedWellSpacingValues = "6.11";
                }

                optimizer = mReader.GenerateLabwareOptimizer(mLabware, mMethodMicroplate, Orientation, IsLidded, mSettings.ReadingHeight, expectedPlateSpacingValues, expectedWellSpacingValues);

                // Only the Yes result counts as accepted. The lot takes on the optimizer's well
                // offsets, spacing and instrument identity, and the labware is renamed to the lot
                // name.
                if (optimizer.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    mLabware.CurrentLabwareLot.Well1_X = optimizer.Well1XOffset;
                    mLabware.CurrentLabwareLot.Well1_Y = optimizer.Well1YOffset;
                    mLabware.CurrentLabwareLot.Well2_X = optimizer.Well2XOffset;
                    mLabware.CurrentLabwareLot.Well2_Y = optimizer.Well2YOffset;
                    mLabware.CurrentLabwareLot.Well3_X = optimizer.Well3XOffset;
                    mLabware.CurrentLabwareLot.Well3_Y = optimizer.Well3YOffset;
                    mLabware.CurrentLabwareLot.Well4_X = optimizer.Well4XOffset;
                    mLabware.CurrentLabwareLot.Well4_Y = optimizer.Well4YOffset;
                    mLabware.CurrentLabwareLot.WellDistance_X = optimizer.WellDistanceX;
                    mLabware.CurrentLabwareLot.WellDistance_Y = optimizer.WellDistanceY;
                    mLabware.CurrentLabwareLot.Orientation = (int)optimizer.Orientation;
                    mLabware.CurrentLabwareLot.OptimizationTechnic = (int)optimizer.OptimizationTechnic;
                    mLabware.CurrentLabwareLot.InstrumentName = optimizer.InstrumentName;
                    mLabware.CurrentLabwareLot.InstrumentClass = optimizer.InstrumentClass;
                    mLabware.CurrentLabwareLot.InstrumentSerialNr = optimizer.InstrumentSerialNr;
                    mLabware.Name = optimizer.LotName;
                    return true;
                }
                else // the optimization was cancelled
                    mLabware.Name = oldLabwareName;

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error LabwareOptimizer: " + ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The dialog is closed and disposed on every path, including exceptions.
                if (optimizer != null)
                {
                    optimizer.Close();
                    optimizer.Dispose();
                }
            }
            return false;
        }

        private bool RunReadHeightOptimizer()
        {
            ReadHeightOptimizer optimizer = null;
            try
            {
                Trace.WriteLine(string.Format("Starting Reading Height Optimizer: P: {0} - Lay: {1} - Lab: {2}",
                    mSettings.ReadingHeight, mLayout.StartingReadingHeight, mLabware.DefaultReadingHeight_Z));

                optimizer = mReader.GenerateReadHeightOptimizer(mMethodReadHeight, mLabware, mLayout);

                if (System.Windows.Forms.DialogResult.Yes == optimizer.ShowDialog())
                {
                    // The accepted offset replaces the reading height, and that value is used in
                    // the option text.
                    mSettings.ReadingHeight = optimizer.ReadHeightOffset;
                    OptimizeReadHeightText = string.Empty;
                    return true;
                }
                else // the optimization was cancelled
                    return false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error ReadHeightOptimizer: " + ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                if (optimizer != null)
                {
                    optimizer.Close();
                    optimizer.Dispose();
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Gets a value indicating whether at least one optimizer is checked (and can be executed).
        /// </summary>
        public bool IsAnyOptimizerChecked
        {
            get
            {
                // A checked box counts only when its optimizer is available, so a checkbox that is
                // hidden but still set is ignored.
                return (mCanDoLabwareOptimization && OptimizeMicroplate) || (mCanDoReadHeightOptimization && OptimizeReadHeight);
            }
        }
    }
}
