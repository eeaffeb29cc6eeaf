namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using BelleRo.Utilities.Parameters;

#if CODE_ANALYSIS
    using System.Diagnostics.CodeAnalysis;
#endif

    /// <summary>
    /// This class saves user selections for the mesurements for the MeasureMask transform.
    /// As the object supports parameter-pane stuff, it has to versions of setting for each measurement: average and sum
    /// They can be saved in the name of measurement or in an arbitrary name set by the user.
    /// It also keeps the calculation flags and column order in final output.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MeasureMaskMeasurementSelectionSettings : ParameterSuite
    {
        /// <summary>
        /// Gets settings for writing measurements
        /// </summary>
        public CollectionParameter<MeasureMaskMeasurementItem> PairMeasurementSettings { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureMaskMeasurementSelectionSettings"/> class.
        /// Sets the delfaults in the controls.
        /// </summary>
        public MeasureMaskMeasurementSelectionSettings()
            : base(Guid.NewGuid().ToString())
        {
            this._Initialize();
        }

        private void _Initialize()
        {
            this.PairMeasurementSettings = CollectionParameter<MeasureMaskMeasurementItem>.Create(this, "PairMeasureSelectionSettings", string.Empty, string.Empty);
            this.PairMeasurementSettings.SetIsPersistent(true);

            foreach (var measurementName in MeasureMaskTransform.FeatureMeasurementNames)
            {
                var pm = new MeasureMaskMeasurementItem(measurementName);

                // only sum is supported for FeatureCount, so the average is hidden and disabled.
                if (measurementName.Equals(MeasureMaskTransform.FeatureCountMeasurementName))
                {
                    pm.IsAverageCalculated.SetIsVisible(false);
                    pm.AverageMeasurementLabel.SetIsVisible(false);
                    pm.IsAverageCalculated.ForceSetValue(false);
                    pm.IsAverageCalculated.SetIsModifiable(false);
                    pm.IsSumCalculated.SetValue(true);
                }

                this.PairMeasurementSettings.Add(pm);
            }
        }

        public int MeasurementCount
        {
            get
            {
                return this.PairMeasurementSettings.Sum(item => item.MeasurementCount);
            }
        }

        /// <summary>
        /// Finds the settings item with the specified name.
        /// </summary>
        /// <param name="name">name to look for</param>
        /// <returns>settings item with the specified name if found, null if not found.</returns>
        public MeasureMaskMeasurementItem GetMeasurementItemByName(string name)
        {
            return this.PairMeasurementSettings.FirstOrDefault(setting => setting.MeasurementName.Equals(name));
        }

        /// <summary>
        /// Reads setting from an XElement
        /// </summary>
        /// <param name="xmlElement">xml describing the setting</param>
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            base.FromXml(xmlElement);
            foreach (var pm in this.PairMeasurementSettings)
            {
                // persisted setting my be outdated and may show the average even the feature count measurements has no average
                if (pm.MeasurementName.Equals(MeasureMaskTransform.FeatureCountMeasurementName))
                {
                    pm.IsAverageCalculated.SetIsVisible(false);
                    pm.AverageMeasurementLabel.SetIsVisible(false);
                    pm.IsAverageCalculated.ForceSetValue(false);
                    pm.IsAverageCalculated.SetIsModifiable(false);
                }
            }
        }

        #region helpers for columns order
        /// <summary>
        /// Updates measurement order.
        /// </summary>
        /// <param name="allSettings">All mesurement settings</param>
        public static void UpdateMeasurementOrder(IEnumerable<MeasureMaskMeasurementSelectionSettings> allSettings)
        {
            var items = allSettings.SelectMany(s => s.PairMeasurementSettings);
            var indexedItems = new List<SortItem>();

            foreach (var item in items.Where(i => i.IsItemMeasured()))
            {
                if (item.IsAverageCalculated.GetValue() && item.AverageColumnOrderIndex.GetValue() != 0)
                {
                    indexedItems.Add(new SortItem { _index = item.AverageColumnOrderIndex.GetValue(), _isAverage = true, _item = item });
                }

                if (item.IsSumCalculated.GetValue() && item.SumColumnOrderIndex.GetValue() != 0)
                {
                    indexedItems.Add(new SortItem { _index = item.SumColumnOrderIndex.GetValue(), _isAverage = false, _item = item });
                }
            }

            var counter = 1;
            indexedItems.OrderBy(i => i._index).ToList().ForEach(i =>
            {
                if (i._isAverage)
                {
                    i._item.AverageColumnOrderIndex.SetValue(counter++);
                }
                else
                {
                    i._item.SumColumnOrderIndex.SetValue(counter++);
                }
            });

            foreach (var item in items)
            {
                if (item.IsAverageCalculated.GetValue())
                {
                    if (item.AverageColumnOrderIndex.GetValue() == 0)
                    {
                        item.AverageColumnOrderIndex.SetValue(counter++);
                    }
                }
                else
                {
                    item.AverageColumnOrderIndex.SetValue(0);
                }

                if (item.IsSumCalculated.GetValue())
                {
                    if (item.SumColumnOrderIndex.GetValue() == 0)
                    {
                        item.SumColumnOrderIndex.SetValue(counter++);
                    }
                }
                else
                {
                    item.SumColumnOrderIndex.SetValue(0);
                }
            }
        }

        /// <summary>
        /// Gets all selected columns names arranged in proper order
        /// </summary>
        /// <param name="allSettings">all measurement settings</param>
        /// <returns>unique measurement names</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static IEnumerable<string> GetUniqueMeasurementNames(IEnumerable<MeasureMaskMeasurementSelectionSettings> allSettings)
        {
            UpdateMeasurementOrder(allSettings);
            var items = allSettings.SelectMany(s => s.PairMeasurementSettings).Where(i => i.IsItemMeasured());

            var measurementCount = allSettings.Sum(s => s.MeasurementCount) + 1;
            MeasureMaskMeasurementItem[] indexedItems = new MeasureMaskMeasurementItem[measurementCount];
            foreach (var item in items)
            {
                if (item.IsAverageCalculated.GetValue())
                {
                    indexedItems[item.AverageColumnOrderIndex.GetValue()] = item;
                }

                if (item.IsSumCalculated.GetValue())
                {
                    indexedItems[item.SumColumnOrderIndex.GetValue()] = item;
                }
            }

            var uniqueColumns = new System.Collections.ObjectModel.Collection<string>();
            for (int i = 1; i < measurementCount; i++)
            {
                var item = indexedItems[i];
                var temp = item.AverageColumnOrderIndex.GetValue() == i;
                var label = temp ? item.AverageMeasurementLabel.GetValue() : item.SumMeasurementLabel.GetValue();
                if (uniqueColumns.Contains(label))
                {
                    // keep appending an increasing counter to the label until it creates a unique label.
                    int counter = 1;
                    string newLabel;
                    do
                    {
                        newLabel = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", label, counter++);
                    }
                    while (uniqueColumns.Contains(newLabel));

                    uniqueColumns.Add(newLabel);

                    // make the label modifiable while the unique name is stored, then restore its state
                    var parameter = temp ? item.AverageMeasurementLabel : item.SumMeasurementLabel;
                    var isModifiable = parameter.GetIsModifiable();
                    parameter.SetIsModifiable(true);
                    (parameter).SetValue(newLabel);
                    (parameter).SetIsModifiable(isModifiable);
                }
                else
                {
                    uniqueColumns.Add(label);
                }
            }

            return uniqueColumns;
        }

        /// <summary>
        /// Moves the column to a different location.
        /// </summary>
        /// <param name="settings">All the measurement settings</param>
        /// <param name="columnName">name of the column to move</param>
        /// <param name="newColumnIndex">new index of the column</param>
        public static void MoveColumn(IEnumerable<MeasureMaskMeasurementSelectionSettings> settings, string columnName, int newColumnIndex)
        {
            var columns = GetUniqueMeasurementNames(settings).ToList();
            var oldColumnIndex = columns.IndexOf(columnName) + 1;
            if (oldColumnIndex < 1)
            {
                return;
            }

            var items = settings.SelectMany(s => s.PairMeasurementSettings);
            foreach (var item in items)
            {
                var index = item.AverageColumnOrderIndex.GetValue();
                if (index == oldColumnIndex)
                {
                    item.AverageColumnOrderIndex.SetValue(newColumnIndex);
                }
                else if (index > oldColumnIndex && index <= newColumnIndex)
                {
                    item.AverageColumnOrderIndex.SetValue(index - 1);
                }
                else if (index < oldColumnIndex && index >= newColumnIndex)
                {
                    item.AverageColumnOrderIndex.SetValue(index + 1);
                }

                index = item.SumColumnOrderIndex.GetValue();
                if (index == oldColumnIndex)
                {
                    item.SumColumnOrderIndex.SetValue(newColumnIndex);
                }
                else if (index > oldColumnIndex && index <= newColumnIndex)
                {
                    item.SumColumnOrderIndex.SetValue(index - 1);
                }
                else if (index < oldColumnIndex && index >= newColumnIndex)
                {
                    item.SumColumnOrderIndex.SetValue(index + 1);
                }
            }

            UpdateMeasurementOrder(settings);
        }

        /// <summary>
        /// structure to help with ordering of the columns.
        /// </summary>
        private struct SortItem
        {
            #region Fields
            /// <summary>
            /// index of the item sort order
            /// </summary>
            public int _index;

            /// <summary>
            /// flag to signify if average measurement
            /// </summary>
            public bool _isAverage;

            /// <summary>
            /// measurement item
            /// </summary>
            public MeasureMaskMeasurementItem _item;

            #endregion
        }
        #endregion
    }
}
