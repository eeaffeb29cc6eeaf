/*
 * Sort key for wells: a string data-type id and a descending flag.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
	public class WellSortSimple
    {        
        public string DataTypeId { get; set; }
        public bool Desc { get; set; }
	}
}
