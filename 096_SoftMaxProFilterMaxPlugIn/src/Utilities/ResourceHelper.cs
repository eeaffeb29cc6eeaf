/*
 * Builds help-resource keys from reader settings and looks them up in the plug-in's resource
 * files. A key prefix joins the settings type, read type and read mode codes.
 * GetHelpParameterSuiteForSettingsTab appends the settings tab code and content-type codes to
 * fetch a header text, a content text and a help topic id, then wraps them in a parameter suite.
 * Two nested helpers read the general resources and the help topic resources in the current
 * thread's culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

using Apex.Extensibility.Interfaces;
using GALRARIX.Utilities;

using SoftMaxPro.FilterMaxPlugIn.Properties;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.FilterMaxPlugIn.Utilities
{
	public class ResourceHelper
	{
		/// <summary>
		/// Maps each measurement technique to a read-mode code, and several techniques share a
		/// code: FluorescenceIntensity and FluorescenceIntensityTop both give "FL". A technique
		/// missing from this map makes the prefix lookup throw KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<MeasureTech, string> ReadModeResourceKeyMapPlugIn = new Dictionary<MeasureTech, string>
		    {
				 {MeasureTech.Absorbance, "ABS"},
				 {MeasureTech.Chemiluminescence, "LUM"},
				 {MeasureTech.BioLuminescenceRET, "LUM"},
				 {MeasureTech.FluorescencePolarization, "LUM"},
				 {MeasureTech.TimeResolvedFluorescence, "LUM"},
				 {MeasureTech.FluorescenceRET, "FRET"},
				 {MeasureTech.FluorescenceIntensity, "FL"},
				 {MeasureTech.FluorescenceIntensityTop, "FL"},
				 {MeasureTech.Fp, "FP"},
				 {MeasureTech.TimeResolvedFRET, "TRF"},
				 {MeasureTech.TimeResolvedFluorescenceDual, "TRF"},
				 {MeasureTech.Trf, "TRF"},
				 {MeasureTech.AlphaScreen, "ALPHA"},
				 {MeasureTech.FluorescenceIntensityDual, "FL"},
				 {MeasureTech.WhiteLightImaging, "WLIGHT"}
		    };

		public static ParameterSuite GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType readerSettingsTabType, IMaxlineSettings settings)
		{
			var resourceKeyPrefixForInstrumentSettings = GetResourceKeyPrefixForInstrumentSettings(settings);
			var resourceKeyPostfixForSettingsTab = SoftMaxPro.Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[readerSettingsTabType];

			// The topic key is prefix + "_" + tab code, and the header key adds "_" + header code,
			// so prefix P, tab T and header H give "P_T_H".
			var resourceKeyForHelpTopicContent = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", resourceKeyPrefixForInstrumentSettings, resourceKeyPostfixForSettingsTab);

			var resourceKeyForHelpContent = string.Format(
				                  CultureInfo.InvariantCulture, "{0}_{1}", resourceKeyForHelpTopicContent, SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HeaderText]);

			if (string.IsNullOrEmpty(HelpInformationResourceHelper.GetString(resourceKeyForHelpContent)))
			{
				Trace.Write(resourceKeyForHelpTopicContent + " - not found in Resources. Using ");
				resourceKeyForHelpTopicContent = string.Format(
					CultureInfo.InvariantCulture, "{0}_{1}", GetResourceKeyPrefixForInstrumentSettings(settings), resourceKeyPostfixForSettingsTab);
				Trace.WriteLine(resourceKeyForHelpTopicContent + " instead.");
			}

			// The suite is created before the try, so a lookup failure still returns it, only
			// without a value parameter.
			var parameterSuite = new ParameterSuite(HelpInformationResourceHelper.GetString("HelpParameterSuiteID"));
			try
			{
				var valueParameter = new ValueParameter(
					null,
					HelpInformationResourceHelper.GetString("HelpValueParameterID"),
					HelpInformationResourceHelper.GetString(resourceKeyForHelpTopicContent + "_" + SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HeaderText]),
					HelpInformationResourceHelper.GetString(resourceKeyForHelpTopicContent + "_" + SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.ContentText]),
					String.Empty);
				// The topic id is read from the help topic resources under the same header key
				// that was used for the header text.
				valueParameter.HelpTopicId = ContextSensitiveTopicHelper.GetString(resourceKeyForHelpTopicContent + "_" +
				                                                                       SoftMaxPro.Readers.ResourceHelper.ResourceTypeResourceKeyMap[
					                                                                       ResourceContentType.HeaderText]);
				parameterSuite.AddParameter(valueParameter);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(resourceKeyForHelpTopicContent + " - " + ex.Message, "GetHelpParameterSuiteForSettingsTab");
			}

			return parameterSuite;
		}

		/// <summary>
		/// Joins the three codes with no separator. Settings must be a FilterMaxSettings, since the
		/// cast throws otherwise, and each map must contain the value being looked up.
		/// </summary>
		public static string GetResourceKeyPrefixForInstrumentSettings(IMaxlineSettings settings)
		{
			return string.Format(
				CultureInfo.InvariantCulture,"{0}{1}{2}",SoftMaxPro.Readers.ResourceHelper.SettingTypeResourceKeyMap[settings.SettingsType],SoftMaxPro.Readers.ResourceHelper.ReadTypeResourceKeyMap[settings.ReadType], ReadModeResourceKeyMapPlugIn[((FilterMaxSettings)(object)settings).SelectedMethod]);
		}

		#region  HelpResource

		/// <summary>
		/// Reads from the plug-in's Resources file in the current thread's culture; ResourceManager
		/// returns null for a name it does not find.
		/// </summary>
		internal static class HelpInformationResourceHelper
		{
			internal static string GetString(string resourceName)
			{
				return resManager.GetString(resourceName, System.Threading.Thread.CurrentThread.CurrentCulture);
			}

			/// <summary>
			/// Declared before resManager because static fields initialize in text order; swapping
			/// the two would pass a null base name to the ResourceManager constructor.
			/// </summary>
			private static string resourceBaseName = "SoftMaxPro.FilterMaxPlugIn.Properties.Resources";

			private static ResourceManager resManager = new ResourceManager(resourceBaseName, System.Reflection.Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Does the same lookup against the help topic resource file, whose values are used as help
		/// topic ids.
		/// </summary>
		internal static class ContextSensitiveTopicHelper
		{
			internal static string GetString(string resourceName)
			{
				return resManager.GetString(resourceName, System.Threading.Thread.CurrentThread.CurrentCulture);
			}

			private static string resourceBaseName = "SoftMaxPro.FilterMaxPlugIn.Properties.ReadersHelpTopicResources";
			private static ResourceManager resManager = new ResourceManager(resourceBaseName, System.Reflection.Assembly.GetExecutingAssembly());
		}

		#endregion
	}
}
