/*
 * Generic result page: ResultCollection holds the items, and NumberNoStartCount is an integer
 * returned alongside them.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Interfaces.Storage;

    [Serializable]
    public class FilterSortResult<TValue> : IFilterSortResult<TValue>
    {
        public ICollection<TValue> ResultCollection { get; set; }
        public int NumberNoStartCount { get; set; }
    }
}
