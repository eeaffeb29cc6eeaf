/*
 * Carries a data-type id together with a Name, both as strings.
 */
using System;

namespace DalsaDex.Shared.Models.Experiment
{
    [Serializable]
    public class DataTypeUpdate
    {
        public String Id { get; set; }
        public String Name { get; set; }
    }
}
