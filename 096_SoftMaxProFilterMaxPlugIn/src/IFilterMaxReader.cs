using System;
using System.Collections.Generic;
using Apex.Device;
using Apex.Device.Filters;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.FilterMaxPlugIn
{
    /// <summary>
    /// Values start at 0 in this order; reordering changes stored or compared numbers.
    /// </summary>
    public enum FilterMaxVersion
    {
        F3 = 0,
        F5,
        DTX800,
        DTX880,
        // Names FilterMaxReaderModel.GetCompatibleVersion uses.
        F5_81_FP,
        None
    }

    /// <summary>
    /// Reader contract used by the plugin; one object may be live or offline, as built by
    /// FiltermaxDetector.
    /// </summary>
    public interface IFilterMaxReader : IParadigmFilterMaxReader, IMultiModeReader
    {
        /// <summary>
        /// Method to eject excitation filters
        /// </summary>
        void EjectExcitationFilters();
        /// <summary>
        /// Method to load excitation filters
        /// </summary>
        void LoadExcitationFilters();
        /// <summary>
        /// method to load emission filters
        /// </summary>
        void LoadEmissionFilters();
        /// <summary>
        /// method to eject emission filters
        /// </summary>
        void EjectEmissionFilters();

        /// <summary>
        /// Returns whether the EM filter slider is present or not.
        /// </summary>
        /// <returns>true if it is loaded, false otherwise</returns>
        bool IsEmissionFilterSliderLoaded();

        /// <summary>
        /// Uninitialize the reader - set the reader to null
        /// </summary>
        void Uninitialize();
        /// <summary>
        /// Flag indicating if the plugIn is in automated mode.
        /// </summary>
        bool IsAutomated { get; set; }
        /// <summary>
        /// get the present slide
        /// </summary>
        bool LoadDetectedSlider(bool silent);

        /// <summary>
        /// True when the excitation slider is present in the drawer.
        /// </summary>
        bool IsExcitationFilterSliderLoaded();
        /// <summary>
        /// Returns the temperature the reader is set to reach, not the current reading.
        /// </summary>
        double GetTargetTemperature();

        /// <summary>
        /// Overload without a value; the value it uses comes from the implementation.
        /// </summary>
        void SetTargetTemperature();

        /// <summary>
        /// Ids of the sliders the device currently reports.
        /// </summary>
        int[] GetCurrentDeviceSliders();
        void OpenDrawer();
        //Open drawer and lock 
        void OpenDrawer(int xPosition, int yPosition, bool locked);
        void CloseDrawer();
        /// <summary>
        /// Returns a method adjusted for optimization; microplate selects plate rather than other
        /// formats.
        /// </summary>
        IDetectMethod GetMethodForOptimization(IDetectMethod method, bool microplate);
        /// <summary>
        /// Target temperature as a float, unlike the double returned by GetTargetTemperature.
        /// </summary>
        void SetTargetTemperature(float targetTemp);
        //load sliders(both filters)
        void LoadFilterSliders();

        /// <summary>
        /// Detect FilterMax-F3/F5 and create the reader instance.
        /// </summary>
        /// <param name="communicationName">Communication name</param>
        /// <param name="version">FilterMax version, (F3 or F5, DTX800, or DTX880)</param>
        /// <returns>ReaderStatus reason</returns>
        ReaderStatus Initialize(string communicationName, FilterMaxVersion version);

        /// <summary>
        /// Returns the set of excitation filters.
        /// </summary>
        /// <returns> Filter Carrier </returns>
        FilterCarrier GetExcitationFilters();

        /// <summary>
        /// Returns the set of emission filters.
        /// </summary>
        /// <returns> Filter Carrier </returns>
        FilterCarrier GetEmissionFilters();

        /// <summary>
        /// Show the filters - EM/EX dialog.
        /// </summary>
        void ShowSlidersDialog();

        /// <summary>
        /// Open/Close the drawer and show a message
        /// </summary>
        void OpenCloseDrawerWithFilters();

        /// <summary>
        /// Target temperature formatted for display.
        /// </summary>
        string GetTargetTemperatureString();

        /// <summary>
        /// Refresh the device state and reload the sliders.
        /// </summary>
        void RefreshAndLoadSliders();

        /// <summary>
        /// implementing interface for PlotReading Detect method based on first registered Cartridge.
        /// </summary>
        IDetectMethod GetFirstCartridgeMethod(MeasureTech[] supportedTechs, out MeasureTech selectedTech);

        /// <summary>
        /// Return all methods/techniques registered for this instrument
        /// </summary>
        IDetectMethod[] GetAllMethods();

        /// <summary>
        /// Returns the Detect method based on given measurement technique.
        /// </summary>
        IDetectMethod GetDetectMethod(MeasureTech techn);

        /// <summary>
        /// Checks if the slides needed for this method are loaded.
        /// </summary>
        /// <param name="readMethod">sets fluorescence technique</param>
        Exception CheckSlidesInserted(IDetectMethod readMethod);

        /// <summary>
        /// Returns if the slides on the excitation side are inserted.
        /// </summary>
        bool AreExcitationSlidersPresent();

        /// <summary>
        /// Returns if the slides on the emission side are inserted.
        /// </summary>
        bool AreEmissionSlidersPresent();

        /// <summary>
        /// Returns whether fluorescence intensity bottom reading is supported.
        /// </summary>
        bool IsFluorescenceIntensityBottomSupported();

        /// <summary>
        /// All measurement techniques this instrument offers.
        /// </summary>
        MeasureTech[] GetAllTechniques();

        /// <summary>
        /// returns if the settings contain exactly the same set of slides.
        /// </summary>
        /// <param name="filtermaxSettings">filtermax settings</param>
        /// <param name="undefinedSlides">list of undefined slides</param>
        /// <returns>Returns true if they are same</returns>
        bool AreSelectedSlidesDefined(IParadigmFilterMaxReaderSettings filtermaxSettings, out List<int> undefinedSlides);

        /// <summary>
        /// Creates undefined slide message
        /// </summary>
        /// <param name="undefinedSlides">list of undefined slides</param>
        /// <returns>The undefined slide message.</returns>
        string GetSlidesUndefinedMessage(IEnumerable<int> undefinedSlides);

        /// <summary>
        /// Setup filtermax settings before starting read
        /// </summary>
        /// <param name="filtermaxSettings">contains filtermax settings</param>
        /// <param name="dataReady">contains IDataReady which will get notification when reading has completed</param>
        IFilterMaxRead SetupNewRead(FilterMaxSettings filtermaxSettings, IDataReady dataReady);

        /// <summary>
        /// are the excitation filters inserted
        /// </summary>
        bool AreExcitationFiltersInserted();

        /// <summary>
        /// are the emission filters inserted
        /// </summary>
        bool AreEmissionFiltersInserted();

        /// <summary>
        /// Id of the emission filter currently in use.
        /// </summary>
        int EmissionFilterID();
        /// <summary>
        /// Id of the excitation filter currently in use.
        /// </summary>
        int ExcitationFilterID();

        /// <summary>
        /// provide access to the filtermax object
        /// </summary>
        Fluoro DirectAccess { get;}
        /// <summary>
        /// Creates detection method from the given settings
        /// </summary>
        /// <param name="readerSettings">read settings</param>
        /// <returns>Created method</returns>
        IDetectMethod CreateDetectionMethod(IMultimodeSettings readerSettings);
    }
}
