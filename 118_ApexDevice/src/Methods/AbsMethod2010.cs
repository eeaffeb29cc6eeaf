/*
 * Describes a single-wavelength or multi-wavelength absorbance measurement on 96-well plates and
 * turns its settings into instrument commands. Setting MeasType reads the absorbance wavelengths
 * from the instrument configuration and rebuilds the parameter list that the user chooses from.
 * GetCommands later reads that list back through ValuesPerWell and Parameters, producing one "N"
 * command per selected wavelength. The well, row and column timings are all derived from the fixed
 * MinimumInterval.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using static Nordanix.ResourceReader.Resources;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
	/// <summary>
	/// Absorbance Method Implementation for the 2010 instrument
	/// </summary>
	internal class AbsMethod2010 : DetectMethodBase
	{
        /// <summary>
        /// Also passed to the Kinetic constructor, and the basis of the WellTime, RowTime and
        /// ColTime estimates below.
        /// </summary>
        internal static readonly int MinimumInterval = 40;
        
	    /// <summary>
		/// Constructor
		/// </summary> 
		/// <param name="name">Name of method</param>
		/// <param name="instr">Instrument object</param>
		internal AbsMethod2010(string name, InstrumentBase instr)
			: base(null, name, MeasureTypes.Monochromatic, 
				   new Kinetic(1, 10000, MinimumInterval, ushort.MaxValue), null, instr)
		{
			
			// This check must come before MeasType is assigned below, because that setter calls
			// _instr.GetConfig().
			if (_instr == null)
			{throw new ArgumentException("instr");}
			_detectArea = new DetectionAreaFluoro(1,1,this);
			_AllTypes = MeasureTypes.Monochromatic | MeasureTypes.Multichromatic;
			// Assigning MeasType runs the overridden setter, which builds _params; without this
			// line the method would have no parameters.
			MeasType = MeasureTypes.Monochromatic;
			_bCanShake = false;
			_bCanKinetic = true;
			_bCanScan = false;
			_AllFormats = PlateFormats.P96;
			_allResTypes = ResultTypes.OD;
			_currResType = ResultTypes.OD;
			_allmodes = ProcModes.Well;
		}

		/// <summary>
		/// Generate method parameter array. Parameters available depending on the  type of measurement.
		/// </summary> 
		public override MeasureTypes MeasType
		{ 
			set
			{
				base.MeasType = value;
				// The wavelengths are formatted with the invariant culture so the option strings
				// do not depend on the user's locale; GenerateSingleMeasCmd parses the chosen one
				// back with int.Parse.
				var arr = _instr.GetConfig().ExcitationFilters.GetWavelengthArray(FilterMeasureTech.Absorbance);
				var lstr = new object[arr.Length];
				for (var i = 0; i < arr.Length; i++)
				{
					lstr[i] = arr[i].ToString(CultureInfo.InvariantCulture);
				}

			    // Branches on _CurrentType as it stands after the base setter has run. Any other
			    // type leaves _params as it was.
			    switch (_CurrentType)
			    {
			        case MeasureTypes.Monochromatic:
			            // Offers one filter choice.
			            _params = new[]
			                      {
			                          new MethodParameter("ExcitationFilter", Text.GetText(@"MethodExcitationFilter"), "", lstr),
			                      };
			            break;
			        case MeasureTypes.Multichromatic:
			            // Offers six filter slots plus a wavelength count from 1 to 6 at index 6;
			            // ValuesPerWell reads that index, and GenerateMeasCmd uses only the first
			            // that many filter slots.
			            _params = new[]
			                      {
			                          new MethodParameter("ExcitationFilter1", Text.GetText(@"MethodExcitationFilter"), "", lstr),
			                          new MethodParameter("ExcitationFilter2", Text.GetText(@"MethodExcitationFilter"), "", lstr),
			                          new MethodParameter("ExcitationFilter3", Text.GetText(@"MethodExcitationFilter"), "", lstr),
			                          new MethodParameter("ExcitationFilter4", Text.GetText(@"MethodExcitationFilter"), "", lstr),
			                          new MethodParameter("ExcitationFilter5", Text.GetText(@"MethodExcitationFilter"), "", lstr),
			                          new MethodParameter("ExcitationFilter6", Text.GetText(@"MethodExcitationFilter"), "", lstr),
			                          new MethodParameter("MethodNrOfWavelengths", Text.GetText(@"MethodNrOfWavelengths"), 1, 1, 6, 1),
			                      };
			            break;
			    }
			}
		}

		/// <summary>
		/// Generate commands for each wellposition - reading position is x, y
		/// </summary>
		public override string[] GetCommands(int x, int y, int ordTempl, int ordKin)
		{
			return GenerateMeasCmd(this);
		}
		/// <summary>
		/// Method technique - Absorbance
		/// </summary>
		public override MeasureTech MeasTech
		{
			get { return MeasureTech.Absorbance;}
		}
		/// <summary>
		/// Time needed to initialize the method - 0
		/// </summary>
		public override float InitTime
		{
			get { return 0; }
		}
    /// <summary>
    /// Timeperiod needed to read one well
    /// </summary>
		public override float WellTime
		{
			get
			{
        // 40 / 96 ≈ 0.417, which spreads the minimum interval evenly over the 96 wells.
        return (float)(MinimumInterval / 96d);
			}
		}
    /// <summary>
    /// Timeperiod needed to measure a whole row
    /// </summary>
		public override float RowTime
		{
			get
			{
        // 40 / 8 = 5.
        return (float)(MinimumInterval / 8d);
			}
		}
    /// <summary>
    /// Timeperiod needed to measure one column
    /// </summary>
		public override float ColTime
		{
			get
			{
        // 40 / 12 ≈ 3.33.
        return (float)(MinimumInterval / 12d);
			}
		}
		public override FilterMeasureTech FilterTech
		{
			get { return FilterMeasureTech.Absorbance; }
		}

    public override int ValuesPerWell
    {
      get
      {
        if ((MeasType & MeasureTypes.Multichromatic) == 0 )
        {return 1;}
				// Index 6 is the MethodNrOfWavelengths parameter built by the multichromatic
				// branch of the MeasType setter.
				return Convert.ToInt32(Parameters[6].Value);
      }
    }

		#region implementation
		/// <summary>
		/// Emits one command per value read in a well. For example, with three wavelengths,
		/// Parameters[0..2] yield three "N …" commands in filter order.
		/// </summary>
		internal static string[] GenerateMeasCmd(IDetectMethod method)
		{
			var list = new List<string>();
			for (int i = 0; i < method.ValuesPerWell; i++)
			{
				list.Add(GenerateSingleMeasCmd(method.Parameters[i]));
			}
			return list.ToArray();
		}

		private static string GenerateSingleMeasCmd(MethodParameter mp)
		{
			var s1 = mp.Value.ToString();
			// The parameter value must be an integer wavelength string, or int.Parse throws; the
			// split formatting is done by Config2010.
			return string.Format("N {0}", Config2010.CreateSplittedWavlengthString(int.Parse(s1)));
		}
		#endregion
	}
}
