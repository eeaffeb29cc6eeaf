/*
 * Wraps one TipCompoundAssignment so a view can pick a tip column and a compound column for a
 * transfer into an assay column, where 0 means unassigned. Setting either column to 0 clears the
 * other, and each column change raises AssignmentsUpdated so the owner can react. RefreshHeight
 * scales a display height by the share of the assay plate volume used by the transfer, and
 * AssignFirstValidTransfer fills both columns with the first non-zero choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    public class TipCompoundAssignmentViewModel : GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NotifyPropertyChanged
    {
        /// <summary>
        /// Starting with an empty handler lets the setters raise the event without a null check.
        /// </summary>
        public event EventHandler AssignmentsUpdated = (sender, e) => { };


        private readonly CompoundTransferSettings _transferSettings;
        private readonly TipCompoundAssignment _model;
        private double _height;

        public TipCompoundAssignmentViewModel(
            double maxAssayPlateVolume,
            CompoundTransferSettings transferSettings,
            TipCompoundAssignment model,
            Color transferColor)
        {
            MaxAssayPlateVolume = maxAssayPlateVolume;
            _transferSettings = transferSettings;
            _model = model;
            TransferColor = transferColor;
        }

        public double MaxAssayPlateVolume { get; }

        public Color TransferColor { get; }

        public int TipColumn
        {
            get => _model.TipColumn;
            set
            {
                if (TipColumn == value) return;
                _model.TipColumn = value;
                OnPropertyChanged(nameof(TipColumn));
                // Clearing one column clears the other, and the equality guard stops the mutual
                // calls: setting TipColumn from 3 to 0 sets CompoundColumn to 0, whose setter
                // finds TipColumn already 0 and returns, then raises AssignmentsUpdated once
                // itself before this setter raises it again.
                if (value == 0) CompoundColumn = 0;

                AssignmentsUpdated(this, null);
                OnPropertyChanged(nameof(IsTransferEnabled));
            }
        }

        public int CompoundColumn
        {
            get => _model.CompoundColumn;
            set
            {
                if (CompoundColumn == value) return;
                _model.CompoundColumn = value;
                OnPropertyChanged(nameof(CompoundColumn));
                if (value == 0) TipColumn = 0;

                AssignmentsUpdated(this, null);
                OnPropertyChanged(nameof(IsTransferEnabled));
            }
        }

        public bool IsTransferEnabled => TipColumn != 0 && CompoundColumn != 0;

        public IEnumerable<int> AvailableCompoundColumns { get; set; }

        public IEnumerable<int> AvailableTipColumns { get; set; }

        public int AssayColumn
        {
            get => _model.AssayColumn;
            set
            {
                if (AssayColumn == value) return;
                _model.AssayColumn = value;
                OnPropertyChanged(nameof(AssayColumn));
            }
        }

        public double Height
        {
            get => _height;
            private set
            {
                if (Height == value) return;
                _height = value;
                OnPropertyChanged(nameof(Height));
            }
        }

        public void RefreshHeight(double totalHeight)
        {
            // A zero maximum gives a height of 0 instead of dividing by zero.
            if (MaxAssayPlateVolume == 0)
            {
                Height = 0;
                return;
            }

            // For example, a 20 volume with a 100 maximum and a total height of 200 gives a height
            // of 40.
            var unitHeight = TransferVolume / MaxAssayPlateVolume;
            Height = totalHeight * (unitHeight);
        }

        public double TransferNumber => _transferSettings.TransferNumber;

        public double TransferVolume => _transferSettings.TransferVolume;

        public ICommand AssignFirstValidTransfer => new RelayCommand(o =>
        {
            // Each list needs at least two entries, since First throws otherwise; the command can
            // run only while the transfer is not yet enabled.
            TipColumn = AvailableTipColumns.Skip(1).First(); //1st entry is always 0
            CompoundColumn = AvailableCompoundColumns.Skip(1).First(); //1st entry is always 0
        }, o => !IsTransferEnabled);
    }
}
