/*
 * View model for one summary measurement. It shows the measurement's value from a positive and a
 * negative data table, the larger of the two, and a bar color derived from the measurement's
 * wavelength. BuildCollection makes one view model per measurement info, sets bar colors and
 * clears the values. UpdateMeasurementsList later refreshes every view model from new tables and
 * raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using BelleRo.Utilities.Image;
using Pellalin.Analysis.Logic;

namespace Pellalin.NX.ViewModels
{
    public class SummaryMeasurementDataViewModel : INotifyPropertyChanged
    {
        #region Properties

        public SummaryMeasurementInfo Info { get; private set; }
        public object NegativeSummaryValue { get; private set; }
        public object PositiveSummaryValue { get; private set; }
        public object MaximumSummaryValue { get; private set; }
        public Color ValueBarColor { get; private set; }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors

        private SummaryMeasurementDataViewModel()
        { }

        #endregion

        #region Methods

        /// <summary>
        /// A null table clears the matching value on every view model; a null list throws.
        /// </summary>
        internal static void UpdateMeasurementsList(IEnumerable<SummaryMeasurementDataViewModel> viewModels,
            DataTable positiveSummaryData, DataTable negativeSummaryData)
        {
            if (viewModels == null)
            {
                throw new ArgumentNullException("viewModels");
            }
            foreach (var viewModel in viewModels)
            {
                viewModel._UpdateMeasurements(positiveSummaryData, negativeSummaryData);
            }
        }

        private void _UpdateMeasurements(DataTable positiveSummaryData, DataTable negativeSummaryData)
        {
            // Both values are set before the maximum is computed, and the notifications follow so
            // listeners see a consistent set.
            PositiveSummaryValue = positiveSummaryData == null ? null : _GetSummaryMeasurementValue(positiveSummaryData, Info);
            NegativeSummaryValue = negativeSummaryData == null ? null : _GetSummaryMeasurementValue(negativeSummaryData, Info);
            _CalculateMaximumSummaryValue();
            _NotifyPropertyChanged("NegativeSummaryValue");
            _NotifyPropertyChanged("PositiveSummaryValue");
            _NotifyPropertyChanged("MaximumSummaryValue");
        }

        /// <summary>
        /// Only the first row is read, in the column named after the measurement. An empty table or
        /// a missing column gives null, and an empty cell yields DBNull.Value.
        /// </summary>
        private static object _GetSummaryMeasurementValue(DataTable dataTable, SummaryMeasurementInfo info)
        {
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                return null;
            }
            int columnIndex = dataTable.Columns.IndexOf(info.Name.GetValue());
            return columnIndex < 0 ? null : dataTable.Rows[0][columnIndex];
        }

        private void _CalculateMaximumSummaryValue()
        {
            // When one side is null, the other stands in for both, so a positive 4 with no
            // negative value gives a maximum of 4. Only int and double cells count, so 3 and 7.5
            // give 7.5, while DBNull, other types or both null give null.
            var plus = PositiveSummaryValue ?? NegativeSummaryValue;
            var minus = NegativeSummaryValue ?? PositiveSummaryValue;
            if ((plus is int || plus is double) && (minus is int || minus is double))
            {
                MaximumSummaryValue = Math.Max(Convert.ToDouble(plus, System.Globalization.CultureInfo.InvariantCulture),
                                               Convert.ToDouble(minus, System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                MaximumSummaryValue = null;
            }
        }

        private void _NotifyPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so an unsubscription between the check and the call
            // cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Internal methods

        internal static ICollection<SummaryMeasurementDataViewModel> BuildCollection(
            IEnumerable<SummaryMeasurementInfo> summaryMeasurementInfo)
        {
            if (summaryMeasurementInfo == null)
            {
                throw new ArgumentNullException("summaryMeasurementInfo");
            }
            // ToList materializes the view models so the same objects are colored, cleared and
            // returned.
            var viewModels = summaryMeasurementInfo.Select(info =>
                new SummaryMeasurementDataViewModel { Info = info }).ToList();
            _UpdateValueBarColors(viewModels);
            UpdateMeasurementsList(viewModels, null, null);
            return viewModels;
        }

        private static void _UpdateValueBarColors(IEnumerable<SummaryMeasurementDataViewModel> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                var wavelength = viewModel.Info.Wavelength.GetValue();
                // A zero wavelength gives opaque black.
                if (wavelength.Equals(0d))
                {
                    viewModel.ValueBarColor = Color.FromArgb(255, 0, 0, 0);
                }
                else
                {
                    double red = 0;
                    double green = 0;
                    double blue = 0;
                    // Each channel is scaled by 127.5 and truncated, so 1.0 becomes 127 and 2.0
                    // becomes 255.
                    ColorMap.WavelengthToRgb(wavelength, out red, out green, out blue);
                    viewModel.ValueBarColor = Color.FromArgb(255,
                        (int)(red * 127.5), (int)(green * 127.5), (int)(blue * 127.5));
                }
            }
        }

        #endregion
    }
}
