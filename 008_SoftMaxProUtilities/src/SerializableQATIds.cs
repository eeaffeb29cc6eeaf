using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    ///     Custom Config Serialization for QATIds
    /// </summary>
    public class SerializableQATIds
    {
        #region Fields

        /// <summary>
        ///     QAT Id Collection
        /// </summary>
        private Collection<string> mQatIds;
        #endregion 

        #region Construction

        /// <summary>
        ///     Initializes
        /// </summary>
        public SerializableQATIds()
        {
            mQatIds = new Collection<string>();
        }
        #endregion

        #region Public Interface

        /// <summary>
        ///     Gets the ValrazoIds Collection
        /// </summary>
        [XmlElement]
        public Collection<string> ValrazoIds
        {
            get { return mQatIds; }
        }

        /// <summary>
        ///     Clears all the entries
        /// </summary>
        public void Clear()
        {
            if (ValrazoIds != null)
            {
                mQatIds.Clear();
            }
        }

        /// <summary>
        /// Get QAT Ids
        /// </summary>
        /// <returns>Array Of Qats</returns>
        public string[] GetFromConfig()
        {
            // Returns a copy, so changes to the array do not affect the stored ids.
            return ValrazoIds == null ? null : mQatIds.ToArray<string>();
        }

        /// <summary>
        /// Set QAT Ids To Config
        /// </summary>
        /// <param name="qatIds">QAT Ids Collection</param>
        public void SetToConfig(string[] qatIds)
        {
            if (qatIds == null)
            {
                return;
            }

            // A null argument leaves existing ids in place, but an empty array clears them all.
            Clear();
            foreach (string qatId in qatIds)
            {
                ValrazoIds.Add(qatId);
            }
        }
        #endregion 
    }
}
