namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Linq;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// class to save setting for Measure Mask transform
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MeasureMaskInputParametersBase : InputParametersBase
    {
        /// <summary>
        /// Collection of measurement settings
        /// </summary>
        public CollectionParameter<MeasureMaskMeasurementSelectionSettings> MeasureMaskMeasurementSettings { get; private set; }

        /// <summary>
        /// Parameter to save the grouping of the feature measurements.
        /// </summary>
        public SimpleCollectionParameter<int> FeatureGrouping { get; private set; }

        /// <summary>
        /// Constructor for the <see cref="MeasureMaskInputParametersBase"/> class.
        /// </summary>
        public MeasureMaskInputParametersBase() : base()
        {
            // The settings list and FeatureGrouping are parallel lists: entry i of each belongs to
            // the same pair, so every add, insert and remove below must touch both at the same
            // index.
            this.MeasureMaskMeasurementSettings = CollectionParameter<MeasureMaskMeasurementSelectionSettings>.Create(this, "MeasureSelectionSettings", string.Empty, string.Empty);
            this.MeasureMaskMeasurementSettings.SetIsPersistent(true);
            this.FeatureGrouping = SimpleCollectionParameter<int>.Create(this, "MeasureMaskFeatureGrouping", string.Empty, string.Empty);
            this.FeatureGrouping.SetIsPersistent(true);

            // A new instance always starts with one pair, whose feature group is -1.
            this.AddPairMeasurement(-1);
        }

        /// <summary>
        /// Method to add a pair of settings to the list of settings.
        /// every pair has setting regarding calculation and column order in the final output
        /// </summary>
        public void AddPairMeasurement(int featureGroup)
        {
            this.AddPairMeasurementAt(this.MeasureMaskMeasurementSettings.Count, featureGroup);
        }

        /// <summary>
        /// Method to add a pair of settings to the list of settings at a particular index.
        /// every pair has setting regarding calculation and column order in the final output
        /// </summary>
        public void AddPairMeasurementAt(int index, int featureGroup)
        {
            var setting = new MeasureMaskMeasurementSelectionSettings();
            // Any index at or past the end appends, so an index of 10 on a list of 3 becomes index
            // 3; an index below zero is not checked here.
            if (index >= this.MeasureMaskMeasurementSettings.Count)
            {
                this.MeasureMaskMeasurementSettings.Add(setting);
                this.FeatureGrouping.Add(featureGroup);
            }
            else
            {
                this.MeasureMaskMeasurementSettings.Insert(index, setting);
                this.FeatureGrouping.Insert(index, featureGroup);
            }
        }

        /// <summary>
        /// Method to remove particular pair entry from the settings
        /// </summary>
        /// <param name="index">index of the pair to remove</param>
        public void RemovePairMeasurementAt(int index)
        {
            // Valid indexes run from 0 to Count - 1; anything else throws before either list is
            // changed, so the two lists stay the same length.
            if (this.MeasureMaskMeasurementSettings.Count <= index || index < 0)
            {
                throw new ArgumentException("invalid index");
            }

            this.MeasureMaskMeasurementSettings.RemoveAt(index);
            this.FeatureGrouping.RemoveAt(index);
        }

        /// <summary>
        /// Gets the feature measurement count.
        /// </summary>
        public int FeatureMeasurementCount
        {
            get
            {
                // Counts calculated columns, not pairs: an item with both average and sum adds 2,
                // and an item with neither adds 0.
                return this.MeasureMaskMeasurementSettings.Sum(pairSettings => pairSettings.MeasurementCount);
            }
        }
    }
}
