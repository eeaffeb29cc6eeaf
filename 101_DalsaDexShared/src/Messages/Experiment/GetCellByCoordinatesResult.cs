/*
 * Serializable reply with a nullable integer id that stays null until a value is set.
 */
using System;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class GetCellByCoordinatesResult
	{
		public int? Id { get; set; }
	}
}
