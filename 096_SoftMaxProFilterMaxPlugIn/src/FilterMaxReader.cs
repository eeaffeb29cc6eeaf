/*
 * Drives a filter-based multimode plate reader through the device object held in the base class's
 * Reader, which the FilterMax property exposes. Initialize connects to the device and runs the
 * firmware, PIC and EEPROM update check, then always reloads the saved slider definitions, adds
 * sliders found in filter-definition files, and reapplies the stored target temperature. Filter
 * sliders live in the device configuration's emission and excitation carrier pools. After changes,
 * the code recomputes each filter's IsSupported flag and writes the sliders back to a
 * per-instrument XML file. Other members build detection methods and optimization variants of
 * them, and block the UI thread while an update restarts the instrument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Nordanix.Utilities;
using Nordanix.ResourceReader;
using Nordanix.Controls;
using Apex.Device;
using Apex.Device.Filters;
using Apex.Remoting;
using GALRARIX.ExceptionLogging;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Logger;
using SoftMaxPro.FilterMaxPlugIn.DeviceDetection;
using SoftMaxPro.FilterMaxPlugIn.Settings;
using Apex.Extensibility.Layouts;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.Readers.SettingsModel;
using System.Windows;
using SoftMaxPro.ParadigmPlugIn.UpdateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.FilterMaxPlugIn.Properties;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Forms.Application;
using Resources = SoftMaxPro.FilterMaxPlugIn.Properties.Resources;
using ReaderFeatures = Apex.Device.FluoroFeatures;

namespace SoftMaxPro.FilterMaxPlugIn
{
    /// <summary>
    /// FilterMax, DirectAccess and Config all lead to the same device object and its configuration.
    /// Most members read through them without a null check, so they expect Initialize to have
    /// produced a reader first.
    /// </summary>
    internal class FilterMaxReader : MultiModeReader, IFilterMaxReader
    {
        //***** Fields *****
        private bool _mAutomated;
        /// <summary>
        /// Minimum versions read from the update configuration by AddVersionInfo. An empty string
        /// means that part has no requirement, and an empty firmware minimum skips the whole update
        /// check.
        /// </summary>
        private string _mMinFw = "";
        private string _mMinPic = "";
        private string _mMinBoot = "";
        /// <summary>
        /// Full paths of the update images. StartUpdate does nothing when a path does not name an
        /// existing file.
        /// </summary>
        private string _mFileFw = "";
        private string _mFilePic = "";
        private string _mFileBoot = "";
        /// <summary>
        /// Path of the EEPROM data, used both to decide whether an EEPROM update is needed and to
        /// perform it.
        /// </summary>
        protected string _fileEEPROM = "";
        /// <summary>
        /// Set to true only by StartUpTimerElapsed, which runs on a thread-pool thread. StartUpdate
        /// clears it and then polls it to end its wait loop.
        /// </summary>
        private bool _mRestarted = false;
        /// <summary>
        /// The 20000 ms here is only the initial interval. StartUpdate overwrites Interval with its
        /// timeout argument before each Start.
        /// </summary>
        private readonly System.Timers.Timer _mStartUpTimer = new System.Timers.Timer(20000);  // for StartUp of Instrument after Update

        //*****  Constructors *****
        public FilterMaxReader(bool automated)
        {
            _mAutomated = automated;
            // The handler is attached once, here, so every later Start of the timer leads to
            // exactly one StartUpTimerElapsed call, which then stops the timer.
            _mStartUpTimer.Elapsed += StartUpTimerElapsed;
        }

        //***** Methods ******

        private void AddVersionInfo()
        {
            // Copies version minimums and file paths from the first UpdatePackage row whose
            // DeviceName equals the connected device's Name. If no row matches, the fields keep
            // their earlier values, which are empty until a match has been found.
            DSSysItems configurationFile = LoadConfigFile();
            foreach (DSSysItems.UpdatePackageRow row in configurationFile.UpdatePackage.Rows)
            {
                if (row.DeviceName != FilterMax.Name)
                    continue;


                _mMinFw = row.IsFWVersionNull() ? "" : row.FWVersion;
                // The path is plain concatenation of the base folder, "SystemUpdater" and the
                // column value with no separator added. The column text must therefore start with
                // its own separator, as in "\\fw.bin", which gives base + "SystemUpdater\\fw.bin".
                _mFileFw = row.IsFWFileNull() ? "" : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.FWFile;

                _mMinPic = row.IsPICVersionNull() ? "" : row.PICVersion;
                _mFilePic = row.IsPICFileNull() ? "" : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.PICFile;

                _mMinBoot = row.IsBootVerNull() ? "" : row.BootVer;
                _mFileBoot = row.IsBootFileNull() ? "" : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.BootFile;

                // EEPROM
                _fileEEPROM = row.IsEEPROMFileNull() ? "" : DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater" + row.EEPROMFile;
                break;
            }
        }

        /// <summary>
        /// Returns a dataset even when loading fails. A missing file yields an empty dataset, and a
        /// read error is traced and logged and returns whatever was read before the failure. In
        /// both cases AddVersionInfo finds no matching row.
        /// </summary>
        private DSSysItems LoadConfigFile()
        {
            DSSysItems ds = new DSSysItems();
            try
            {
                string configFilePath = DirectoryLookup.GetAllUsersBaseDir + "SystemUpdater\\SystemUpdaterFilterMax.xml";
                if (File.Exists(configFilePath))
                    ds.ReadXml(configFilePath);
            }
            catch (System.Exception exc)
            {
                Trace.WriteLine("Error loading configuration file: " + exc.Message);
                ExceptionLogger.LogException(exc);
            }
            return ds;
        }


        public bool IsEmissionFilterSliderLoaded()
        {
            return DirectAccess.IsEmissionFilterSliderLoaded();
        }

        public bool IsExcitationFilterSliderLoaded()
        {
            return DirectAccess.IsExcitationFilterSliderLoaded();
        }

        /// <summary>
        /// Stops the restart timer before disconnecting, so a pending Elapsed cannot set the
        /// restart flag after teardown. Does nothing more when no device object exists.
        /// </summary>
        public void Uninitialize()
        {
            _mStartUpTimer.Stop();
            Trace.WriteLine("FilterMaxReader::Uninitialize().");
            if (FilterMax != null)
                FilterMax.Disconnect(true);
        }

        /// <summary>
        /// Prefers the serial number from the device configuration and falls back to the base
        /// implementation when that configuration is null.
        /// </summary>
        public override string GetInstrumentSerialNumber()
        {
            if (Config != null)
                return Config.SerialNr;
            return base.GetInstrumentSerialNumber();
        }

        public Fluoro FilterMax
        {
            get { return Reader; }
        }

        /// <summary>
        /// With inserted true, the result holds exactly one element: the carrier currently in the
        /// emission position, which may be null. Otherwise it lists every pool carrier with a
        /// non-empty name, so unnamed pool slots are not counted as defined sliders.
        /// </summary>
        public FilterCarrier[] GetEmissionSliders(bool inserted)
        {
            if (inserted)
                return new FilterCarrier[] { FilterMax.Config.EmissionFilters };

            List<FilterCarrier> emLs = new List<FilterCarrier>();
            foreach (FilterCarrier carrier in FilterMax.Config.EmCarrierPool)
            {
                if (carrier.Name != "")
                    emLs.Add(carrier);
            }
            return emLs.ToArray();
        }

        /// <summary>
        /// Same selection as GetEmissionSliders, applied to the excitation carrier and the
        /// excitation pool.
        /// </summary>
        private FilterCarrier[] GetExcitationSliders(bool inserted)
        {
            if (inserted)
                return new FilterCarrier[] { FilterMax.Config.ExcitationFilters };

            List<FilterCarrier> exLs = new List<FilterCarrier>();
            foreach (FilterCarrier carrier in FilterMax.Config.ExCarrierPool)
            {
                if (carrier.Name != string.Empty)
                    exLs.Add(carrier);
            }
            return exLs.ToArray();
        }

        /// <summary>
        /// Rejects the Ampli and ALPHA cartridge types and accepts every other value.
        /// </summary>
        private bool IscartAllowed(Apex.Device.Cartridges.CartridgeType type)
        {
            switch (type)
            {
                case Apex.Device.Cartridges.CartridgeType.Ampli:
                case Apex.Device.Cartridges.CartridgeType.ALPHA:
                    return false;
                    
            }
            return true;

        }


        /// <summary>
        /// Builds one detection method per technique from GetAllTechniques, in enum order. Whatever
        /// the device returns for a technique, including null, is added as is.
        /// </summary>
        public IDetectMethod[] GetAllMethods()
        {

            List<IDetectMethod> detectMethods = new List<IDetectMethod>();
            foreach (MeasureTech tech in GetAllTechniques())
            {
                detectMethods.Add(FilterMax.GetDetectMethod(tech));
            }

            return detectMethods.ToArray();

        }

        public IDetectMethod GetDetectMethod(MeasureTech techn)
        {
            if (DirectAccess == null)
                return null;
            return DirectAccess.GetDetectMethod(techn);
        }

        /// <summary>
        /// Hands the device's filter check back as an Exception value instead of throwing it, so
        /// the caller decides how to report it.
        /// </summary>
        public Exception CheckSlidesInserted(IDetectMethod readMethod)
        {
            return DirectAccess.CheckFilters(readMethod, false, true, true);
        }

        /// <summary>
        /// Counts defined sliders in the pool, not physically inserted ones. A slider counts when
        /// its pool entry has a name.
        /// </summary>
        public bool AreExcitationSlidersPresent()
        {
            return GetExcitationSliders(false).Length > 0;
        }

        public bool AreEmissionSlidersPresent()
        {
            return GetEmissionSliders(false).Length > 0;
        }

        /// <summary>
        /// A bit test on the device's supported-technique mask, which returns true only when the
        /// bottom-read fluorescence flag is set.
        /// </summary>
        public bool IsFluorescenceIntensityBottomSupported()
        {
            return ((FilterMax.GetSupportedTechniques(true) & Apex.Extensibility.Interfaces.MeasureTech.FluorescenceIntensityBottom) == Apex.Extensibility.Interfaces.MeasureTech.FluorescenceIntensityBottom);
        }
    
        /// <summary>
        /// Returns an empty array when no device exists. Otherwise it walks every MeasureTech enum
        /// value and keeps those that share at least one bit with the supported mask. A zero-valued
        /// member is therefore never kept, and a composite member is kept when any one of its bits
        /// is supported.
        /// </summary>
        public MeasureTech[] GetAllTechniques()
        {
            List<MeasureTech> lstAllTech = new List<MeasureTech>();
            if (FilterMax != null)
            {
                MeasureTech supportedTechs = FilterMax.GetSupportedTechniques(true);

                //Get the MeasTech options from the enum
                foreach (MeasureTech tech in Enum.GetValues(typeof(MeasureTech)))
                {
                    if ((supportedTechs & tech) == 0)//If the supported techniques do not have this enum item
                    { //... do nothing
                    }
                    else //...add the enum
                        lstAllTech.Add(tech);
                }
            }

            return lstAllTech.ToArray();
        }


        /// <summary>
        /// The cartridge argument is ignored, so the result depends only on the settings.
        /// </summary>
        public IDetectMethod CreateDetectionMethod(string cartridge, IMultimodeSettings readerSettings)
        {
            return CreateDetectionMethod(readerSettings);
        }

        /// <summary>
        /// The wavelength settings are ignored; the method comes from the technique alone, with
        /// default wavelengths applied.
        /// </summary>
        public IDetectMethod GetCompatibleMethod(ParadigmWavelengthSettings wlSettings,
                                                 MeasureTech technique)
        {
            return CreateDetectionMethod(technique);

        }


        public IDetectMethod CreateDetectionMethod(IMultimodeSettings readerSettings)
        {
            if (FilterMax == null)
                return null;

            var detectMethod = readerSettings.SelectedMethod;
            // A top fluorescence read set to read from the bottom is served by the bottom-read
            // technique, so the device hands back a method for the physical read direction.
            if (detectMethod ==  MeasureTech.FluorescenceIntensityTop && readerSettings.SensitivitySettings.IsReadFromBottom)
               detectMethod = MeasureTech.FluorescenceIntensityBottom;
            
            return CreateDetectionMethod(detectMethod);
        }

        public Fluoro DirectAccess
        {
            get { return base.DirectAccess; }
        }

        /// <summary>
        /// Every public creation path ends here. It asks the device for a fresh method and resets
        /// its wavelength parameters to defaults.
        /// </summary>
        private IDetectMethod CreateDetectionMethod(MeasureTech selectedTech)
        {

            IDetectMethod method = FilterMax.GetDetectMethod(selectedTech);
            SetDefaultWavelengths(method);
            return method;
        }

        /// <summary>
        /// Selects wavelength parameters by a case-insensitive match on "wavelength" in their
        /// description. Each match gets its first legal value, and a parameter with an empty
        /// legal-value list keeps its current value. A null method is ignored.
        /// </summary>
        protected void SetDefaultWavelengths(IDetectMethod method)
        {
            if (method == null)
                return;

            foreach (MethodParameter param in method.Parameters)
            {
                if (param.Description.ToLower().Contains("wavelength"))
                {
                    if (param.LegalValues.Count > 0)
                        param.Value = param.LegalValues[0];
                }
            }
        }

        /// <summary>
        /// Same as the three-argument overload with both positions -1 and no lock.
        /// </summary>
        public void OpenDrawer()
        {
            FilterMax.Eject(-1, -1, false);
        }

        public void OpenDrawer(int xPosition, int yPosition, bool locked)
        {
            FilterMax.Eject(xPosition, yPosition, locked);
        }

        public void CloseDrawer()
        {
            FilterMax.Load();
        }

        private FluoroConfig Config
        {
            get { return FilterMax.FluoroConfig; }
        }

        /// <summary>
        /// Works on a copy, so the caller's method is never changed. Several techniques are swapped
        /// for a simpler related technique or narrowed to one wavelength, and the parameters that
        /// matter are carried over. Any other technique comes back as an unchanged copy.
        /// </summary>
        public IDetectMethod GetMethodForOptimization(IDetectMethod method, bool microplate)
        {

            var ooptMethod = CopyOfDetectionMethod(method);

            switch (ooptMethod.MeasTech)
            {
                case MeasureTech.Trf:
                case MeasureTech.TimeResolvedFluorescence:
                    // For a non-microplate request, time-resolved methods are returned unchanged.
                    if (!microplate)
                        return ooptMethod;
                    IDetectMethod detectMethod;
                    // When no matching top-fluorescence method can be built, control falls through
                    // to the end and the unchanged copy is returned.
                    if (MethodForOptimizationTrf(ooptMethod, out detectMethod))
                        return detectMethod;

                    break;

                case MeasureTech.FluorescencePolarization:
                    // Emission and integration are read before the replacement, because the new
                    // top-fluorescence method starts with its own defaults. Both are then written
                    // into parameters 0 and 1 of the new method.
                    string emission = ooptMethod.Parameters[0].Value.ToString();
                    string integration = ooptMethod.Parameters[1].Value.ToString();
                    ooptMethod = FilterMax.GetDetectMethod(MeasureTech.FluorescenceIntensityTop);
                    ooptMethod.Parameters[0].Value = emission;
                    ooptMethod.Parameters[1].Value = integration;
                    break;

                case MeasureTech.Absorbance:
                    if (ooptMethod.IsWavelengthScan)
                    {
                        {
                            // A scan is reduced to a single wavelength read by switching to
                            // monochromatic and setting the fixed value "400" on the first
                            // parameter.
                            ooptMethod.MeasType = MeasureTypes.Monochromatic;
                            ooptMethod.Parameters[0].Value = "400";
                        }
                    }
                    if (ooptMethod is Apex.Device.Methods.IPathCheck)
                    {
                        // Path checking is turned off only when the method supports it and exposes
                        // a non-null parameter for it.
                        if (((Apex.Device.Methods.IPathCheck)ooptMethod).PathCheck != null)
                            ((Apex.Device.Methods.IPathCheck)ooptMethod).PathCheck.Value = false;
                    }
                    if ((ooptMethod.MeasType & MeasureTypes.Bichromatic) == MeasureTypes.Bichromatic)
                    {
                        // The first wavelength is captured before the measure type changes and
                        // written back afterwards, so the monochromatic method keeps the
                        // bichromatic method's first wavelength.
                        var meas = ooptMethod.Parameters[0].Value.ToString();
                        ooptMethod.MeasType = MeasureTypes.Monochromatic;
                        ooptMethod.Parameters[0].Value = meas;
                    }
                    break;

                case MeasureTech.Luminescence:
                    if (ooptMethod.IsWavelengthScan)
                    {
                        // A luminescence scan becomes a monochromatic read with the first
                        // parameter set to "1".
                        ooptMethod.MeasType = MeasureTypes.Monochromatic;
                        ooptMethod.Parameters[0].Value = "1";
                    }
                    break;
                case MeasureTech.AlphaScreen:
                    // AlphaScreen becomes a luminescence method that keeps only the first
                    // parameter's value.
                    string strMeas = ooptMethod.Parameters[0].Value.ToString();
                    ooptMethod = FilterMax.GetDetectMethod(MeasureTech.Luminescence);
                    ooptMethod.Parameters[0].Value = strMeas;
                    break;
            }
            
            return ooptMethod;
        }

        /// <summary>
        /// Rebuilds a time-resolved method as top fluorescence. Returns false and hands back the
        /// original method when the device gives no such method, or when no legal emission or
        /// integration value fits. The values are matched by comparing the third space-separated
        /// token.
        /// </summary>
        private bool MethodForOptimizationTrf(IDetectMethod ooptMethod, out IDetectMethod detectMethod)
        {
            string emission = ooptMethod.Parameters[0].Value.ToString();
            string integration = ooptMethod.Parameters[1].Value.ToString();
            var detectMethodOrg = ooptMethod;

            // The original is kept in detectMethodOrg because ooptMethod is reassigned here, and
            // every failure path must return the original.
            ooptMethod = FilterMax.GetDetectMethod(MeasureTech.FluorescenceIntensityTop);
            if (ooptMethod == null)
            {
                detectMethod = detectMethodOrg;
                return false;
            }

            

            //step 1 find emmission value for the optimization method
            if (!ooptMethod.Parameters[0].LegalValues.Contains(emission))
            {
                // Among legal emissions whose third token equals the requested one, the lowest
                // leading number wins. For example, with "620 a b", "590 a b" and "665 c d" and a
                // request of "615 a b", the result is "590 a b". The middle token comes from the
                // last matching entry.
                int lowestEm = 1000;
                
                foreach (string legalValue in ooptMethod.Parameters[0].LegalValues)
                {
                    if (legalValue.Split(' ').Length > 2)
                    {
                        if (legalValue.Split(' ')[2] == emission.Split(' ')[2])
                        {
                            emission = legalValue;
                            int result = 1000;
                            // int.TryParse sets result to 0 when the leading token is not numeric,
                            // so such an entry counts as emission 0 and becomes the lowest.
                            int.TryParse(legalValue.Split(' ')[0], out result);

                            if (lowestEm > result)
                                lowestEm = result;
                        }
                    }
                }
                // A leftover value of 1000 means no entry matched. The rebuilt string must also
                // appear verbatim among the legal values, otherwise the whole conversion is
                // abandoned.
                emission = string.Format("{0} {1} {2}", lowestEm, emission.Split(' ')[1], emission.Split(' ')[2]);
                if (lowestEm == 1000 || !ooptMethod.Parameters[0].LegalValues.Contains(emission)) // IF no emission is left
                {
                    detectMethod = detectMethodOrg;
                    return false;
                }
            }

            ooptMethod.Parameters[0].Value = emission;

            //step 2 find integration value for the optimization method
            if (!ooptMethod.Parameters[1].LegalValues.Contains(integration))
            {
                // Integration works the other way round from emission: the highest leading number
                // among matching entries wins. A leftover 0 means no usable match, for example
                // legal values "10 x y" and "50 x y" give "50 x y".
                int highestIntegration = 0;

                foreach (string legalValue in ooptMethod.Parameters[1].LegalValues)
                {
                    if (legalValue.Split(' ').Length > 2)
                    {
                        if (legalValue.Split(' ')[2] == integration.Split(' ')[2])
                        {
                            integration = legalValue;
                            int result =  1000;
                            int.TryParse(legalValue.Split(' ')[0], out result);

                            if (highestIntegration < result)
                                highestIntegration = result;
                        }
                    }
                }
                integration = string.Format("{0} {1} {2}", highestIntegration, integration.Split(' ')[1], integration.Split(' ')[2]);
                if (highestIntegration == 0 || !ooptMethod.Parameters[1].LegalValues.Contains(integration)) // IF no integration is left
                {
                    detectMethod = detectMethodOrg;
                    return false;
                }
            }
            ooptMethod.Parameters[1].Value = integration;

            //step 3 set (change) parameter to new method
            detectMethod = ooptMethod;
            return true;
        }



        /// <summary>
        /// Builds a microplate variant for the labware check and a non-microplate variant for the
        /// read-height check. Each scan is forced to monochromatic, and optimization is supported
        /// if either check passes.
        /// </summary>
        public bool SupportsOptimization(FilterMaxSettings readerSettings)
        {
            var methodMicroPlate = GetMethodForOptimization(readerSettings.DetectMethod, true);
            var methodCuvet = GetMethodForOptimization(readerSettings.DetectMethod, false);
            if (methodMicroPlate.IsWavelengthScan)
                methodMicroPlate.MeasType = MeasureTypes.Monochromatic;
            if (methodCuvet.IsWavelengthScan)
                methodCuvet.MeasType = MeasureTypes.Monochromatic;

            return DoesMethodSupportReadHeightOptimization(methodCuvet,
                                                           readerSettings.SensitivitySettings != null &&
                                                           readerSettings.SensitivitySettings.IsReadFromBottom) ||
                DoesMethodSupportLabwareOptimization(methodMicroPlate, readerSettings.Plate);

        }
        /// <summary>
        /// Read-height optimization needs a non-null method and a device that reports Z transport.
        /// The device then decides for that single method and read direction.
        /// </summary>
        public bool DoesMethodSupportReadHeightOptimization(IDetectMethod method, bool readFromBottom)
        {
            if (method == null)
                return false;
            if (!FilterMax.HasZTrasport)
                return false;
            return FilterMax.CanOptimizeReadHeight(method.MeasTech, new List<IDetectMethod> { method }, readFromBottom);
        }

        public bool DoesMethodSupportLabwareOptimization(IDetectMethod method, PlateDescriptor plate)
        {
            if (method == null)
                return false;
            // The plate must be a ParadigmPlateDescriptorSettings, because the cast throws
            // InvalidCastException for any other descriptor type.
            return FilterMax.CanDoLabwareOptimization(method, LabwareUtil.CreateLabware((ParadigmPlateDescriptorSettings)plate, this, null), null);
        }

        /// <summary>
        /// Returns false without settings. A top fluorescence read set to read from the bottom is
        /// checked as the bottom technique; every other technique is checked as selected.
        /// </summary>
        public bool CanMethodChangeReadHeight(IMultimodeSettings pdmSettings,
                                     IDetectMethod method)
        {
            if (pdmSettings == null)
                return false;

            if (pdmSettings.SelectedMethod == MeasureTech.FluorescenceIntensityTop &&
                pdmSettings.SensitivitySettings != null &&
                pdmSettings.SensitivitySettings.IsReadFromBottom)
            {
                 return FilterMax.CanOptimizeReadHeight(MeasureTech.FluorescenceIntensityBottom, new List<IDetectMethod> { method }, 
                                pdmSettings.SensitivitySettings != null && pdmSettings.SensitivitySettings.IsReadFromBottom);                                                                              
            }
                        
            return FilterMax.CanOptimizeReadHeight(pdmSettings.SelectedMethod, new List<IDetectMethod> { method },
                                pdmSettings.SensitivitySettings != null && pdmSettings.SensitivitySettings.IsReadFromBottom);
        }

        public List<PlateOrientation> GetSupportedPlateOrientations(ProcModes procMode, MeasureTech measureTech)
        {
            return FilterMax.GetSupportedPlateOrientation(procMode, measureTech);
        }

        public bool IsAutomated
        {
            get { return _mAutomated; }
            set { _mAutomated = value; }
        }

        /// <summary>
        /// Config and its emission carrier must be non-null here, unlike GetEmissionFilters, which
        /// checks both.
        /// </summary>
        public int EmissionFilterID()
        {
            return Config.EmissionFilters.ID;
        }

        public int ExcitationFilterID()
        {
            return Config.ExcitationFilters.ID;
        }

        /// <summary>
        /// Returns true only when at least one slider was added to a pool, and then also saves the
        /// sliders and refreshes the support flags. Every early return means nothing was added: no
        /// device, not connected, both positions already holding filters, no slider IDs, or both
        /// IDs already defined.
        /// </summary>
        public bool LoadDetectedSlider(bool silent)
        {
            if (FilterMax == null)
                return false;

            if (!FilterMax.Connected)
                return false;

            // If sliders are already loaded, do nothing
            if (FilterMax.Config.ExcitationFilters.Count > 0 && FilterMax.Config.EmissionFilters.Count > 0)
                return false;

            // No Grid configured, do nothing
            if (FilterMax.Config.EmissionFilters.ID == 0 && FilterMax.Config.ExcitationFilters.ID == 0)
                return false;

            // Both positions have non-zero IDs that are already taken in their pools, so every
            // present slider is already defined.
            if (FilterMax.Config.EmissionFilters.ID != 0 &&
                !FilterMax.Config.EmCarrierPool.IsIdFree(FilterMax.Config.EmissionFilters.ID) &&
                FilterMax.Config.ExcitationFilters.ID != 0 &&
                !FilterMax.Config.ExCarrierPool.IsIdFree(FilterMax.Config.ExcitationFilters.ID))
                return false;

            // Each definition file is read into its own dataset and offered to TryToAddSlider. A
            // file that fails to read is traced and logged, and the remaining files are still
            // processed.
            FileInfo[] filterDefinitions = GetAllFilterDefinitions();

            string message = "";
            foreach (FileInfo file in filterDefinitions)
            {
                using (DSFilterSlider ds = new DSFilterSlider())
                {
                    try
                    {
                        ds.ReadXml(file.FullName);
                        message += TryToAddSlider(ds);
                    }
                    catch (Exception exc)
                    {
                        Trace.WriteLine("Cannot read Slider File: " + exc.Message);
                        ExceptionLogger.LogException(exc);
                    }
                }
            }

            // When no file supplied a slider, a fallback dataset is built whose rows are named
            // after the slider IDs and have no filter rows. TryToAddSlider accepts a row only when
            // its type, 0 for emission or 1 for excitation, cast to FilterType matches the
            // carrier's Type.
            if (string.IsNullOrEmpty(message))
            {
                using (DSFilterSlider ds = new DSFilterSlider())
                {
                    try
                    {
                        if (FilterMax.Config.EmissionFilters.ID > 0 && FilterMax.Config.EmCarrierPool.IsIdFree(FilterMax.Config.EmissionFilters.ID))
                            ds.MeasFilterSlider.AddMeasFilterSliderRow(FilterMax.Config.EmissionFilters.ID, FilterMax.Config.EmissionFilters.ID.ToString("0"), 0, false);
                        if (FilterMax.Config.ExcitationFilters.ID > 0 && FilterMax.Config.ExCarrierPool.IsIdFree(FilterMax.Config.ExcitationFilters.ID))
                            ds.MeasFilterSlider.AddMeasFilterSliderRow(FilterMax.Config.ExcitationFilters.ID, FilterMax.Config.ExcitationFilters.ID.ToString("0"), 1, false);

                        if (ds.MeasFilterSlider.Rows.Count > 0)
                            message += TryToAddSlider(ds);
                    }
                    catch
                    {
                        // do nothing. Allowed to fail.
                    }
                    finally
                    {
                        // The finally runs even when the fallback throws, so the device's current
                        // sliders are always set again after the attempt.
                        SetCurrentSlides();
                    }
                }
            }

            if (!string.IsNullOrEmpty(message))
            {
                // The prompt is skipped when silent or automated. TrimEnd strips the ", " that
                // AddSlider appends after each entry, so the list ends cleanly.
                if (!silent && !_mAutomated)
                    MessageBox.Show(Resources.FilterMaxReader_MessageBox + message.TrimEnd(',', ' '));
                SaveFilterSliders();

                CheckAllSlidesIfFiltersAreSupported();
                return true;
            }

            return false;
        }


        /// <summary>
        /// For each row, a slider is added to the emission or excitation pool only when four things
        /// hold. The row's ID and type must match that position's carrier, the ID must be positive,
        /// the ID must be still free in the pool, and the carrier must hold no filters yet. One row
        /// can feed both positions when both match it.
        /// </summary>
        private string TryToAddSlider(DSFilterSlider ds)
        {
            string message = "";
            foreach (DSFilterSlider.MeasFilterSliderRow srow in ds.MeasFilterSlider.Rows)
            {
                if (FilterMax.Config.EmissionFilters.ID == srow.ID &&
                    FilterMax.Config.EmissionFilters.Type == (Apex.Device.Filters.FilterType)srow.Type)
                {
                    if (FilterMax.Config.EmissionFilters.ID > 0 && FilterMax.Config.EmCarrierPool.IsIdFree(FilterMax.Config.EmissionFilters.ID))
                    {
                        if (FilterMax.Config.EmissionFilters.Count == 0)
                        {
                            try
                            {
                                // A failure while adding is traced and logged. The remaining rows
                                // and positions are still tried, and the failed slider adds
                                // nothing to the message.
                                message += AddSlider(srow, (Apex.Device.Filters.FilterType)srow.Type, FilterMax.Config.EmCarrierPool);
                            }
                            catch (Exception exc)
                            {
                                Trace.WriteLine(string.Format("Cannot add Slider {0} {1}: {2}", FilterMax.Config.EmissionFilters.ID, FilterMax.Config.EmissionFilters.Type, exc.Message));
                                ExceptionLogger.LogException(exc);
                            }
                        }
                    }
                }

                if (FilterMax.Config.ExcitationFilters.ID == srow.ID &&
                    FilterMax.Config.ExcitationFilters.Type == (Apex.Device.Filters.FilterType)srow.Type)
                {
                    if (FilterMax.Config.ExcitationFilters.ID > 0 && FilterMax.Config.ExCarrierPool.IsIdFree(FilterMax.Config.ExcitationFilters.ID))
                    {
                        if (FilterMax.Config.ExcitationFilters.Count == 0)
                        {
                            try
                            {
                                message += AddSlider(srow, (Apex.Device.Filters.FilterType)srow.Type, FilterMax.Config.ExCarrierPool);
                            }
                            catch (Exception exc)
                            {
                                Trace.WriteLine(string.Format("Cannot add Slider {0} {1}: {2}", FilterMax.Config.ExcitationFilters.ID, FilterMax.Config.ExcitationFilters.Type, exc.Message));
                                ExceptionLogger.LogException(exc);
                            }
                        }
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// Builds a carrier named after the slider ID and places each filter row at Position - 1,
        /// so positions in the file count from 1. A row with position 1 replaces the empty
        /// placeholder set first. A position outside the carrier's filter array throws, and
        /// TryToAddSlider catches that.
        /// </summary>
        private string AddSlider(DSFilterSlider.MeasFilterSliderRow srow, FilterType filterType, FilterCarrierCollection filterCarrierCollection)
        {
            var carrier = new FilterCarrier(srow.ID.ToString("0"), srow.ID, filterType, 6, new[] { "" });
            carrier.Filters[0] = new MeasFilter("", carrier);
            foreach (DSFilterSlider.FilterRow frow in srow.GetFilterRows())
            {
                carrier.Filters[frow.Position - 1] = new MeasFilter(frow.WL.ToString("0"), frow.WL, carrier,
                                                (FilterMeasureTech)frow.ApplyTo, filterType);
                carrier.Filters[frow.Position - 1].BandWidth = frow.Bandwidth;
            }
            filterCarrierCollection.Add(carrier);

            // Each added slider contributes a line starting with "\r\n - " and ending with ", ".
            // LoadDetectedSlider trims the final separator before showing the list.
            return string.Format("\r\n - {0} {1} ({2}), ", carrier.Type, carrier.ID, carrier.ToString());
        }

        /// <summary>
        /// The two default definition files, when present, are placed at the front of the list,
        /// followed by every .xml file in the filters folder in the order GetFiles returns them.
        /// </summary>
        public static FileInfo[] GetAllFilterDefinitions()
        {
            var defaultDir = new DirectoryInfo(DirectoryLookup.GetFiltersDir);
            var filterDefinitions = new List<FileInfo>();

            if (File.Exists(defaultDir.FullName + "Default_800.xml"))
                filterDefinitions.Add(new FileInfo(defaultDir.FullName + "Default_800.xml"));
            if (File.Exists(defaultDir.FullName + "Default_880.xml"))
                filterDefinitions.Add(new FileInfo(defaultDir.FullName + "Default_880.xml"));

            filterDefinitions.AddRange(defaultDir.GetFiles("*.xml"));
            return filterDefinitions.ToArray();
        }

        /// <summary>
        /// Recomputes the IsSupported flag of every filter in both pools, including sliders that
        /// are not inserted, from the current device features.
        /// </summary>
        public void CheckAllSlidesIfFiltersAreSupported()
        {
            foreach (FilterCarrier ex in FilterMax.Config.ExCarrierPool)
            {
                CheckAllFiltersIfSupported(ex);
            }
            foreach (FilterCarrier em in FilterMax.Config.EmCarrierPool)
            {
                CheckAllFiltersIfSupported(em);
            }
        }

        /// <summary>
        /// Device names containing "800" or "F3" use the F3 wavelength limits, and all other names
        /// use F5. The feature bits are read once here and shared by every filter of the carrier.
        /// </summary>
        private void CheckAllFiltersIfSupported(FilterCarrier emCarrier)
        {
            FilterMaxVersion fVersion = FilterMaxVersion.F5;
            if (FilterMax.Name.Contains("800") || FilterMax.Name.Contains("F3"))
                fVersion = FilterMaxVersion.F3;

            bool isAbsorbanceUv = (FilterMax.FluoroConfig.Features & ReaderFeatures.AbsorbanceUV) != 0;
            bool isAbsorbanceVi = (FilterMax.FluoroConfig.Features & ReaderFeatures.AbsorbanceVI) != 0;
            bool isAbsorbanceIr = (FilterMax.FluoroConfig.Features & ReaderFeatures.AbsorbanceIR) != 0;
            // Fluorescence counts as available when either the top-fluorescence or the AlphaScreen
            // feature bit is set.
            bool isFluorescence = (FilterMax.FluoroConfig.Features & ReaderFeatures.FITop) != 0 ||
                                  (FilterMax.FluoroConfig.Features & ReaderFeatures.Alphascreen) != 0;

            bool isLuminescence = (FilterMax.FluoroConfig.Features & ReaderFeatures.Luminescence) != 0;
            bool isPolarization = (FilterMax.FluoroConfig.Features & ReaderFeatures.Polarization) != 0;
            bool isTimeResolved = (FilterMax.FluoroConfig.Features & ReaderFeatures.TimeResolved) != 0;
            bool isPathCheck = (FilterMax.FluoroConfig.Features & ReaderFeatures.PathCheck) != 0;

            foreach (MeasFilter filter in emCarrier.Filters)
            {
                filter.IsSupported = !IsFilterNotSupported(filter, fVersion, isAbsorbanceUv, isAbsorbanceVi, isAbsorbanceIr, isFluorescence, isLuminescence, isPolarization, isTimeResolved, isPathCheck);
            }
        }

        /// <summary>
        /// Returns true for unsupported filters. The ApplyTo branches are tried in order with
        /// else-if, so a filter flagged for several techniques is judged by the first one present:
        /// absorbance, then fluorescence, luminescence, polarization, time-resolved. Filters with
        /// no technique, and any case not explicitly accepted, end as unsupported.
        /// </summary>
        private static bool IsFilterNotSupported(MeasFilter filter, FilterMaxVersion fVersion, bool isAbsorbanceUv, bool isAbsorbanceVi, bool isAbsorbanceIr, bool isFluorescence, bool isLuminescence, bool isPolarization, bool isTimeResolved, bool isPathCheck)
        {
            if (filter.ApplyTo == FilterMeasureTech.None) return true;

            if ((filter.ApplyTo & FilterMeasureTech.Absorbance) != 0)
            {
                if (filter.Type == Apex.Device.Filters.FilterType.Emission)
                    return true;
                // Absorbance examples: 200 is always rejected, 300 needs the UV feature, and 500
                // needs the visible feature. 950 needs the path-check feature. 700, and 950
                // without path check, fail the final above-650 test, and 500 without the visible
                // feature falls through to the closing return true.
                if (filter.Wavelength < 230)
                    return true;
                if (filter.Wavelength < 340)
                    return !isAbsorbanceUv;
                if (filter.Wavelength >= 340 && filter.Wavelength <= 650 && isAbsorbanceVi)
                    return false;
                if (filter.Wavelength >= 900 && filter.Wavelength <= 1000 && isPathCheck)
                    return false;
                if (filter.Wavelength > 650)
                    return true;
            }
            else if ((filter.ApplyTo & FilterMeasureTech.Fluorescence) != 0)
            {
                if (!isFluorescence)
                    return true;
                // Fluorescence limits depend on the version. F3 accepts excitation 340–630 and
                // emission 390–650, and F5 accepts excitation 230–650 and emission 390–750, all
                // inclusive. Anything outside these ranges is unsupported.
                if (fVersion == FilterMaxVersion.F3)
                {
                    if (filter.Type == Apex.Device.Filters.FilterType.Excitation && filter.Wavelength >= 340 && filter.Wavelength <= 630)
                        return false;
                    if (filter.Type == Apex.Device.Filters.FilterType.Emission && filter.Wavelength >= 390 && filter.Wavelength <= 650)
                        return false;
                }
                if (fVersion == FilterMaxVersion.F5)
                {
                    if (filter.Type == Apex.Device.Filters.FilterType.Excitation && filter.Wavelength >= 230 && filter.Wavelength <= 650)
                        return false;
                    if (filter.Type == Apex.Device.Filters.FilterType.Emission && filter.Wavelength >= 390 && filter.Wavelength <= 750)
                        return false;
                }
            }
            else if ((filter.ApplyTo & FilterMeasureTech.Luminescence) != 0)
            {
                if (!isLuminescence)
                    return true;
                if (filter.Type == Apex.Device.Filters.FilterType.Excitation)
                    return true;
                // Luminescence filters are never excitation filters. A wavelength of 0 is accepted
                // for a non-excitation filter, and otherwise emission must lie between 400 and 750
                // inclusive.
                if (filter.Wavelength == 0)
                    return false;
                if (filter.Type == Apex.Device.Filters.FilterType.Emission && filter.Wavelength >= 400 && filter.Wavelength <= 750)
                    return false;
            }
            else if ((filter.ApplyTo & FilterMeasureTech.Polarization) != 0)
            {
                if (!isPolarization)
                    return true;
                if (filter.Type == Apex.Device.Filters.FilterType.Excitation && filter.Wavelength >= 300 && filter.Wavelength <= 650)
                    return false;
                if (filter.Type == Apex.Device.Filters.FilterType.Emission && filter.Wavelength >= 390 && filter.Wavelength <= 750)
                    return false;

            }
            else if ((filter.ApplyTo & FilterMeasureTech.TimeResolved) != 0)
            {
                if (!isTimeResolved)
                    return true;
                // Time-resolved filters of either type are accepted between 340 and 700 inclusive
                // when the feature is present.
                if (filter.Wavelength >= 340 && filter.Wavelength <= 700)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the slider file written by SaveFilterSliders, named "Filters_" plus the device's
        /// AliasName. Any read error is ignored, but the finally always recomputes the support
        /// flags and reapplies the current sliders, even when the file is missing.
        /// </summary>
        public void LoadFilterSliders()
        {
            try
            {
                string file = string.Format("{0}Filters_{1}.xml", DirectoryLookup.GetFiltersDir, FilterMax.AliasName);
                if (File.Exists(file))
                    FilterMax.FluoroConfig.ReadSlidersXml(file);
            }
            catch
            {
                // do nothing. Allowed to fail.
            }
            finally
            {
                CheckAllSlidesIfFiltersAreSupported();
                SetCurrentSlides();
            }
        }


        /// <summary>
        /// Only a connected device is told which sliders are current; a disconnected one is left
        /// alone.
        /// </summary>
        private void SetCurrentSlides()
        {
            if (!FilterMax.Connected)
                return;
            if (FilterMax.FluoroConfig.EmissionFilters != null)
                FilterMax.FluoroConfig.SetCurrentSlider(FilterMax.Config.EmissionFilters);
            if (FilterMax.FluoroConfig.ExcitationFilters != null)
                FilterMax.FluoroConfig.SetCurrentSlider(FilterMax.Config.ExcitationFilters);
        }

        /// <summary>
        /// Writes both pools to the same per-instrument path that LoadFilterSliders reads. A write
        /// failure is traced and logged and does not reach the caller.
        /// </summary>
        public void SaveFilterSliders()
        {
            try
            {
                FilterMax.FluoroConfig.WriteSlidersXml(string.Format("{0}Filters_{1}.xml", DirectoryLookup.GetFiltersDir, FilterMax.AliasName));
            }
            catch (System.Exception e)
            {
                SmpLogger.Trace(TraceEventId.InstrumentError, "[Instrument] Cannot Save FilterSliders", e.Message);
                ExceptionLogger.LogException(e);
            }
        }


        /// <summary>
        /// The update check runs only after Connect succeeds on an online port, and a failed update
        /// leaves the status Failed. Whatever the outcome, the finally loads sliders and reapplies
        /// the temperature when a device object exists. Only DeviceException is caught: it is
        /// rethrown in automated mode and otherwise ends in ReaderStatus.Failed.
        /// </summary>
        public ReaderStatus Initialize(string communicationName, FilterMaxVersion version)
        {
            try
            {
                Trace.WriteLine("FilterMaxmReader::Initialize().");

                // An existing reader is reused, so a repeated Initialize does not create a second
                // device object.
                if (FilterMax == null)
                    Reader = FiltermaxDetector.GetReaderObject(communicationName, version);

                //only continue if the instrument object has been instantiated
                if (FilterMax != null && FilterMax.CommDevice != null &&
                    FilterMax.CommDevice.State == DeviceStates.Online)
                {
                    // Connect, the update check and the path-check step run under a lock on this
                    // instance, so two Initialize calls on the same reader do not interleave them.
                    lock (this)
                    {
                        FilterMax.Connect();
                        ReaderStatus status = CheckUpdateFwPic(communicationName, version);
                        if (status == ReaderStatus.Ok)
                            CheckPathcheck(version);
                        return status;
                    }    
                }
            }
            catch (DeviceException exc)
            {
                Trace.WriteLine("Error on Connect: " + exc.Message);
                ExceptionLogger.LogException(exc);

                if (IsAutomated)
                    throw; // throw the same exception up
                
            }
            finally
            {
                // This finally also runs after the successful return above, so the slider and
                // temperature setup follows the update check. The update check may have replaced
                // the reader, and the setup then applies to the new one.
                if (FilterMax != null)
                {
                    LoadFilterSliders();
                    LoadDetectedSlider(false);
                    SetTargetTemperature();
                }
            }

            // Reached when the port is not online, no device object could be created, or a
            // DeviceException was swallowed outside automated mode.
            return ReaderStatus.Failed;
        }

        public FilterCarrier GetExcitationFilters()
        {
            if (Config == null || Config.ExcitationFilters == null)
                return null;

            return Config.ExcitationFilters;
        }

        public FilterCarrier GetEmissionFilters()
        {
            if (Config == null || Config.EmissionFilters == null)
                return null;

            return Config.EmissionFilters;
        }

        /// <summary>
        /// The sliders are saved only when the dialog closes with OK. The support flags are
        /// recomputed in either case, because the dialog edits the device configuration directly.
        /// </summary>
        public void ShowSlidersDialog()
        {
            using (MainDeviceSettings dlg = new MainDeviceSettings(DirectAccess))
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ShowSlidersOnly();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    SaveFilterSliders();
                }
            }
            CheckAllSlidesIfFiltersAreSupported();
        }

        /// <summary>
        /// LoadDetectedSlider already recomputes the support flags when it adds a slider, so the
        /// explicit check runs only when nothing was added. The device is refreshed before and
        /// after.
        /// </summary>
        public void OpenCloseDrawerWithFilters()
        {
            DirectAccess.Refresh();
            if (!LoadDetectedSlider(false))
                CheckAllSlidesIfFiltersAreSupported();
            DirectAccess.Refresh();
        }
        /// <summary>
        /// Returns "0" when there is no device. The reply to the "TALL" command is split on ':' and
        /// ' ', and its second token is parsed as a number. When the reply contains both "P1:0" and
        /// "P2:0" and that number is below 33, the result is "0". Otherwise the current controller
        /// temperature is returned with one decimal.
        /// </summary>
        public string GetTargetTemperatureString()
        {
            if (DirectAccess == null)
                return "0";

            string t = DirectAccess.SendCmdWithBusyForm("TALL", 2, 4);
            double temp = 0;
            try
            {
                // A reply with fewer than two tokens throws here, and the empty catch leaves temp
                // at 0.
                double.TryParse(t.Split(':', ' ')[1], out temp);
            }
            catch
            {
            }
            if (t.Contains("P1:0") && t.Contains("P2:0") && temp < 33)
                return "0";

            return TempControlCurrentTemperature.ToString("0.0");

        }

        /// <summary>
        /// Recomputes the support flags for the existing sliders first. The device object is
        /// refreshed again only when a new slider was added.
        /// </summary>
        public void RefreshAndLoadSliders()
        {
            DirectAccess.Refresh();
            CheckAllSlidesIfFiltersAreSupported();
            if (LoadDetectedSlider(false))
                FilterMax.Refresh();

        }

        /// <summary>
        /// supportedTechs must hold at least one element, because its first entry becomes
        /// selectedTech even when no technique yields a method and null is returned. The first
        /// technique whose method is non-null wins.
        /// </summary>
        public IDetectMethod GetFirstCartridgeMethod(
            MeasureTech[] supportedTechs, out MeasureTech selectedTech)
        {
            selectedTech = supportedTechs[0];
            foreach (MeasureTech tech in supportedTechs)
            {
                IDetectMethod method = DirectAccess.GetDetectMethod(tech);
                if (method != null)
                {
                    selectedTech = tech;
                    return method;
                }
            }
            return null;
        }


        /// <summary>
        /// Enable Pathcheck on the FilterMax
        /// </summary>
        /// <param name="version"></param>
        private void CheckPathcheck(FilterMaxVersion version)
        {
            if (version == FilterMaxVersion.F3 || version == FilterMaxVersion.DTX800) return; // Only for A-Type instruments
            if (FilterMax.Config == null) return; // No Config
            if ((FilterMax.FluoroConfig.Features & ReaderFeatures.PathCheck) != 0) return; // Device claims to be capable of PathCheck
            if ((FilterMax.FluoroConfig.Features & ReaderFeatures.AbsorbanceIR) == 0) return; // Device does not have IR support

            // Device has IR -> PC was missed by the Parser.

            try
            {
                // The reply must parse as an integer, and any value below 980 leaves the device
                // unchanged. Any exception in this block is swallowed, so a failure simply leaves
                // path check disabled.
                string t = FilterMax.SendCmdWithBusyForm("PEEREW 116", 2, 4);
                int pf = 0;
                if (!int.TryParse(t, out pf)) return;
                if (pf < 980) return; // Old PIC does not support Pathcheck
                FilterMax.SendCmdWithBusyForm("PEEWRW 116 1005", 2, 4);

                // Set new Pathcheck option
                FilterMax.SetPathcheckFeature();

                // Save features to EEPROM
                FilterMax.SendCmdWithBusyForm("EEWRW 238 " + ((int)FilterMax.FluoroConfig.Features).ToString("0"), 2, 4);
                FilterMax.SendCmdWithBusyForm("EEWRW 248 1555", 2, 4);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing when no temperature controller is installed, so nothing is stored either.
        /// Otherwise the setpoint is applied and saved under keys built from the device name
        /// without spaces. Any value above 0 saves the on flag as true, and 0 or less saves it as
        /// false.
        /// </summary>
        public void SetTargetTemperature(float targetTemp)
        {
            if (!FilterMax.TempControl.Installed)
                return;

            FilterMax.TempControl.SetTemp = targetTemp;
            string name = FilterMax.Name.Replace(" ", "");
            AppSetting.All.Instrument["FilterMaxSetTemperature" + name] = targetTemp;
            bool isOn = targetTemp > 0;
            AppSetting.All.Instrument["FilterMaxSetTemperature" + name + "On"] = isOn;
        }

        /// <summary>
        /// Reapplies the setpoint saved by the float overload. GetTargetTemperature returns 0 when
        /// the value is off or unreadable.
        /// </summary>
        public void SetTargetTemperature()
        {
            double targetTemp = GetTargetTemperature();
            SetTargetTemperature((float)targetTemp);
        }

        public int[] GetCurrentDeviceSliders()
        {
            return DirectAccess.GetCurrentSliders(true);
        }

        /// <summary>
        /// The on flag is true unless the stored text, lower-cased, equals "false", and a missing
        /// flag defaults to false. A stored 37 with the flag on gives 37. The same 37 with the flag
        /// off, or a value that does not parse, gives 0.
        /// </summary>
        public double GetTargetTemperature()
        {
            string name = FilterMax.Name.Replace(" ", "");
            bool targetTemOnOff =
                Boolean.FalseString.ToLower() !=
                AppSetting.All.Instrument["FilterMaxSetTemperature" + name + "On", false].ToString().ToLower();
            string targetTemp = AppSetting.All.Instrument["FilterMaxSetTemperature" + name, 0].ToString();
            double result = 0;
            if (!double.TryParse(targetTemp, out result))
                result = 0;

            if (!targetTemOnOff)
                result = 0;

            return result;

        }

        public override string PICVersion()
        {
            return DirectAccess.FluoroConfig.PICVersion;
        }

        private void StartUpdate(FWTypes fwType, string fileName, int timeout, bool runUpdate)
        {
            // Updates run only when the port is Online; in any other state the call
            // silently does nothing.
            if (FilterMax.CommDevice.State != DeviceStates.Online)
                return;

            //if file does not exist, return
            if (!File.Exists(fileName))
                return;

            // After the optional flash, the timer is started with the given timeout and the UI
            // thread waits for it. Without runUpdate, the method still waits the full timeout.
            BusyDialog bsyDlg = null;
            try
            {
                if (runUpdate)
                    FilterMax.FWUpdate(fwType, fileName);

                // The flag is cleared before Start, so a flag left true by an earlier run cannot
                // end this wait at once.
                _mRestarted = false;
                _mStartUpTimer.Interval = timeout;
                _mStartUpTimer.Start();
                Trace.WriteLine("FW finished. Restarting Instrument: " + DateTime.Now.ToLongTimeString());

                // The step count is the timeout divided by the 250 ms poll interval, so the bar
                // fills as the timer expires. For example, 25000 ms gives 100 steps.
                bsyDlg = new BusyDialog((int)(_mStartUpTimer.Interval / 250), true);
                bsyDlg.DisplayText = "Initializing Instrument. Please wait...";

                do
                {
                    Application.DoEvents(); // must do this otherwise BusyDlg will not close and you can't Stop
                    System.Threading.Thread.Sleep(250);
                    bsyDlg.PerformStep();
                } while (_mRestarted == false);
            }
            catch (Apex.Extensibility.Device.DeviceException exc)
            {
                // A device error is shown through the device and a general error through a message
                // box. Both are logged and not rethrown, so CheckUpdateFwPic continues with
                // reconnecting.
                FilterMax.ShowError(exc);
                ExceptionLogger.LogException(exc);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                ExceptionLogger.LogException(exc);
            }
            finally
            {
                // Stopping the timer here means a failed update cannot leave it running to set the
                // flag later.
                _mStartUpTimer.Stop();
                if (bsyDlg != null)
                {
                    bsyDlg.Close();
                    bsyDlg.Dispose();
                }
            }
        }

        private void StartUpTimerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {
            _mStartUpTimer.Stop();
            Trace.WriteLine("StartUpTimer elapsed. Instrument initialization finished! " + DateTime.Now.ToLongTimeString());

            _mRestarted = true; // just an assumption. We can't be sure if the instrument really finished its start up
        }

        /// <summary>
        /// Check if Firmware or PIC upgrade is needed
        /// </summary>
        /// <param name="communicationName"></param>
        /// <param name="version"></param>
        private ReaderStatus CheckUpdateFwPic(string communicationName, FilterMaxVersion version)
        {
            // Returns Ok without any check in automated mode, and also when the configuration
            // names no minimum firmware version.
            if (!FilterMax.Connected)
                return ReaderStatus.Failed;

            if (IsAutomated) return ReaderStatus.Ok;

            AddVersionInfo();
            if (string.IsNullOrEmpty(_mMinFw)) return ReaderStatus.Ok; // no upgrade file present

            // A true result from CompareFWVersions for the device's version against the minimum is
            // taken as needing that update. The PIC check is skipped when no PIC minimum is
            // configured.
            bool needFwUpdate = !string.IsNullOrEmpty(_mMinFw) && CompareFWVersions(Config.FWVersion, _mMinFw); // FW update needed
            bool needPicUpdate = !string.IsNullOrEmpty(_mMinPic) && CompareFWVersions(Config.PICVersion, _mMinPic); // PIC update needed
            bool needEepromUpdate = this.CheckIfEEPROMUpdateNeeded(); // EEPROM update needed

            if (!needFwUpdate && !needPicUpdate && !needEepromUpdate)
            {
                Trace.WriteLine("No instrument update needed. Firmware and PIC up to date.");
                return ReaderStatus.Ok; // nothing to do
            }
            // Builds the part list for the prompt, joined by " and ". Firmware and PIC give
            // "Instrument and PIC" with the localized names.
            string instrumentNeedsUpdate = "";
            if (needFwUpdate)
                instrumentNeedsUpdate += Nordanix.ResourceReader.Resources.Text.GetText("Instrument");
            if (needPicUpdate)
                instrumentNeedsUpdate += string.Format("{0}{1}", (instrumentNeedsUpdate.Length > 0) ? " and " : "",
                                                       Nordanix.ResourceReader.Resources.Text.GetText("PIC"));

            if (needEepromUpdate)
                instrumentNeedsUpdate += string.Format("{0}{1}", (instrumentNeedsUpdate.Length > 0) ? " and " : "",
                                                       Nordanix.ResourceReader.Resources.Text.GetText("EEPROM"));

            // The prompt defaults to Cancel. Any answer other than OK disconnects the device and
            // returns Failed without updating anything.
            if (MessageBoxResult.OK !=
                MessageBox.Show(string.Format(Nordanix.ResourceReader.Resources.Text.GetText("InstrumentNeedsNewFirmware"), instrumentNeedsUpdate),
                                Nordanix.ResourceReader.Resources.Text.GetText("Update"), MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.Cancel
                    ))
            // user does not want to update 
            {
                SmpLogger.Trace(TraceEventId.InstrumentError, "[Instrument] User canceled upgrading Firmware or PIC", "");
                FilterMax.Disconnect();
                return ReaderStatus.Failed;
            }


            try
            {
                //update Firmware
                if (needFwUpdate)
                {
                    SmpLogger.Trace(TraceEventId.InstrumentInitialize, "[Instrument] FilterMax needs new Firmware.",
                                                string.Format("Current: {0}, new: {1}", Config.FWVersion, _mMinFw));
                    // Firmware is updated before the PIC, and each update is followed by
                    // disconnecting and recreating the reader. The PIC check uses the version read
                    // before the firmware update, and later steps use the new reader object.
                    StartUpdate(FWTypes.Instrument, _mFileFw, 25000, true);
                    GetReaderAfterUpdate(communicationName, version);
                }
                //update PIC processor
                if (needPicUpdate)
                {
                    SmpLogger.Trace(TraceEventId.InstrumentInitialize, "[Instrument] FilterMax needs new PIC.",
                                                string.Format("Current: {0}, new: {1}", Config.PICVersion, _mMinPic));
                    StartUpdate(FWTypes.PIC, _mFilePic, 20000, true);
                    GetReaderAfterUpdate(communicationName, version);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogger.LogException(exc);
                MessageBox.Show(exc.Message, "Error");
                FilterMax.Disconnect();
                return ReaderStatus.Failed;
            }

            //update EEPROM Data
            if (needEepromUpdate)
            {
                // The EEPROM update runs after any reconnect, on the current reader, and that
                // reader is initialized again afterwards. An EEPROM failure is only traced and
                // logged, and the status stays Ok.
                try
                {
                    SmpLogger.Trace(TraceEventId.InstrumentInitialize, "[Instrument] Paradigm needs new EEPROM Update.", "");
                    var eeprom = new Eeprom(Reader);
                    string info = eeprom.UpdateAllEepromUnits(new EepromArgs(_fileEEPROM), true);
                    SmpLogger.Trace(TraceEventId.InstrumentInitialize, "[Instrument] Paradigm needs new EEPROM Update.", info);

                    Reader.Initialize();
                }
                catch (Exception exc)
                {
                    SmpLogger.Trace(TraceEventId.InstrumentError, "[Instrument] Error downloading EEPROM.", exc.Message);
                    ExceptionLogger.LogException(exc);
                }
            }

            return ReaderStatus.Ok;
        }

        private bool CheckIfEEPROMUpdateNeeded()
        {
            var eeprom = new Eeprom(Reader);
            return eeprom.EepromUpdateIsNeeded(new EepromArgs(_fileEEPROM));
        }

        /// <summary>
        /// Performs exactly four progress steps, matching the dialog's count of 4. Every failure is
        /// traced and logged and never reaches the caller, so the caller carries on with whatever
        /// reader exists afterwards.
        /// </summary>
        private void GetReaderAfterUpdate(string communicationName, FilterMaxVersion version)
        {
            BusyDialog busyDlg = null;
            try
            {
                busyDlg = new BusyDialog(4, true) {DisplayText = "Disconnecting Instrument..."};
                busyDlg.PerformStep();
                FilterMax.Disconnect();
                Trace.WriteLine("Instrument Disconnected!");
                System.Threading.Thread.Sleep(100);
                // Uninitialize also stops the restart timer and disconnects again.
                this.Uninitialize();
                Trace.WriteLine("Instrument Uninitialize!");
                System.Threading.Thread.Sleep(100);
                // The detector's reader is cleared so that GetReaderObject builds a new device
                // object instead of returning the one from before the update.
                FiltermaxDetector.Reader = null;
                Trace.WriteLine("Set mFilterMax = null!");

                busyDlg.DisplayText = "Getting Instrument configuration...";
                busyDlg.PerformStep();
                // Up to 15 attempts are made while no reader is obtained. If all of them give
                // null, the Connect below throws and the catch logs it.
                int i = 0;
                do
                {
                    Trace.WriteLine("Running GetReaderObject to create Instrument: " + ++i);
                    Reader = FiltermaxDetector.GetReaderObject(communicationName, version);
                } while (FilterMax == null && i < 15);
                Trace.WriteLine("Instrument created!");
                System.Threading.Thread.Sleep(100);

                busyDlg.DisplayText = "Connecting to Instrument...";
                busyDlg.PerformStep();
                FilterMax.Connect();

                busyDlg.DisplayText = "Done.";
                busyDlg.PerformStep();
                Trace.WriteLine("Done.");
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Error: " + exc.Message);
                ExceptionLogger.LogException(exc);
            }
            finally
            {
                if (busyDlg != null)
                {
                    busyDlg.Close();
                    busyDlg.Dispose();
                }
            }
        }

        /// <summary>
        /// Takes a fresh method from the device for the same technique and copies the source's
        /// type, audit fields and parameter values into it. Any exception during the copy returns
        /// null instead.
        /// </summary>
        public IDetectMethod CopyOfDetectionMethod(IDetectMethod original)
        {
            IDetectMethod methodDestination = FilterMax.GetDetectMethod(original.MeasTech);
            try
            {
                InitializeMethod(original, methodDestination, true);

                return methodDestination;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Parameters are copied by index, so the destination needs at least as many parameters as
        /// the source. The flag chooses ForceAssignment over the Value setter, and
        /// CopyOfDetectionMethod always passes true.
        /// </summary>
        private void InitializeMethod(IDetectMethod source, IDetectMethod destination, bool forceParameterAssignment)
        {
            destination.MeasType = source.MeasType;
            destination.DateCreated = source.DateCreated;
            destination.DateEdited = source.DateEdited;
            destination.UserCreated = source.UserCreated;
            destination.UserEdited = source.UserEdited;

            for (int i = 0; i < source.Parameters.Length; i++)
            {
                if (forceParameterAssignment)
                    destination.Parameters[i].ForceAssignment(source.Parameters[i].Value);
                else
                    destination.Parameters[i].Value = source.Parameters[i].Value;
            }
        }

        /// <summary>
        /// Returns false with an empty list when neither pool has a named slider. Absorbance
        /// settings check only the excitation pool, and other settings check each positive slide ID
        /// against its pool. For example, excitation 3 undefined and emission 0 gives the list {3}
        /// and false.
        /// </summary>
        public bool AreSelectedSlidesDefined(IParadigmFilterMaxReaderSettings filtermaxSettings, out List<int> undefinedSlides)
        {
            undefinedSlides = new List<int>();

            if (GetEmissionSliders(false).Length == 0 && GetExcitationSliders(false).Length == 0)
                return false;

            if (filtermaxSettings.WavelengthSettings is FilterMaxAbsorbanceWavelengthSettings)
            {
                FilterMaxAbsorbanceWavelengthSettings settings =
                    filtermaxSettings.WavelengthSettings as FilterMaxAbsorbanceWavelengthSettings;

                if (FilterMax.Config.ExCarrierPool.IsIdFree(settings.FilterSlide))
                    undefinedSlides.Add(settings.FilterSlide);
            }
            else
            {
                // Non-absorbance settings must be FilterMaxWavelengthSettings. The as-cast gives
                // null for any other type, and the next access then throws.
                FilterMaxWavelengthSettings settings = filtermaxSettings.WavelengthSettings as FilterMaxWavelengthSettings;

                if (settings.ExFilterSlide > 0)
                {
                    if (FilterMax.Config.ExCarrierPool.IsIdFree(settings.ExFilterSlide))
                        undefinedSlides.Add(settings.ExFilterSlide);
                }

                if (settings.EmFilterSlide > 0)
                {
                    if (FilterMax.Config.EmCarrierPool.IsIdFree(settings.EmFilterSlide))
                        undefinedSlides.Add(settings.EmFilterSlide);
                }
            }

            return undefinedSlides.Count == 0;
        }

        /// <summary>
        /// Exactly two IDs fill the plural message and exactly one fills the singular. Any other
        /// count, including none, returns the singular resource text without formatting.
        /// </summary>
        public string GetSlidesUndefinedMessage(IEnumerable<int> undefinedSlides)
        {
            if (undefinedSlides.Count() == 2)
                return string.Format(Resources.FiltersMissing, undefinedSlides.ElementAtOrDefault(0), undefinedSlides.ElementAtOrDefault(1));
            if (undefinedSlides.Count() == 1)
                return string.Format(Resources.FilterMissing, undefinedSlides.ElementAtOrDefault(0));

            return Resources.FilterMissing;
        }

        /// <summary>
        /// Each call builds a new read object bound to this reader, the given settings and the data
        /// callback.
        /// </summary>
        public IFilterMaxRead SetupNewRead(FilterMaxSettings filtermaxSettings, IDataReady dataReady)
        {
            return new FilterMaxRead(this, filtermaxSettings, dataReady);
        }

        public bool AreExcitationFiltersInserted()
        {
            if (Config == null || Config.ExcitationFilters == null)
                return false;

            return Config.ExcitationFilters.Inserted;
        }

        public bool AreEmissionFiltersInserted()
        {
            if (Config == null || Config.EmissionFilters == null)
                return false;

            return Config.EmissionFilters.Inserted;
        }

        /// <summary>
        /// The shaker comes from the current device object, so it follows the reader that is
        /// recreated after an update.
        /// </summary>
        protected override Shaker Shaker
        {
            get { return FilterMax.Shaker; }
        }

        public void EjectExcitationFilters()
        {
            DirectAccess.EjectExcitationFilters();
        }

        public void LoadExcitationFilters()
        {
            DirectAccess.LoadExcitationFilters();
        }

        public void LoadEmissionFilters()
        {
            DirectAccess.LoadEmissionFilters();
        }

        public void EjectEmissionFilters()
        {
            DirectAccess.EjectEmissionFilters();
        }
    }
}
