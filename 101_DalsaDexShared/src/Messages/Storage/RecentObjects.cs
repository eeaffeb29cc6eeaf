/*
 * Filtered collection of recent experiment analyses with a NoRecent flag, which the constructor
 * starts at false.
 */
using DalsaDex.Shared.Models.Experiment;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class RecentObjects : FilteredObjects<ExperimentAnalysisRecent>
    {
        public RecentObjects()
        {
            NoRecent = false;
        }

        public bool NoRecent { get; set; }
    }
}
