namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    using SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure;
    /// <summary>
    /// Data results for exposure.
    /// </summary>
    internal class ExposureDataResults : DataResultsArgs
    {
        #region Private Variables
        /// <summary>
        /// Event arguments carrying one set of exposure results. They are built only through
        /// Generate, and the results may be null if null is passed in.
        /// </summary>
        private IExposureResults _exposureResults;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ExposureDataResults"/> class.
        /// </summary>
        private ExposureDataResults()
        {
        }
        #endregion
        #region Static Methods/Events
        #endregion
        #region Private Methods
        #endregion
        #region Public Methods
        /// <summary>
        /// Generates default auto expose data results.
        /// </summary>
        /// <param name="exposure">The exposure.</param>
        /// <returns></returns>
        internal static DataResultsArgs Generate(IExposureResults exposure)
        {
            // Results are stored by reference, without copying.
            var exposureDataResults = new ExposureDataResults();
            exposureDataResults._exposureResults = exposure;
            return exposureDataResults;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <value>
        /// The results.
        /// </value>
        public IExposureResults Results
        {
            get { return _exposureResults; }
        }
        #endregion
    }
}
