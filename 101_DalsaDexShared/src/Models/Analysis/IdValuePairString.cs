/*
 * Serializable pair of an id and a channel string; the constructor's value argument is stored in
 * Channel, because the type has no Value property.
 */
using System;

namespace DalsaDex.Shared.Models.Analysis
{
    [Serializable]
    public class IdValuePairString
    {
        #region public Methods
        public IdValuePairString()
        {
        }

        public IdValuePairString(string id, string value)
        {
            this.Id = id;
            this.Channel = value;
        }
        #endregion

        #region Properties
        public string Id { get; set; }
        public string Channel { get; set; }
        #endregion
    }
}
