/*
 * Generic serializable wrapper around a filter and sort result of TObject.
 */
using System;
using DalsaDex.Shared.Interfaces.Storage;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class FilteredObjects<TObject>
	{
		public IFilterSortResult<TObject> Objects { get; set; }
	}
}
