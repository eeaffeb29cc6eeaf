/*
 * Holds a persistent collection of QuerySetting objects, one per transform name. Entries are
 * created by AddSettings and found by GetTransformQuerySetting, which compares each entry's suite
 * ID.
 */
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TransformDefaultQueries : CollectionParameter<QuerySetting>
    {
        #region [rgn] Constructors (1)

        public TransformDefaultQueries() : base(null, "TransformQuerySettings", "TransformQuerySettings", "TransformQuerySettings")
        {
        }

        #endregion [rgn]

        #region [rgn] Methods (2)

        public QuerySetting AddSettings(string transformName)
        {
            var setting = new QuerySetting(transformName);
            // AddSettings itself does not check whether a setting with this ID is already in the
            // collection.
            Add(setting);
            return setting;
        }

        /// <summary>
        /// Returns the stored values related to the transform.
        /// </summary>
        /// <param name="transformID">ID used to locate the settings.</param>
        public QuerySetting GetTransformQuerySetting(string transformID)
        {
            foreach (QuerySetting qs in this)
            {
                // This is a linear search: the first setting with a matching ID is returned. If
                // none matches, the result is null, so callers must handle a transform that has no
                // setting.
                if (qs.ID == transformID)
                {
                    return qs;
                }
            }
            return null;
        }
        #endregion [rgn]

    }
}
