/*
 * Extends AnalysisBase with an optional count of analyzed zones and two flags saying whether a
 * test photo and a segmentation exist.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
	[Serializable]
	public class AnalysisExtended : AnalysisBase
	{
        public AnalysisExtended()
		{
		}

        public AnalysisExtended(AnalysisBase analysis)
            : base(analysis)
		{
			// The extra fields are copied only when the source is itself an AnalysisExtended; from
			// a plain AnalysisBase, AnalyzedZones stays null and both flags stay false.
			AnalysisExtended ex = analysis as AnalysisExtended;
			if (ex == null)
				return;

            AnalyzedZones = ex.AnalyzedZones;
			HasTestPhoto = ex.HasTestPhoto;
            HasSegmentation = ex.HasSegmentation;
		}

        public uint? AnalyzedZones { get; set; }

        public bool HasTestPhoto { get; set; }
        public bool HasSegmentation { get; set; }
	}
}
