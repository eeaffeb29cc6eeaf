using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Apex.Device.Filters;
using Apex.Extensibility.Device;

namespace Apex.Device.Methods
{
   /// <summary>
   /// Chooses between the monochromator (Mono) and the filter sliders (Filter) for the excitation
   /// and the emission path of a Gimli method, and builds the wavelength parts of its commands.
   /// A path without wavelength parameters (the excitation of luminescence) supports no source.
   /// </summary>
   public class AdvancedWavelengthSelector : IAdvancedWavelengthSelector
   {
      // Gimli slots: top monochromator 1, filter module 4, bottom monochromator 7.
      private const int TopMonoSlot = 1;
      private const int ModuleSlot = 4;
      private const int BottomMonoSlot = 7;

      private readonly List<MethodParameter> mExcitationWavelengths;
      private readonly List<MethodParameter> mEmissionWavelengths;
      private readonly FilterMeasureTech mTech;
      private readonly bool mSupportsSliders;
      private readonly bool mPreferFilters;
      private FilterCarrier mExFilters;
      private FilterCarrier mEmFilters;

      /// <summary>
      /// Creates the selector for the given wavelength parameters. With preferFilters the filter
      /// source is chosen as soon as filters for the technique are installed; otherwise the
      /// monochromator is. The method's FilterCarrier parameter is passed along but not needed here.
      /// </summary>
      public static IAdvancedWavelengthSelector Generate(List<MethodParameter> excitationWavelengths, List<MethodParameter> emissionWavelengths,
         MethodParameter filterCarrier, FilterMeasureTech tech, bool supportsSliders, bool preferFilters = false)
      {
         return new AdvancedWavelengthSelector(excitationWavelengths, emissionWavelengths, filterCarrier, tech, supportsSliders, preferFilters);
      }

      private AdvancedWavelengthSelector(List<MethodParameter> excitationWavelengths, List<MethodParameter> emissionWavelengths,
         MethodParameter filterCarrier, FilterMeasureTech tech, bool supportsSliders, bool preferFilters)
      {
         mExcitationWavelengths = excitationWavelengths;
         mEmissionWavelengths = emissionWavelengths;
         mTech = tech;
         mSupportsSliders = supportsSliders;
         mPreferFilters = preferFilters;
         SelectedExcitationSource = DefaultSource(SupportedExcitationSources);
         SelectedEmissionSource = DefaultSource(SupportedEmissionSources);
      }

      public WavelengthSource SelectedExcitationSource { get; private set; }

      public WavelengthSource SelectedEmissionSource { get; private set; }

      public IEnumerable<WavelengthSource> SupportedExcitationSources
      {
         get { return GetSupportedSources(mExcitationWavelengths, mExFilters); }
      }

      public IEnumerable<WavelengthSource> SupportedEmissionSources
      {
         get { return GetSupportedSources(mEmissionWavelengths, mEmFilters); }
      }

      public PolarizationFilm PolarizationPriority { get; set; }

      public event EventHandler<WavelengthSource> ExcitationSourceChanged;

      public event EventHandler<WavelengthSource> EmissionSourceChanged;

      public void ChangeExcitationSource(WavelengthSource ws)
      {
         if (SelectedExcitationSource == ws)
            return;
         SelectedExcitationSource = ws;
         ExcitationSourceChanged?.Invoke(this, ws);
      }

      public void ChangeEmissionSource(WavelengthSource ws)
      {
         if (SelectedEmissionSource == ws)
            return;
         SelectedEmissionSource = ws;
         EmissionSourceChanged?.Invoke(this, ws);
      }

      /// <summary>
      /// Takes the installed filter carriers and chooses the default source of each path again,
      /// raising the change events where the source changes.
      /// </summary>
      public void SetFilterSource(FilterCarrier exFilters, FilterCarrier emFilters)
      {
         mExFilters = exFilters;
         mEmFilters = emFilters;
         ChangeExcitationSource(DefaultSource(SupportedExcitationSources));
         ChangeEmissionSource(DefaultSource(SupportedEmissionSources));
      }

      /// <summary>
      /// One-based slider positions of the first excitation and emission filter, 0 for a path
      /// that does not read through a filter, e.g. "3 5".
      /// </summary>
      public string GetCommandPartForFilterPosition()
      {
         return string.Format(CultureInfo.InvariantCulture, "{0} {1}",
            FilterPosition(SelectedExcitationSource, mExcitationWavelengths, mExFilters),
            FilterPosition(SelectedEmissionSource, mEmissionWavelengths, mEmFilters));
      }

      /// <summary>
      /// The number of wavelengths that follow, then for each of the nrOfWavelength pairs its
      /// excitation and its emission wavelength, e.g. "2 485 535". A path without parameters adds
      /// nothing. For FRET the single excitation is repeated before every emission.
      /// </summary>
      public string GetCommandPartForFilterValues(int nrOfWavelength, bool isFret = false)
      {
         var values = new List<string>();
         for (int i = 0; i < nrOfWavelength; i++)
         {
            int exIndex = isFret ? 0 : i;
            if (exIndex < mExcitationWavelengths.Count)
               values.Add(MeasFilter.Parse(mExcitationWavelengths[exIndex]));
            if (i < mEmissionWavelengths.Count)
               values.Add(MeasFilter.Parse(mEmissionWavelengths[i]));
         }
         return string.Format(CultureInfo.InvariantCulture, "{0} {1}", values.Count, string.Join(" ", values));
      }

      /// <summary>
      /// The slot that reads the light and a 0: the bottom monochromator for bottom reads, the
      /// filter module for top reads through an emission filter, else the top monochromator.
      /// </summary>
      public string GetCommandPartForCartridgeSelection(bool isTopRead)
      {
         int slot = !isTopRead ? BottomMonoSlot : (SelectedEmissionSource == WavelengthSource.Filter ? ModuleSlot : TopMonoSlot);
         return string.Format(CultureInfo.InvariantCulture, "{0} 0", slot);
      }

      /// <summary>
      /// No source without wavelengths; the monochromator except for polarization, which needs
      /// the polarization films of the filters; the filters where sliders are supported and a
      /// filter for the technique is installed.
      /// </summary>
      private IEnumerable<WavelengthSource> GetSupportedSources(List<MethodParameter> wavelengths, FilterCarrier filters)
      {
         var sources = new List<WavelengthSource>();
         if (wavelengths.Count == 0)
            return sources;
         if (mTech != FilterMeasureTech.Polarization)
            sources.Add(WavelengthSource.Mono);
         if (mSupportsSliders && filters != null && filters.GetWavelengthArray(mTech).Length > 0)
            sources.Add(WavelengthSource.Filter);
         return sources;
      }

      private WavelengthSource DefaultSource(IEnumerable<WavelengthSource> supported)
      {
         if (mPreferFilters && supported.Contains(WavelengthSource.Filter))
            return WavelengthSource.Filter;
         return supported.Any() ? supported.First() : WavelengthSource.None;
      }

      private int FilterPosition(WavelengthSource source, List<MethodParameter> wavelengths, FilterCarrier filters)
      {
         if (source != WavelengthSource.Filter || wavelengths.Count == 0)
            return 0;
         return filters.IndexOf(MeasFilter.Parse(wavelengths[0]), mTech) + 1;
      }
   }
}
