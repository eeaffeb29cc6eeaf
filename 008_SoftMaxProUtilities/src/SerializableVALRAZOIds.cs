using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    ///     Custom Config Serialization for VALRAZOIds
    /// </summary>
    public class SerializableVALRAZOIds
    {
        #region Fields

        /// <summary>
        ///     VALRAZO Id Collection
        /// </summary>
        private Collection<string> mValrazoIds;
        #endregion 

        #region Construction

        /// <summary>
        ///     Initializes
        /// </summary>
        public SerializableVALRAZOIds()
        {
            mValrazoIds = new Collection<string>();
        }
        #endregion

        #region Public Interface

        /// <summary>
        ///     Gets the ValrazoIds Collection
        /// </summary>
        [XmlElement]
        public Collection<string> ValrazoIds
        {
            get { return mValrazoIds; }
        }

        /// <summary>
        ///     Clears all the entries
        /// </summary>
        public void Clear()
        {
            if (ValrazoIds != null)
            {
                mValrazoIds.Clear();
            }
        }

        /// <summary>
        /// Get Valrazo Ids
        /// </summary>
        /// <returns>Array Of Qats</returns>
        public string[] GetFromConfig()
        {
            // Returns a copy, so changes to the array do not affect the stored ids.
            return ValrazoIds == null ? null : mValrazoIds.ToArray<string>();
        }

        /// <summary>
        /// Set Valrazo Ids To Config
        /// </summary>
        /// <param name="valrazoIds">ValrazoIds Collection</param>
        public void SetToConfig(string[] valrazoIds)
        {
            if (valrazoIds == null)
            {
                return;
            }

            // A null argument leaves existing ids in place, but an empty array clears them all.
            Clear();
            foreach (string valrazoId in valrazoIds)
            {
                ValrazoIds.Add(valrazoId);
            }
        }
        #endregion 
    }
}
