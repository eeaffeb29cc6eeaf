namespace SoftMaxPro.ViewController
{
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using GALRARIX.PlateMapModel;
    using DocumentModelWrapper;
    using SoftMaxPro.FormulaEditor.ViewModel;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Media;
    using SoftMaxPro.ViewController.Properties;
    using SoftMaxPro.Utilities.NumberFormatting;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Axis View Model
    /// </summary>
    public class AxisVM : NotifyPropertyChanged, IDataErrorInfo, IAxisVm
    {
        /// <summary>
        /// Every setter that touches an axis writes straight into this plot, so the view model
        /// holds no pending state apart from the selection and the typed formula text.
        /// </summary>
        private readonly Plot mPlot;

        private readonly AxisType mAxisType;
        private GraphAxisDataSource mGroupColumnSource;
        private GraphAxisDataSource mGroupErrorColumnSource;
        private ObservableCollection<object> mAxisComboList;
        private ObservableCollection<object> mAxisErrorComboList;
        private bool mIsYErrorEnabled;

        /// <summary>
        /// Starts true, so a fresh axis reads its formula from the plot until a data column is
        /// chosen.
        /// </summary>
        private bool mIsCustomFormula = true;
        private string mCustomFormula = string.Empty;

        /// <summary>
        /// initializes a new instance of <see cref="AxisVM"/>
        /// </summary>
        /// <param name="plot"></param>
        /// <param name="axisType"></param>
        public AxisVM(Plot plot, AxisType axisType)
        {
            this.mPlot = plot;
            this.mAxisType = axisType;
        }

        /// <summary>
        /// initializes a new instance of <see cref="AxisVM"/>
        /// </summary>
        /// <param name="plot"></param>
        /// <param name="other"></param>
        public AxisVM(Plot plot, AxisVM other)
        {
            this.mPlot = plot;

            // The copy shares the combo lists and data source objects with the other axis rather
            // than duplicating them, and nothing is written to the new plot until a setter runs.
            this.mAxisType = other.mAxisType;

            mGroupColumnSource = other.mGroupColumnSource;
            mGroupErrorColumnSource = other.mGroupErrorColumnSource;
            mIsCustomFormula = other.mIsCustomFormula;
            mCustomFormula = other.CustomFormula;
            mAxisComboList = other.mAxisComboList;
            mAxisErrorComboList = other.mAxisErrorComboList;
            mIsYErrorEnabled = other.mIsYErrorEnabled;
        }

        /// <summary>
        /// Gets or sets axis combo list
        /// </summary>
        public ObservableCollection<object> AxisComboList
        {
            get
            {
                return mAxisComboList;
            }
            set
            {
                mAxisComboList = value;
                this.OnPropertyChanged("AxisComboList");
            }
        }

        /// <summary>
        /// Gets or sets axis error combo list
        /// </summary>
        public ObservableCollection<object> AxisErrorComboList
        {
            get
            {
                return mAxisErrorComboList;
            }
            set
            {
                mAxisErrorComboList = value;
                this.OnPropertyChanged("AxisErrorComboList");
            }
        }

        /// <summary>
        /// Gets or sets selectedValue(for View)
        /// </summary>
        public object SelectedValue
        {
            get
            {
                // Any non-null value that is not a GraphAxisDataSource, such as the custom formula
                // label, selects the formula mode; a null value is ignored.
                return (!IsCustomFormula && DataSource != null ? (object)DataSource : Resources.GraphAxisCustomFormulaLabel);
            }
            set
            {
                if (value != null)
                {
                    var formulaValue = value as GraphAxisDataSource;
                    // The mode is set before the data source, so with a label selected the data
                    // source setter clears the plot's source and formula; the formula is then
                    // applied again.
                    this.IsCustomFormula = formulaValue == null;
                    this.DataSource = formulaValue;
                    if (this.IsCustomFormula)
                    {
                        SetAxisWithCustomFormula();
                        this.OnPropertyChanged("CustomFormula");
                    }

                    this.OnPropertyChanged("SelectedValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets selectedErrorValue(for View)
        /// Mainly for the displaying custom formula string in the combo box (selectedValue can't be the custom formula
        /// when using the axis error, because custom error formulas are not supported).
        /// </summary>
        public object SelectedErrorValue
        {
            get
            {
                // A null error source shows the error formula label, and choosing that label
                // stores null and so clears the Y error on the plot.
                return (ErrorDataSource == null ? Resources.GraphAxisCustomErrorFormulaLabel : ErrorDataSource);
            }
            set
            {
                if (value != null)
                {
                    var formulaValue = value as GraphAxisDataSource;
                    this.ErrorDataSource = formulaValue;

                    this.OnPropertyChanged("SelectedErrorValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets isYErrorEnabled(for View)
        /// </summary>
        public bool IsYErrorEnabled
        {
            get
            {
                return mIsYErrorEnabled;
            }
            set
            {
                mIsYErrorEnabled = value;
                this.OnPropertyChanged("IsYErrorEnabled");
            }
        }

        /// <summary>
        /// Gets or sets preference for whether to use custom formula for the axis variable
        /// </summary>
        public bool IsCustomFormula
        {
            get
            {
                return mIsCustomFormula;
            }
            set
            {
                // Turning the mode off writes nothing to the plot here; the plot keeps the old
                // formula until a data source is set or cleared.
                this.mIsCustomFormula = value;
                if (this.mIsCustomFormula)
                {
                    SetAxisWithCustomFormula();
                }

                this.OnPropertyChanged("CustomFormula");
                this.OnPropertyChanged("IsCustomFormula");
                // The brush depends on this flag, so bindings to it must be told to refresh as
                // well.
                this.OnPropertyChanged("CustomFormulaTextBoxForegroundBrush");
            }
        }

        /// <summary>
        /// Gets or sets data source
        /// </summary>
        public GraphAxisDataSource DataSource
        {
            get
            {
                return mGroupColumnSource;
            }
            set
            {
                // An incomplete source switches to formula mode and then sets null, which clears
                // the plot axis instead of storing a half-filled source.
                if (value is not null && !IsDataSourceMembersValid(value))
                {
                    IsCustomFormula = true;
                    DataSource = null;
                }
                else
                {
                    mGroupColumnSource = value;
                    SetAxisDataSourceToModelObjects();

                    this.OnPropertyChanged("DataSource");
                }
            }
        }

        private static bool IsDataSourceMembersValid(GraphAxisDataSource dataSource)
        {
            return dataSource.Column is not null && dataSource.Column.FormulaDataModelObject is not null && dataSource.GroupSection is not null && dataSource.GroupSection.GroupSectionModel is not null;
        }

        /// <summary>
        /// Gets or sets error data source.
        /// Set axis error data source to null for clearing the axisY error.
        /// </summary>
        public GraphAxisDataSource ErrorDataSource
        {
            get
            {
                return mGroupErrorColumnSource;
            }
            set
            {
                mGroupErrorColumnSource = value;
                SetAxisErrorDataSourceToModelObjects();

                this.OnPropertyChanged("ErrorDataSource");
            }
        }

        /// <summary>
        /// Gets or sets custom formula
        /// </summary>
        public string CustomFormula
        {
            get
            {
                // In formula mode the text comes back from the plot, so a formula the plot altered
                // or cleared is what gets shown; otherwise the text typed last is kept locally.
                if (mIsCustomFormula)
                {
                    switch (this.mAxisType)
                    {
                        case AxisType.X: return this.mPlot.GetXDataFormula();
                        case AxisType.Y: return this.mPlot.GetYDataFormula();
                        default: return string.Empty;
                    }
                }
                else
                {
                    return this.mCustomFormula;
                }
            }

            set
            {
                mCustomFormula = value;
                // Null is stored as empty so the plot never receives a null formula.
                if (mCustomFormula is null) mCustomFormula = string.Empty;

                if (mIsCustomFormula)
                {
                   SetAxisWithCustomFormula();
                }

                this.OnPropertyChanged("CustomFormula");
            }
        }

        /// <summary>
        /// Gets string of axis
        /// </summary>
        public string AxisLabel
        {
            get
            {
                switch (this.mAxisType)
                {
                    case AxisType.X: return Resources.GraphSectionXAxisDefaultLabelString;
                    case AxisType.Y: return Resources.GraphSectionYAxisDefaultLabelString;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Reset the equation selection combobox to a sensible default
        /// </summary>
        public void ResetSelectedValue()
        {
            switch (mAxisType)
            {
                case AxisType.X:
                    ResetForXAxis();
                    break;
                case AxisType.Y:
                    ResetForYAxis();
                    break;
            }
        }

        private void ResetForXAxis()
        {
            // Description ids 1 and 2 are the two description columns preferred for the X axis,
            // with id 1 tried first.
            var labelDataColumn = GetDataSourceColumn(graphAxisDataSource => graphAxisDataSource.Column is DescriptionColumn && (graphAxisDataSource.Column as DescriptionColumn).DescriptionId == 1);
            var nameDataColumn = GetDataSourceColumn(graphAxisDataSource => graphAxisDataSource.Column is DescriptionColumn && (graphAxisDataSource.Column as DescriptionColumn).DescriptionId == 2);
            //set labels if well/sample and name if data column.
            if (labelDataColumn is not null)
            {
                SelectedValue = labelDataColumn;
            }
            else if(nameDataColumn is not null)
            {
                SelectedValue = nameDataColumn;
            }
            else
            {
                // This throws if the combo list is empty or unset; callers must fill AxisComboList
                // first.
                SelectedValue = mAxisComboList[0];
            }

        }

        private void ResetForYAxis()
        {
            // Column.Formula must not be null here, because StartsWith would throw;
            // GetDataSourceColumn only checks that Column is non-null.
            var avgDataColumn = GetDataSourceColumn(graphAxisDataSource => graphAxisDataSource.Column.Formula.StartsWith("Average(value)", StringComparison.OrdinalIgnoreCase));
            if (avgDataColumn is not null)
            {
                SelectedValue = avgDataColumn;
            }
            else
            {
                var wellValueDataColumn = GetDataSourceColumn(graphAxisDataSource => graphAxisDataSource.Column.Formula.StartsWith("!WellValues", StringComparison.OrdinalIgnoreCase));
                SelectedValue = wellValueDataColumn is not null ? wellValueDataColumn : mAxisComboList[0];
            }

            // A current error source that is still listed is kept; otherwise the first error entry
            // is used, which throws if that list is empty.
            SelectedErrorValue = mAxisErrorComboList.Contains(ErrorDataSource) ? ErrorDataSource : mAxisErrorComboList[0];
        }

        /// <summary>
        /// Returns the first entry in list order that matches, skipping entries that are not data
        /// sources or have no column, or null if none match.
        /// </summary>
        private GraphAxisDataSource GetDataSourceColumn(Func<GraphAxisDataSource, bool> conditionForValue)
        {
            foreach(var axis in mAxisComboList)
            {
                var graphAxisDataSource = axis as GraphAxisDataSource;
                if(graphAxisDataSource is not null && graphAxisDataSource.Column is not null)
                {
                    if(conditionForValue.Invoke(graphAxisDataSource))
                    {
                        return graphAxisDataSource;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Calls into the FormulaEditor to edit a custom formula for the axis
        /// </summary>
        /// <param name="graphSection">Reference of graph section.</param>
        /// <returns></returns>
        public FormulaEditorViewModel EditCustomFormula(IReferable graphSection)
        {
            // Only the formula is editable; name, description, comments and the data display are
            // switched off.
            var formulaEditor = new FormulaEditorViewModel(this.AxisLabel, this.CustomFormula, true, ValueKind.Other, null);
            formulaEditor.IsNameEditable = false;
            formulaEditor.IsDescriptionEditable = false;
            formulaEditor.IsCommentsEditable = false;
            formulaEditor.IsDataDisplayVisible = false;
            formulaEditor.Referable = graphSection;
            // Every name is reported as free, so the editor never rejects a name as a duplicate.
            formulaEditor.IsFormulaNameExistHandler = new IsNameAlreadyExist(name => false);
            return formulaEditor;
        }

        /// <summary>
        /// Validate and set the custom formula into the AxisVM
        /// </summary>
        /// <param name="formulaEditorViewModel">
        /// The formula editor corresponding to the custom formula
        /// </param>
        public void CommitCustomFormula(FormulaEditorViewModel formulaEditorViewModel)
        {
            // Setting the text pushes it to the plot only while in formula mode.
            this.CustomFormula = formulaEditorViewModel.Formula;
        }

        /// <summary>
        /// Validate that the custom formula is compile-able
        /// Do NOT do this automatically, because kinetics plots are linked to step numbers which don't match the formulas
        /// </summary>
        private static System.Windows.Controls.ValidationResult ValidateCustomFormula()
        {
            // Always valid, so the IDataErrorInfo members never report an error.
            return new System.Windows.Controls.ValidationResult(true, string.Empty);
        }

        /// <summary>
        /// Updates the axis data source with the current custom formula and the current axis type
        /// </summary>
        private void SetAxisWithCustomFormula()
        {
            //one class both axis
            if(mAxisType == AxisType.X)
            {
                // X and Y write to separate slots on the plot; any other axis type falls through
                // to Y.
                this.mPlot.SetXDataFormula(this.mCustomFormula);
                return;
            }

            this.mPlot.SetYDataFormula(this.mCustomFormula);
        }

        /// <summary>
        /// Updates the axis data source with the current custom formula and the current axis type
        /// </summary>
        public void SetAxisDataSourceToModelObjects()
        {
            // An unset or incomplete source clears both the data source and the formula of that
            // axis on the plot.
            if (mGroupColumnSource is not null && IsDataSourceMembersValid(mGroupColumnSource))
            {
                if (this.mAxisType == AxisType.X)
                {
                    // The "as" cast passes null to the plot when the model object is not a
                    // FormulaColumn.
                    this.mPlot.SetXDataSource(mGroupColumnSource.GroupSection.GroupSectionModel, mGroupColumnSource.Column.FormulaDataModelObject as FormulaColumn);
                }
                else
                {
                    this.mPlot.SetYDataSource(mGroupColumnSource.GroupSection.GroupSectionModel, mGroupColumnSource.Column.FormulaDataModelObject as FormulaColumn);
                }
            }
            else
            {
                if (this.mAxisType == AxisType.X)
                {
                    this.mPlot.ClearXDataSourceAndFormula();
                }
                else
                {
                    this.mPlot.ClearYDataSourceAndFormula();
                }
            }
        }

        /// <summary>
        /// Updates the axis error data source with the associated data column.
        /// </summary>
        public void SetAxisErrorDataSourceToModelObjects()
        {
            if (mGroupErrorColumnSource is not null && IsDataSourceMembersValid(mGroupErrorColumnSource))
            {
                // Only the Y axis takes an error source; on X a valid source is ignored, while an
                // invalid or null one still clears the Y error.
                if (mAxisType != AxisType.X)
                {
                    this.mPlot.SetYErrorSource(mGroupErrorColumnSource.Column.FormulaDataModelObject as FormulaColumn);
                }
            }
            else
            {
                this.mPlot.ClearYErrorSource();
            }
        }

        /// <summary>
        /// Gets indexer
        /// </summary>
        /// <param name="columnName">column name</param>
        /// <returns>column name.</returns>
        public string this[string columnName]
        {
            get
            {
                string ret = string.Empty;
                switch (columnName)
                {
                    case nameof(CustomFormula):
                    case nameof(IsCustomFormula):
                    case nameof(DataSource):
                    case nameof(SelectedValue):
                        var err = ValidateCustomFormula();
                        if (!err.IsValid) ret = err.ErrorContent.ToString();
                        break;
                }

                return ret;
            }
        }

        /// <summary>
        /// Gets error
        /// </summary>
        public string Error
        {
            get
            {
                string retval = string.Empty;
                var err = ValidateCustomFormula();
                if (!err.IsValid) retval = err.ErrorContent.ToString();

                return retval;
            }
        }

        /// <summary>
        /// Copy from original axis.
        /// </summary>
        /// <param name="originalAxis">original</param>
        internal void CopyFrom(IAxisVm originalAxis)
        {
            // The flag is copied before the formula so that the new text is sent to the plot when
            // the source is in formula mode.
            IsCustomFormula = originalAxis.IsCustomFormula;
            CustomFormula = originalAxis.CustomFormula;
            if (originalAxis.DataSource is not null)
            {
                // Fresh source objects are built so the two charts do not share one instance; only
                // Column and GroupSection carry over.
                var graphAxis = new GraphAxisDataSource();
                graphAxis.Column = originalAxis.DataSource.Column;
                graphAxis.GroupSection = originalAxis.DataSource.GroupSection;
                DataSource = graphAxis;
            }

            // A null source on the original leaves this axis's current source unchanged rather
            // than clearing it.
            if (originalAxis.ErrorDataSource is not null)
            {
                var graphAxis = new GraphAxisDataSource();
                graphAxis.Column = originalAxis.ErrorDataSource.Column;
                graphAxis.GroupSection = originalAxis.ErrorDataSource.GroupSection;
                ErrorDataSource = graphAxis;
            }
        }

        #region XAML BINDING

        /// <summary>
        /// Gets the brush associated with the text box 
        /// </summary>
        public System.Windows.Media.Brush CustomFormulaTextBoxForegroundBrush => new SolidColorBrush(IsCustomFormula ? Colors.Black : Colors.DimGray);
        #endregion
    }
}
