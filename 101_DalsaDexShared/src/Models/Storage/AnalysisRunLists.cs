/*
 * Bundles source image run lists for one site with the actor that sent them, a storage folder
 * actor and a byte type id.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Common.Akka.Interfaces;
    using Image;

    [Serializable]
    public class AnalysisRunLists
    {
        public IEnumerable<SourceImageRunList> ColumnData { get; set; }

        public string SiteId { get; set; }

        public IActor ColumnDataSender { get; set; }

        public IActor StorageFolderActor { get; set; }

        public byte DataTypeId { get; set; }
    }
}
