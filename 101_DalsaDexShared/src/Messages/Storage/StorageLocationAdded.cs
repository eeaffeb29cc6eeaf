/*
 * Serializable message wrapping the data of one storage location.
 */
using DalsaDex.Shared.Models.Storage;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class StorageLocationAdded
    {
        public StorageLocationData StorageLocationData { get; set; }
    }
}
