/*
 * Bundles a sequence of AnalysisCellData for one site with the IActor that sent it and a byte type
 * id.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;
    using System.Collections.Generic;
    using Common.Akka.Interfaces;
    using Experiment;

    [Serializable]
    public class AnalysisCells
    {
        public IEnumerable<AnalysisCellData> ColumnData { get; set; }

        /// <summary>
        /// Gets or sets the site Id.
        /// </summary>
        public string SiteId { get; set; }

        public IActor ColumnDataSender { get; set; }

        public byte DataTypeId { get; set; }
    }
}
