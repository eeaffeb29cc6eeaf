using System;
using System.IO;
using System.Collections;
using System.Reflection;
using Apex.Extensibility.Interfaces;
using System.Runtime.Remoting;

namespace Apex.Remoting  
{
	/// <summary>
	/// Loads every *.instrskin file in a folder, matches names, type codes or config text to one of
	/// them, and instantiates the skin's driver class.
	/// </summary>
	public class InstrumentCreator
	{
		private ArrayList _skins;

		public InstrumentCreator (string skinFolder)
		{
			_skins = new ArrayList();

			// A missing folder leaves the list empty; a file that fails to read is logged and
			// skipped.
			if (!Directory.Exists(skinFolder))
				return;

			DirectoryInfo skinDir = new DirectoryInfo(skinFolder);
			FileInfo[] skinFiles = skinDir.GetFiles("*.instrskin");
			foreach(FileInfo fi in skinFiles)
			{
				try
				{
					_skins.Add(new InstrumentSkin(ReadSkinFile(fi.DirectoryName + "\\" + fi.Name)));
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine(String.Format("Reading skin file <{0}> failed due to: {1}", fi.Name, e.Message));
				}
			}
		}

		public InstrumentSkin[] Skins
		{
			get 
			{
				return (InstrumentSkin[])_skins.ToArray(typeof(InstrumentSkin));
			}
		}

		/// <summary>
		/// returns first match or null if not found
		/// </summary>
		/// <param name="deviceTypeCode"></param>
		/// <returns></returns>
		public InstrumentSkin GetSkinWithTypeCode (uint deviceTypeCode)
		{
			// Returns the first match in load order, so duplicate type codes resolve to the file
			// read first.
			foreach (InstrumentSkin skin in _skins)
				if (skin.TypeCode == deviceTypeCode)
					return skin;
			
			return null;
		}

		/// <summary>
		/// returns first match or null if not found
		/// </summary>
		/// <param name="deviceName"></param>
		/// <returns></returns>
		public InstrumentSkin GetSkinWithName (string deviceName)
		{
			// An exact name wins; otherwise the first skin whose name contains the text before
			// the first '-' is returned.
			foreach (InstrumentSkin skin in _skins)
			{
				if (skin.Name == deviceName)
					return skin;
			}

			foreach (InstrumentSkin skin in _skins)
			{
				if (skin.Name.Contains(deviceName.Split('-')[0]))
					return skin;
			}
			
			return null;
		}

		/// <summary>
		/// Keeps the first loaded skin of each family; Hashtable order means the array order is not
		/// fixed.
		/// </summary>
		public InstrumentSkin[] AllFamilies
		{
			get 
			{
				Hashtable unique = new Hashtable();

				foreach (InstrumentSkin skin in _skins)
				{
					if (!unique.ContainsKey(skin.Family))
						unique.Add(skin.Family, skin);
				}

				InstrumentSkin[] ret = new InstrumentSkin[unique.Count];
				unique.Values.CopyTo(ret, 0);
				return ret;
			}
		}

		/// <summary>
		/// Identify the skin based on existing config data of an instrument
		/// </summary>
		/// <param name="devConfig"></param>
		/// <returns></returns>
		public InstrumentSkin GetSkinWithConfig (string devConfig)
		{
			try
			{
				// Config lines are CR-separated. For the families IsNordanixFamily accepts, field 1
				// holds the product name and field 3 the decimal type code.
				string[] vals = devConfig.Split('\r') ;
			
				if (devConfig.StartsWith("- E")) //error
				{
					return GetSkinWithName("UNKNOWN DEVICE");
				}
				else
					if (vals.Length > 1)
					{
						if (IsNordanixFamily(vals[1]))  //usb 3.0 nordanix
						{
							// A non-numeric or missing field throws; the catch below logs it and
							// null is returned.
							uint typeCode = Convert.ToUInt32(vals[3].Trim());
							return GetSkinWithTypeCode(typeCode);
						}
						//that's a special config that should be resolved to the sangoma skin in the NFC assy as well
						else if (devConfig.Contains("Product: NFC_"))
							return GetSkinWithName("Sangoma NFC");
						else if (devConfig.Contains("Product: SANGOMA"))
							return GetSkinWithName("Sangoma NFC");
					}
					else if (vals.Length == 1)
							{
								// Single-line configs from older devices are matched by marker
								// text, and the first marker found wins, so order matters.
								if (devConfig.Contains("LLD Unit")) //old LLD unit, packed in the same assembly
									return GetSkinWithName("LLD Unit");
								else if (devConfig.Contains("Scorpion")) //old Scorpion, packed in the same assembly
									return GetSkinWithName("Scorpion");
								else if (devConfig.StartsWith("OK/NG/TIMING")) //old BL-601
									return GetSkinWithName("BL-601HA");
								else if (devConfig.Contains("MS3-LASER")) //MS3-Laser,  packed in the same assembly
									return GetSkinWithName("MS3-Laser");
								else if (devConfig.Contains("EZ Read 400")) // Oblerel E Multic, firmware < 3.0, packed in the same assembly
									return GetSkinWithName("EZ Read 400");
								else if (devConfig.Contains("Product: NFC_")) //NFC    new
									return GetSkinWithName("Sangoma NFC");
								else if (devConfig.Contains("Product: SANGOMA")) //NFC    new
									return GetSkinWithName("Sangoma NFC");

							}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("GetSkinWithConfig failed " +  e.Message);
			}

			// Null when nothing matches or parsing failed.
			return null;
		}

		/// <summary>
		/// "Nordanix" and "Oblerel" must match case exactly; the other two names match in any case.
		/// </summary>
		static private bool IsNordanixFamily(string instrumentName)
		{
			return instrumentName.Contains("Nordanix") || instrumentName.Contains("Oblerel") || instrumentName.ToLower().Contains("paradigm") || instrumentName.ToLower().Contains("temperatureplate");
		}

		/// <summary>
		/// Read the unique identifier from the device config
		/// </summary>
		/// <param name="devConfig"></param>
		/// <returns></returns>
		public static string GetSNFromConfig (string devConfig)
		{
			string[] vals = devConfig.Split('\r');

			// For these families the serial is field 4, trimmed.
			if ( vals.Length >=5 && IsNordanixFamily(vals[1]))
				return vals[4].Trim();
			else if ( devConfig.StartsWith("LLD Unit") || devConfig.StartsWith("Scorpion") || devConfig.Contains("MS3-LASER") )
							return "1";
						else if ( devConfig.Contains("EZ Read 400")) // Oblerel E Multic, firmware < 3.0, packed in the same assembly
							return "503041";
						else if (devConfig.Contains("NFC_MultiAntenna") || devConfig.Contains("SANGOMA-MSMA-DALSADEX"))
						{
							// Uses the last seven characters of field 5 when it is longer than 20,
							// so a 25-character field gives characters 18 to 24; otherwise returns
							// "1001".
							if (vals.Length > 5 && vals[5].Length > 20) 
								return vals[5].Substring(vals[5].Length-7);
							return "1001";
						}

			// Empty when no rule applies.
			return String.Empty;
		}


		
		private DSInstrumentSkin.InstrumentSkinRow ReadSkinFile(string fileName)
		{
			DSInstrumentSkin ds = new DSInstrumentSkin();
			ds.ReadXml(fileName);
			// Only the first InstrumentSkin row is used; a file without one throws, and the
			// constructor logs and skips it.
			return (DSInstrumentSkin.InstrumentSkinRow)ds.InstrumentSkin.Rows[0];
		}

		public IInstrument CreateInstrument (InstrumentSkin skin)
		{
			if (skin == null)
				return null;

			IInstrument device = null;
			
			// The skin goes in as first constructor argument and null as second, so the driver
			// class needs a public two-argument instance constructor.
			Object[] constructorParam = new Object[]{skin, null};

			// The true argument makes the type-name lookup ignore case.
			ObjectHandle iObject = Activator.CreateInstance (skin.ImplementingAssembly,
				skin.ImplementingClass, true,
				BindingFlags.Instance | BindingFlags.Public,
				null, constructorParam, null, null);
			
			device = (IInstrument)iObject.Unwrap();
			// The instance name is always overwritten with the skin's product name.
			device.Name = skin.Name;
			System.Diagnostics.Trace.WriteLine(device.GetType().Assembly.FullName);

			return device;
		}
	}
}
