using System;
using System.Collections.ObjectModel;
using System.Linq;
using Apex.Extensibility.Interfaces;
using Apex.Device.Methods;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersiD5.Settings;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using SoftMaxPro.ReadersiD5.SettingsUI;
using Apex.Extensibility.Utils;
using SoftMaxPro.ParadigmPlugIn.Utilities;

namespace SoftMaxPro.ReadersiD5.SettingsViewController
{
   /// <summary>
   /// iD5 wavelength settings
   /// </summary>
   public class ReadersiD5WavelengthSettingsViewModel : ParadigmTuneWavelengthSettingsViewModel
   {
      /// <summary>
      /// Holds the cutoff / emission filters available for this cartridge
      /// </summary>
      private ObservableCollection<String> mExFilters = null;
      private ObservableCollection<String> mEmFilters = null;

      /// <summary>
      /// Holds the instance of the iD5 wavelength settings instance
      /// </summary>
      private ReadersiD5WavelengthSettings mWlSettings = null;

      /// <summary>
      /// Hold the reference to the advanced wavelength selector interface that allows for the switch between Mono and Filter wavelength sources
      /// </summary>
      private IAdvancedWavelengthSelector mSelector = null;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="model"></param>
      public ReadersiD5WavelengthSettingsViewModel(ParadigmSettingsPaneViewModel model)
         : base(model)
      {
         mWlSettings = mViewModel.CurrentSettings.WavelengthSettings as ReadersiD5WavelengthSettings;

         // The bandwidth is fixed, so override it here
         mWlSettings.BandwidthSettings = new ParadigmBandwidthSettings();
         if (mWlSettings.IsFP)
            mWlSettings.WavelengthPairsSupported = new int[] { 1 }; // fp is always one pair

         // mMethod must exist before the source checks below and before ExFilters/EmFilters are
         // first read, because both lists are built lazily from its parameters.
         mMethod = model.CurrentSettings.ParadigmReader.CreateDetectionMethod(model.CurrentSettings.SelectedCartridge, model.CurrentSettings);

         // Enable the visiburlity of the number of wavelength pairs control
         NrOfWavelengthPairsSelected = mTuneWlSettings.NrOfWavelengthPairs;

         // Without a selector (method not IAdvancedWavelengthSelection) mSelector stays null, and
         // the *MonoSupported getters would then throw when read.
         IAdvancedWavelengthSelection selection = mMethod as IAdvancedWavelengthSelection;
         if (selection != null)
         {
            mSelector = selection.GetSelector();

            // Forces the stored source onto one the cartridge actually offers; the property
            // setters are used so filter selections are snapped to valid entries and min/max
            // limits are recalculated.
            if (!ExcitationMonoSupported && mWlSettings.UseExcitationFilter == WavelengthSource.Mono)
               UseExcitationFilter = true;

            if (!ExcitationFilterSupported && mWlSettings.UseExcitationFilter == WavelengthSource.Filter)
               UseExcitationFilter = false;

            if (!EmissionMonoSupported && mWlSettings.UseEmissionFilter == WavelengthSource.Mono)
               UseEmissionFilter = true;

            if (!EmissionFilterSupported && mWlSettings.UseEmissionFilter == WavelengthSource.Filter)
               UseEmissionFilter = false;
         }

         // Runs last so limits reflect the sources corrected above.
         UpdateMinMaxValues();
      }

      /// <summary>
      /// Get / set the number of wavelength pairs. Newly added pairs start with the first filter
      /// or with the wavelength of pair #1.
      /// </summary>
      public override int NrOfWavelengthPairsSelected
      {
         get
         {
            return base.NrOfWavelengthPairsSelected;
         }
         set
         {
            int previousSelection = base.NrOfWavelengthPairsSelected;
            base.NrOfWavelengthPairsSelected = value;

            // Each block runs only when the count crosses its threshold upward, so pairs that
            // already existed keep their values; shrinking the count never resets anything. Going
            // from 1 to 4 fills pairs 2, 3 and 4 in one call.
            if (value > 1 && previousSelection < 2)
            {
               if (UseExcitationFilter)
               {
                  // For FilterMax use filter selection
                  SelectedExFilter2 = ExFilters[0];

                  OnPropertyChanged("SelectedExFilter2");
               }
               else
               {
                  // For mono set value to the same wavelength as WL pair #1
                  Excitation2 = Excitation;

                  OnPropertyChanged("Excitation2");
               }

               if (UseEmissionFilter)
               {
                  // For FilterMax use filter selection
                  SelectedEmFilter2 = EmFilters[0];

                  OnPropertyChanged("SelectedEmFilter2");
               }
               else
               {
                  // For mono set to the same wavelength as WL pair #1
                  Emission2 = Emission;

                  OnPropertyChanged("Emission2");
               }
            }

            if (value > 2 && previousSelection < 3)
            {
               if (UseExcitationFilter)
               {
                  // For FilterMax use filter selection
                  SelectedExFilter3 = ExFilters[0];

                  OnPropertyChanged("SelectedExFilter3");
               }
               else
               {
                  // For mono set value to the same wavelength as WL pair #1
                  Excitation3 = Excitation;

                  OnPropertyChanged("Excitation3");
               }

               if (UseEmissionFilter)
               {
                  // For FilterMax use filter selection
                  SelectedEmFilter3 = EmFilters[0];

                  OnPropertyChanged("SelectedEmFilter3");
               }
               else
               {
                  // For mono set to the same wavelength as WL pair #1
                  Emission3 = Emission;

                  OnPropertyChanged("Emission3");
               }
            }

            if (value > 3 && previousSelection < 4)
            {
               if (UseExcitationFilter)
               {
                  // For FilterMax use filter selection
                  SelectedExFilter4 = ExFilters[0];

                  OnPropertyChanged("SelectedExFilter4");
               }
               else
               {
                  // For mono set value to the same wavelength as WL pair #1
                  Excitation4 = Excitation;

                  OnPropertyChanged("Excitation4");
               }

               if (UseEmissionFilter)
               {
                  // For FilterMax use filter selection
                  SelectedEmFilter4 = EmFilters[0];

                  OnPropertyChanged("SelectedEmFilter4");
               }
               else
               {
                  // For mono set to the same wavelength as WL pair #1
                  Emission4 = Emission;

                  OnPropertyChanged("Emission4");
               }
            }

            // Only on growth: the navigation is flipped from entry 1 back to entry 0, which
            // assumes NavigationObjectList holds at least two entries.
            if (previousSelection < value)
            {
               // Workaround to make sure the control is refreshed properly after change
               mViewModel.SelectedNavigation = mViewModel.NavigationObjectList[1];
               mViewModel.SelectedNavigation = mViewModel.NavigationObjectList[0];
            }
         }

      }

      public Visibility IsNrOfWavelengthsVisibel
      {
         get { return mWlSettings.IsFP ? Visibility.Collapsed : Visibility.Visible; }
      }

      // Overridde the image on FP.
      public override string ImageFileName
      {
         get
         {
            if (mWlSettings.IsFP)
            {
               return "/SoftMaxPro.ReadersiD5;component/Resources/FluorescencePolarizationTune.png";
            }
            else
               return base.ImageFileName;
         }
      }

      public bool EmissionMonoSupported
      {
         get
         {
            // Dereferences mSelector without a null check; valid only when the method supplied a
            // selector.
            return mSelector.SupportedEmissionSources.Contains(WavelengthSource.Mono);
         }
      }

      public bool ExcitationMonoSupported
      {
         get
         {
            return mSelector.SupportedExcitationSources.Contains(WavelengthSource.Mono);
         }
      }

      public bool EmissionFilterSupported
      {
         get
         {
            // iD5 has all.
            return true;
         }
      }

      public bool ExcitationFilterSupported
      {
         get
         {
            // iD5 has all.
            return true;
         }
      }

      /// <summary>
      /// Get / set the property that determines whether the mono or filter is to be used as emission source
      /// </summary>
      public bool UseEmissionFilter
      {
         get
         {
            return mWlSettings.UseEmissionFilter == WavelengthSource.Filter;
         }
         set
         {
            // Only on a mono-to-filter switch: each pair's current wavelength is replaced by the
            // first filter unless it matches an available filter string. With an empty list the
            // stored wavelengths stay as they are.
            if ((UseEmissionFilter == false) && (value == true) && (EmFilters != null) && (EmFilters.Count > 0))
            {
               SelectedEmFilter1 = CheckIfFilterIsSelected(SelectedEmFilter1, EmFilters);
               SelectedEmFilter2 = CheckIfFilterIsSelected(SelectedEmFilter2, EmFilters);
               SelectedEmFilter3 = CheckIfFilterIsSelected(SelectedEmFilter3, EmFilters);
               SelectedEmFilter4 = CheckIfFilterIsSelected(SelectedEmFilter4, EmFilters);
            }

            WavelengthSource emissionSource = value == true ? WavelengthSource.Filter : WavelengthSource.Mono;

            // A failure to apply the source is only traced; mWlSettings may already hold the new
            // source while the selector does not, and the UI notification and limit refresh still
            // run.
            try
            {
               mWlSettings.UseEmissionFilter = emissionSource;

               mSelector.ChangeEmissionSource(emissionSource);
            }
            catch (Exception ex)
            {
               Trace.WriteLine("Error Settings WavelengthSource Emission: " + ex.Message);
            }

            OnPropertyChanged("UseEmissionFilter");

            UpdateMinMaxValues();
            mViewModel.RefreshSettingsSummary();
         }
      }

      internal IAdvancedWavelengthSelector Selector
      {
         get
         {
            return mSelector;
         }
      }

      /// <summary>
      /// Returns boxWl when it is an exact string match in filters, else filters[0]; callers
      /// guarantee filters is non-empty.
      /// </summary>
      private String CheckIfFilterIsSelected(String boxWl, ObservableCollection<String> filters)
      {
         //check if the selected filter has the parameter available.
         if (filters.Contains(boxWl))
            return boxWl;
         else
            return filters[0];
      }

      /// <summary>
      /// Get / set the property that determines whether the mono or filter is to be used as excitation source
      /// </summary>
      public bool UseExcitationFilter
      {
         get
         {
            return mWlSettings.UseExcitationFilter == WavelengthSource.Filter;
         }
         set
         {
            if ((UseExcitationFilter == false) && (value == true) && (ExFilters != null) && (ExFilters.Count > 0))
            {
               SelectedExFilter1 = CheckIfFilterIsSelected(SelectedExFilter1, ExFilters);
               SelectedExFilter2 = CheckIfFilterIsSelected(SelectedExFilter2, ExFilters);
               SelectedExFilter3 = CheckIfFilterIsSelected(SelectedExFilter3, ExFilters);
               SelectedExFilter4 = CheckIfFilterIsSelected(SelectedExFilter4, ExFilters);
            }

            // Unlike the emission setter, no property-changed notification for UseExcitationFilter
            // is raised here.
            WavelengthSource excitationSource = value == true ? WavelengthSource.Filter : WavelengthSource.Mono;

            try
            {
               mWlSettings.UseExcitationFilter = excitationSource;

               mSelector.ChangeExcitationSource(excitationSource);
            }
            catch (Exception ex)
            {
               Trace.WriteLine("Error Settings WavelengthSource Excitation: " + ex.Message);
            }

            UpdateMinMaxValues();
            mViewModel.RefreshSettingsSummary();
         }
      }


      public bool EmFilterSelectionEnabled
      {
         get
         {
            // Since the mono has been removed some cartridges may not have any emission mono module anymore, in which only filters available.
            // Make sure the properties are updated properly
            if (!EmissionMonoSupported && !UseEmissionFilter)
               UseEmissionFilter = true;

            return EmissionMonoSupported;
         }
      }

      public bool ExFilterSelectionEnabled
      {
         get
         {
            // Since the mono has been removed some cartridges may not have any excitation mono module anymore, in which only filters available.
            // Make sure the properties are updated properly
            if (!ExcitationMonoSupported && !UseExcitationFilter)
               UseExcitationFilter = true;

            return ExcitationMonoSupported;
         }
      }

      /// <summary>
      /// Determines the visibility of the excitation filter controls
      /// </summary>
      public Visibility VisibilityExFilter
      {
         get
         {
            // Filter support is hard-wired true, so this always yields Visible; the
            // Hidden/Collapsed branches only matter if that changes.
            return ExcitationFilterSupported == true ? Visibility.Visible : this.EmissionFilterSupported == true ? Visibility.Hidden : Visibility.Collapsed;
         }
      }

      /// <summary>
      /// Determines the visibility of the emission filter controls
      /// </summary>
      public Visibility VisibilityEmFilter
      {
         get
         {
            return EmissionFilterSupported == true ? Visibility.Visible : this.ExcitationFilterSupported == true ? Visibility.Hidden : Visibility.Collapsed;
         }
      }

      /// <summary>
      /// Return the list of valid excitation filters supported on the selected readers defined within the context of this paradigm / cartridge combination
      /// </summary>
      public ObservableCollection<string> ExFilters
      {
         get
         {
            // Cached on first read and never rebuilt; a later change of mMethod keeps the old
            // list. Parameters[0] is the excitation parameter, Parameters[1] the emission one.
            return mExFilters ?? (mExFilters =
              FilterUtil.GetAllFiltersOnSlideString(mMethod?.Parameters[0], 1));
         }
      }

      /// <summary>
      /// Return the list of valid emission filters supported on the selected readers defined within the context of this paradigm / cartridge combination
      /// </summary>
      public ObservableCollection<string> EmFilters
      {
         get
         {
            return mEmFilters ??
              (mEmFilters = FilterUtil.GetAllFiltersOnSlideString(mMethod?.Parameters[1], 1));
         }
      }

      /// <summary>
      /// Parses the leading number of a filter label, e.g. "485 nm" gives 485. Empty input falls
      /// back to the first filter, or 0 when there are none; unparsable text also gives 0.
      /// </summary>
      private int GetInt(String value, bool excitation = true)
      {
         ObservableCollection<string> filter = excitation ? ExFilters : EmFilters;
         if (String.IsNullOrEmpty(value))
            value = filter.Count > 0 ? filter.ElementAt(0) : "0";

         String first = value.Split(' ')[0];

         Int32 cv;
         if (Int32.TryParse(first, out cv))
            return cv;
         else
            return 0;
      }

      /// <summary>
      /// Maps a wavelength back to a list entry by exact text; 485 matches only an entry "485", so
      /// labels with suffixes resolve to the first filter (or "" when the list is empty).
      /// </summary>
      private String GetString(Int32 value, bool excitation = true)
      {
         ObservableCollection<string> filter = excitation ? ExFilters : EmFilters;
         var str = value.ToString();
         if (!filter.Contains(str))
           return filter.Count > 0 ? filter.ElementAt(0) : "";
         else
           return str;
      }

      /// <summary>
      /// Get/set the selected any of the four excitation filters.
      /// </summary>
      public string SelectedExFilter1
      {
         get
         {
            return GetString(Excitation, true);
         }
         set
         {
            Excitation = GetInt(value, true);
         }
      }

      public string SelectedExFilter2
      {
         get
         {
            return GetString(Excitation2, true);
         }
         set
         {
            Excitation2 = GetInt(value, true);
         }
      }

      public string SelectedExFilter3
      {
         get
         {
            return GetString(Excitation3, true);
         }
         set
         {
            Excitation3 = GetInt(value, true);
         }
      }

      public string SelectedExFilter4
      {
         get
         {
            return GetString(Excitation4, true);
         }
         set
         {
            Excitation4 = GetInt(value, true);
         }
      }

      /// <summary>
      /// Get/set the selected any of the four emission filters.
      /// </summary>
      public string SelectedEmFilter1
      {
         get
         {
            return GetString(Emission, false);
         }
         set
         {
            Emission = GetInt(value, false);
         }
      }

      public string SelectedEmFilter2
      {
         get
         {
            return GetString(Emission2, false);
         }
         set
         {
            Emission2 = GetInt(value, false);
         }
      }

      public string SelectedEmFilter3
      {
         get
         {
            return GetString(Emission3, false);
         }
         set
         {
            Emission3 = GetInt(value, false);
         }
      }

      public string SelectedEmFilter4
      {
         get
         {
            return GetString(Emission4, false);
         }
         set
         {
            Emission4 = GetInt(value, false);
         }
      }

      /// <summary>
      /// visual indication of incorrect filter values used. for example, filter not avaiblible.
      /// </summary>
      public bool IsExcitation1InError
      {
         // Parameter indices interleave per pair: excitation at 0, 2, 4, 6 and emission at 1, 3,
         // 5, 7.
         get { return !mMethod.Parameters[0].IsValueLegal(SelectedExFilter1); }
      }

      /// <summary>
      /// visual indication of incorrect filter values used. for example, filter not avaiblible.
      /// </summary>
      public bool IsExcitation2InError
      {
         get { return !mMethod.Parameters[2].IsValueLegal(SelectedExFilter2); }
      }
      /// <summary>
      /// visual indication of incorrect filter values used. for example, filter not avaiblible.
      /// </summary>
      public bool IsExcitation3InError
      {
         get { return !mMethod.Parameters[4].IsValueLegal(SelectedExFilter3); }
      }
      /// <summary>
      /// visual indication of incorrect filter values used. for example, filter not avaiblible.
      /// </summary>
      public bool IsExcitation4InError
      {
         get { return !mMethod.Parameters[6].IsValueLegal(SelectedExFilter4); }
      }


      /// <summary>
      /// visual indication of incorrect filter values used. for example, filter not avaiblible.
      /// </summary>
      public bool IsEmission1InError
      {
         get { return !mMethod.Parameters[1].IsValueLegal(SelectedEmFilter1); }
      }


      /// <summary>
      /// visual indication of incorrect filter values used. for example, filter not avaiblible.
      /// </summary>
      public bool IsEmission2InError
      {
         // Checks pair 2's emission filter against parameter 1, whose legal values are the
         // emission filters that every emission box lists. The TR-FRET and FP pane uses this
         // getter for its second emission, and those methods hold no emission at index 3.
         get { return !mMethod.Parameters[1].IsValueLegal(SelectedEmFilter2); }
      }

      public bool IsEmission3InError
      {
         get { return !mMethod.Parameters[5].IsValueLegal(SelectedEmFilter3); }
      }

      public bool IsEmission4InError
      {
         get { return !mMethod.Parameters[7].IsValueLegal(SelectedEmFilter4); }
      }

      /// <summary>
      /// Check the min spread used for TR-FRET. Set warning if the distance between ex and em is at least
      /// the minimum spread but below the optimum spread.
      /// 
      /// This does not need to validate WL's being in spec or used for the reader since they are validated
      /// elsewhere. 
      /// 
      /// Warning here is an indication that some kind of interferance may be possible if this configuration is used.
      /// 
      /// </summary>
      private Visibility CheckMinSpread(bool useExFilter, String exFilter, Int32 exInt, bool useEmFilter, String emFilter, Int32 emInt)
      {
         return CheckWavelengths(useExFilter, exFilter, exInt, useEmFilter, emFilter, emInt, MinSpread, OptimumSpread) ? Visibility.Visible : Visibility.Hidden;
      }

      /// <summary>
      /// When a filter is used its label is parsed as a whole integer; a label like "485 nm" fails
      /// TryParse and counts as 0. Example: ex 340, em 615, minSpread 200, optSpread 300 gives 275,
      /// which is in [200, 300) and returns true.
      /// </summary>
      private bool CheckWavelengths(bool useExFilter, String exFilter, Int32 exInt, bool useEmFilter, String emFilter, Int32 emInt, Int32 minSpread, Int32 optSpread)
      {
         String _exFilter = useExFilter == true ? exFilter : exInt.ToString("0");
         String _emFilter = useEmFilter == true ? emFilter : emInt.ToString("0");

         Int32 ex;
         Int32.TryParse(_exFilter, out ex);

         Int32 em;
         Int32.TryParse(_emFilter, out em);

         return ((em - ex) >= minSpread && (em - ex) < optSpread);
      }
   }
}
