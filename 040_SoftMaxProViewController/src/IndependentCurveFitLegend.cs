using System.Collections.ObjectModel;
using System.Linq;
using DocumentModelWrapper;
using GALRARIX.ExceptionLogging;

namespace SoftMaxPro.ViewController
{
	/// <summary>
	/// Legend entry for one fit model; the properties that inspect the first plot expect Plots to
	/// hold at least one item.
	/// </summary>
	public class IndependentCurveFitLegend
	{
	    #region Constructor
		public IndependentCurveFitLegend()
		{
		}
		#endregion

		#region Public Property
	    private ObservableCollection<GraphPlotVM> mPlots = new ObservableCollection<GraphPlotVM>();

		public FitModel FitModelOfLegend
        {
            get
            {
                return mFitModelOfLegend;
            }
            set
            {
                mFitModelOfLegend = value;
            }
        }

        private FitModel mFitModelOfLegend;

		/// <summary>
        /// Gets the string representation of "Fit Equation"
        /// </summary>
        public string FitEquationLabel { get; set; }
        
		/// <summary>
        /// Gets the System path to the image representing the fit equation.
        /// </summary>
        public string FitEquationImagePath => GraphUtility.GetFitEquationImage(FitModelOfLegend);

		/// <summary>
        /// Gets if curve fit parameter is calculated
        /// </summary>
	    public bool IsParametersAvailable
        {
		    get
		    {
                // A disposed plot has no usable fit data, so it reports no parameters instead of
                // reading them.
                if (Plots[0].IsDisposed)
                    return false;
                
                // Indexing the first plot throws when Plots is empty; only
                // IsIndependentConfidenceIntervalVisible guards the empty case.
                return Plots[0].CurveFitParameters.Count != 0;
            }
	    }
		
		/// <summary>
		/// Gets or sets the plots
		/// </summary>
		public ObservableCollection<GraphPlotVM> Plots 
		{
			get{ return mPlots; }
			set { mPlots = value; }
		}

		/// <summary>
        /// Gets whether the parameter dependence column is visible
        /// </summary>
        public bool IsDependenceColumnVisible
        {
		    get
		    {
                if (Plots[0].IsDisposed)
                    return false;
                
                // Assumes every plot in the legend shares the first plot's parameter-independence
                // setting.
                return Plots[0].ModelPlot.GetCalculateParameterIndependence();
		    }
		}

		/// <summary>
		/// To check if confidence intervals exists for any plot.
		/// </summary>
        public bool IsIndependentConfidenceIntervalVisible
        {
            get
            {
                // An empty collection means nothing to show, so it returns false.
                if (Plots.Count == 0)
                     return false;

                bool IsConfidenceInterval = false;
                foreach (var currentPlot in Plots)
                {
                    // Disposed plots are skipped rather than ending the search, so a later live
                    // plot can still turn the column on.
                    if (currentPlot.IsDisposed)
                        continue;
                    // Overwritten on each live plot, but the break stops at the first true, so the
                    // result means "any plot has one".
                    IsConfidenceInterval = currentPlot.CurveFitParameters.Any(x => x.IsConfidenceInterval);
                    if (IsConfidenceInterval)
                        break;
                }

                return IsConfidenceInterval;

            }
        }
        #endregion
	}
}
