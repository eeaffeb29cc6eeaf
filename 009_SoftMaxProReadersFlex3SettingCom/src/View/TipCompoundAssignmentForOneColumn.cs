/*
 * Groups the tip compound assignments drawn in one assay plate column and scales them to the
 * column's rendered height. The view pushes TotalActualHeight on each layout pass; that, a changed
 * InitialVolume, or a new assignment calls UpdateHeights, which turns the initial volume into a
 * height against the first assignment's MaxAssayPlateVolume and asks every assignment to recompute
 * its own height.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    ///     Viewmodel to store tips assigned to a particular column on the assay plate
    /// </summary>
    public class TipCompoundAssignmentForOneColumn : NotifyPropertyChanged
    {
        #region Properties

        private readonly ObservableCollection<TipCompoundAssignmentViewModel> _tipCompoundAssignments;


        public double InitialVolumeHeight { get; private set; }

        private double _initialVolume;

        public double InitialVolume
        {
            get { return _initialVolume; }
            set
            {
                // An equal value returns early; the setter raises no change for InitialVolume
                // itself, only InitialVolumeHeight through UpdateHeights.
                if (InitialVolume == value)
                    return;

                _initialVolume = value;
                UpdateHeights();
            }
        }

        public IEnumerable<TipCompoundAssignmentViewModel> TipCompoundAssignments
        {
            get { return _tipCompoundAssignments; }
        }

        private double _totalActualHeight;

        public double TotalActualHeight
        {
            get { return _totalActualHeight; }
            set
            {
                // Notifies and recalculates on every set, even an unchanged value.
                _totalActualHeight = value;
                OnPropertyChanged("TotalActualHeight");
                UpdateHeights();
            }
        }

        public int ColumnIndex { get; }

        #endregion

        #region Constructor

        public TipCompoundAssignmentForOneColumn(int columnIndex)
        {
            ColumnIndex = columnIndex;
            _tipCompoundAssignments = new ObservableCollection<TipCompoundAssignmentViewModel>();
        }

        #endregion

        #region Public methods

        public void AddTipCompoundAssignment(TipCompoundAssignmentViewModel assignment)
        {
            // Inserting at index 0 puts the newest assignment first, so its MaxAssayPlateVolume is
            // the one UpdateHeights scales by.
            _tipCompoundAssignments.Insert(0, assignment);
            UpdateHeights();
        }

        #endregion

        #region Private methods

        private void UpdateHeights()
        {
            var firstAssignment = TipCompoundAssignments.FirstOrDefault();
            // With no assignments nothing is computed and no change is raised.
            if (firstAssignment != null)
            {
                // A zero or negative maximum volume would divide by zero, so the height drops to 0
                // and the assignments are left unrefreshed.
                if (firstAssignment.MaxAssayPlateVolume > 0)
                {
                    // Example: InitialVolume 50, MaxAssayPlateVolume 200 and TotalActualHeight 400
                    // give 50 / 200 × 400 = 100.
                    InitialVolumeHeight = (InitialVolume/firstAssignment.MaxAssayPlateVolume)*TotalActualHeight;
                    foreach (var tipCompoundAssignmentViewModel in TipCompoundAssignments)
                        tipCompoundAssignmentViewModel.RefreshHeight(TotalActualHeight);
                }
                else
                    InitialVolumeHeight = 0;
                OnPropertyChanged("InitialVolumeHeight");
            }
        }

        #endregion
    }
}
