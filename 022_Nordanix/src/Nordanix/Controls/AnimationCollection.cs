/*
 * Keeps the Animation objects of one AnimationManager and calls its CollectionChanged when items
 * are added, inserted, removed or replaced by index. Add skips items already present and sets
 * Active to true on new ones.
 */
using System;
using System.Collections;

namespace Nordanix.Controls
{
	public class AnimationCollection : CollectionBase
	{
		private AnimationManager _Owner;

		public AnimationCollection(AnimationManager owner)
		{
			// Every change notifies the owner, so an owner is required.
			if (owner == null)
			{
				throw new ArgumentNullException("owner", "A collection of animations must be associated with an AnimationManager.");
			}

			_Owner = owner;
		}

		public void AddRange(Animation[] animations)
		{
			foreach (Animation a in animations)
			{
				Add(a);
			}
		}

		public Animation this[int index]
		{
			get { return (Animation)InnerList[index]; }
			// Unlike Add, replacing by index neither checks for duplicates nor sets Active.
			set { InnerList[index] = value; _Owner.CollectionChanged(); }
		}

		public int Add(Animation a)
		{
			// First, check to see if this animation already exists.
			int ret = IndexOf(a);

			// Duplicates are found through IndexOf: adding an animation already at index 2 returns
			// 2 without setting Active or notifying the owner.
			if (ret >= 0)
			{
				// Item already exists.
				return ret;
			}

			a.Active = true;

			// The animation does not yet exist.
			ret = InnerList.Add(a);
			_Owner.CollectionChanged();
			return ret;
		}

		public bool Contains(Animation a)
		{
			return InnerList.Contains(a);
		}

		public void Insert(int index, Animation a)
		{
			_Owner.CollectionChanged();
			InnerList.Insert(index, a);
		}

		public void Remove(Animation a)
		{
			InnerList.Remove(a);
			_Owner.CollectionChanged();
		}

		public int IndexOf(Animation a)
		{
			return InnerList.IndexOf(a);
		}
	}
}
