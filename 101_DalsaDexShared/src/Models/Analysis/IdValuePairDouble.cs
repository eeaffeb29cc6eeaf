/*
 * Serializable pair of a string id and a double value, the form used for changed numeric values;
 * the second constructor sets both in one step.
 */
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class IdValuePairDouble
    {
        #region public Methods
        public IdValuePairDouble()
        {
        }

        public IdValuePairDouble(string id, double value)
        {
            this.Id = id;
            this.Value = value;
        }
        #endregion

        #region Properties
        public string Id { get; set; }
        public double Value { get; set; }
        #endregion
    }
}
