/*
 * Serializable message naming one storage location by its id.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class StorageLocationRemoved
    {
        public string LocationId { get; set; }			
    }
}
