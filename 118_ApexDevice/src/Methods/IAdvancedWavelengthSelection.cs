using System;
using System.Collections.Generic;
using Apex.Device.Filters;

namespace Apex.Device.Methods
{
   /// <summary>
   /// Gives the selector that chooses mono or filter sources for excitation and emission.
   /// </summary>
   public interface IAdvancedWavelengthSelection
   {
      IAdvancedWavelengthSelector GetSelector();
   }

   /// <summary>
   /// Advanced Wavelength selector allows you to set different wavelength sources for excitation and emission
   /// </summary>
   public interface IAdvancedWavelengthSelector
   {

      /// <summary>
      /// This property returns the current selected wavelength source for excitation
      /// </summary>
      WavelengthSource SelectedExcitationSource { get; }

      // if there is none selected only the supported ones will be returned without the none source.
      IEnumerable<WavelengthSource> SupportedExcitationSources { get; }

      /// <summary>
      /// Calling this selects the wavelength source for excitation wavelengths for the whole instrument
      /// </summary>
      /// <param name="ws">The wavelength source to select.</param>
      void ChangeExcitationSource(WavelengthSource ws);

      /// <summary>
      /// This property returns the current selected wavelength source for emission
      /// </summary>
      WavelengthSource SelectedEmissionSource { get; }

      // if there is none selected only the supported ones will be returned without the none source.
      IEnumerable<WavelengthSource> SupportedEmissionSources { get; }

      /// <summary>
      /// Calling this selects the wavelength source for emission wavelengths for the whole instrument
      /// </summary>
      /// <param name="ws"></param>
      void ChangeEmissionSource(WavelengthSource ws);

      /// <summary>
      /// Supplies the excitation and emission filter carriers used when the source is Filter.
      /// </summary>
      void SetFilterSource(FilterCarrier exFilters, FilterCarrier emFilters);

      /// <summary>
      /// Returns the command part that is needed for setting the filter cartridge carrier tray
      /// position in the FX command. Must not contain or start with : or space
      /// </summary>
      string GetCommandPartForFilterPosition();

      /// <summary>
      /// For setting the filter value (wavelength) in the FX command
      /// Must not contain or start with : or space
      /// </summary>
      string GetCommandPartForFilterValues(int nrOfWavelength, bool isFret = false);

      /// <summary>
      /// For setting the ZX command for cartridge selection The parameter "isTopRead" comes from the CartridgeKeeper field isTopCartridgeSelected
      /// </summary>
      /// <param name="isTopRead"></param>
      /// <returns></returns>
      string GetCommandPartForCartridgeSelection(bool isTopRead);

      // this returns polarization priority for supported filter
      PolarizationFilm PolarizationPriority { get; set; }

      /// <summary>
      /// These events carry the newly selected source as their argument.
      /// </summary>
      event EventHandler<WavelengthSource> ExcitationSourceChanged;

      event EventHandler<WavelengthSource> EmissionSourceChanged;

   }

   /// <summary>
   /// None is the last member, so Mono (0) is the default value.
   /// </summary>
   public enum WavelengthSource
   {
      Mono,
      Filter,
      None,
       // Names the Paradigm plug-in (086) uses.
       External = 4
   }

}
