/*
 * Shared helpers for the step creators. They build AcquisitionPlanStep objects with icons,
 * tooltips and display names taken from the project resources, map read-mode abbreviations to
 * MeasureTech or ReadMode values, locate fluidics entries and navigation objects, and add step
 * rows to an AcquisitionPlanDataSet. Resource text lookups go through GetTextFromResource, which
 * builds a property name from a prefix and a key and falls back to the key itself.
 * PrepareForDeleteAllSteps walks a step tree and sends each step's settings a Delete action.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using LmbAcquisitionPlanManager.Properties;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AcquisitionPlanLib;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using static SoftMaxPro.ParadigmPlugIn.Fluidics.FluidicsSettings;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsViewController;

namespace LmbAcquisitionPlanManager
{

  /// <summary>
  /// Common utility class for creating steps
  /// </summary>
  internal static class StepUtility
  {
      /// <summary>
      /// Several techniques share one abbreviation, so lookups by abbreviation can find more than
      /// one key: "LUM" comes from Luminescence, LumEL and LumPL, while "FRET" and "FL" each come
      /// from two entries.
      /// </summary>
      internal static readonly Dictionary<MeasureTech, string> ReadModeResourceKeyMapPlugIn = new Dictionary
         <MeasureTech, string>
            {
                { MeasureTech.Absorbance, "ABS"              },
                { MeasureTech.Luminescence, "LUM"              },
                { MeasureTech.LumEL, "LUM"            },
                { MeasureTech.LumPL, "LUM"            },
                { MeasureTech.LuminescenceDual, "LUM-DUAL"     },
                { MeasureTech.FluorescenceRET, "FRET"            },
                { MeasureTech.FluorescenceIntensityTop, "FL"                },
                { MeasureTech.FLTop, "FL"             },
                { MeasureTech.FluorescencePolarization, "FP"                },
                { MeasureTech.FluorescenceIntensityTopFRET, "FRET"         },
                { MeasureTech.Trf, "TRF"              },
                { MeasureTech.TRFRET, "TR-FRET"       },
                { MeasureTech.TimeResolvedFluorescenceDual, "TRF-DUAL"     },
                { MeasureTech.AlphaScreen, "ALPHA"    },
                { MeasureTech.WhiteLight, "WLIGHT"       },
                { MeasureTech.Injecting, "INJECT"      }
            };

      /// <summary>
      /// The type needs a public constructor taking one argument that fits parameter, and it must
      /// derive from UserControl, or the call throws; a null type yields an empty UserControl.
      /// </summary>
      internal static UserControl CreateUserControlInstance(Type userControlType, object parameter)
      {
          UserControl userControl = null;
              
              if (userControlType != null)
                  userControl = (UserControl)Activator.CreateInstance(userControlType, parameter);

          return userControl ?? new UserControl();
      }

      internal static string GetReadOrder(IParadigmSettings settings)
      {
          var paradigmMoreSettings = settings.MoreSettings as ParadigmMoreSettings;

          // Missing or unrecognized settings fall back to Plate; any mode other than the first
          // three is reported as Prespin.
          if (paradigmMoreSettings == null || paradigmMoreSettings.ReadOrder == ProcModes.Plate)
              return ProcModes.Plate.ToString();
          if (paradigmMoreSettings.ReadOrder == ProcModes.Well)
              return ProcModes.Well.ToString();
          if (paradigmMoreSettings.ReadOrder == ProcModes.Postspin)
              return ProcModes.Postspin.ToString();

          return ProcModes.Prespin.ToString();
      }

      internal static NavigationObject GetNavigationObject(string name, ParadigmSettingsPaneViewModel paneViewModel)
      {
          // Matches the exact, case-sensitive display name; the first match wins, and null is
          // returned when none matches.
          var navigationObject = paneViewModel.NavigationObjectList.FirstOrDefault(navObject => navObject.DisplayName.Equals(name));
          return navigationObject;
      }

      internal static void AddStepToChildList(IAcquisitionPlanStep child, List<IAcquisitionPlanStep> childList)
      {
          // Null steps and steps already in the list (by Equals) are ignored, so adding the same
          // child twice leaves it in the list once.
          if (child != null && !childList.Contains(child))
          {
              childList.Add(child);
          }
      }

      internal static AcquisitionPlanStep CreateAcquisitionPlanStep(string image, string name,
                                                                    string tooltip,
                                                                    IStepSettings settings,
                                                                    IEnumerable<IAcquisitionPlanStep> children = null)
      {
          // Turns the icon resource name into an image, then follows the BitmapImage overload.
          return CreateAcquisitionPlanStep(IconProvider.GetOtherThanAcqIcon(image), name, tooltip, settings, children);
      }

      internal static AcquisitionPlanStep CreateAcquisitionPlanStep(BitmapImage image,
                                                                    string name,
                                                                    string tooltip,
                                                                    IStepSettings settings,
                                                                    IEnumerable<IAcquisitionPlanStep> children = null)
      {
          // The name is stored as given and also resolved to display text; the tooltip key is
          // resolved the same way, and null children become an empty list.
          return new AcquisitionPlanStep(image, GetToolTipText(tooltip),
              settings, name, GetDisplayName(name), children ?? new List<IAcquisitionPlanStep>());

      }

      internal static IFluidicSettings GetFluidics(IParadigmSettings paradigmSettings, int index)
      {
          // Returns null for missing or unsupported fluidics, for an index at or past the end of
          // the list, or for an entry that is not a FluidicSettings instance.
          if (paradigmSettings.Fluidics == null)
          {
              return null;
          }
          if (paradigmSettings.Fluidics.IsSupported == false)
          {
              return null;
          }

          if (index >= paradigmSettings.Fluidics.Settings.Count())
          {
              return null; 
          }

          return paradigmSettings.Fluidics.Settings.ElementAt(index) as FluidicSettings;

      }
      internal static ReadMode GetReadModeFromAbbreviation(string abbreviation)
      {
          // Returns the first ReadMode whose abbreviation matches case-sensitively. With no match
          // the result is ReadMode.Absorbance, so an unknown abbreviation gives the same result as
          // an Absorbance match.
          foreach (var readModeToAbbreviation in ResourceHelper.ReadModeResourceKeyMap)
          {
              if (readModeToAbbreviation.Value == abbreviation)
              {
                  return readModeToAbbreviation.Key;
              }
          }

          return ReadMode.Absorbance;
      }

      internal static List<MeasureTech> GetMeasureTechsFromAbbreviation(string abbreviation)
      {
          // Collects every MeasureTech with this abbreviation: "LUM" yields Luminescence, LumEL
          // and LumPL, and an unknown abbreviation yields an empty list.
          List<MeasureTech> returnList = new List<MeasureTech>();

          foreach (var readModeToAbbreviation in ReadModeResourceKeyMapPlugIn)
          {
              if (readModeToAbbreviation.Value == abbreviation)
              {
                  returnList.Add(readModeToAbbreviation.Key);
              }
          }

          return returnList;
      }

      /// <summary>
      /// Depth-first: each step's children are sent the Delete action before the step itself, and
      /// steps without settings are passed over.
      /// </summary>
      static internal void PrepareForDeleteAllSteps(IEnumerable<IAcquisitionPlanStep> steps)
      {
          if (steps == null)
          {
              return;
          }

          foreach (var step in steps)
          {
              if (step.ChildSteps != null)
              {
                  PrepareForDeleteAllSteps(step.ChildSteps);
              }

              if (step.GetSettings() != null)
              {
                  step.GetSettings().PerformeAction("Delete", null);
              }

          }
      }

      /// <summary>
      /// Retrieves the text from resource
      /// </summary>
      internal static string GetToolTipText(string key)
      {
          // A null key gives a null tooltip without going through the lookup.
          return key != null ? GetTextFromResource("ToolTip", key) : null;
      }

      /// <summary>
      /// Retrieves the text from resource
      /// </summary>
      internal static string GetDisplayName(string key)
      {
          return GetTextFromResource("DisplayName", key);
      }

      /// <summary>
      /// Retrieves the text from resource
      /// </summary>
      internal static string GetHeaderName(string key)
      {
          return GetTextFromResource("Header_", key);
      }

      /// <summary>
      /// Gets the text from resource
      /// </summary>
      internal static string GetTextFromResource(string prefix, string key)
      {
          try
          {
              // Dashes and spaces are removed and case is ignored: prefix "DisplayName" with key
              // "TR-FRET" looks for a property named DisplayNameTRFRET.
              PropertyInfo property = typeof(Properties.Resources).GetProperty(prefix + key.Replace("-", "").Replace(" ", ""),
                  BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

              // A missing property returns the key unchanged. A null key or a null property value
              // throws inside the try, is traced, and also ends with the key being returned.
              return property == null ? key : property.GetValue(null, null).ToString();
          }
          catch
          {
              Trace.WriteLine("Key not found Manager Resources: " + prefix + key);
          }

          return key;

      }

      public static AcquisitionPlanDataSet.StepsRow AddPlanStepRow(int index, object data, string stepName, string category, bool isOptional)
      {
          // Returns null unless data is an AcquisitionPlanDataSet.
          var dataSet = data as AcquisitionPlanDataSet;
          if (dataSet == null)
          {
              return null;
          }
          // The new row is attached to the first PlanGeneral row, so the data set must already
          // hold one. AcceptChanges then commits every pending change in the data set, not only
          // this row.
          var generalRow = dataSet.PlanGeneral.Rows[0] as AcquisitionPlanDataSet.PlanGeneralRow;
          var stepRow =  dataSet.Steps.AddStepsRow(generalRow,stepName, index, category,null, isOptional);
          dataSet.AcceptChanges();
          return stepRow;
      }

  }
}
