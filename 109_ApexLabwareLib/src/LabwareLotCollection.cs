using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;

using Nordanix.Controls;
using Apex.Extensibility.Interfaces;


namespace Apex.LabwareLib
{
	/// <summary>
	/// Named list of labware lots. Lookup and removal by name always act on the first match in list
	/// order.
	/// </summary>
	public class LabwareLotCollection: CollectionBase, ILabwareLotCollection, Apex.Extensibility.Interfaces.ICollection
	{
		private object _parent;
		private DataSet _listInfo;	// A DataSet may be used instead of the arraylists in the base class.
		/// <summary>
		/// The parent is stored as given and returned by Parent.
		/// </summary>
		public LabwareLotCollection(object parent)
		{
			_parent = parent;
		}
//==================================== Common Methods ==================================================
		public void Add(ILabwareLot labwareLot)
		{
			this.List.Add(labwareLot);
		}
		public void Remove(int index)
		{
			// Valid indices run from 0 to Count-1. An empty collection rejects every index.
			if (index > Count - 1 || index < 0)		// Check to see if there is a lot at the supplied index.
				throw new Exception(PropertieClass.GetText("LabwareLotCollection_Labware_Lot_does_not_exist_in_library"));
			else
				List.RemoveAt(index);				// If no exception, then remove the lot
		}
		public ILabwareLot Item(int Index)
		{
			// The appropriate item is retrieved from the List object and
			// explicitly cast to the ILabwareLot type, then returned to the caller
			if(Index > Count-1 || Index < 0)		// Check to see if there is an item at the supplied index.
				throw new Exception(PropertieClass.GetText("LabwareLotCollection_Labware_Lot_does_not_exist_in_library"));
			else
				return (ILabwareLot)List[Index];	// Get the item at the specified index
		}
		/// <summary>
		/// Matches by reference, not by field values. Returns -1 when the lot is not in the list.
		/// </summary>
		public int Find(ILabwareLot labwareLot)
		{
			// Search through all elements in our collection.  If we find a ILabwareLot
			// that is the same as the ILabwareLot supplied, return its index.
			for (int i=0; i<=Count-1; i++)
			{
				// Get the ILabwareLot object out of the collection.
				if (this.Item(i) == labwareLot)
				{
					return  i;	// A match was found! Return it.
				}
			}
			return -1;
		}
		public ILabwareLot GetLabwareLot(string name)
		{
			// Search through all elements in our collection.  If we find a ILabwareLot
			// that supports the specified name, return it.
			foreach(ILabwareLot ilabwareLot in List)	//Steps through each element of the collection
			{	//Check for match on name
				// Every item must also implement ICollectionItem, or this cast throws.
				if (ilabwareLot.Name == name)
				{
					return ilabwareLot;		// A match was found! Return it.
				}
			}
			// Callers must handle null for an unknown name.
			return null;	// We didn't find it.
		}

		public void Create()
		{
			// The new lot gets this collection as its parent, so its own Delete removes it from
			// here.
			LabwareLot tempLabwareLot = new LabwareLot(this);

			if(tempLabwareLot != null)
				List.Add(tempLabwareLot);
		}
		public void Edit(string name)
		{
			// For an unknown name the lookup returns null, and the call below then throws a
			// NullReferenceException.
			ILabwareLot tempLabwareLot = GetLabwareLot(name);
  			tempLabwareLot.Edit();
		}
		public void Delete(string name, KeyEventArgs keys)
		{
			foreach(ILabwareLot ilabwareLot in List)	//Steps through each element of the collection
			{	//Check for match on name
				if(ilabwareLot.Name == name)
				{
					// The method returns right after removing. Modifying List inside the foreach
					// would make the next step of the enumerator throw an
					// InvalidOperationException.
					List.Remove(ilabwareLot);
					return;
				}
			}
		}
		public string[] GetItemNameList()
		{
			// The array is sized to the current count and filled in list order, so duplicate names
			// appear more than once.
			string[] nameList = new string[List.Count];
			int i=0;
			foreach(ILabwareLot ilabwareLot in List)	//Steps through each element of the collection
			{
				nameList[i++] = ilabwareLot.Name;
			}
			return nameList;
		}

		public TypeUsed IsNameAlreadyUsed(string name, string GUID)
		{
			return TypeUsed.NotUsed;	// returns no
		}
		public string LastUsedItemName
		{
			get{ return "";}
			set{}
		}
		public void RemoveItems()
		{
		}
		public DataSet GetItems(object[] args)
		{
			return GetItems();
		}
		public void GetItemsList(DataSet ds)
		{
		}
		public DataSet GetItems()
		{
			// The DataSet is created on first use and the same instance is returned afterwards.
			// Nothing in this class fills it.
			if(_listInfo == null)
			{
				_listInfo = new DataSet();	// Init dataset
				_listInfo.DataSetName = "LabwareLotList";
			}
			return _listInfo;
		}
		public object Parent
		{
			get{ return _parent; }
		}
    }
}
