/*
 * Serializable request extending RecentFilter with three extra strings, NoRecent, Type and Sort,
 * each null unless set.
 */
using System;
using DalsaDex.Shared.Models.Experiment;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
	public class GetRecent : RecentFilter
	{
		public string NoRecent { get; set; }
		public string Type { get; set; }
		public string Sort { get; set; }
	}
}
