using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// View Model object for the experiment.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    internal class ExperimentViewModel : INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Source model of experiment object.
        /// </summary>
        private readonly Experiment _model;

        /// <summary>
        /// Reference to the current selected dataset.
        /// </summary>
        private DatasetProcessingDataParams _selectedDataset;

        #endregion Private Members

        #region Public Events

        /// <summary>
        /// Property changed event for support INotifyPropertyChanged interface.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        /// <summary>
        /// Initializes a new instance of the ExperimentViewModel class.
        /// </summary>
        /// <param name="model">Ref to the experiment object</param>
        public ExperimentViewModel(Experiment model)
        {
            _model = model;
        }

        #region Public Properties

        /// <summary>
        /// Gets the list of datasets related to this experiment.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public List<DatasetProcessingDataParams> Datasets
        {
            get
            {
                // This exposes the model's live list, and a plain List raises no change
                // notifications, so added datasets need a rebind.
                return _model.Datasets;
            }
        }

        /// <summary>
        /// Gets or sets the current selected data set.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public DatasetProcessingDataParams SelectedDataset
        {
            get
            {
                return _selectedDataset;
            }

            set
            {
                _selectedDataset = value;
                // The selection is stored and announced before the table check, so bindings see
                // the new dataset even without results.
                _NotifyPropertyChanged("SelectedDataset");

                // When the new dataset is null or has no summary results, SelectedDataTable is
                // cleared.
                SelectedDataTable = _selectedDataset?.SummaryResults;
                _NotifyPropertyChanged("SelectedDataTable");
            }
        }

        /// <summary>
        /// Gets the current selected data table object
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public DataTable SelectedDataTable { get; private set; }

        /// <summary>
        /// Raises the property changed event when a specific property has changed.
        /// </summary>
        /// <param name="property">Property names</param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void _NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion Public Properties
    }
}
