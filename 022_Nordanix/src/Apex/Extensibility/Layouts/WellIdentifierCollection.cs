using System;
using System.Collections;
using Nordanix.Analysis;
using Nordanix.ResourceReader;

namespace Apex.Extensibility.Layouts
{
	/// <summary>
	/// A collection of well identifiers
	/// </summary>
	[Serializable()]
	public class WellIdentifierCollection : CollectionBase
	{
		private bool _replicates ;
		/// <summary>
		/// Create a well identifier collection
		/// </summary>
		/// <param name="collectionOfReplicates">true or false</param>
		public WellIdentifierCollection(bool collectionOfReplicates):this(null, collectionOfReplicates){}
		/// <summary>
		/// Creates a CollectionOfWellIdentifier with its first value set, if defined
		/// </summary>
		/// <param name="initValue">A WellIdentifier (can be null )</param>
		/// <param name="collectionOfReplicates">true if this should be a collection of replicates</param>
		public WellIdentifierCollection(WellIdentifier initValue, bool collectionOfReplicates)
		{
			if (initValue != null)
			{
				this.List.Add(initValue) ;
			}
			_replicates = collectionOfReplicates ;
		}
		
		/// <summary>
		/// Indexes a well identifier
		/// </summary>
		public WellIdentifier this[int index]
		{
			get
			{
				return ((WellIdentifier) List[index]) ;
			}
		}
		
		/// <summary>
		/// Adds a well identifier to this identifier collection
		/// </summary>
		/// <param name="value">The WellIdentifier to add</param>
		/// <returns>The index of the added identifier</returns>
		public int Add(WellIdentifier value)
		{
			// Contains also matches a different well at the same row and column, so such a well is
			// not added and the index of the existing match is returned instead.
			if (Contains(value))
			{
				return List.Contains(value) ? IndexOf(value) : IndexOf(FindWithPosition(value.Row, value.Column)) ;
			}
			int retVal = List.Add(value);
			if (_replicates)
			{
				// Points the added well's replicate group at this collection; SetReplicates then
				// calls Contains, which finds the well, so there is no second Add and no
				// recursion.
				value.SetReplicates(this) ;
			}
			return retVal ;
		}
		
		/// <summary>
		/// Gets the index of a well identifier
		/// </summary>
		/// <param name="value">The well identifier</param>
		/// <returns>The index, or -1 if it is not in the collection</returns>
		public int IndexOf(WellIdentifier value)
		{
			return(List.IndexOf(value));
		}
		
		/// <summary>
		/// Inserts a well identifier into the collection at the given position
		/// </summary>
		/// <param name="index">The position to insert it into</param>
		/// <param name="value">The well identifier to add</param>
		public void Insert(int index, WellIdentifier value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes a well identifier from the collection
		/// </summary>
		/// <param name="value">The well identifier to remove</param>
		public void Remove(WellIdentifier value)
		{
			// Before leaving a replicate collection the well gets a fresh group holding only
			// itself, so it no longer refers to this one.
			if (_replicates)
			{
				value.SetReplicates(new WellIdentifierCollection(value, true)) ;
			}
			List.Remove(value);
		}

		/// <summary>
		/// Removes a well identifier at the given position from the collection
		/// </summary>
		/// <param name="row">The row where the well is located</param>
		/// <param name="col">The column where the well is located</param>
		public void Remove(int row, int col)
		{
			WellIdentifier curWellType = FindWithPosition(row, col) ;
			if (curWellType != null)
			{
				Remove(curWellType) ;
			}
		}

		/// <summary>
		/// Sorts the collection in ascending or descending order by name/id
		/// </summary>
		/// <param name="ascending">Ascending or descending</param>
		/// <returns>The sorted collection</returns>
		public WellIdentifierCollection SortByName(bool ascending)
		{
			// An empty collection is returned unchanged; the same instance is always returned,
			// sorted in place.
			if (List.Count==0)
			{
				return this ;
			}
			if (ascending)
			{
				// Bubble sort with n full passes; the swap only happens on a strict comparison, so
				// wells with equal ids keep their relative order.
				for (int i = 0 ; i < List.Count ; i++)
				{
					for (int j = 0 ; j < List.Count - 1 ; j++)
					{
						if (((WellIdentifier)List[j]).ID > ((WellIdentifier)List[j+1]).ID)
						{
							WellIdentifier temp = (WellIdentifier)List[j] ;
							List[j] = List[j+1] ;
							List[j+1] = temp ;
						}
					}
				}
			}
			else
			{
				for (int i = 0 ; i < List.Count ; i++)
				{
					for (int j = 0 ; j < List.Count - 1 ; j++)
					{
						if (((WellIdentifier)List[j]).ID < ((WellIdentifier)List[j+1]).ID)
						{
							WellIdentifier temp = (WellIdentifier)List[j] ;
							List[j] = List[j+1] ;
							List[j+1] = temp ;
						}
					}
				}
			}
			return this ;
		}

		/// <summary>
		/// Sorts the collection by column number
		/// </summary>
		/// <param name="ascending">In ascending or descending order</param>
		/// <returns>A sorted collection</returns>
		public WellIdentifierCollection SortByColumn(bool ascending)
		{
			if (List.Count == 0)
			{
				return this ;
			}
			if (ascending)
			{
				for (int i = 0 ; i < List.Count ; i++)
				{
					for (int j = 0 ; j < List.Count - 1 ; j++)
					{
						if (((WellIdentifier)List[j]).Column > ((WellIdentifier)List[j+1]).Column)
						{
							WellIdentifier temp = (WellIdentifier)List[j] ;
							List[j] = List[j+1] ;
							List[j+1] = temp ;
						}
					}
				}
			}
			else
			{
				for (int i = 0 ; i < List.Count ; i++)
				{
					for (int j = 0 ; j < List.Count - 1 ; j++)
					{
						if (((WellIdentifier)List[j]).Column < ((WellIdentifier)List[j+1]).Column)
						{
							WellIdentifier temp = (WellIdentifier)List[j] ;
							List[j] = List[j+1] ;
							List[j+1] = temp ;
						}
					}
				}
			}
			return this ;
		}

		/// <summary>
		/// Sorts the collection by row number
		/// </summary>
		/// <param name="ascending">In ascending or descending order</param>
		/// <returns>A sorted collection</returns>
		public WellIdentifierCollection SortByRow(bool ascending)
		{
			if (List.Count == 0)
			{
				return this ;
			}
			if (ascending)
			{
				for (int i = 0 ; i < List.Count ; i++)
				{
					for (int j = 0 ; j < List.Count - 1 ; j++)
					{
						if (((WellIdentifier)List[j]).Row > ((WellIdentifier)List[j+1]).Row)
						{
							WellIdentifier temp = (WellIdentifier)List[j] ;
							List[j] = List[j+1] ;
							List[j+1] = temp ;
						}
					}
				}
			}
			else
			{
				for (int i = 0 ; i < List.Count ; i++)
				{
					for (int j = 0 ; j < List.Count - 1 ; j++)
					{
						if (((WellIdentifier)List[j]).Row < ((WellIdentifier)List[j+1]).Row)
						{
							WellIdentifier temp = (WellIdentifier)List[j] ;
							List[j] = List[j+1] ;
							List[j+1] = temp ;
						}
					}
				}
			}
			return this ;
		}

		/// <summary>
		/// Finda a well identifier with a given location and returns <code>true</code>
		/// if one is found
		/// </summary>
		/// <param name="row">The row where the well is located</param>
		/// <param name="col">The column where the well is located</param>
		/// <returns><code>true</code> or <code>false</code></returns>
		public bool Contains(int row, int col)
		{
			WellIdentifier curWellType = FindWithPosition(row, col) ;
			if (curWellType == null)
			{
				return false ;
			}
			return true ;
		}

		/// <summary>
		/// Returns <code>true</code> if the collection contains the well identifier
		/// or at least one well identifier with the same location
		/// </summary>
		/// <param name="value">The well identifier</param>
		/// <returns><code>true</code> or <code>false</code></returns>
		public bool Contains(WellIdentifier value)
		{
			// Matches by reference first, then by position, so two wells at the same row and
			// column count as the same entry.
			if (List.Contains(value) || FindWithPosition(value.Row, value.Column) != null)
			{
				return true ;
			}
			return false ;
		}

		/// <summary>
		/// Finds the first identifier with a given status
		/// </summary>
		/// <param name="stat">The status to look for</param>
		/// <returns>The WellIdentifier with the given status</returns>
		public WellIdentifier FindFirstWith(AnalysisStatus stat)
		{
			// Returns null when no well has the status, including on an empty collection.
			foreach(WellIdentifier wtype in List)
			{
				if (wtype.Status == stat)
				{
					return wtype ;
				}
			}
			return null ;
		}

		/// <summary>
		/// Finds a well identifier that has the same row and column
		/// </summary>
		/// <param name="row">The row to look for</param>
		/// <param name="col">The column to look for</param>
		/// <returns>The well identifier or null if this does not
		/// exist</returns>
		private WellIdentifier FindWithPosition(int row, int col)
		{
			// Returns the first match in list order; later wells at the same position are never
			// found here.
			foreach(WellIdentifier wtype in List)
			{
				if(wtype.Row == row && wtype.Column == col)
				{
					return wtype ;
				}
			}
			return null ;
		}
		
		/// <summary>
		/// Callback for a delegate <see cref="WellRemovedEventHandler"/>
		/// </summary>
		public delegate void WellRemovedEventHandler(WellIdentifier arg) ;
		/// <summary>
		/// Occurs when a well is removed
		/// </summary>
		public event WellRemovedEventHandler OnWellRemoved ;
		/// <summary>
		/// Called when a well is removed from the collection
		/// and raises a delegate <see cref="OnWellRemoved"/>
		/// </summary>
		/// <param name="index">The well position</param>
		/// <param name="value">The <see cref="WellIdentifier"/></param>
		protected override void OnRemove( int index, Object value )
		{
			if (OnWellRemoved != null)
			{
				OnWellRemoved((WellIdentifier) value) ;
			}
		}
	}
}
