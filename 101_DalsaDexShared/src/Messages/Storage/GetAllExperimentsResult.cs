/*
 * Generic serializable reply: a collection of TObject plus a location key, folder actor and name,
 * local path and free space.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.Storage;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class GetAllExperimentsResult<TObject>
    {
	    public ICollection<TObject> Objects { get; set; }
		
		public string LocationActorKey { get; set; }

	    public IActor FolderActor { get; set; }

	    public string FolderActorName { get; set; }

	    public string LocalPath { get; set; }

	    /// <summary>
	    /// Unsigned 64-bit value, zero unless set.
	    /// </summary>
	    public ulong FreeSpace { get; set; }
    }
}
