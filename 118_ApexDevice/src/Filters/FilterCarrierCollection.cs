using System;
using System.Collections;

using Nordanix.ResourceReader;

namespace Apex.Device.Filters
{
	/// <summary>
	/// A fixed number of slider slots for one filter type, where slot ID-1 marks that ID as taken.
	/// </summary>
	[Serializable]
	public class FilterCarrierCollection : CollectionBase
	{
		protected int _maxCount;
		/// <summary>
		/// _arPositions[i] is true while a slider with ID i+1 is in the list. Valid IDs run from 1
		/// to _maxCount.
		/// </summary>
		protected bool[] _arPositions;
		protected FilterType _type;

		/// <summary>
		/// The cached filter lists are NonSerialized, so they are rebuilt after deserialization.
		/// </summary>
		[NonSerialized]
		protected string[] _filtersAbs;
		[NonSerialized]
		protected string[] _filtersLum;
		[NonSerialized]
		protected string[] _filtersFlu;
		[NonSerialized]
		protected string[] _filtersTRF;
		[NonSerialized]
		protected string[] _filtersPol;
		[NonSerialized]
		protected string[] _filtersAbsFlu;

		protected uint _maxFilterCount = 6;

		/// <summary>
		/// Constructs an empty FilterUnitsCollection with max number of FilterSlider
		/// </summary>
		public FilterCarrierCollection( FilterType type, int maxCount, uint maxFilterCount )
		{
			_maxCount = maxCount;
			_maxFilterCount = maxFilterCount;
			_type = type;

			_arPositions = new bool[ maxCount ];
			for( int i=0; i<_maxCount; ++i )
				_arPositions[ i ] = false;
		}

		/// <summary>
		/// Adds a FilterUnit to this Collection.
		/// </summary>
		public void Add( FilterCarrier fc )
		{
			if ( List.Count == this._maxCount )
				throw new ApplicationException( Nordanix.ResourceReader.Resources.Text.GetText("MaxNrElementsReached"));

			CheckType( fc );

			// An ID of 0 or above _maxCount throws IndexOutOfRangeException here.
			if (_arPositions[ fc.ID - 1 ])
				throw new ApplicationException( Nordanix.ResourceReader.Resources.Text.GetText("SliderIdOccupied"));

			// These handlers keep _arPositions in step when a member's ID is changed later.
			fc.IDCanChange += new IDCanChangeEventHandler(Slider_IDCanChange);
			fc.IDChanged   += new IDChangedEventHandler(Slider_IDChanged);

			List.Add( fc );
			_arPositions[ fc.ID - 1 ] = true;
			ResetFilterList();
		}

		/// <SUMMARY>
		/// Adds a new initialized Slider to this collection
		/// </SUMMARY>
		public FilterCarrier AddNew()
		{
			if ( List.Count == this._maxCount )
				throw new ApplicationException(Nordanix.ResourceReader.Resources.Text.GetText("MaxNrElementsReached"));

			int [] aFreeIds = GetFreeIds();
			// The lowest free ID is used for both name and ID. A collection with _maxCount 0
			// throws on aFreeIds[0].
			FilterCarrier fc =  new FilterCarrier( aFreeIds [0].ToString() , aFreeIds [0] , _type, _maxFilterCount );
			fc.IDCanChange		  += new IDCanChangeEventHandler(Slider_IDCanChange);
			fc.IDChanged		  += new IDChangedEventHandler(Slider_IDChanged);


			List.Add( fc );
			// ResetFilterList is not called here, so cached lists stay as they were.
			_arPositions[ fc.ID - 1 ] = true;

			return fc;
		}


		/// <summary>
		/// Removes a FilterUnit from this Collection.
		/// </summary>
		public void Remove( FilterCarrier fc )
		{
			// Removing a new delegate detaches the earlier one, because delegates that point to
			// the same method on the same target compare equal.
			fc.IDCanChange -= new IDCanChangeEventHandler(Slider_IDCanChange);
			fc.IDChanged   -= new IDChangedEventHandler(Slider_IDChanged);

			List.Remove( fc );
			// The slot is cleared even when fc was not in the list, which can free an ID that
			// another slider still uses.
			_arPositions[ fc.ID - 1 ] = false;
			ResetFilterList();
		}


		/// <SUMMARY>
		/// Removes all the filter sliders from the collection
		/// </SUMMARY>
		public void RemoveAll()
		{ 
			foreach ( FilterCarrier fc in List)
			{
				fc.IDCanChange -= new IDCanChangeEventHandler(Slider_IDCanChange);
				fc.IDChanged   -= new IDChangedEventHandler(Slider_IDChanged);
			}
			Clear ();
			for( int i=0; i<_maxCount; ++i )
				_arPositions[ i ] = false;
			ResetFilterList();
		}

		/// <summary>
		/// Gets a FilterUnit by its index in the collection.
		/// </summary>
		public FilterCarrier this[ int pos ]
		{ 
			get
			{ return (FilterCarrier)List[ pos ]; }		
		}

		/// <summary>
		/// Returns true if specified id is free.
		/// </summary>
		public bool IsIdFree( int id )
		{
			// IDs of 0 or below are not checked and throw IndexOutOfRangeException.
			if ( id > _arPositions.Length ) 
				return false;
			else
				return !_arPositions[ id - 1 ];
		}

		/// <summary>
        /// Returns all the specified free ids
		/// </summary>
		public int [] GetFreeIds()
		{
			ArrayList arFreeIds  = new ArrayList();           
			for( int i=0; i<_maxCount; ++i )
				if ( _arPositions[ i ] == false )
					arFreeIds.Add (  i+1 );

			return (int [] ) arFreeIds.ToArray( typeof(int) );
		}

		/// <summary>
		/// Returns the index of a FilterUnit found in the internal collection
		/// by it's id, or -1 if FilterUnit not found.
		/// </summary>
		public int IndexOf( FilterCarrier fc )
		{
			CheckType( fc );
			
			// ID 0 is never stored, so it counts as not found.
			if ( fc.ID == 0 )
				return -1;

			if ( _arPositions[ fc.ID - 1 ] == false ) 
				return -1;
		
			foreach (FilterCarrier fcTmp in this.List )
				if( fcTmp.ID == fc.ID )
					return List.IndexOf( fcTmp );
			return -1;
		}


		/// <SUMMARY>
		/// Returns index of specified WL filter within this Collection
		/// -1 returned when no filter matched.
		/// The <B>fmt</B> argument indicates the matching filter usage (e.g. absorbance or fluorescnece filter)
		/// </SUMMARY>
		public int IndexOf( string strFilter, FilterType ft, FilterMeasureTech fmt )
		{
			// strFilter is a filter string such as "450 SL 2" or a bare "450".
			string[] arTemp			    = strFilter.Split( ' ' );
			const string sFilSliderSeperator = " SL ";			
		
			string strWl	 = string.Empty ;
			string strPrefix ;
			int    nSeperator = strFilter.IndexOf ( sFilSliderSeperator );

			// A string of three or more words with no " SL " still enters this branch. nSeperator
			// is then -1 and the substring skips 3 characters.
			if( (arTemp.Length > 2) || (nSeperator != -1) )
				strWl = strFilter.Substring( nSeperator + " SL ".Length ); // S L <ID> take ID
			
			// Without a slider name every slider is searched and the whole string is taken as the
			// filter prefix.
			if ( nSeperator == -1 ) // deals with the Reader Build-in Slider case (further sliders must have names!)
				nSeperator = strFilter.Length;
			
			strPrefix = strFilter.Substring( 0 , nSeperator ) ;

			foreach (FilterCarrier fc in this.List)
				if(strWl.Length == 0 || (fc.Name == strWl && fc.Type == ft ) )
					if ( fc.IsFilterInstalled (strPrefix,fmt) )
						return List.IndexOf(fc);
			return -1;
		}


		/// <SUMMARY>
		/// Returns index of specified WL filter within this Collection.
		/// -1 returned when no filter matched.
		/// The <B>fmt</B> argument indicates the matching filter usage (e.g. absorbance or fluorescnece filter).
		/// COMMENTS: The fourth argumemt is there for compability. In case of "true"  the 
		/// comparison for Slider Name is based on StartsWith -> "Reader 2" and "Reader 222" are
		/// different names and filters will treated as different sliders ..
		/// </SUMMARY>
		public int IndexOf( string strFilter, FilterType ft, FilterMeasureTech fmt, bool nameStartsWith )
		{
			string[] arTemp			   = strFilter.Split( ' ' );
			string strWl;
			string strPrefix;
			const string sFilSliderSeperator = " SL ";
			
			// get type and make an attempt to extract filter's prefix
			int    nSeperator = strFilter.IndexOf ( sFilSliderSeperator );
		
			// get wavelength part
			if( (arTemp.Length > 2) || (nSeperator != -1) )
				strWl = strFilter.Substring( nSeperator + " SL ".Length ); // S L <ID> take ID
			else
				strWl = string.Empty;
			
			if ( nSeperator == -1 ) // deals with the Reader Build-in Slider case (further sliders must have names!)
				nSeperator = strFilter.Length;

			strPrefix = strFilter.Substring( 0 , nSeperator ) ;
			
			// Same parsing as the overload above. nameStartsWith chooses between matching the
			// slider name by prefix or exactly.
			foreach (FilterCarrier fc in this.List)
				if( strWl.Length>0 )
					if ( nameStartsWith == true )
					{	if ( fc.Name.StartsWith(strWl) == true && fc.Type == ft )
							if ( fc.IsFilterInstalled( strPrefix, fmt ) )
								return List.IndexOf( fc );
					}
					else
					{	if ( fc.Name == strWl && fc.Type == ft )
							if ( fc.IsFilterInstalled( strPrefix, fmt ) )
								return List.IndexOf( fc );
					}
				else
					if ( fc.IsFilterInstalled( strPrefix , fmt ) )
						return List.IndexOf( fc );
			return -1;
		}
		
		
        /// <SUMMARY>
        /// Method returns the filter list based on filter measurement technique.
        /// The filter list will be cached internally for later calls. The cached memory
        /// object will be reset as soon as you add or remove sliders.
        /// </SUMMARY>
		public string[] GetFilterArray( FilterMeasureTech tech )
		{
			switch(tech) 
			{
				case FilterMeasureTech.Absorbance:
					if ( _filtersAbs == null )
						_filtersAbs = RefreshFilterList( tech );
					return _filtersAbs;

				case FilterMeasureTech.Fluorescence:
					if ( _filtersFlu == null )
						_filtersFlu = RefreshFilterList( tech );
					return _filtersFlu;

				case FilterMeasureTech.Luminescence:
					if ( _filtersLum == null )
						_filtersLum = RefreshFilterList( tech );
					return _filtersLum;

				case FilterMeasureTech.Polarization:
					if ( _filtersPol == null )
						_filtersPol = RefreshFilterList( tech );
					return _filtersPol;

				case FilterMeasureTech.TimeResolved:
					if ( _filtersTRF == null )
						_filtersTRF = RefreshFilterList( tech );
					return _filtersTRF;

				// The Absorbance cache is shared by Absorbance and any unlisted mask. Whichever
				// is asked first fills it for both. Absorbance|Fluorescence has its own cache.
				case FilterMeasureTech.Fluorescence | FilterMeasureTech.Absorbance:
					if ( _filtersAbsFlu == null )
						_filtersAbsFlu = RefreshFilterList( tech );
					return _filtersAbsFlu;

				default:
					if ( _filtersAbs == null )
						_filtersAbs = RefreshFilterList( tech );
					return _filtersAbs;
			}
		}
		
		protected string[] RefreshFilterList( FilterMeasureTech tech )
		{
			ArrayList list = new ArrayList();
            foreach(FilterCarrier fc in List)
                foreach (MeasFilter fil in fc.Filters)
                    if((fil.ApplyTo & tech)!=0 && !list.Contains(fil.ToString() ) && fil.IsSupported)
                        list.Add(fil.ToString());

            return (string[]) list.ToArray(typeof(string));
		}

		protected void ResetFilterList()
		{
			_filtersAbs = null;
			_filtersFlu = null;
			_filtersLum = null;
			_filtersPol = null;
			_filtersTRF = null;
			_filtersAbsFlu = null;
		}

		/// <summary>
		/// Returns Filterdata (whole collection) as DataSet.
		/// </summary>
		public DSFilterSlider Save( DSFilterSlider dsf )
		{
			if( dsf == null )
				dsf = new DSFilterSlider();


			foreach ( FilterCarrier fc in List )
				AddSlider( fc, ref dsf);
			
			return dsf;
		}
		
		public DSFilterSlider SaveSingle(int index, DSFilterSlider dsf)
		{
			if( dsf == null )
				dsf = new DSFilterSlider();

			AddSlider( this[index], ref dsf);
			
			return dsf;
		}

		private void AddSlider( FilterCarrier fc, ref DSFilterSlider dsf )
		{
			FilterUtil futil = new FilterUtil();
			// The standard filter set is read again for every slider saved.
			DSFilterSlider dsfFlt = futil.GetAllStandardFilters(DirectoryLookup.GetFiltersDir);

			DSFilterSlider.MeasFilterSliderRow fus = dsf.MeasFilterSlider.NewMeasFilterSliderRow();
			fus.ID   = fc.ID;
			fus.Name = fc.Name;
			fus.Type = (int) fc.Type;
			fus.IsStandard = futil.IsStandardSlider( fus, dsfFlt );

			dsf.MeasFilterSlider.AddMeasFilterSliderRow ( fus );
			// The rows are accepted so that later edits show up as changes.
			fus.AcceptChanges(); //need to track updates
			dsf.AcceptChanges();

			for (int i=1; i<=fc.Filters.Length ; i++)
			{
				MeasFilter fil = fc.Filters[i-1];
				if(fil.Installed)
				{	
					DSFilterSlider.FilterRow fir = dsf.Filter.NewFilterRow();
					fir.Bandwidth = fil.BandWidth;
					fir.ApplyTo   = (int) fil.ApplyTo;
					fir.WL        = fil.Wavelength;
					// Position is 1-based, and only installed positions are written.
					fir.Position  = i;
					// This links the row to the parent slider row that was just added.
					fir.Index_Slider = fus.Index;
					fir.Name      = fil.Name;
					fir.IsStandard = futil.IsStandardFilter( fir, dsfFlt );
					fir.FixPosition = (fir.IsStandard && futil.IsPositionOK( fir, dsfFlt ));
                    fir.MDNumber  = fil.OrderNumber;

					dsf.Filter.AddFilterRow ( fir );
					fir.AcceptChanges(); //need to track updates
				}
			}
			dsf.AcceptChanges();
		}

		/// <summary>
		/// Loads Filterdata from DataSet into Collection.
		/// </summary>
		public FilterCarrierCollection Load( DSFilterSlider dsf )
		{
			// Load builds a new collection and leaves this one unchanged.
			FilterCarrierCollection col = new FilterCarrierCollection(this._type, this._maxCount, this._maxFilterCount);

			if( dsf == null )
				return col;

			AddSliders(dsf, col);
			return col;
		}
		
		public void LoadSingle( DSFilterSlider dsf )
		{
			if( dsf == null )
				return;

			AddSliders(dsf, this);
			ResetFilterList();
		}
		
		private void AddSliders(DSFilterSlider dsf, FilterCarrierCollection col)
		{
			foreach( DSFilterSlider.MeasFilterSliderRow fus in dsf.MeasFilterSlider.Rows )
			{			
				// Rows of the other filter type are skipped.
				if ( fus.Type ==(int) this._type)
				{
					// Every loaded slider gets _maxFilterCount positions. A stored Position above
					// that throws IndexOutOfRangeException.
					FilterCarrier fc = new FilterCarrier( fus.Name, fus.ID, (FilterType) fus.Type, this._maxFilterCount);
					
					foreach( DSFilterSlider.FilterRow fir in dsf.Filter.Rows )
					{
						if( fus.Index == fir.Index_Slider ) 
						{
							// ApplyTo is set first so that the position counts as installed.
							fc.Filters[fir.Position-1].ApplyTo		= (FilterMeasureTech) fir.ApplyTo;
							fc.Filters[fir.Position-1].BandWidth	= fir.IsBandwidthNull() ? 0 : fir.Bandwidth;
							fc.Filters[fir.Position-1].Wavelength	= fir.WL;
							fc.Filters[fir.Position-1].Name			= fir.Name;
                            fc.Filters[fir.Position-1].OrderNumber  = fir.MDNumber;
						}
					}
					// Add throws on a duplicate ID or when the collection is full, and stops the
					// load part way through.
					col.Add( fc );
				}
			}
		}


		/// <SUMMARY> Returns max counf of carriers within the collection</SUMMARY>
		public int MaxCount
		{
			get { return _maxCount; }
		}

		public FilterCarrierCollection Copy()
		{
			// Slider copies are re-added through Add, so the ID slots are rebuilt and new event
			// handlers are attached.
			FilterCarrierCollection fcc = new FilterCarrierCollection( this._type, this._maxCount , this._maxFilterCount ) ;
			foreach ( FilterCarrier fc in List )
				fcc.Add( fc.Copy() );			
			return fcc;
		}

		/// Auxiliary Functions
		private void CheckType( FilterCarrier fc )
		{
			if( _type != fc.Type )
				throw new ApplicationException( Nordanix.ResourceReader.Resources.Text.GetText("WrongCarrierType"));
		}

		public bool Slider_IDCanChange( int newId )
		{
			System.Diagnostics.Trace.WriteLine("Slider_IDCanChange");
			// newId must be from 1 to _maxCount, or this throws.
			if ( _arPositions[ newId - 1 ] == true )
				return false;
			else
				return true;
		}

		/// <summary>
		/// Both IDs must be in the range 1 to _maxCount.
		/// </summary>
		public void Slider_IDChanged( int newId, int oldId )
		{
				_arPositions[ oldId - 1 ] = false;
				_arPositions[ newId - 1 ] = true;
		}
	}
}
