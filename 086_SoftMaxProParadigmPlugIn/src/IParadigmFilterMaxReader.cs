/*
 * Adds method-level queries to IMultiModeReader. It answers whether the given settings let a
 * method change read height, lists the plate orientations supported for a processing mode and
 * technique, finds a method compatible with wavelength settings, and creates a method from a
 * cartridge or slide name.
 */
using System.Collections.Generic;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IParadigmFilterMaxReader : IMultiModeReader
    {
        bool CanMethodChangeReadHeight(IMultimodeSettings pdmSettings, IDetectMethod method);
        List<PlateOrientation> GetSupportedPlateOrientations(ProcModes procMode, MeasureTech measureTech);
        IDetectMethod GetCompatibleMethod(ParadigmWavelengthSettings wlSettings, MeasureTech technique);
        IDetectMethod CreateDetectionMethod(string cartridgeOrSlide, IMultimodeSettings readerSettings);
    }
}
