/*
 * Serializable pair of a string id and a boolean value, the form used for changed selections; the
 * second constructor sets both in one step.
 */
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class IdValuePairBool
    {
        #region public Methods
        public IdValuePairBool()
        {
        }

        public IdValuePairBool(string id, bool value)
        {
            this.Id = id;
            this.Value = value;
        }
        #endregion

        #region Properties
        public string Id { get; set; }
        public bool Value { get; set; }
        #endregion
    }
}
