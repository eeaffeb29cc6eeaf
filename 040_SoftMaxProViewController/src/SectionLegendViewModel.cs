namespace SoftMaxPro.ViewController
{
    /// <summary>
    ///     The legend strings for a graph
    /// </summary>
    public class SectionLegendViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        /// <summary>
        /// Legend strings start as empty rather than null, so bindings show blank text.
        /// </summary>
        private string _reductionLegend = string.Empty;

        /// <summary>
        ///     The string necessary for the actual reduction to occur
        /// </summary>
        public string ReductionLegend
        {
            get { return _reductionLegend; }
            set
            {
                _reductionLegend = value;
                // Setters raise the change even when the value is unchanged. The literal must
                // match the property name.
                OnPropertyChanged("ReductionLegend");
            }
        }

        private string _displayLegend = string.Empty;

        /// <summary>
        ///     The string shown in the Spectra Preview for the section
        /// </summary>
        public string DisplayLegend
        {
            get { return _displayLegend; }
            set
            {
                _displayLegend = value;
                OnPropertyChanged("DisplayLegend");
            }
        }

        private bool _showReducedLegend;

        /// <summary>
        ///     Whether to create a reduced legend
        /// </summary>
        public bool ShowReducedLegend
        {
            get { return _showReducedLegend; }
            set
            {
                _showReducedLegend = value;
                OnPropertyChanged("ShowReducedLegend");
            }
        }

        private bool _showDisplayLegend;

        /// <summary>
        ///     Whether to create a special spectrum legend
        /// </summary>
        public bool ShowDisplayLegend
        {
            get { return _showDisplayLegend; }
            set
            {
                _showDisplayLegend = value;
                OnPropertyChanged("ShowDisplayLegend");
            }
        }

        /// <summary>
        /// Independent of ShowReducedLegend. Nothing in this class keeps the two in step.
        /// </summary>
        private bool _showReducedLegendMode;

        /// <summary>
        ///     Gets or sets a value indicating whether [whether to show the reduce legend]
        /// </summary>
        /// <value>
        ///     <c>false</c> if [the reduce legend] contains reduced data
        /// </value>
        public bool ShowReducedLegendMode
        {
            get { return _showReducedLegendMode; }
            set
            {
                _showReducedLegendMode = value;
                OnPropertyChanged("ShowReducedLegendMode");
            }
        }
    }
}
