/*
 * Describes a change to a sequence: the affected items, their old and new positions, how many were
 * changed and why. Each constructor routes through Init, which sets all four values.
 */
namespace Apex.Extensibility
{
	using System;
	using System.Collections.Generic;

	public class SequenceChangedEventArgs<T>
	{
		private List<T> items = new List<T>();

		private int newIndex;
		private int oldIndex;
        private int count;

		private SequenceChangedReason reason;


		/// <summary>
		/// Count-only form: no items, old index 0, new index -1, reason SequenceDeleted.
		/// </summary>
		public SequenceChangedEventArgs(int changeCount) 
		{
            this.Init(0, -1, changeCount, SequenceChangedReason.SequenceDeleted);
		}
		/// <summary>
		/// itemIndex goes into the old index slot, and the new index is -1.
		/// </summary>
		public SequenceChangedEventArgs(int itemIndex, int changeCount) 
		{
			this.Init(itemIndex, -1, changeCount, SequenceChangedReason.SequenceDeleted);
		}

		public SequenceChangedEventArgs(T itemChanged, int itemIndex, SequenceChangedReason changeReason) 
		{
			items.Add(itemChanged);
			this.Init(-1, itemIndex, 1, changeReason);
		}

		public SequenceChangedEventArgs(T itemChanged, int itemOldIndex, int itemNewIndex, SequenceChangedReason changeReason) 
		{
			items.Add(itemChanged);
			this.Init(itemOldIndex, itemNewIndex, 1, changeReason);
		}

		/// <summary>
		/// The items are copied into a new list, and the count equals that list's size; for
		/// example, three items give 3.
		/// </summary>
		public SequenceChangedEventArgs(IEnumerable<T> itemsChanged, int itemIndex, SequenceChangedReason changeReason) 
		{
			items = new List<T>(itemsChanged);
			this.Init(-1, itemIndex, items.Count, changeReason);
		}

		/// <summary>
		/// Returns the internal list itself, not a copy.
		/// </summary>
		public List<T> ChangedItems{
			get{return items;}
		}

		public int ItemOldIndex
		{
			get{return oldIndex;}
		}
		public int ItemNewIndex
		{
			get{return newIndex;}
		}

        public int ChangedItemsCount
        {
            get { return count; }
        }

		public SequenceChangedReason Reason
		{
			get {return reason;}
		}
	

		private void Init(int itemOldIndex, int itemNewIndex, int changedCount, SequenceChangedReason changeReason)
		{
			oldIndex = itemOldIndex;
			newIndex = itemNewIndex;
			reason   = changeReason;
            count    = changedCount;
		}
	}
}
