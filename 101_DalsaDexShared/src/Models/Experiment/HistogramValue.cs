/*
 * Addresses the bin by ChannelId and Index; Value holds the integer content of that bin.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Значение бина истограммы
    /// </summary>
	[Serializable]
	public class HistogramValue
    {
        public int ChannelId { get; set; }

        public int Index { get; set; }

        public int Value { get; set; }
    }
}
