using System;
using System.Collections.Generic;
using System.Linq;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// The document open at the remote client with its experiments and plates, each added once by
    /// name.
    /// </summary>
    [Serializable]
    public class DocumentUpdateInfo
    {
        public DocumentUpdateInfo(string documentName)
        {
            DocumentName = documentName;
        }

        public string DocumentName { get; set; }

        public string DocumentId { get; set; }

        public GxpUser UserInfo { get; set; }

        public List<ExperimentUpdateInfo> Experiments { get; set; } = new List<ExperimentUpdateInfo>();

        /// <summary>
        /// The experiment of that name, added if the document has none yet.
        /// </summary>
        public ExperimentUpdateInfo AddOrGetExperiment(string experimentName)
        {
            var experiment = Experiments.FirstOrDefault(e => e.ExperimentName == experimentName);
            if (experiment == null)
            {
                experiment = new ExperimentUpdateInfo(experimentName);
                Experiments.Add(experiment);
            }
            return experiment;
        }
    }
}
