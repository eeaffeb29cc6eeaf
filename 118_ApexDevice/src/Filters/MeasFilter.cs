/*
 * Models one filter position: its name, wavelength, bandwidth, technique mask and owning slider.
 * Installed status is derived from the technique mask alone: a position with technique None counts
 * as empty, and its name and order number then read as blanks or as the shared not-installed
 * label. Three constructors build a position from explicit values, from a name whose digits give
 * the wavelength, or from a fixed-width hex record. ToString asks the carrier for its "SL" suffix,
 * and static helpers strip that suffix from method parameters and map a measurement technique to a
 * filter technique.
 */
using System;
using AM = Apex.Extensibility.Device;

using Nordanix.ResourceReader;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Filters
{
	/// <summary>
	/// A very simple carrier for one filter.
	/// </summary>
	[Serializable]
	public class MeasFilter
	{
		private string _orderNumber;
		private string _name;
		private ushort _wl;
		private FilterCarrier _carrier;
		private FilterMeasureTech _applyTo;
		private FilterType _filType;
		private int _bandWidth;
		private bool _supported = true;

		/// <summary>
		/// Read once from the resource text when the class is first used, and shared by every
		/// not-installed position.
		/// </summary>
		private static string _notinstalled = Nordanix.ResourceReader.Resources.Text.GetText("NotInstalledFilter");

		public MeasFilter( string name, ushort wl, FilterCarrier carrier, 
			                                         FilterMeasureTech technique, FilterType type )
		{
			if ( technique != FilterMeasureTech.None )
				_name      = name;
			else
				_name      = _notinstalled;

			_wl        = wl;

			_carrier   = carrier;
			_applyTo   = technique;
			_filType = type;
		}

		/// <summary>
		/// For names such as "450" the wavelength becomes 450. A name that is not numeric gives
		/// wavelength 0, and a position with technique None keeps wavelength 0 as well.
		/// </summary>
		public MeasFilter( string name, FilterCarrier carrier, 
			FilterMeasureTech technique, FilterType type )
		{
			if( technique != FilterMeasureTech.None )
			{
				_name = name;
				try
				{
					_wl = UInt16.Parse(_name);
				}
				catch{ _wl = 0; }
			}
			else
				_name = _notinstalled;
			
			_carrier   = carrier;
			_applyTo   = technique;
			_filType = type;
		}

		/// <summary>
		/// A 20-character record is read as four hex digits of wavelength, four of bandwidth and
		/// two of technique bits. Characters past the first ten are not read. Any other length
		/// gives an empty position. This constructor leaves the filter type at its default.
		/// </summary>
		public MeasFilter( string hexDef, FilterCarrier carrier )
		{
			_carrier = carrier;

			if ( hexDef.Length == 20 )
			{
				_wl = UInt16.Parse( hexDef.Substring(0,4), System.Globalization.NumberStyles.HexNumber );
				_name = _wl.ToString();

				_bandWidth = Int32.Parse( hexDef.Substring(4,4), System.Globalization.NumberStyles.HexNumber );
				int tech = Int32.Parse( hexDef.Substring(8,2), System.Globalization.NumberStyles.HexNumber );
				_applyTo = (FilterMeasureTech) Enum.Parse( typeof(FilterMeasureTech), tech.ToString() );
			}
			else
			{
				_name = _notinstalled;
				_bandWidth = 0;
				_applyTo = FilterMeasureTech.None;
			}
		}

		/// <summary>
		/// Gets/Sets the new technique the filter can be used in.
		/// </summary>
		[System.ComponentModel.Category("Filter Properties")]
		[System.ComponentModel.Description("Measurement technique this filter can be used with")]
		public FilterMeasureTech ApplyTo
		{
			get { return _applyTo; }
			set 
			{ 
				_applyTo = value; 
			}
		}

		[System.ComponentModel.Category("Filter Properties/Optionally")]
		[System.ComponentModel.Description("The order number of the filter")]
		public string OrderNumber
		{
			// Empty positions report an empty order number, while the stored value is kept.
			get
			{   if (!Installed)
					return "";
				return _orderNumber;
			}
			set
			{
				_orderNumber = value ;
			}
		}


		[System.ComponentModel.Category("Filter Properties/Optionally")]
		[System.ComponentModel.Description("The name of the filter")]
		public string Name
		{
			// Empty names and any name containing "SL" are rejected, since " SL " splits a filter
			// name from its slider name in filter strings.
			set 
			{ 
				if ( value.Length == 0 )
					throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("FilterNameEmpty"));
							
				if ( value.IndexOf( "SL" ) != -1 )
					throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("FilterNameIlegal"));
							
				_name = value; 
			}
			// While not installed, the getter hides the stored name. Setting ApplyTo back to a
			// real technique makes the stored name visible again.
			get
			{   if (!Installed)
					return NotInstalledName;
				return _name; 
			}
		}

		[System.ComponentModel.Category("Filter Properties")]
		[System.ComponentModel.Description("Wavelength of the filter")]
		public ushort Wavelength 
		{ 
			set { _wl = value; }
			get  { return _wl; }
		}

		[System.ComponentModel.Category("Filter Properties/Optionally")]
		[System.ComponentModel.Description("Filter bandwidth")]
		public int BandWidth
		{
			get { return _bandWidth; }
			set { _bandWidth = value; }
		}

		[System.ComponentModel.Category("Filter Properties/State")]
		[System.ComponentModel.Description("Shows the status of this filter position")]
		public bool Installed
		{
			get { return _applyTo != FilterMeasureTech.None; }
		}

        /// <summary>
        /// Flag to indicate filter should be visible for user to select, but no action will be issued on it. 
        /// </summary>
		public bool IsSupported
		{
			get { return _supported; }
			set  { _supported = value; }
		}

		// properties
		public FilterType Type
		{
			get { return _filType; }
		}

		public static string NotInstalledName
		{
			get { return _notinstalled; }
		}

		public PolarizationFilm PolFilm
		{
			get;
			set;
		}


		/// <summary>
		/// Uses the stored name, not the Name getter, so a position whose technique was later set
		/// to None still prints its old name.
		/// </summary>
		public override string ToString()
		{
			if(_carrier!=null && _carrier.UseFilterWLSuffix )
				return string.Format("{0} {1}", this._name , _carrier.FilterWLSuffix );
			else
				return string.Format("{0}", this._name ) ;
		}

        /// <SUMMARY>Static parsing functions for converting method parameter to measurement filter have to skip "SL X" string</SUMMARY>
		public static string Parse( AM.MethodParameter mp )
		{
			// Keeps only the first space-separated token, so "450 SL 1" gives "450".
			string [] arText = ((mp.Value).ToString()).Split( ' ' );
			return arText [ 0 ];
		}

		/// <summary>
		/// Returns the MeasureTech that represents the Filter-technique the 
		/// current specified MeasureTech uses
		/// </summary>
		/// <param name="mt">Current MeasureTech</param>
		/// <returns>FilterMeasureTech</returns>
		public static FilterMeasureTech GetTech4Tech( Apex.Extensibility.Interfaces.MeasureTech mt )
		{
			FilterMeasureTech tech;
			switch( mt )
			{
				case MeasureTech.Absorbance:
					tech = FilterMeasureTech.Absorbance;
					break;

				case MeasureTech.FluorescenceIntensity:
				case MeasureTech.FluorescenceRET:
				case MeasureTech.FluorescenceIntensityTop:
				case MeasureTech.FluorescenceIntensityTopFRET:
				// Undefined is treated like fluorescence intensity.
				case MeasureTech.Undefined:
					tech = FilterMeasureTech.Fluorescence;
					break;

				case MeasureTech.FluorescencePolarization:
					tech = FilterMeasureTech.Polarization;
					break;

				case MeasureTech.TimeResolvedFluorescence:
				case MeasureTech.TimeResolvedFRET:
				// AlphaScreen uses the time-resolved filters.
				case MeasureTech.AlphaScreen:
					tech = FilterMeasureTech.TimeResolved;
					break;

				case MeasureTech.Luminescence:
				case MeasureTech.LuminescenceFlash:
				case MeasureTech.LuminescenceGlow:
				case MeasureTech.Luminescence_Spectral:
					tech = FilterMeasureTech.Luminescence;
					break;

				// Techniques not listed here get None, which matches no installed filter.
				default:
					tech = FilterMeasureTech.None;
					break;
			}
			return tech;
		}
    }
}
