namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using BelleRo.Utilities.Parameters;

#if CODE_ANALYSIS
    using System.Diagnostics.CodeAnalysis;
#endif

    /// <summary>
    /// This class saves Settings for columns corresponding to average and sum of a particular measurement.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" )]
    public class MeasureMaskMeasurementItem : ParameterSuite
    {
        private const string IsAverageCalculatedId = "IsAverageCalculated";
        private const string AverageMeasurementLabelId = "AverageMeasurement";
        private const string IsSumCalculatedId = "IsSumCalculated";
        private const string SumMeasurementLabelId = "SumMeasurementLabel";

        private const string AverageColumnOrderIndexId = "AverageColumnOrderIndex";
        private const string SumColumnOrderIndexId = "SumColumnOrderIndex";

        /// <summary>
        /// Gets the ID of ParameterSuit which holds all the setting for this class
        /// </summary>
        public string MeasurementName
        {
            get
            {
                return this.ID;
            }
        }

        /// <summary>
        /// Gets setting flag to tell if average measurement is calculated
        /// </summary>
        public ValueParameter<bool> IsAverageCalculated
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets column name of the average measurement column in the final output
        /// </summary>
        public ValueParameter<string> AverageMeasurementLabel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets index of average measurement column in the final output
        /// </summary>
        public ValueParameter<int> AverageColumnOrderIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets setting flag to tell if sum measurement is calculated
        /// </summary>
        public ValueParameter<bool> IsSumCalculated
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets column name of the sum measurement column in the final output
        /// </summary>
        public ValueParameter<string> SumMeasurementLabel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets index of the sum measurement column in the final output
        /// </summary>
        public ValueParameter<int> SumColumnOrderIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureMaskMeasurementItem"/> class.
        /// </summary>
        public MeasureMaskMeasurementItem(string measurementName)
            : base(measurementName)
        {
            // average measurement setting
            this.IsAverageCalculated = ValueParameter<bool>.Create(
                this,
                IsAverageCalculatedId,
                String.Empty,
                UserStrings.MeasureMaskMeasurementItemIsAverageCalculatedDescription,
                defaultValue: true);

            this.AverageMeasurementLabel = ValueParameter<string>.Create(
                this,
                AverageMeasurementLabelId,
                String.Empty,
                UserStrings.MeasureMaskMeasurementItemAverageMeasurementLabel,
                defaultValue: measurementName + UserStrings.MeasureMaskMeasurementItemAverageSuffix);

            this.AverageMeasurementLabel.AddDependencyOn(this.IsAverageCalculated, this._CalculatedValueChanged);
            this.AverageColumnOrderIndex = ValueParameter<int>.Create(
                this,
                AverageColumnOrderIndexId,
                String.Empty,
                String.Empty,
                defaultValue: 0);

            // sum measurement setting
            this.IsSumCalculated = ValueParameter<bool>.Create(
                this,
                IsSumCalculatedId,
                String.Empty,
                UserStrings.MeasureMaskMeasurementItemIsSumCalculatedDescription,
                defaultValue: false);

            this.SumMeasurementLabel = ValueParameter<string>.Create(
                this,
                SumMeasurementLabelId,
                String.Empty,
                UserStrings.MeasureMaskMeasurementItemSumMeasurementLabel,
                defaultValue: measurementName + UserStrings.MeasureMaskMeasurementItemSumSuffix);

            this.SumMeasurementLabel.AddDependencyOn(this.IsSumCalculated, this._CalculatedValueChanged);
            this.SumColumnOrderIndex = ValueParameter<int>.Create(
                this,
                SumColumnOrderIndexId,
                String.Empty,
                String.Empty,
                defaultValue: 0);

            this.UpdateModifiableValues();
        }

        /// <summary>
        /// Updates settings based on values.
        /// </summary>
        /// <param name="facets">Specifies which value's facet changes.</param>
        private void _CalculatedValueChanged(Facets facets)
        {
            if (facets == Facets.Value)
            {
                this.UpdateModifiableValues();
            }
        }

        /// <summary>
        /// Updates settings based on calculation flags
        /// </summary>
        public void UpdateModifiableValues()
        {
            this.SumMeasurementLabel.SetIsModifiable(this.IsSumCalculated.GetValue());
            this.AverageMeasurementLabel.SetIsModifiable(this.IsAverageCalculated.GetValue());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureMaskMeasurementItem"/> class.
        /// </summary>
        public MeasureMaskMeasurementItem()
            : this(Guid.NewGuid().ToString())
        {
        }

        public int MeasurementCount
        {
            get
            {
                return (this.IsSumCalculated.GetValue() ? 1 : 0) + (this.IsAverageCalculated.GetValue() ? 1 : 0);
            }
        }

        public bool IsItemMeasured()
        {
            return this.IsSumCalculated.GetValue() || this.IsAverageCalculated.GetValue();
        }
    }
}
