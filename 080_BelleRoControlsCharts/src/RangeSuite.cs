namespace BelleRo.Controls.Charts
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using System.Xml.Linq;

    /// <summary>
    /// A user settings suite that exposes parameters to control axis range behavior
    /// and appearance.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class RangeSuite : ParameterSuite
    {
        /// <summary>
        /// ID of this suite.
        /// </summary>
        private const string _SuiteID = "Range";

        /// <summary>
        /// Name of parameter respresenting autoscaling state.
        /// </summary>
        private const string _AutoScaleID = "AutoScale";

        /// <summary>
        /// Name of parameter denoting maximum value of axis range.
        /// </summary>
        private const string _MaximumID = "Maximum";

        /// <summary>
        /// Name of parameter denoting minimum value of axis range.
        /// </summary>
        private const string _MinimumID = "Minimum";

        /// <summary>
        /// Name of state parameter used to enable access to other parameters.
        /// </summary>
        private const string _EnableStateAccessID = "EnableStateAccess";

        /// <summary>
        /// Gets or sets a value indicating whether to enable state access.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable state access]; otherwise, <c>false</c>.
        /// </value>
        private StateAccessParameter _EnableStateAccess { get; set; }

        /// <summary>
        /// Initializes a new instance of the RangeSuite class.
        /// </summary>
        public RangeSuite() 
            : base(_SuiteID, UserStrings.ChartAxisRangeDisplayName)
        {
            this._Initialize();
        }

        #region Scriptable Parameters

        /// <summary>
        /// Gets the parameter denoting auto scaling.
        /// </summary>
        [Scriptable]
        public ValueParameter<bool> AutoScale { get; private set; }

        /// <summary>
        /// Gets the parameter that contains the minimum value of the axis range when not auto scaling.
        /// </summary>
        [Scriptable]
        public ValueParameter<double> Minimum { get; private set; }

        /// <summary>
        /// Gets the parameter that contains the maximum value of the axis range when not auto scaling.
        /// </summary>
        [Scriptable]
        public ValueParameter<double> Maximum { get; private set; }

        #endregion

        /// <summary>
        /// Initializes this object.
        /// </summary>
        private void _Initialize()
        {
            // Auto-scale defaults to on, so Minimum and Maximum start out not modifiable.
            this.AutoScale = ValueParameter<bool>.Create(
                this,
                _AutoScaleID,
                UserStrings.ChartAutoScaleDisplayName,
                UserStrings.ChartAutoScaleDescription,
                Facets.DefaultFlags,
                true);

            // The limiters are created before the parameters they reference exist. Each gets a
            // null limit parameter for now, which makes IsValid accept anything until the links
            // are set below.
            var minimumLimiter = new MinMaxLimiter(double.MinValue, null);
            var maximumLimiter = new MinMaxLimiter(null, double.MaxValue);

            // The defaults 1 and 2 satisfy Minimum ≤ Maximum from the start. Equal or crossed
            // defaults would be clamped by the limiters once they are linked.
            this.Minimum = ValueParameter<double>.Create(
                this,
                _MinimumID,
                UserStrings.ChartAxisRangeMinimumDisplayName,
                UserStrings.ChartAxisRangeMinimumDescription,
                Facets.DefaultFlags,
                1,
                minimumLimiter);

            this.Maximum = ValueParameter<double>.Create(
                this,
                _MaximumID,
                UserStrings.ChartAxisRangeMaximumDisplayName,
                UserStrings.ChartAxisRangeMaximumDescription,
                Facets.DefaultFlags,
                2,
                maximumLimiter);

            // These calls link the limiters crosswise: Minimum is bounded above by Maximum's
            // current value, and Maximum below by Minimum's. For example, with Maximum at 2,
            // setting Minimum to 5 is limited to 2.
            minimumLimiter.SetLimitParameter(this.Maximum);
            maximumLimiter.SetLimitParameter(this.Minimum);

            // The null owner keeps this helper out of the suite's parameter list, so it is neither
            // scripted nor persisted.
            this._EnableStateAccess = StateAccessParameter.Create(
                null,
                _EnableStateAccessID,
                Facets.Modifiable);
            this._EnableStateAccess.AddDependencyOn(
                this.AutoScale,
                this._HandleAutoScaleChanged);
            this.Minimum.AddModifiableDependencyOn(
                this._EnableStateAccess);
            this.Maximum.AddModifiableDependencyOn(
                this._EnableStateAccess);

            // The modifiable state is set once at construction, because the dependency only fires
            // on later changes. Without this, Minimum and Maximum would start editable despite
            // auto-scale being on.
            this._HandleAutoScaleChanged(Facets.Value);
        }

        /// <summary>
        /// Updates the dependencies.
        /// </summary>
        public void UpdateDependencies()
        {
            // Callers use this after changing AutoScale without raising notifications, such as
            // after a bulk load.
            this._HandleAutoScaleChanged(Facets.Value);
        }

        /// <summary>
        /// Enables/disables the range limits when auto scaling is turned on/off.
        /// </summary>
        /// <param name="facets">Facets of change to auto scale parameter.</param>
        private void _HandleAutoScaleChanged(Facets facets)
        {
            // Only value and availability changes can alter whether manual limits should be
            // editable.
            if ((facets == Facets.Value) ||
                (facets == Facets.Available))
            {
                // Manual limits are editable only when auto-scale is available and switched off.
                this._EnableStateAccess.SetIsModifiable(
                    this.AutoScale.GetIsAvailable() && !this.AutoScale.GetValue());
            }
        }

        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);

            // The base load may set AutoScale silently, so the gating is re-derived here, after
            // the base has applied the stored values.
            this._HandleAutoScaleChanged(Facets.Value);
        }

        /// <summary>
        /// Enforce the constraint that one of the Minimum or Maximum values is a constant and
        /// the other changes to meet it.
        /// </summary>
        private class MinMaxLimiter : IParameterLimit
        {
            /// <summary>
            /// The value imposed by this limit.
            /// </summary>
            private readonly double _limitValue;

            /// <summary>
            /// Parameter imposing opposite limit.
            /// </summary>
            private ValueParameter<double> _limitParameter;

            /// <summary>
            /// Value indicating whether the enclosing parameter should be
            /// considered the minimum or maximum of the axis range.
            /// </summary>
            private readonly bool _parameterIsMaximum;

            /// <summary>
            /// Initializes a new instance of the MinMaxLimiter class.
            /// The enclosing parameter requires a minimum value of the specified value.
            /// A limit parameter must be specified to match the minimum to.
            /// </summary>
            /// <param name="minimumValue">The minimum value.</param>
            /// <param name="maximumParameter">The maximum matching parameter.</param>
            public MinMaxLimiter(
                double minimumValue,
                ValueParameter<double> maximumParameter)
            {
                // With this overload the guarded parameter is the minimum: it must be at least
                // minimumValue and at most the linked parameter. The flag is named "is maximum"
                // but selects that minimum branch.
                this._limitValue = minimumValue;
                this._limitParameter = maximumParameter;
                this._parameterIsMaximum = true;
            }

            /// <summary>
            /// Initializes a new instance of the MinMaxLimiter class.
            /// The enclosing parameter requires a maximum value of the specified value.
            /// A limit parameter must be specified to match the maximum to.
            /// </summary>
            /// <param name="minimumParameter">The minimum matching parameter.</param>
            /// <param name="maximumValue">The maximum value.</param>
            public MinMaxLimiter(
                ValueParameter<double> minimumParameter,
                double maximumValue)
            {
                // With this overload the guarded parameter is the maximum: it must be at least the
                // linked parameter and at most maximumValue.
                this._limitParameter = minimumParameter;
                this._limitValue = maximumValue;
                this._parameterIsMaximum = false;
            }

            /// <summary>
            /// Sets the limit parameter. 
            /// </summary>
            /// <param name="newLimitParameter">The new limit parameter.</param>
            public void SetLimitParameter(ValueParameter<double> newLimitParameter)
            {
                // This breaks the construction cycle: each limiter needs the other parameter,
                // which can exist only after both are created.
                this._limitParameter = newLimitParameter;
            }

            /// <summary>
            /// Determines whether the specified test value is valid.
            /// </summary>
            /// <param name="testValue">The test value.</param>
            /// <returns>
            /// <c>true</c> if the specified test value is valid; otherwise, <c>false</c>.
            /// </returns>
            public bool IsValid(IComparable testValue)
            {
                // If we have no parameter to match, anything goes.
                if (this._limitParameter == null)
                {
                    // This holds until SetLimitParameter is called; during construction the fixed
                    // bound is not checked either.
                    return true;
                }

                if (this._parameterIsMaximum)
                {
                    // Valid minimums lie in [limitValue, other.Value]. For example, with
                    // limitValue = double.MinValue and Maximum = 2, both 1 and 2 pass and 3 fails.
                    return (testValue.CompareTo(this._limitValue) >= 0) &&
                        (testValue.CompareTo(this._limitParameter.Value) <= 0);
                }
                else
                {
                    // Valid maximums lie in [other.Value, limitValue].
                    return (testValue.CompareTo(this._limitParameter.Value) >= 0) &&
                        (testValue.CompareTo(this._limitValue) <= 0);
                }
            }

            /// <summary>
            /// Limits the specified test value if necessary.
            /// </summary>
            /// <param name="testValue">The test value.</param>
            /// <returns>If the test value is outside the bounds,
            /// it returns the nearest legal value.</returns>
            /// <exception cref="System.ArgumentException">
            /// Thrown if testValue is not double.
            /// </exception>
            public object LimitValue(object testValue)
            {
                // The exact type is compared, so a boxed int or float is rejected, not converted.
                // A null testValue throws NullReferenceException here.
                if (testValue.GetType() != typeof(double)) 
                {
                    throw new ArgumentException("Expected double", "testValue");
                }

                var test = (double)testValue;
                if (this._parameterIsMaximum)
                {
                    // The fixed bound is applied first and the linked bound last, so if the two
                    // conflict, the linked parameter's value wins.
                    if (test.CompareTo(this._limitValue) < 0)
                    {
                        test = this._limitValue;
                    }

                    if (this._limitParameter != null)
                    {
                        if (test.CompareTo(this._limitParameter.GetValue()) > 0)
                        {
                            test = this._limitParameter.GetValue();
                        }
                    }
                }
                else
                {
                    if (this._limitParameter != null)
                    {
                        // The linked minimum is applied before the fixed maximum, so the fixed
                        // bound takes precedence in this branch. For example, with Minimum = 5, a
                        // test value of 3 becomes 5.
                        if (test.CompareTo(this._limitParameter.GetValue()) < 0)
                        {
                            test = this._limitParameter.GetValue();
                        }
                    }

                    if (test.CompareTo(this._limitValue) > 0)
                    {
                        test = this._limitValue;
                    }
                }

                // The value comes back boxed as a double, matching the parameter's type.
                return test;
            }
        }
    }
}
