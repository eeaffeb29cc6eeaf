/*
 * Sort key for cell data: an integer data-type id and a descending flag.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
	public class CellDataSortSimple
    {        
        public int DataTypeId { get; set; }
        public bool Desc { get; set; }
	}
}
