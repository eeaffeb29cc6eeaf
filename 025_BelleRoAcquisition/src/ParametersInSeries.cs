using BelleRo.StatusOutput;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    /// <summary>
    /// Defines the number of steps(Z positions, Distance between Z positions) to be made in stack acquisition.
    /// </summary>
    public class StepCount : ValueParameter<int>
    {
        #region Constants

        /// <summary>
        /// This ID names the parameter in the suite, so changing it stops saved values from being
        /// found under the old name.
        /// </summary>
        private const string NumberOfStepsID = "NumberOfSteps";

        #endregion Constants

        #region Fields

        private bool _isSeriesPermitted;

        #endregion Fields

        #region Property members
        /// <summary>
        /// Setting this raises only a Visible change, even though GetValue also depends on it.
        /// </summary>
        internal bool IsSeriesPermitted
        {
            get { return _isSeriesPermitted; }
            set
            {
                _isSeriesPermitted = value;
                RaisePropertyChanged(Facets.Visible);
            }
        }

        #endregion Property members


        #region Constructors

        /// <summary>
        /// Initialize an instance of <see cref="StepCount"/>
        /// </summary>
        /// <param name="parameterSuite">The ParameterSuite to use.</param>
        /// <param name="displayName">The name to use for display purposes.</param>
        /// <param name="description">The description purposes.</param>
        /// <param name="facets">Which facets to have in the parameter.</param>
        public StepCount(ParameterSuite parameterSuite, string displayName, string description, Facets facets) :
                        base(parameterSuite, NumberOfStepsID, displayName, description, facets, 1, new FixedLimitInt(1, int.MaxValue), null)
        {
        }

        #endregion Constructors


        /// <summary>
        /// Returns the value. Always returns 1 if SeriesPermitted==false.
        /// </summary>
        public override int GetValue()
        {
            // While series are not permitted the count reads as 1 whatever value is stored, so one
            // step is taken. For example, a stored 5 still gives 1 until series are permitted.
            if (IsSeriesPermitted == false)
            {
                return 1;
            }
            else
            {
                return base.GetValue();
            }
        }
    }

    /// <summary>
    /// Param indicates if the parameter is going to be used in the series acquisition. Parameter becomes invisible if the SeriesPermitted==false.
    /// </summary>
    public class IsUsed : ValueParameter<bool>
    {
        #region Constants

        private const string IsSeriesUsedID = "IsSeriesUsed";

        #endregion Constants

        #region Fields

        private bool _isSeriesPermitted;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initialize an instance of <see cref = "IsUsed" />
        /// </summary>
        /// <param name="parameterSuite">The ParameterSuite to use.</param>
        /// <param name="displayName">The name to use for display purposes.</param>
        /// <param name="description">The description purposes.</param>
        /// <param name="facets">Which facets to have in the parameter.</param>
        public IsUsed(ParameterSuite parameterSuite, string displayName, string description, Facets facets = Facets.DefaultFlags) :
                        base(parameterSuite, IsSeriesUsedID, displayName, description, facets, false, null, null)
        {
        }

        #endregion Constructors

        #region Property members

        /// <summary>
        /// The change events fire only when the flag actually flips, and they cover Value,
        /// Modifiable and Visible because all three getters read this flag.
        /// </summary>
        internal bool IsSeriesPermitted
        {
            get { return _isSeriesPermitted; }
            set
            {
                if (value != _isSeriesPermitted)
                {
                    _isSeriesPermitted = value;
                    RaisePropertyChanged(Facets.Value);
                    RaisePropertyChanged(Facets.Modifiable);
                    RaisePropertyChanged(Facets.Visible);
                }
            }
        }

        #endregion Property members


        /// <summary>
        /// Overriging to return false if SeriesPermitted==false.
        /// </summary>
        public override bool GetValue()
        {
            // The stored value is kept but reads as false, so it comes back once series are
            // permitted again.
            if (IsSeriesPermitted == false)
            {
                return false;
            }
            else
            {
                return base.GetValue();
            }
        }

        /// <summary>
        /// Overriging to return false if SeriesPermitted==false.
        /// </summary>
        public override bool GetIsModifiable()
        {
            if (IsSeriesPermitted == false)
            {
                return false;
            }
            else
            {
                return base.GetIsModifiable();
            }
        }

        /// <summary>
        /// Override to return false if SeriesPermitted==false.
        /// </summary>
        public override bool GetIsVisible()
        {
            if (IsSeriesPermitted == false)
            {
                return false;
            }
            else
            {
                return base.GetIsVisible();
            }
        }

    }
}
