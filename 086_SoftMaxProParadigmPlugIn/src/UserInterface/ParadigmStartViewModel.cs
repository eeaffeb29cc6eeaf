/*
 * Backs the Paradigm start dialog and runs the optional spectral, microplate and read-height
 * optimizers. The constructor fetches a detection method for the selected cartridge from the
 * reader, asks which optimizations and plate orientations that method supports, and moves the
 * layout onto a supported orientation. The Visibility properties are derived from these answers
 * for binding. StartOptimization runs the chosen optimizers in a fixed order; each opens a modal
 * dialog, writes accepted results into the labware, layout or settings, and closes and disposes
 * the dialog in finally. The labwareOptimized and readHOptimized flags carry results between
 * passes and to the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics;


using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using GALRARIX.ExceptionLogging;

namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
    public class ParadigmStartViewModel : NotifyPropertyChanged
    {

        private IParadigmReader mReader;
        private IParadigmSettings mSettings;
        private ILayout mLayout;
        private ILabware mLabware;
        private IDetectMethod mMethod;
        /// <summary>
        /// Orientations the reader supports for this method's process mode and measurement
        /// technique; the visibility properties and the constructor's fallback read it.
        /// </summary>
        private List<PlateOrientation> mOrientation;
        /// <summary>
        /// Both result flags start true, so a pass that was never requested counts as succeeded.
        /// </summary>
        private bool labwareOptimized = true;
        private bool readHOptimized = true;

        private bool mCanDoLabwareOptimization = false;
        private bool mCanDoReadHeightOptimization = false;


        /// <summary>
        /// Capabilities are fixed here from the method returned for the selected cartridge; later
        /// changes to settings do not refresh them.
        /// </summary>
        public ParadigmStartViewModel(IParadigmReader reader, ILayout layout, ILabware labware, IParadigmSettings settings, IDetectMethod method)
        {
            mReader = reader;
            mSettings = settings;
            mLabware = labware;
            mLayout = layout;

            mMethod = mReader.CopyOfDetectionMethod(method, mSettings.SelectedCartridge);
            mCanDoLabwareOptimization = mReader.CanDoLabwareOptimization(mMethod, mLabware);
            // Read-from-bottom is passed as false when SensitivitySettings is null.
            mCanDoReadHeightOptimization = mReader.CanOptimizeReadHeight(mMethod.MeasTech, (new List<IDetectMethod> { mMethod }), mSettings.SensitivitySettings != null && mSettings.SensitivitySettings.IsReadFromBottom);

            mOrientation = mReader.GetSupportedPlateOrientations(mMethod.ProcessMode, mMethod.MeasTech);

            // An orientation the reader does not support is replaced by the first supported one
            // before the window reads Orientation.
            if (!mOrientation.Contains(mLayout.Orientation))
                mLayout.Orientation = mOrientation[0];
            IsValidOptimized = true;


        }

        public IMultimodeSettings Settings
        {
            get
            {
                return mSettings;
            }
        }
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
        /// Each orientation shows only if it is supported and more than one is supported; with a
        /// list of just Landscape, CanMoreOrientations is Collapsed, so CanLandscape is Collapsed
        /// too.
        /// </summary>
        public Visibility CanLandscape
        {
            get
            {
                return mOrientation.Contains(PlateOrientation.Landscape) && CanMoreOrientations == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility CanPortrait
        {
            get
            {
                return mOrientation.Contains(PlateOrientation.Portrait) && CanMoreOrientations == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility CanOppositeLandscape
        {
            get
            {
                return mOrientation.Contains(PlateOrientation.OppositeLandscape) && CanMoreOrientations == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility CanOppositePortrait
        {
            get
            {
                return mOrientation.Contains(PlateOrientation.OppositePortrait) && CanMoreOrientations == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility CanDoLabwareOptimization
        {
            get
            {
                return mCanDoLabwareOptimization ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility CanDoReadHeightOptimization
        {
            get
            {
                return mCanDoReadHeightOptimization ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// With zero or one supported orientation there is nothing to choose, so the orientation
        /// group collapses.
        /// </summary>
        public Visibility CanMoreOrientations
        {
            get
            {
                return mOrientation.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The optimization section shows when the reader allows at least one of the microplate or
        /// read-height passes.
        /// </summary>
        public Visibility OptimizationOptions
        {
            get
            {
                return mCanDoLabwareOptimization || mCanDoReadHeightOptimization ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// User selections; StartOptimization clears the microplate and read-height flags after a
        /// fully successful run.
        /// </summary>
        public Boolean OptimizeMicroplate { get; set; }
        public Boolean OptimizeReadHeight { get; set; }
        public Boolean OptimizeSpectrum { get; set; }

        /// <summary>
        /// True after construction and after a run where the microplate and read-height flags both
        /// hold; false when either failed.
        /// </summary>
        public bool IsValidOptimized { get; set; }

        /// <summary>
        /// Reads and writes the layout's orientation directly, so the window's radio choice lands
        /// in mLayout.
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


        /// <summary>
        /// Order matters: spectral first, then microplate, then read height, which runs only if
        /// labware did not fail because it uses the labware values just written. Returns false only
        /// when the spectral pass fails; other outcomes show through IsValidOptimized and the two
        /// IsOptimzed properties.
        /// </summary>
        public bool StartOptimization()
        {
            // labwareOptimized is reset to true here, so it turns false only when a requested
            // microplate run fails or is cancelled.
            labwareOptimized = true;
            if (OptimizeSpectrum)
            {
                if (!RunSpectralOptimizer())
                    return false;
            }

            if (OptimizeMicroplate)
            {
                labwareOptimized = RunMicroplateOptimizer();
                if (labwareOptimized)
                {
                    // The settings' microplate group is copied before the microplate is rebuilt
                    // from the optimized labware.
                    mSettings.Plate.Microplate.MicroplateGroup = mSettings.MicroplateGroup;

                    LabwareUtil.UpdateMicroplateFromOptimizedLabware(mLabware, mSettings.Plate, ParadigmFilterMaxReaderSetting.PlateLibrary, mSettings.SelectedCartridge);
                }
            }

            // readHOptimized is not reset here, so a failed read-height result stays false in
            // later calls until a read-height pass succeeds.
            if (OptimizeReadHeight && labwareOptimized)
                readHOptimized = RunReadHeightOptimizer();


            // Only when both flags hold are the selections cleared, so failed options stay
            // selected for another attempt.
            if (labwareOptimized && readHOptimized)
            {
                OptimizeMicroplate = false;
                OptimizeReadHeight = false;
                IsValidOptimized = true;
            }
            else
                IsValidOptimized = false;

            return true;
        }

        public Boolean LabwareIsOptimzed
        {
            get
            {
                return labwareOptimized;
            }
        }

        public Boolean ReadingHeightIsOptimzed
        {
            get
            {
                return readHOptimized;
            }
        }


        /// <summary>
        /// Formats the reading height to two decimals, e.g. 9.5 gives "9.50"; the setter discards
        /// its value, and the getter always recomputes from mSettings.ReadingHeight.
        /// </summary>
        public string OptimizeReadHeightText
        {
            get
            {
                return string.Format(Properties.Resources.ReadHeightOptimizer, mSettings.ReadingHeight.ToString("0.00"));

            }
            set
            {
                
            }
        }

        public string OptimizeMicroplateText
        {
            get
            {
                return Properties.Resources.MicroplateOptimizer;
            }
        }

        /// <summary>
        /// Returns true only when the dialog answers Yes; any other answer restores the original
        /// labware name and returns false, and an exception is logged and also gives false.
        /// </summary>
        private bool RunMicroplateOptimizer()
        {
            Apex.LabwareLib.LabwareOptimizer optimizer = null;

            try
            {
                Trace.WriteLine("Starting Labware Optimizer");
                string lname = mLabware.Name;

                // The name is cut at its first " [" so repeated runs replace the suffix instead of
                // stacking it, e.g. "Plate [A-Landscape]" becomes "Plate [B-Portrait]" for
                // cartridge B in Portrait.
                string extension = string.Format(" [{0}-{1}]", mSettings.SelectedCartridge, Orientation);
                int index = mLabware.Name.IndexOf(" [", 0);
                if (index != -1)
                    mLabware.Name = mLabware.Name.Remove(index);

                mLabware.Name +=  extension;

                string wellDistanceX = "1.1";
                // The default Y string joins the well counts, e.g. Wells_Y 8 and Wells_X 12 give
                // "8.12".
                string wellDistanceY = string.Format("{0}.{1}", mLabware.Wells_Y, mLabware.Wells_X);

                // The name checks run after the suffix is appended, which still contains the base
                // name; these plate names replace both default distance strings.
                if (mLabware.Name.Contains("SpectraDrop 64") || mLabware.Name.Contains("µMax 64 Well"))
                {
                    wellDistanceX = "8.7";
                    wellDistanceY = "11.22";
                }
                else if (mLabware.Name.Contains("SpectraDrop 24") || mLabware.Name.Contains("µMax 24 Well"))
                {
                    wellDistanceX = "4.4";
                    wellDistanceY = "6.11";
                }
                optimizer = mReader.GenerateLabwareOptimizer(mLabware, mMethod, Orientation, IsLidded, mSettings.ReadingHeight, wellDistanceX, wellDistanceY);

                if (optimizer.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {

                    // The accepted offsets for the four reference wells, the well spacing and the
                    // instrument details are written into the current labware lot.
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

                    // Well length and width are kept just under the spacing, e.g. a distance of
                    // 9.0 with length 9.2 becomes 8.999.
                    if (mLabware.CurrentLabwareLot.WellLength_X >= mLabware.CurrentLabwareLot.WellDistance_X)
                        mLabware.CurrentLabwareLot.WellLength_X = mLabware.CurrentLabwareLot.WellDistance_X - 0.001;

                    if (mLabware.CurrentLabwareLot.WellWidth_Y >= mLabware.CurrentLabwareLot.WellDistance_Y)
                        mLabware.CurrentLabwareLot.WellWidth_Y = mLabware.CurrentLabwareLot.WellDistance_Y - 0.001;

                    // On success the labware takes the lot name chosen in the optimizer.
                    mLabware.Name = optimizer.LotName;
                    return true;
                }
                else
                {
                    mLabware.Name = lname;
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error LabwareOptimizer: " + ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The optimizer dialog is closed and disposed whether the run succeeded, was
                // declined or threw.
                if (optimizer != null)
                {
                    optimizer.Close();
                    optimizer.Dispose();
                }
            }
            return false;
        }

        /// <summary>
        /// Same pattern as the microplate pass: Yes stores the result and returns true, while any
        /// other answer or an exception returns false.
        /// </summary>
        private bool RunReadHeightOptimizer()
        {
            Apex.Device.ReadHeightOptimizer optimizer = null;
            try
            {
                Trace.WriteLine(String.Format("Starting Reading Height Optimizer: P: {0} - Lay: {1} - Lab: {2}", mSettings.ReadingHeight, mLayout.StartingReadingHeight, mLabware.DefaultReadingHeight_Z));

                optimizer = mReader.GenerateReadHeightOptimizer(mMethod, mLabware, mLayout);

                if (System.Windows.Forms.DialogResult.Yes == optimizer.ShowDialog())
                {
                    // The new offset becomes the settings' reading height, which
                    // OptimizeReadHeightText and later optimizer runs read.
                    mSettings.ReadingHeight = optimizer.ReadHeightOffset;
                    OptimizeReadHeightText = "";

                    return true;
                }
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

        /// <summary>
        /// Counts an option only when the reader supports it and the user selected it.
        /// </summary>
        public Boolean IsAnyOptimizerChecked
        {
            get
            {
                return (mCanDoLabwareOptimization && OptimizeMicroplate) ||
                    (mCanDoReadHeightOptimization && OptimizeReadHeight);
            }
        }

        /// <summary>
        /// Returns true only when the tunable optimizer answers Yes; the chosen wavelengths go to
        /// mSettings, not to mMethod.
        /// </summary>
        private bool RunSpectralOptimizer()
        {
            Apex.Device.TunableOptimizer tunableOptimizer = null;
            try
            {
                Trace.WriteLine("Starting Spectral Optimizer");

                // The instrument setting's text is compared with "true" case-insensitively; when
                // it matches and the method has a PMT gain, the gain is switched to the
                // optimum-gain search.
                if (mMethod.PmtGain != null && Nordanix.Utilities.AppSetting.All.Instrument["UseAutoPMTForSpectralOptimization", true].ToString().ToLower() == bool.TrueString.ToLower())
                    mMethod.PmtGain.GainType = PmtGainType.SearchOptimumGain;

                tunableOptimizer = mReader.GenerateTunableOptimizer(mMethod, mLabware, mLayout);
                if (tunableOptimizer.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    // The optimizer's method is read as ITunableWL to get the chosen start
                    // excitation and emission.
                    ITunableWL wavelength = tunableOptimizer.GetMethod as ITunableWL;

                    // Excitation is written only if the detect method has that parameter; the
                    // emission parameter is written unconditionally.
                    Apex.Extensibility.Device.MethodParameter parameter = DetectionMethodUtil.GetParameter(mSettings.DetectMethod, "ExcitationFilter");
                    if (parameter != null)
                        parameter.Value = wavelength.StartExcitation.Value;
                    parameter = DetectionMethodUtil.GetParameter(mSettings.DetectMethod, "EmissionFilter");
                    parameter.Value = wavelength.StartEmission.Value;


                    // The luminescence settings type is tested first; it is reduced to one
                    // explicit emission wavelength and UseSpectralOptimizer is cleared.
                    if (mSettings.WavelengthSettings is ParadigmTuneLumiWavelengthSettings)
                    {
                        ParadigmTuneLumiWavelengthSettings wl = mSettings.WavelengthSettings as ParadigmTuneLumiWavelengthSettings;

                        // change the setting with the optimized wavelengths
                        wl.SetNumberOfWavelengths(1);

                        wl.LuminescenceWavelengths[0].IsAll = false;
                        wl.LuminescenceWavelengths[0].Wavelength = wavelength.StartEmission;

                        wl.UseSpectralOptimizer = false;

                    }
                    else
                    {

                        ParadigmTuneWavelengthSettings wl1 = mSettings.WavelengthSettings as ParadigmTuneWavelengthSettings;
                        if (wl1 != null)
                        {
                            wl1.Emission = wavelength.StartEmission;
                            wl1.Excitation = wavelength.StartExcitation;

                            wl1.UseSpectralOptimizer = false;
                        }
                        // Runs in the non-luminescence branch even when the settings are not
                        // ParadigmTuneWavelengthSettings.
                        mSettings.UpdateSettingsAfterWavelengthOptimization();
                    }
                    

                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error Spectral Optimizer: " + ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                if (tunableOptimizer != null)
                {
                    tunableOptimizer.Close();
                    tunableOptimizer.Dispose();
                }
            }

            return false;
        }

     }
}
