/*
 * Serializable request naming one storage location by its id.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class RemoveStorageLocation
    {
        public string LocationId { get; set; }			
    }
}
