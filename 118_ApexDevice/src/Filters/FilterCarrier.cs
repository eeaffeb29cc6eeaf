using System;
using System.Text;
using System.Collections;

using Nordanix.ResourceReader;

namespace Apex.Device.Filters
{
	// Duplicate of PolarizationFilm.cs (None, Horizontal, Vertical), the one the callers use; HS/VS are used nowhere.
#if false
	public enum PolarizationFilm
	{
		None,
		HS,
		VS
	}
#endif

	/// <summary>
	/// One slider and its filter positions, where position numbers start at 1 and array indexes
	/// start at 0.
	/// </summary>
	[Serializable]
	public class FilterCarrier
	{
        /// <summary>
        /// called when the ID of the filter slider is going to change, if the event returns false the id change is rejected
        /// </summary>
		public event IDCanChangeEventHandler IDCanChange;
        /// <summary>
        /// is invoked after the ID has been changed, the arg1 contains the new ID, arg2 is the old ID
        /// </summary>
		public event IDChangedEventHandler IDChanged;

		protected FilterType _type;
		protected string _name;
		protected int    _id;
		protected MeasFilter[] _filters;
		protected uint   _maxCount;
		protected bool	 _inserted;
		[NonSerialized]
		protected uint _filterCount;

		private  bool  _useWLSuffix = true; // flag whether WL-Suffix should be used or not; default: use WL-Suffix

		/// <summary>
		/// Constructs a Carrier for a 6 position fitler wheel.
		/// </summary>
		public FilterCarrier()
		{
			_type	   = FilterType.Excitation;
            _name	   = "0";
			_id		   = 0;
			_inserted  = false;
			// The default constructor leaves _filters null and _maxCount 0, so the indexer and
			// Filters give nothing until the slider is loaded in some other way.
			_filterCount = 6;  // standard (must be set through a DB in case of a 7 position FilterWheel!
		}


		/// <SUMMARY>
		/// Constructs a filter unit with substitution parameters (for filters) and parsing in WLxxx format
		/// </SUMMARY>
		public FilterCarrier( string name, int id, FilterType type, uint maxCount, params string[] filters ) 
		{
			_maxCount = maxCount;
			_name = name;
			_id = id;
			_type = type;
			// _filterCount is NonSerialized, so after deserialization it reads 0 until it is set
			// again.
			_filterCount = maxCount; // _maxCount can be modified later..

			_filters = new MeasFilter[ maxCount ];
			// Every position gets a MeasFilter, so _filters never holds null entries after this
			// constructor.
			InitFiltersHlp( filters );
			_inserted = true;
		}
		
		/// <SUMMARY>
		/// Constructs a filter unit with substitution parameters (for filters and filterWLSuffix) and parsing in WLxxx format
		/// </SUMMARY>
		public FilterCarrier( string name, int id, FilterType type, uint maxCount, bool useFilterWLSuffix, params string[] filters )
			:this (  name, id, type, maxCount, filters )
		{
			// This runs after the chained constructor, so the filters have already been built
			// while the suffix flag was still true.
			_useWLSuffix = useFilterWLSuffix;
		}


		/// <SUMMARY>
		/// Returns for this Slider in SoftMax 4.8 relevant filter count setting
		/// </SUMMARY>
		public uint MaximumFilterCount { get { return _filterCount; } }


		/// <summary>
		/// Constructs a filter unit of a given configuration string.
		/// e.g. "Excitation: 0 405 450 500 550" where 
		/// 0 is the filter unit ID
		/// and the 4 followwing numbers are the filters
		/// </summary>
		public FilterCarrier( string strConfig )
		{
			// Expects "Type: ID wl wl ...". Without a colon, names[1] throws
			// IndexOutOfRangeException.
			string[] names = strConfig.Split(':');

			// Any text other than one containing "excitation" counts as an emission slider.
			if ( names[0].ToLower().IndexOf("excitation")!=-1 )
				_type = FilterType.Excitation;
			else 
				_type = FilterType.Emission;

			names[1]=names[1].Trim();
			int nSpaceIndex = names[1].IndexOf(" ");
			if ( nSpaceIndex > -1 )
				// filter unit name defined
				_name = names[1].Substring(0, nSpaceIndex);
			else
			{
                // filter unit name not defined	=> name set as standard "0"
				_id = int.Parse( names[1] );
				// An entry that holds only an ID leaves _name, _filters and _maxCount unset, and
				// _inserted false.
				return;
			}

			// get ID, maybe there are other internal name scheme
			_id = int.Parse( _name );

			// get filters
			names[1] = names[1].Remove(0, nSpaceIndex + 1);
			// For "Emission: 2 not inserted" the slider keeps ID 2 but gets no filter array.
			if ( names[1].IndexOf("not inserted") != -1 )
			{
				_inserted =false;
				return;
			}
			
			_inserted = true;
			string[] filterWL = names[1].Trim().Split(' ');
			// For "Excitation: 1 405 450 500" this gives 3 positions, all set to Absorbance.
			_maxCount = (uint) filterWL.Length; // assumed every filterunit has the same amount of filters
			_filters = new MeasFilter[ _maxCount ];

			InitFiltersHlp( filterWL );
		}

		public bool IsFilterInstalled( string filter, FilterMeasureTech fmt )
		{
			if(IndexOf (filter,fmt)!=-1)
				return true;
			else
				return false;
		}

		/// <SUMMARY> Searches the first occurence of a filter
		/// returns an index of 0-(_maxCount-1) if filter is found or -1 if not.
		/// The <B>fmt</B> param is used for searching the appropriate filter</SUMMARY>
		public int IndexOf ( string filter, FilterMeasureTech fmt )
		{
			// The match is on a name prefix, so "40" finds "405". A technique mask holding several
			// flags matches a filter that supports any one of them.
			for ( int nIndexOfFilter=0; nIndexOfFilter<_maxCount ; nIndexOfFilter++)
			if ((_filters[nIndexOfFilter].Name).StartsWith ( filter ) && ( (_filters[nIndexOfFilter].ApplyTo & fmt) !=0 ) )
					return nIndexOfFilter;
			return -1;
		}

		/// <summary>
		/// GetFilters method help always from constructors
		/// </summary>
		private void InitFiltersHlp( string[] filters )
		{
            // Positions past the given names become not-installed filters with technique None.
            // Extra names beyond _maxCount are ignored.
            for (var nFilterIndex = 0; nFilterIndex < _maxCount; nFilterIndex++)
            {
                string name;
                FilterMeasureTech tech;
                if (nFilterIndex < filters.Length)
                {
                    name   = filters[nFilterIndex];
                    tech   = FilterMeasureTech.Absorbance;
                }
                else
                {
                    name   = "";
                    tech   = FilterMeasureTech.None;
                }
                // The wavelength is parsed from the name, so a name that is not numeric gets
                // wavelength 0.
                _filters[nFilterIndex] = new MeasFilter( name, this, tech, _type );
            }
		}

		/// <summary>
		/// Gets the Filter of a Filterunit with given index.
		/// </summary>
		public MeasFilter this[ uint pos ]
		{
			get
			{ return _filters[ pos ]; }
		}

		/// <summary>
		/// Returns all the filters of this carrier
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public MeasFilter [] Filters
		{
			get { return _filters; }
		}

		/// <summary>
		/// Gets the Type of the Filterunit.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public FilterType Type
		{
			set { _type = value; }
			get { return _type; }
		}

		/// <summary>
		/// Gets the name of the Filterunit.
		/// </summary>
		[System.ComponentModel.Category("Slider Properties")]
		[System.ComponentModel.Description("Name of the slider")]
		public string Name
		{
			set
			{
				if ( value.Length == 0 )
					throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("SlideNameEmpty"));

				// Names must not contain "SL", because " SL " is the separator that filter strings
				// use to point at a slider.
				if ( value.IndexOf("SL") != -1 )
					throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("SlideNameIlegal"));

				_name = value;
			}
			get
			{ return _name; }
		}
		/// <SUMMARY>
		/// Returns Filter Wavelength suffix like "SL xy" (e.g. "SL 1") or empty string
		/// </SUMMARY>
		public string FilterWLSuffix
		{
			// With the name "2" this gives "SL 2", which MeasFilter.ToString appends after the
			// filter name.
			get { return  UseFilterWLSuffix  ? string.Format("SL {0}",Name) : ""; }
		}


		/// <SUMMARY>
		/// Returns assignment of Filter Wavelength suffix to Filter (true when suffix is set)
		/// </SUMMARY>
		public bool UseFilterWLSuffix
		{
			get { return _useWLSuffix; }
		}

	
		/// <summary>
		/// Gets the ID of the Filterunit.
		/// </summary>
		[System.ComponentModel.Category("Slider Properties")]
		[System.ComponentModel.Description("Unique ID for the slider")]
		public int ID
		{
			set
			{
				// Setting the same ID again fires no events.
				if ( _id == value ) return;

                // The veto runs before IDChanged. The collection's handler then moves its occupied
                // flag from the old ID to the new one.
                if (IDCanChange != null)
				    if ( !this.IDCanChange( value ) )
					    throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("SliderIdOccupied"));

                if (IDChanged != null)
				    this.IDChanged( value, _id );
				// _id changes only after the handlers have run, so during IDChanged this.ID still
				// returns the old value.
				_id = value;
			}
			get
			{ return _id; }
		}

		/// <summary>
		/// Returns the maximum count of possible filters in this carrier.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public uint MaxCount
		{	get { return _maxCount; }
		}

		/// <summary>
		/// Returns the count of inserted filters.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public uint Count
		{
			get
			{
				uint c = 0;
				for( int i=0; i<_maxCount; ++i )
				{
					if (_filters[i].Installed)
						++c;
				}
				return c;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool Inserted
		{	get { return _inserted; }
		}

		/// <summary>
		/// Gets filters for supported technique of carrier
		/// </summary>
		public string[] GetFilterArray( FilterMeasureTech tech, bool ignoreSame )
		{
			ArrayList arFilter = new ArrayList();
			foreach (MeasFilter mf in _filters)
			{
				// Not-installed positions are skipped because their technique is None.
				if ( mf.Installed == true && (tech & mf.ApplyTo) != 0 ) 
				{
					// The "SL" part is always added here, whatever UseFilterWLSuffix says, e.g.
					// "450 SL 1".
					string strConcerned =  string.Format("{0} SL {1}", mf.Name, this._name );
					if ( ignoreSame==false || !arFilter.Contains( strConcerned ) )
						arFilter.Add( strConcerned );
				}
			}
			return (string[]) arFilter.ToArray( typeof(string) );
		}

		/// <summary>
		/// Gets filters for supported technique of carrier
		/// </summary>
		public string[] GetFilterArraySimpleFormat( FilterMeasureTech tech )
		{
			ArrayList arFilter = new ArrayList();
			foreach (MeasFilter mf in _filters)
			{
				if ( mf.Installed == true && (tech & mf.ApplyTo) != 0 ) 
				{
					// The slider name is passed in, but the format never uses it.
					string strConcerned =  string.Format("{0}", mf.Name, this._name );
					if ( !arFilter.Contains( strConcerned ) )
						arFilter.Add( strConcerned );
					
				}
			}
			return (string[]) arFilter.ToArray( typeof(string) );
		}


		public int [] GetWavelengthArray( FilterMeasureTech tech )
		{
			ArrayList arFilter = new ArrayList();
			foreach (MeasFilter mf in _filters)
			{
				if ( mf.Installed == true && (tech & mf.ApplyTo) != 0) 
					arFilter.Add( (int)mf.Wavelength );
			}
			return (int[]) arFilter.ToArray( typeof(int) );
		}

		public void SetInserted( bool val )
		{
			_inserted = val;
		}

		/// <summary>
		/// Gets a string representation of the Filterunit for storing and parsedata sheet.
		/// </summary>
		public override string ToString ()
		{ 
			StringBuilder strResult = new StringBuilder();
			
			// Example with two filters: "1 405 10 1 450 0 2", which is the ID followed by
			// wavelength, bandwidth and technique bits for each position.
			strResult.AppendFormat( "{0}", this.ID );			
			
			if ( this.Filters != null )
				foreach( MeasFilter filter in this.Filters )
					strResult.AppendFormat( " {0} {1} {2}", filter.Wavelength, filter.BandWidth, (int) filter.ApplyTo );

			return strResult.ToString();

		}


		/// <summary>
		/// Convert to the form that Apex1.4.3-2.1 understood
		/// </summary>
		public string ToIniString( int index )
		{ 
			StringBuilder strResult = new StringBuilder();
			
			// Sections are [Slider_n] and then [Slider_n_Filter_k], with k counting from 1.
			strResult.AppendFormat( "[Slider_{0}]{1}", index, Environment.NewLine);			
			strResult.AppendFormat( "SliderNr={0}{1}", this.ID, Environment.NewLine);
			// TRUE means an excitation slider and FALSE means emission.
			strResult.AppendFormat( "ExEm={0}{1}", ( this.Type == FilterType.Excitation ? "TRUE" : "FALSE" ), Environment.NewLine);

			for( int ii=0; this.Filters != null && ii<this.Filters.Length; ii++ )
			{
				MeasFilter filter = this.Filters[ ii ];
			
				strResult.AppendFormat( "[Slider_{0}_Filter_{1}]{2}", index, ii + 1, Environment.NewLine);				
				strResult.AppendFormat( "Wavelength={0}{1}", filter.Wavelength, Environment.NewLine);
				strResult.AppendFormat( "Bandwidth={0}{1}", filter.BandWidth, Environment.NewLine);
				strResult.AppendFormat( "Absorbance={0}{1}", IsTechniqueSupportedHlp(filter, FilterMeasureTech.Absorbance), Environment.NewLine );
				strResult.AppendFormat( "Fluorescence={0}{1}", IsTechniqueSupportedHlp(filter, FilterMeasureTech.Fluorescence), Environment.NewLine );
				strResult.AppendFormat( "Polarisation={0}{1}", IsTechniqueSupportedHlp(filter, FilterMeasureTech.Polarization), Environment.NewLine );
				strResult.AppendFormat( "Time Resolved={0}{1}", IsTechniqueSupportedHlp(filter, FilterMeasureTech.TimeResolved), Environment.NewLine );
				strResult.AppendFormat( "Luminescence={0}{1}", IsTechniqueSupportedHlp(filter, FilterMeasureTech.Luminescence), Environment.NewLine );
			}
			return strResult.ToString();
		}

		private string IsTechniqueSupportedHlp( MeasFilter mf, FilterMeasureTech tech )
		{
			return ( (mf.ApplyTo & tech) != 0 ) ? "TRUE" : "FALSE" ;  
		}

        /// <SUMMARY>
        /// Returns a Hard Copy of all Filter Carrier
        /// </SUMMARY>
		public FilterCarrier Copy( )
		{
			// The new carrier starts with Absorbance filters named after nothing. Each field is
			// then overwritten below.
			FilterCarrier fcNew = new FilterCarrier( this._name, this._id, this._type, this._maxCount, this._useWLSuffix );
			fcNew._inserted = this._inserted;
			for ( int mi = 0 ;mi < _maxCount ; mi++ )
			{
				fcNew.Filters[mi].ApplyTo	= this.Filters[mi].ApplyTo;
				fcNew.Filters[mi].BandWidth = this.Filters[mi].BandWidth;
				// The name is copied after ApplyTo, because the getter of a not-installed source
				// returns the not-installed label. That label is non-empty, so it passes the Name
				// setter.
				fcNew.Filters[mi].Name		= this.Filters[mi].Name;
				fcNew.Filters[mi].Wavelength= this.Filters[mi].Wavelength;
                fcNew.Filters[mi].OrderNumber = this.Filters[mi].OrderNumber;
			}
			return fcNew;
		}


        /// <SUMMARY>
        /// Returns nothing filled FilterCarrier
        /// </SUMMARY>
		public static FilterCarrier NotInstalled
		{	get { return new FilterCarrier("", 0, FilterType.Emission, 6); }
		}
	}
}
