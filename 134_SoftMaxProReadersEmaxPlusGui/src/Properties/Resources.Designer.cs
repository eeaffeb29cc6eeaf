namespace SoftMaxPro.ReadersEmaxPlusGui.Properties
{
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.Resources;

	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	public class Resources
	{
		static ResourceManager resourceMan;

		static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("SoftMaxPro.ReadersEmaxPlusGui.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		public static string AdjustAllWavelengthsToolTip
		{
			get { return ResourceManager.GetString("AdjustAllWavelengthsToolTip", resourceCulture); }
		}

		public static string AdjustLamp
		{
			get { return ResourceManager.GetString("AdjustLamp", resourceCulture); }
		}

		public static string Device_Number
		{
			get { return ResourceManager.GetString("Device_Number", resourceCulture); }
		}

		public static string FiltersConfigHelpTopicId
		{
			get { return ResourceManager.GetString("FiltersConfigHelpTopicId", resourceCulture); }
		}

		public static string Inserted_Excitation_Slide
		{
			get { return ResourceManager.GetString("Inserted_Excitation_Slide", resourceCulture); }
		}

		public static string InstrumentInfo_Filters
		{
			get { return ResourceManager.GetString("InstrumentInfo_Filters", resourceCulture); }
		}

		public static string InstrumentInfo_WindowTitle
		{
			get { return ResourceManager.GetString("InstrumentInfo_WindowTitle", resourceCulture); }
		}

		public static string Lm1
		{
			get { return ResourceManager.GetString("Lm1", resourceCulture); }
		}

		public static string Lm2
		{
			get { return ResourceManager.GetString("Lm2", resourceCulture); }
		}

		public static string Lm3
		{
			get { return ResourceManager.GetString("Lm3", resourceCulture); }
		}

		public static string Lm4
		{
			get { return ResourceManager.GetString("Lm4", resourceCulture); }
		}

		public static string Lm5
		{
			get { return ResourceManager.GetString("Lm5", resourceCulture); }
		}

		public static string Lm6
		{
			get { return ResourceManager.GetString("Lm6", resourceCulture); }
		}

		public static string NmString
		{
			get { return ResourceManager.GetString("NmString", resourceCulture); }
		}

		public static string NumberOfWavelengthTextBlock
		{
			get { return ResourceManager.GetString("NumberOfWavelengthTextBlock", resourceCulture); }
		}

		public static string Serial_Number
		{
			get { return ResourceManager.GetString("Serial_Number", resourceCulture); }
		}

		public static string Simulation_On
		{
			get { return ResourceManager.GetString("Simulation_On", resourceCulture); }
		}

		public static string SoftMaxPro
		{
			get { return ResourceManager.GetString("SoftMaxPro", resourceCulture); }
		}

		public static string WavelengthSettingsHeader
		{
			get { return ResourceManager.GetString("WavelengthSettingsHeader", resourceCulture); }
		}

		public static string YesNoQuestion
		{
			get { return ResourceManager.GetString("YesNoQuestion", resourceCulture); }
		}
	}
}
