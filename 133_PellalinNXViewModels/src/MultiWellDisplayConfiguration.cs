/*
 * Holds the persisted display settings for a multi-well view: on/off switches for overlays,
 * images, tables and charts, an image palette, a chart type, the order and width of four display
 * columns, and a nested chart settings suite. SetData builds the X and Y axis column lists from a
 * result table and links their default collection views to the chart's axis column names in both
 * directions. The DataGridLength properties hold live column widths for binding. ToXml copies
 * those widths into double parameters before serializing, and CreateFromXml reads them back into
 * the grid lengths after parsing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Pellalin.NX.ViewModels
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
    public class MultiWellDisplayConfiguration : BelleRo.Utilities.Parameters.ParameterSuite
    {
        /// <summary>
        /// These public ids name parameters that other code can look up. AutoScaleActionId is also
        /// the property name raised when the auto-scale command runs.
        /// </summary>
        public const string DisplayOverlaysId = "DisplayOverlays";
        public const string AutoScaleActionId = "AutoScaleAction";
        public const string ImageColorId = "ImageColor";
        public const string ChartTypeId = "ChartType";
        /// <summary>
        /// These private ids name parameters that are only reached through this class's properties.
        /// </summary>
        private const string _DisplayImagesId = "DisplayImages";
        private const string _DisplayTablesId = "DisplayTables";
        private const string _DisplayChartsId = "DisplayCharts";
        private const string _LabelsColumnIndexId = "LabelsColumnIndex";
        private const string _LabelsColumnWidthId = "LabelsColumnWidth";
        private const string _ChartsColumnIndexId = "ChartsColumnIndex";
        private const string _ChartsColumnWidthId = "ChartsColumnWidth";
        private const string _ImagesColumnIndexId = "ImagesColumnIndex";
        private const string _ImagesColumnWidthId = "ImagesColumnWidth";
        private const string _TablesColumnIndexId = "TablesColumnIndex";
        private const string _TablesColumnWidthId = "TablesColumnWidth";
        private const string _DisplaySettingsConfigurationId = "DisplaySettingsConfigurationId";
        private const string _WindowLayoutId = "WindowLayout";


        /// <summary>
        /// Each parameter is created with this suite as its first argument. The defaults are: every
        /// display switch on, a monochrome palette, a scatter chart, and a width factor of 1 for
        /// each column.
        /// </summary>
        public MultiWellDisplayConfiguration()
        {
            // These two string parameters have empty display names and descriptions and an empty
            // default. They are stored with the suite but get no user-facing label.
            this.DisplaySettingsConfiguration = BelleRo.Utilities.Parameters.ValueParameter<string>.Create(this,
                _DisplaySettingsConfigurationId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, string.Empty);
            this.WindowLayout = BelleRo.Utilities.Parameters.ValueParameter<string>.Create(this,
                _WindowLayoutId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, string.Empty);
            this.DisplayOverlays = BelleRo.Utilities.Parameters.ValueParameter<bool>.Create(this,
                DisplayOverlaysId, UserStrings.MultiWell_DisplayOverlaysDisplayName, UserStrings.MultiWell_DisplayOverlaysDescription,
                BelleRo.Utilities.Parameters.Facets.DefaultFlags, true);
            this.DisplayImages = BelleRo.Utilities.Parameters.ValueParameter<bool>.Create(this,
                _DisplayImagesId, UserStrings.MultiWell_DisplayImagesDisplayName, UserStrings.MultiWell_DisplayImagesDescription,
                BelleRo.Utilities.Parameters.Facets.DefaultFlags, true);
            this.DisplayTables = BelleRo.Utilities.Parameters.ValueParameter<bool>.Create(this,
                _DisplayTablesId, UserStrings.MultiWell_DisplayTablesDisplayName, UserStrings.MultiWell_DisplayTablesDescription,
                BelleRo.Utilities.Parameters.Facets.DefaultFlags, true);
            this.DisplayCharts = BelleRo.Utilities.Parameters.ValueParameter<bool>.Create(this,
                _DisplayChartsId, UserStrings.MultiWell_DisplayChartsDisplayName, UserStrings.MultiWell_DisplayChartsDescription,
                BelleRo.Utilities.Parameters.Facets.DefaultFlags, true);
            this.ImageColor = BelleRo.Utilities.Parameters.FixedEnumParameter<ImagePalette>.Create(this,
                ImageColorId, UserStrings.MultiWell_ImageColorDisplayName, UserStrings.MultiWell_ImageColorDescription, BelleRo.Utilities.Parameters.Facets.DefaultFlags, (int)ImagePalette.Monochrome);
            // The command invokes _AutoScale, which only raises a property change. Any listener
            // subscribed to AutoScaleActionId does the actual rescaling.
            this.AutoScaleAction = BelleRo.Utilities.Parameters.Windows.CommandParameter.Create(this,
                AutoScaleActionId, UserStrings.MultiWell_AutoScaleAllDisplayName, UserStrings.MultiWell_AutoScaleAllDescription,
                _AutoScale);
            // The width parameters are only a storage copy of the grid lengths below. ToXml fills
            // them and CreateFromXml reads them, so changing them directly does not resize a
            // column.
            this.LabelsColumnWidth = BelleRo.Utilities.Parameters.ValueParameter<double>.Create(this,
                _LabelsColumnWidthId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 1);
            this.ImagesColumnWidth = BelleRo.Utilities.Parameters.ValueParameter<double>.Create(this,
                _ImagesColumnWidthId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 1);
            this.TablesColumnWidth = BelleRo.Utilities.Parameters.ValueParameter<double>.Create(this,
                _TablesColumnWidthId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 1);
            this.ChartsColumnWidth = BelleRo.Utilities.Parameters.ValueParameter<double>.Create(this,
                _ChartsColumnWidthId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 1);
            // The default column order is labels 0, images 1, tables 2, charts 3.
            this.LabelsColumnIndex = BelleRo.Utilities.Parameters.ValueParameter<int>.Create(this,
                                                           _LabelsColumnIndexId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 0);
            this.ImagesColumnIndex = BelleRo.Utilities.Parameters.ValueParameter<int>.Create(this,
                                                           _ImagesColumnIndexId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 1);
            this.TablesColumnIndex = BelleRo.Utilities.Parameters.ValueParameter<int>.Create(this,
                                                           _TablesColumnIndexId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 2);
            this.ChartsColumnIndex = BelleRo.Utilities.Parameters.ValueParameter<int>.Create(this,
                                                           _ChartsColumnIndexId, string.Empty, string.Empty, BelleRo.Utilities.Parameters.Facets.DefaultFlags, 3);
            this.ChartType = BelleRo.Utilities.Parameters.FixedEnumParameter<ChartType>.Create(
                                                this, ChartTypeId, string.Empty, string.Empty,
                                                BelleRo.Utilities.Parameters.Facets.DefaultFlags, (int)Pellalin.NX.ViewModels.ChartType.ScatterChart);

            // The chart settings suite is added as a child parameter, so it is serialized together
            // with this configuration. SetData and both axis handlers read and write its axis
            // column names.
            this.ChartSettings = new BelleRo.Controls.Charts.ChartSettingsSuite();
            this.AddParameter(this.ChartSettings);
        }

        public BelleRo.Utilities.Parameters.ValueParameter<string> DisplaySettingsConfiguration { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<string> WindowLayout { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<bool> DisplayOverlays { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<bool> DisplayImages { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<bool> DisplayTables { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<bool> DisplayCharts { get; private set; }
        public BelleRo.Utilities.Parameters.Windows.CommandParameter AutoScaleAction { get; private set; }
        public BelleRo.Utilities.Parameters.FixedEnumParameter<ImagePalette> ImageColor { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<double> LabelsColumnWidth { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<double> ImagesColumnWidth { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<double> TablesColumnWidth { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<double> ChartsColumnWidth { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<int> LabelsColumnIndex { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<int> ImagesColumnIndex { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<int> TablesColumnIndex { get; private set; }
        public BelleRo.Utilities.Parameters.ValueParameter<int> ChartsColumnIndex { get; private set; }
        public BelleRo.Utilities.Parameters.FixedEnumParameter<ChartType> ChartType { get; private set; }

        /// <summary>
        /// The label and the column lists stay null until SetData has run. Bindings receive their
        /// values through the property change events raised at the end of SetData.
        /// </summary>
        public string XColumnComboBoxLabel { get; private set; }
        public ObservableCollection<string> XColumnNames { get; private set; }
        /// <summary>
        /// This is the default collection view over XColumnNames. Its current item follows the
        /// selected X axis column. It stays null until the first SetData, which is why every use of
        /// it checks for null.
        /// </summary>
        private ICollectionView _xColumnNamesView;

        public string YColumnComboBoxLabel { get; private set; }
        public ObservableCollection<string> YColumnNames { get; private set; }
        private ICollectionView _yColumnNamesView;

        /// <summary>
        /// Setting a data column's width also copies the value to the matching control column
        /// width. This keeps the control row aligned with the data column. Setting a control width
        /// alone does not change the data column.
        /// </summary>
        public System.Windows.Controls.DataGridLength LabelsColumnGridLength
        {
            get { return _labelsColumnGridLength; }
            set
            {
                _labelsColumnGridLength = value;
                LabelControlsColumnGridLength = value;
                RaisePropertyChangedEvent("LabelsColumnGridLength");
            }
        }
        /// <summary>
        /// Every width starts as 1 star, so the four columns share space equally until a saved
        /// layout is loaded.
        /// </summary>
        private System.Windows.Controls.DataGridLength _labelsColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        public System.Windows.Controls.DataGridLength ImagesColumnGridLength
        {
            get { return _imagesColumnGridLength; }
            set
            {
                _imagesColumnGridLength = value;
                ImageControlsColumnGridLength = value;
                RaisePropertyChangedEvent("ImagesColumnGridLength");
            }
        }
        private System.Windows.Controls.DataGridLength _imagesColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        public System.Windows.Controls.DataGridLength TablesColumnGridLength
        {
            get { return _tablesColumnGridLength; }
            set
            {
                _tablesColumnGridLength = value;
                TableControlsColumnGridLength = value;
                RaisePropertyChangedEvent("TablesColumnGridLength");
            }
        }
        private System.Windows.Controls.DataGridLength _tablesColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        public System.Windows.Controls.DataGridLength ChartsColumnGridLength
        {
            get { return _chartsColumnGridLength; }
            set
            {
                _chartsColumnGridLength = value;
                ChartControlsColumnGridLength = value;
                RaisePropertyChangedEvent("ChartsColumnGridLength");
            }
        }
        private System.Windows.Controls.DataGridLength _chartsColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        // Control columns widths.
        public System.Windows.Controls.DataGridLength LabelControlsColumnGridLength
        {
            get { return _labelControlsColumnGridLength; }
            set
            {
                _labelControlsColumnGridLength = value;
                RaisePropertyChangedEvent("LabelControlsColumnGridLength");
            }
        }
        private System.Windows.Controls.DataGridLength _labelControlsColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        public System.Windows.Controls.DataGridLength ImageControlsColumnGridLength
        {
            get { return _imageControlsColumnGridLength; }
            set
            {
                _imageControlsColumnGridLength = value;
                RaisePropertyChangedEvent("ImageControlsColumnGridLength");
            }
        }
        private System.Windows.Controls.DataGridLength _imageControlsColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        public System.Windows.Controls.DataGridLength TableControlsColumnGridLength
        {
            get { return _tableControlsColumnGridLength; }
            set
            {
                _tableControlsColumnGridLength = value;
                RaisePropertyChangedEvent("TableControlsColumnGridLength");
            }
        }
        private System.Windows.Controls.DataGridLength _tableControlsColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        public System.Windows.Controls.DataGridLength ChartControlsColumnGridLength
        {
            get { return _chartControlsColumnGridLength; }
            set
            {
                _chartControlsColumnGridLength = value;
                RaisePropertyChangedEvent("ChartControlsColumnGridLength");
            }
        }
        private System.Windows.Controls.DataGridLength _chartControlsColumnGridLength = new System.Windows.Controls.DataGridLength(1.0, System.Windows.Controls.DataGridLengthUnitType.Star);

        public BelleRo.Controls.Charts.ChartSettingsSuite ChartSettings { get; private set; }


        /// <summary>
        /// Moves each combo box's current item back to the column the chart settings name now, for
        /// example after the settings changed from outside. Both views are skipped if SetData has
        /// not yet created them.
        /// </summary>
        public void RefreshDisplayedAxisColumns()
        {
            if (null != _xColumnNamesView)
            {
                _xColumnNamesView.MoveCurrentTo(ChartSettings.XAxis.ColumnName.GetValue());
            }
            if (null != _yColumnNamesView)
            {
                _yColumnNamesView.MoveCurrentTo(ChartSettings.YAxis.ColumnName.GetValue());
            }
        }


        #region Private Methods

        /// <summary>
        /// The parameter object is ignored. The method only notifies listeners under
        /// AutoScaleActionId.
        /// </summary>
        private void _AutoScale(object obj)
        {
            RaisePropertyChangedEvent(AutoScaleActionId);
        }


        /// <summary>
        /// Chooses which columns can be plotted, repairs the axis selections if needed, and
        /// rebuilds both combo box sources.
        /// </summary>
        internal void SetData(System.Data.DataTable resultData)
        {
            var xColumnName = ChartSettings.XAxis.ColumnName.GetValue();
            var yColumnName = ChartSettings.YAxis.ColumnName.GetValue();

            // select all columns that are visible on the chart and are not of string type.
            var availableColumns = (null != resultData) ? resultData.Columns.OfType<System.Data.DataColumn>()
                .Where(c => (c.DataType != typeof(string)) && BelleRo.Utilities.DataTableUtilities.IsColumnIsVisible(c))
                .Select(c => c.ColumnName).ToArray() : new string[] { xColumnName, yColumnName };
            // remove duplicates
            var columnNames = ((availableColumns.Any()) ? availableColumns : new string[] { xColumnName, yColumnName }).Distinct().ToArray();

            // if x column is no longer an option, switch to another column
            if (!columnNames.Contains(xColumnName))
            {
                // A missing X column is replaced by the second entry, or the last one if fewer
                // exist. For example, with columns [A,B,C] X becomes B; with only [A], X becomes
                // A.
                xColumnName = columnNames[System.Math.Min(columnNames.Length - 1, 1)];
                ChartSettings.XAxis.ColumnName.SetValue(xColumnName);
            }
            // if y column is no longer an option, switch to another column
            if (!columnNames.Contains(yColumnName))
            {
                // A missing Y column is replaced by the third entry, capped at the last one. With
                // [A,B,C] Y becomes C; with [A,B] both axes end on B if both were replaced.
                yColumnName = columnNames[System.Math.Min(columnNames.Length - 1, 2)];
                ChartSettings.YAxis.ColumnName.SetValue(yColumnName);
            }

            XColumnComboBoxLabel = UserStrings.XAxisComboBoxLabel;
            // A new collection is built each time, so the previous view no longer reflects the
            // list the UI gets.
            XColumnNames = new ObservableCollection<string>(columnNames);
            if (null != _xColumnNamesView)
            {
                // The handler is detached from the old view first, so a stale view cannot keep
                // writing selections into the chart settings.
                _xColumnNamesView.CurrentChanged -= _HandleCurrentXColumnChanged;
            }
            this._xColumnNamesView = System.Windows.Data.CollectionViewSource.GetDefaultView(this.XColumnNames);
            // The handler is attached before MoveCurrentTo, so the move calls it. Because the
            // settings already hold this name, the handler's comparison skips a redundant
            // SetValue.
            _xColumnNamesView.CurrentChanged += _HandleCurrentXColumnChanged;
            _xColumnNamesView.MoveCurrentTo(xColumnName);

            YColumnComboBoxLabel = UserStrings.YAxisComboBoxLabel;
            YColumnNames = new ObservableCollection<string>(columnNames);
            if (null != _yColumnNamesView)
            {
                _yColumnNamesView.CurrentChanged -= _HandleCurrentYColumnChanged;
            }
            this._yColumnNamesView = System.Windows.Data.CollectionViewSource.GetDefaultView(this.YColumnNames);
            _yColumnNamesView.CurrentChanged += _HandleCurrentYColumnChanged;
            _yColumnNamesView.MoveCurrentTo(yColumnName);
            // The notifications are raised only after both views are built and positioned. A
            // binding that reacts to them therefore sees a consistent selection.
            RaisePropertyChangedEvent("XColumnComboBoxLabel");
            RaisePropertyChangedEvent("XColumnNames");
            RaisePropertyChangedEvent("YColumnComboBoxLabel");
            RaisePropertyChangedEvent("YColumnNames");
        }

        /// <summary>
        /// Pushes the user's X selection into the chart settings. The equality check avoids writing
        /// back a value that is already stored. If the view has no current item, the cast gives
        /// null and that null is written.
        /// </summary>
        private void _HandleCurrentXColumnChanged(object sender, EventArgs e)
        {
            if (null == this.ChartSettings) return;
            string columnName = this.ChartSettings.XAxis.ColumnName.GetValue();
            string currentItem = _xColumnNamesView.CurrentItem as string;
            if (columnName != currentItem)
            {
                this.ChartSettings.XAxis.ColumnName.SetValue(currentItem);
            }
        }

        /// <summary>
        /// This handler mirrors the X handler for the Y axis column.
        /// </summary>
        private void _HandleCurrentYColumnChanged(object sender, EventArgs e)
        {
            if (null == this.ChartSettings) return;
            string columnName = this.ChartSettings.YAxis.ColumnName.GetValue();
            string currentItem = _yColumnNamesView.CurrentItem as string;
            if (columnName != currentItem)
            {
                this.ChartSettings.YAxis.ColumnName.SetValue(currentItem);
            }
        }
        #endregion // Private Methods
        /// <summary>
        /// Only the numeric Value of each grid length is stored, so the unit type is not saved. For
        /// example, a width of 2* is written as 2. The copy must happen before serializing, or the
        /// stored widths would be stale.
        /// </summary>
        public string ToXml()
        {
            this.LabelsColumnWidth.SetValue(_labelsColumnGridLength.Value);
            this.ImagesColumnWidth.SetValue(_imagesColumnGridLength.Value);
            this.TablesColumnWidth.SetValue(_tablesColumnGridLength.Value);
            this.ChartsColumnWidth.SetValue(_chartsColumnGridLength.Value);
            return Helpers.SuiteToXml(this);
        }

        /// <summary>
        /// The grid lengths are assigned through their property setters after parsing. This also
        /// updates the control column widths and raises change events. Every width is rebuilt with
        /// the Star unit, so a stored 2 becomes 2*.
        /// </summary>
        public static MultiWellDisplayConfiguration CreateFromXml(string configurationText)
        {
            var config = new MultiWellDisplayConfiguration();
            Helpers.SuiteFromXml(config, configurationText);
            config.LabelsColumnGridLength = new System.Windows.Controls.DataGridLength(config.LabelsColumnWidth.GetValue(), System.Windows.Controls.DataGridLengthUnitType.Star);
            config.ImagesColumnGridLength = new System.Windows.Controls.DataGridLength(config.ImagesColumnWidth.GetValue(), System.Windows.Controls.DataGridLengthUnitType.Star);
            config.TablesColumnGridLength = new System.Windows.Controls.DataGridLength(config.TablesColumnWidth.GetValue(), System.Windows.Controls.DataGridLengthUnitType.Star);
            config.ChartsColumnGridLength = new System.Windows.Controls.DataGridLength(config.ChartsColumnWidth.GetValue(), System.Windows.Controls.DataGridLengthUnitType.Star);
            return config;
        }
    }
}
