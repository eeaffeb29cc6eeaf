using System.Globalization;
using BelleRo.Controls.Charts;
using BelleRo.Utilities.Parameters;
using BelleRo.StatusOutput;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Encapsulates default charting settings for a type of analysis.
    /// This class is persistent.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TransformChartDefaults : CollectionParameter<ChartSettingsSuite>
    {
        private const string chartDefaultsID = "TransformChartDefaults";

        #region [rgn] Constructors (1)

        /// <summary>
        /// Creates a new defaults object for a specific type of chart.
        /// </summary>
        /// <returns>The new default settings object.</returns>
        public static TransformChartDefaults Create(string chartTypeName)
        {
            // The ID combines the fixed prefix with the chart type, giving each chart type its own
            // persisted collection. For example, chart type "Histogram" gives
            // "TransformChartDefaults:Histogram".
            var id = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", chartDefaultsID, chartTypeName);
            return new TransformChartDefaults(id);
        }

        private TransformChartDefaults(string id)            
            : base(null, id, id, id)
        {
        }

        #endregion [rgn]

        #region [rgn] Methods (2)

        /// <summary>
        /// Stores the chart settings that the user has acheived through the
        /// configure chart dialog box.
        /// </summary>
        /// <param name="transformID">ID used to locate the settings.</param>
        /// <param name="chartSetting">The chart setting.</param>
        public void StoreAsDefaults(string transformID, ChartSettingsSuite chartSetting)
        {
            if (transformID == null)
            {
                throw new System.ArgumentNullException("transformID");
            }
            if (chartSetting == null)
            {
                throw new System.ArgumentNullException("chartSetting");
            }
            // The null case has already thrown, so this only rejects an empty transformID.
            if (string.IsNullOrEmpty (transformID))
            {
                throw new System.ArgumentException("transformID is not expected to be null for setting defaults");
            }
            ChartSettingsSuite chartLayerSetting;
            // One entry is kept per transformID. An existing entry is overwritten in place, so
            // storing twice does not create a duplicate.
            if (ContainsId(transformID))
            {
                chartLayerSetting = this[transformID];
            }
            else
            {
                chartLayerSetting = new ChartSettingsSuite(transformID);
                Add(chartLayerSetting);
            }

            // Values are copied, so later edits to chartSetting do not change the stored defaults.
            chartLayerSetting.CopyValuesFrom(chartSetting);
        }

        /// <summary>
        /// Copy the default settings into the given chart setting if the defaults exist.
        /// </summary>
        /// <param name="transformID">ID used to locate the defaults.</param>
        /// <param name="chartSetting">The chart setting that gets the default values.</param>
        public void RestoreFromDefaults(string transformID, ChartSettingsSuite chartSetting)
        {
            if (transformID == null)
            {
                throw new System.ArgumentNullException("transformID");
            }
            if (chartSetting == null)
            {
                throw new System.ArgumentNullException("chartSetting");
            }

            // When no defaults are stored for this transform, chartSetting is left untouched.
            if (ContainsId(transformID))
            {
                chartSetting.CopyValuesFrom(this[transformID]);
                // Dependencies are updated before change notifications are broadcast, so listeners
                // see consistent derived values.
                chartSetting.UpdateDependencies();
                chartSetting.BroadcastAllChangeNotifications();
            }
        }
        #endregion [rgn]

    }
}
