/*
 * Holds reader capabilities parsed from instrument response strings: firmware version, installed
 * PMTs, filters, injectors, aperture and serial number. Each Set...String method stores the raw
 * text and runs a parser that acts only when the text starts with its expected keyword. The PMT,
 * filter and injector parsers build fresh six-slot bool arrays indexed by position A–F (0–5). The
 * query methods index those arrays, which stay null until the matching setter has accepted a
 * string, so the setters must be called before the queries. SpecLInjectorProperties maps three
 * NVRAM entries of one injector/PMT pair to command strings and hands reading and writing to
 * NvramHelper.
 */
using System;
using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.ReadersSpecL.Parsers;

namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
	/// class to hold info acquired from instrument
	/// </summary>
	public class SpecLHardwareInfo : IReaderHardwareInfo
	{
		/// <summary>
		/// Six slots correspond to the six entries of PmtPositions and _pmtLabels, and every PMT,
		/// filter and injector array is sized by this constant.
		/// </summary>
		public const int MaximumNumberOfPmts = 6;
		public const int MaximumNumberOfLeds = 4;
		private string _mFirmwareVersionString;
		private string _mApertureString;
		private string _mLumiString;
		private string _mInjectorsString;
		private string _mFilterString;
		private int _mNumberOfInstalledPmts;

		/// <summary>
		/// Null until ProcessLumiString, ProcessLumiInjString or ProcessFilterString accepts a
		/// string, and each accepted string replaces the whole array.
		/// </summary>
		private bool[] _mHasPmt = null;
		private bool[] _mHasPInjector = null;
		private bool[] _mHasMInjector = null;
		private bool[] _mHasFilter = null;

		//index  = 0, 1, 2, 3, 4, 5; array member.  E.g., LUMIA, LUMIB, LUMIC ...
		private readonly Dictionary<string, int> PmtPositions = new Dictionary<string, int>()
		{
			{"LUMIA", 0}, {"LUMIB", 1}, {"LUMIC", 2}, {"LUMID", 3}, {"LUMIE", 4}, {"LUMIF", 5}
		};

		/// <summary>
		/// The label order matches the PmtPositions values, so _pmtLabels[i] names slot i.
		/// ProcessLumiString searches for these labels without regard to case.
		/// </summary>
		private readonly string[] _pmtLabels = {"LumiA", "LumiB", "LumiC", "LumiD", "LumiE", "LumiF"};
		private readonly string[] _ledLabels = {"LED1", "LED2", "LED3", "LED4"};

		//*** Constructor ***
		public SpecLHardwareInfo()
		{
			IsInjectorTubingSupported = false;
		}

		public string FirmwareVersionString
		{
			get { return _mFirmwareVersionString; }
			set
			{
				// Surrounding whitespace and line endings are removed before parsing. If the parts
				// of "1.07.02\r\n" parse as 1, 7 and 2, FirmwareVersion becomes 1 + 0.07 + 0.0002
				// = 1.0702.
				_mFirmwareVersionString = value.Trim(new[] {' ', '\t', '\r', '\n'});
				FirmwareVersion = GetVersionNumber(_mFirmwareVersionString);
			}
		}

		public void SetLumiString(string value)
		{
			_mLumiString = value;
			ProcessLumiString(value);
		}

		public void SetInjectorsString(string value)
		{
			_mInjectorsString = value;
			ProcessLumiInjString(value);
		}

		public void SetApertureString(string value)
		{
			_mApertureString = value;
			ProcessApertureString(value);
		}

		public void SetFilterString(string value)
		{
			_mFilterString = value;
			ProcessFilterString(value);
		}

		public bool IsPreVersion10702
		{
			// Strict less-than, so firmware at exactly 1.0702 is not treated as pre-version.
			get { return FirmwareVersion < 1.0702; }
		}

		public bool IsPreVersion10400
		{
			get { return FirmwareVersion < 1.04; }
		}

		public double FirmwareVersion { get; set; }
		public string InstrumentIdString { get; set; }
		public string InstrumentSerialNumber { get; set; }
		public bool AutoAperture { get; set; }
		public SpecLApertureType Aperture { get; set; }
		public bool HasBarcodeReader { get; set; }

		public bool IsInjectorTubingSupported { get; set; }

		public bool HasTempIrSensor { get; set; }

		//determined by call to GetNumberOfInstalledPmts
		public int NumberOfInstalledPmts
		{
			get
			{
				// A count of zero triggers a recount from _mHasPmt, so a reader with no PMTs
				// recounts on every read.
				if (_mNumberOfInstalledPmts == 0)
				{
					GetNumberOfInstalledPmts();
				}
				return _mNumberOfInstalledPmts;
			}
			set { _mNumberOfInstalledPmts = value; }
		}

		// This function Returns the PMT number from the set of existing PMTS such that LUMIA, C, or E
		// (whichever comes first) is returned. This is an easy way to ensure that things work.
		public int GetCalBasedPmtIndex()
		{
			// Returns -1 when no PMT is installed. Otherwise it returns 0 if A is present, else 2
			// if C is present, else 4.
			if (NumberOfInstalledPmts == 0)
			{
				return -1;
			}
			else
			{
				if (HasPmt(0))
				{
					return 0;
				}
				else if (HasPmt(2))
				{
					return 2;
				}
				else
				{
					return 4;
				}
			}
		}

		public bool LumiAutoPmt { get; set; }


		public bool HasPmt(int pmtIndex)
		{
			// The short-circuit returns false for index 6 or above without touching the array.
			return (pmtIndex <MaximumNumberOfPmts) && _mHasPmt[pmtIndex];
		}

		public int GetPmtPosition(string name)
		{
			// Lookup is by upper-cased name, so "lumic" gives 2. An unknown name makes the
			// dictionary indexer throw KeyNotFoundException.
			return PmtPositions[name.ToUpper()];
		}

		public string GetPmtName(int pmtIndex)
		{
			if ((pmtIndex > -1) && (pmtIndex < MaximumNumberOfPmts))
			{
				return _pmtLabels[pmtIndex];
			}
			else
			{
				// An out-of-range index yields five spaces rather than an empty string.
				return "     ";
			}
		}

		public static int GetLedIndex(LightSource source)
		{
			// The index is the enum's numeric value cast directly.
			return (int)source;
		}

		public string GetLedName(int ledIndex)
		{
			if (ledIndex < MaximumNumberOfLeds)
			{
				return _ledLabels[ledIndex];
			}
			else
			{
				return string.Empty;
			}
		}

		//return matching PMT index, or -1
		public int GetAutoSelectPrimaryPmt(out int lowestPmtIndex)
		{
			lowestPmtIndex = -1;
			// Checks the pairs (0,1), (2,3) and (4,5) in order, and the first pair with both PMTs
			// installed wins. With B, C and D installed, the pair C+D gives lowestPmtIndex 2 and a
			// return value of 2. With no pair, the first installed PMT returns 1. With none, the
			// method returns 0 and lowestPmtIndex stays -1.
			for (int i = 0; i <MaximumNumberOfPmts; i += 2)
			{
				if (_mHasPmt[i] && _mHasPmt[i + 1])
				{
					lowestPmtIndex = i;
					return 2; //there is a pair (A+B, C+D or E+F)
				}
			}
			// No pair, return the first we do have.
			for (int i = 0; i <MaximumNumberOfPmts; i++)
			{
				if (_mHasPmt[i])
				{
					lowestPmtIndex = i;
					return 1;
				}
			}
			return 0;

		}

		public int GetFirstPmtIndex()
		{
			int firstIndex = -1;
			for (int i = 0; i <MaximumNumberOfPmts; i++)
			{
				if (_mHasPmt[i])
				{
					firstIndex = i;
					break;
				}
			}
			return firstIndex;
		}

		public bool HasFilter()
		{
			bool hasFilter = false;
			for (int i = 0; i <MaximumNumberOfPmts; i++)
			{
				if (HasFilter(i))
				{
					// A filter counts only if the other PMT of its pair is installed: an even slot
					// checks the next slot and an odd slot checks the previous one. A filter at B
					// (1) with PMT A present gives true.
					switch (i)
					{
						case 0:
						case 2:
						case 4:
							if (HasPmt(i + 1))
							{
								hasFilter = true;
							}
							break;
						default:
							if (HasPmt(i - 1))
							{
								hasFilter = true;
							}
							break;
					}
				}
				if (hasFilter)
				{
					break;
				}
			}
			return hasFilter;
		}

		public bool HasFilter(int pmtIndex)
		{
			return (pmtIndex < MaximumNumberOfPmts && _mHasFilter[pmtIndex]);
		}

		public bool HasPInjector(int pmtIndex)
		{
			return (pmtIndex < MaximumNumberOfPmts && _mHasPInjector[pmtIndex]);
		}

		public bool HasMInjector(int pmtIndex)
		{
			return (pmtIndex < MaximumNumberOfPmts && _mHasMInjector[pmtIndex]);
		}

		// helper function to round version numbers format: A.BC.DEF -> A.BCDEF
		private static double GetVersionNumber(string verString)
		{
			double version = 0.0;
		    // Parts are split on dots or spaces, so "1.07.02" yields three components.
		    string[] componentFW = verString.Trim(new char[] {' ', '\t'}).Split(new char[] {'.', ' '});
		    // A parse failure keeps the total reached so far: 0.0 if the first part fails, or the
		    // major number alone if a later part fails.
		    try
		    {
		        version = double.Parse(componentFW[0]);
		        if (componentFW.Length > 1)
		        {
                    version += 0.01 * SpecLModelParser.StringToDouble(componentFW[1]);
		        }

		        if (componentFW.Length > 2)
		        {
		            version += 0.0001 * SpecLModelParser.StringToDouble(componentFW[2]);
		        }
		    }
		    catch (Exception)
		    {
		    }
            return version;
		}

		private void ProcessApertureString(string aperString)
		{
			if (aperString.StartsWith("LUMIAperture", StringComparison.OrdinalIgnoreCase))
			{
				// The Auto flag is detected independently of the size. Size is checked as "96",
				// then "384", then "Both". Text without the LUMIAperture prefix leaves both
				// properties unchanged.
				AutoAperture = aperString.IndexOf("LUMIAperture Auto", StringComparison.OrdinalIgnoreCase) > -1;
				if (aperString.Contains("96"))
				{
					Aperture = SpecLApertureType.LumiAper96;
				}
				else if (aperString.Contains("384"))
				{
					Aperture = SpecLApertureType.LumiAper384;
				}
				else if (aperString.IndexOf("Both", StringComparison.OrdinalIgnoreCase) > -1)
				{ // this is typical.
					Aperture = SpecLApertureType.LumiAperBoth;
				}
				else
				{
					Aperture = SpecLApertureType.LumiAperUnknown;
				}
			}
		}

		private void ProcessFilterString(string filterString)
		{
			if (filterString.StartsWith("LUMIFilter", StringComparison.OrdinalIgnoreCase))
			{
				// A new array clears filters from any earlier string. "None" leaves every slot
				// false. Otherwise each token after the keyword is matched whole, so "LUMIFilter
				// LumiB LumiE" sets slots 1 and 4.
				_mHasFilter = new bool[MaximumNumberOfPmts];
				if (filterString.IndexOf("None", StringComparison.OrdinalIgnoreCase) <= -1)
				{
					char[] delim = {' '};
					var filters = filterString.Split(delim);
					for (int i = 1; i < filters.Length; i++)
					{
						string pos = filters[i].Trim().ToUpper();
						if (PmtPositions.ContainsKey(pos))
						{
							_mHasFilter[PmtPositions[pos]] = true;
						}
					}
				}
			}
		}

		private void ProcessLumiString(string lumiString)
		{
			// The trailing space in the prefix keeps "LUMIINJ…" and "LUMIFilter…" strings from
			// being parsed as PMT lists. Each label is then searched for anywhere in the text.
			if (lumiString.StartsWith("LUMI ", StringComparison.OrdinalIgnoreCase))
			{
				LumiAutoPmt = lumiString.IndexOf("Auto", StringComparison.OrdinalIgnoreCase) > -1;
				_mHasPmt = new bool[MaximumNumberOfPmts];
				for (int i = 0; i < MaximumNumberOfPmts; i++)
				{
					_mHasPmt[i] = lumiString.IndexOf(_pmtLabels[i], StringComparison.OrdinalIgnoreCase) > -1;
				}
			}
		}

		public void ProcessInstrumentSerialNumberString(string serialNumString)
		{
			char[] delimiters = {'\n', '\r', '\t'};
			// The serial number is the second non-empty element after splitting on line breaks and
			// tabs, so "SN\r\n12345 " gives "12345". With fewer than two elements the earlier
			// value is kept.
			var strElements = serialNumString.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
			if (strElements.Length > 1)
			{
				InstrumentSerialNumber = strElements[1].TrimEnd();
			}
		}

		private void GetNumberOfInstalledPmts()
		{
			_mNumberOfInstalledPmts = 0;
			for (int i = 0; i < MaximumNumberOfPmts; i++)
			{
				if (_mHasPmt[i])
				{
					_mNumberOfInstalledPmts++;
				}
			}
		}

		private void ProcessLumiInjString(string lumiString)
		{
			if (lumiString.StartsWith("LUMIINJ", StringComparison.OrdinalIgnoreCase))
			{
				_mHasPInjector = new bool[MaximumNumberOfPmts];
				_mHasMInjector = new bool[MaximumNumberOfPmts];
				char[] delimiters = {' '};
				var injectors = lumiString.Split(delimiters);
				for (int i = 1; i < injectors.Length; i++)
				{
					string pmt = injectors[i];
					// Each token is a five-character position followed by 'p' or 'm'. "LUMIINJ
					// LumiAp LumiCm" marks a P injector at slot 0 and an M injector at slot 2.
					// Shorter tokens, unknown positions and other letters are ignored.
					if (pmt.Length >= 6)
					{
						string pos = pmt.Substring(0, 5).ToUpper();
						if (PmtPositions.ContainsKey(pos))
						{
							if (pmt.Substring(5, 1).Equals("p", StringComparison.OrdinalIgnoreCase))
							{
								_mHasPInjector[PmtPositions[pos]] = true;
							}
							else if (pmt.Substring(5, 1).Equals("m", StringComparison.OrdinalIgnoreCase))
							{
								_mHasMInjector[PmtPositions[pos]] = true;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Describes one injector on one PMT as three NVRAM entries whose command strings embed both
	/// labels.
	/// </summary>
	public class SpecLInjectorProperties
	{
		private Dictionary<SpecLNvramEnum, NvramValue> InjectorNvramValues { get; set; }

		private string PmtLabel { get; }

	    private string InjectorLabel { get; set; }

		public SpecLInjectorProperties(string pmtlabel, string injectorLabel)
		{
			// The labels are assigned before the dictionary is built because its command strings
			// interpolate them. ("LumiA", "P") gives "inj P LumiA stepul".
			PmtLabel = pmtlabel;
			InjectorLabel = injectorLabel;
			CreateInjectorNvramValuesDictionary();
		}

		public double GetPropertyValue(SpecLNvramEnum nvramId)
		{
			if (!InjectorNvramValues.ContainsKey(nvramId))
			{
				// NaN marks an id outside the three entries, so it can be told apart from a stored
				// 0.0.
				return double.NaN;
			}

			return InjectorNvramValues[nvramId].Value;
		}

		public void SetPropertyValue(SpecLNvramEnum nvramId, double value)
		{
			// Ids outside the three entries are ignored without error.
			if (InjectorNvramValues.ContainsKey(nvramId))
			{
				InjectorNvramValues[nvramId].Value = value;
			}
		}

		public bool GetNvramValuesFromInstrument(Communication comPort)
		{
			return NvramHelper.GetNvramValuesFromInstrument(comPort, InjectorNvramValues);
		}

		public bool SaveNvramValuesToInstrument(Communication comPort)
		{
			return NvramHelper.SaveNvramValuesToInstrument(comPort, InjectorNvramValues);
		}

		public bool ResetInjectorNvramValues(Communication comPort)
		{
			// Every entry is zeroed in memory first, then all of them are written to the
			// instrument in one save call whose result is returned.
			foreach (var pair in InjectorNvramValues)
			{
				pair.Value.Value = 0.0;
			}

			return NvramHelper.SaveNvramValuesToInstrument(comPort, InjectorNvramValues);
		}

		private void CreateInjectorNvramValuesDictionary()
		{
			InjectorNvramValues = new Dictionary<SpecLNvramEnum, NvramValue>();

			InjectorNvramValues.Add(SpecLNvramEnum.stepul, new NvramValue
			{
				CommandParam = $"inj {InjectorLabel} {PmtLabel} stepul"
			});
			InjectorNvramValues.Add(SpecLNvramEnum.ultubechange, new NvramValue
			{
				CommandParam = $"inj {InjectorLabel} {PmtLabel} ultubechange"
			});
			InjectorNvramValues.Add(SpecLNvramEnum.ultot, new NvramValue
			{
				CommandParam = $"inj {InjectorLabel} {PmtLabel} ultot"
			});
		}

		public void SaveNvramValuesToFile(NvramHelper helper)
		{
			helper.SaveNvramValuesToFile(InjectorNvramValues);
		}
	}
}
