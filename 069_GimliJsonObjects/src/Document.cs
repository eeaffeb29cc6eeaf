/*
 * Holds one protocol document as plain settable properties in a serializable class; Experiments
 * has no initializer, so it stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// A protocol document: its general data and its experiments.
    /// </summary>
    [Serializable]
    public class Document
    {
        public Guid Id { get; set; }

        public string ProtocolName { get; set; }

        public string DisplayName { get; set; }

        public DateTime Timestamp { get; set; }

        public bool IsSynchronized { get; set; }

        public bool HasData { get; set; }

        public int NumberOfPlates { get; set; }

        public int PercentMeasured { get; set; }

        public Guid UserNameGuid { get; set; }

        public string Notes { get; set; }

        public bool IsProtected { get; set; }

        /// <summary>
        /// LastUsedDate and PinDate are DateTime here, whereas DocumentDs stores both as long, so
        /// filling this class from that DataSet takes a conversion.
        /// </summary>
        public DateTime LastUsedDate { get; set; }

        public List<Experiment> Experiments { get; set; }

        public bool IsPinned { get; set; }

        public int PinSlot { get; set; }

        public string PinName { get; set; }

        public string Category { get; set; }

        public DateTime PinDate { get; set; }

        public Version Version { get; set; }
    }
}
