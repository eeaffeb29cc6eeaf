using System;
using System.Collections.Generic;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// An experiment of a document and its plates.
    /// </summary>
    [Serializable]
    public class Experiment
    {
        public Guid Id { get; set; }

        public string ExpName { get; set; }

        public List<Plate> Plates { get; set; }
    }
}
