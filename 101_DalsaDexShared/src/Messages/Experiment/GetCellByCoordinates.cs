/*
 * Serializable request locating a cell by acquisition token, analysis id, zone index and integer X
 * and Y coordinates, all of which default to null or zero.
 */
using System;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	[Serializable]
	public class GetCellByCoordinates
	{
		public string AcquisitionTokenId { get; set; }
		public string AnalysisId { get; set; }
		public int ZoneIndex { get; set; }
		public int CoordX { get; set; }
		public int CoordY { get; set; }
	}
}
