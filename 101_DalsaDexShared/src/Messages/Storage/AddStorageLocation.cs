/*
 * Serializable message that carries the address of a storage location.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class AddStorageLocation
    {
        public string LocationAddress { get; set; }        
    }
}
