/*
 * Edits a graph section's plots: it builds a tree of source groups from the parent document's
 * experiments, lets the user pick a group, and fills two shared combo lists (axis data and Y
 * error) from that group's columns. Selecting a plot gives it those shared lists and selects the
 * plot's own group. Selecting a group rebuilds the lists and, unless a plot selection is in
 * progress, resets the plot's axis choices. IsInTheMiddleOfSelectingPlot and
 * IsInTheMiddleOfSelectingGroup mark these nested paths while they run. Validation goes through
 * IDataErrorInfo, covering the title and the selected plot's error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using SoftMaxPro.Logger;
using GALRARIX.PlateMapModel;
using SoftMaxPro.FormulaEditor.ViewModel;

using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController
{
    public class GraphSectionEditVM : NotifyPropertyChanged, IDataErrorInfo
    {
        #region Fields

        private GraphSection mGraphSection;
        private bool mIsNew = false;
        /// <summary>
        /// One list instance is assigned to the X and Y axes of whichever plot is selected and is
        /// then rebuilt in place, so the axes see new entries without being assigned again.
        /// </summary>
        private ObservableCollection<object> mAxisComboList = new ObservableCollection<object> ();
        /// <summary>
        /// Built from mAxisComboList, so it must be refreshed after that list whenever the group
        /// changes.
        /// </summary>
        private ObservableCollection<object> mAxisErrorComboList = new ObservableCollection<object>();
        private GraphColorPalette mGraphColorPalette = new GraphColorPalette();
        private GraphPlotVM mSelectedPlot;
        private SectionTreeNodeModel mSourceGroupsViewModel;
        private NameValidator graphNameValidator;
        private SectionTreeNodeModel mSelectedGroupNode;
        #endregion

        #region Constructors

        public GraphSectionEditVM(GraphSection graphSection, bool isNew)
        {
            mIsNew = isNew;
            mGraphSection = graphSection;
            // When a group exists this already selects one and refreshes both lists through the
            // setter; the calls below still run so the custom formula labels are present when no
            // group exists.
            PopulateSourceTreeModel();
            RefreshAxisComboList();
            RefreshAxisErrorComboList();
            if (isNew)
            {
                // A new section gets its plot here, before the first plot is selected below.
                AddNewPlot ();
            }

            if (mGraphSection.Plots.Count() > 0)
            {
                // Selecting the plot calls FindAndSelectTheGroupOfThePlot, which can replace the
                // group chosen while populating the tree, or clear it when the plot has no group.
                SelectedPlot = mGraphSection.Plots.ElementAt(0);
            }

            // Duplicate names are checked against the parent experiment's sections, with the title
            // at open time kept as the original name.
            graphNameValidator = new NameValidator
            {
                FieldOrPropertyName = "Graph Name",
                IsNameAlreadyExist = (graphSection.Parent as ExperimentSection).ContainsSection,
                OriginalName = graphSection.GraphTitle
            };

            // The field is written directly rather than through SelectedGroupNode, so the combo
            // lists, axis selections and tree highlights stay as they are and no change
            // notifications are raised.
            if (!isNew && SelectedPlot.XAxis.IsCustomFormula && SelectedPlot.YAxis.IsCustomFormula)
            {
                mSelectedGroupNode = null;
            }
        }

        #endregion

        #region Properties

        public GraphSection OriginalGraphSection
        {
            get;
            set;
        }
        public GraphColorPalette ColorPaletteSource
        {
            get
            {
                return mGraphColorPalette;
            }
        }

        public bool IsNew
        {
            get
            {
                return mIsNew;
            }
        }

        public string DialogTitle
        {
            get
            {
                return Resources.PlotEditorDialogTitle + " - " + mGraphSection.Name;
            }
        }

        public GraphSection EditedGraphSection
        {
            get
            {
                return mGraphSection;
            }
        }

        public string GraphTitle
        {
            get
            {
                return mGraphSection.GraphTitle;
            }

            set
            {
                mGraphSection.GraphTitle = value;
                OnPropertyChanged("GraphTitle");
            }
        }

        public DocumentModelWrapper.GraphType SelectedGraphType
        {
            get
            {
                return mGraphSection.SelectedGraphType;
            }
        }

        public SectionTreeNodeModel SourceGroupsViewModel
        {
            get
            {
                return mSourceGroupsViewModel;
            }
        }

        public IEnumerable<GraphPlotVM> Plots
        {
            get
            {
                return mGraphSection.Plots;
            }
        }

        public SectionTreeNodeModel SelectedGroupNode
        {
            get
            {
                return mSelectedGroupNode;
            }

            set
            {
                // Assigning the node already selected does nothing, so the lists are not rebuilt
                // and axes not reset.
                if (!Object.ReferenceEquals(mSelectedGroupNode, value))
                {
                    SectionTreeNodeModel previous = mSelectedGroupNode;
                    SectionTreeNodeModel current = value;

                    // The flag stays true until the end of the setter, so code reacting to the
                    // notifications raised here can tell a group change is under way.
                    IsInTheMiddleOfSelectingGroup = true;

                    mSelectedGroupNode = value;
                    // The axis list is rebuilt first because the error list is derived from it.
                    RefreshAxisComboList();
                    RefreshAxisErrorComboList();

                    // When the group change comes from selecting a plot, that plot's stored axis
                    // choices are kept; otherwise they no longer match the new group's columns and
                    // are reset.
                    if (!IsInTheMiddleOfSelectingPlot)
                    {
                        if (SelectedPlot != null)
                        {
                            SelectedPlot.XAxis.ResetSelectedValue();
                            SelectedPlot.YAxis.ResetSelectedValue();
                            UpdateYAxisErrorCombo();
                        }
                    }

                    if (previous != null) previous.IsSelected = false;
                    if (current != null) current.IsSelected = true;

                    OnPropertyChanged("SelectedSourceGroup");
                    OnPropertyChanged("SelectedGroupNode");
                    IsInTheMiddleOfSelectingGroup = false;
                }
            }
        }

        public GroupSection SelectedSourceGroup
        {
            get
            {
                if (SelectedGroupNode != null)
                {
                    return (SelectedGroupNode.SectionModel as GroupSection);
                }

                return null;
            }
        }

        public GraphPlotVM SelectedPlot
        {
            get
            {
                return mSelectedPlot;
            }

            set
            {
                // A null value is ignored, so once a plot is selected the selection cannot be
                // cleared.
                if (value != null)
                {
                    IsInTheMiddleOfSelectingPlot = true;

                    mSelectedPlot = value;
                    // Hands the plot a check that compares names with the other plots only.
                    mSelectedPlot.IsPlotNameAlreadyExist = IsSelectedPlotNameAlreadyExist;
                    // The plot's group is selected first so the shared lists already hold that
                    // group's columns when they are assigned to the axes.
                    FindAndSelectTheGroupOfThePlot();
                    SelectedPlot.XAxis.AxisComboList = mAxisComboList;
                    SelectedPlot.YAxis.AxisComboList = mAxisComboList;
                    SelectedPlot.YAxis.AxisErrorComboList = mAxisErrorComboList;
                    UpdateYAxisErrorCombo();
                    // The error value is reset when it is not among the rebuilt error entries;
                    // with no group, UpdateYAxisErrorCombo has set it to the custom error label,
                    // which is always first in the list.
                    if (!SelectedPlot.YAxis.AxisErrorComboList.Contains(SelectedPlot.YAxis.SelectedErrorValue))
                    {
                        SelectedPlot.YAxis.ResetSelectedValue();
                    }

                    // The style and color properties read from mSelectedPlot, so they are notified
                    // too.
                    OnPropertyChanged("SelectedPlot");
                    OnPropertyChanged("SelectedSymbolStyle");
                    OnPropertyChanged("SelectedSymbolSize");
                    OnPropertyChanged("SelectedLineStyle");
                    OnPropertyChanged("SelectedColor");

                    IsInTheMiddleOfSelectingPlot = false;
                }
            }
        }

        public void SetGroupSelectionForXYCustomFormula()
        {
            // Example: both axes custom, a group selected and X formula "A*2" with Y empty; the
            // current group's node is looked up and selected again. If both formulas are empty,
            // the plot's stored group is used instead.
            if (SelectedPlot.XAxis.IsCustomFormula && SelectedPlot.YAxis.IsCustomFormula && SelectedSourceGroup != null && (SelectedPlot.XAxis.CustomFormula != string.Empty || SelectedPlot.YAxis.CustomFormula != string.Empty))
            {
                SelectedGroupNode = mSourceGroupsViewModel.FindNodeOfSection(SelectedSourceGroup);
            }
            else
            {
                FindAndSelectTheGroupOfThePlot();
            }
        }

        void UpdateYAxisErrorCombo()
        {
            // Without a group there are no error columns, so Y error input is disabled and its
            // value forced to the custom error formula label; with a group the current value is
            // kept.
            if (SelectedPlot != null)
            {
                SelectedPlot.YAxis.IsYErrorEnabled = SelectedGroupNode != null;
                SelectedPlot.YAxis.SelectedErrorValue = SelectedGroupNode != null ? SelectedPlot.YAxis.SelectedErrorValue : Resources.GraphAxisCustomErrorFormulaLabel;
            }
        }

        public bool IsPlotDeleteEnabled
        {
            get
            {
                // At least two plots are needed, so deleting can never leave the section empty;
                // e.g. with one plot this returns false.
                if (mGraphSection.Plots.Count() > 1)
                {
                    if (SelectedPlot != null && string.IsNullOrEmpty(SelectedPlot.Error))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsPlotSelectionEnabled
        {
            get
            {
                if (SelectedPlot != null && string.IsNullOrEmpty (SelectedPlot.Error))
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsValidToCommit
        {
            get
            {
                // Only Error is checked, which covers the selected plot; the title check in the
                // indexer does not take part.
                if (string.IsNullOrEmpty(Error))
                {
                    return true;
                }
                return false;
            }
        }

        public Color SelectedColor
        {
            get
            {
                return mSelectedPlot.PlotColor;
            }

            set
            {
                mSelectedPlot.PlotColor = value;
                OnPropertyChanged("SelectedColor");
            }
        }

        public int SelectedSymbolStyle
        {
            get
            {
                return (int)mSelectedPlot.Trace.SymbolName;
            }

            set
            {
                // The value is wrapped modulo 10 before conversion, e.g. 12 becomes symbol 2.
                mSelectedPlot.Trace.SymbolName = (ChartSymbol)(value % 10);
                OnPropertyChanged("SelectedSymbolStyle");
            }
        }

        public int SelectedSymbolSize
        {
            get
            {
                return mSelectedPlot.Trace.SymbolsSize;
            }

            set
            {
                // The fit trace gets the same symbol size so both traces of the plot match.
                mSelectedPlot.Trace.SymbolsSize = value;
                mSelectedPlot.FitTrace.SymbolsSize = value;
                OnPropertyChanged("SelectedSymbolSize");
            }
        }

        public ChartLineStyleAndSize SelectedLineStyle
        {
            get
            {
                return mSelectedPlot.Trace.LineStyleAndSize;
            }

            set
            {
                mSelectedPlot.Trace.LineStyleAndSize = value;
                // The fit trace copies the line style from the trace after it is set, keeping the
                // two in step.
                mSelectedPlot.FitTrace.LineStyleAndSize = mSelectedPlot.Trace.LineStyleAndSize;
                OnPropertyChanged("SelectedLineStyle");
            }
        }
        public bool IsInTheMiddleOfSelectingGroup
        {
            get;
            private set;
        }

        public bool IsInTheMiddleOfSelectingPlot
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        public void AddNewPlot()
        {
            IsInTheMiddleOfSelectingPlot = true;

            // The color is chosen before adding, while the last plot is still the previous one, so
            // the new plot gets the palette color that follows it.
            System.Windows.Media.Color nextColor = NextColor();
            mGraphSection.AddNewPlot(SelectedPlot);
            // The section is expected to append the new plot as its last element.
            var newPlot = this.mGraphSection.Plots.ElementAt(this.mGraphSection.Plots.Count() - 1);
            newPlot.PlotColor = nextColor;
            SelectedPlot = newPlot;
            // If selecting the new plot left no group, the first group of the first listed
            // experiment is chosen.
            if (IsNoGroupSelected)
            {
                SelectFirstGroup();
            }

            IsInTheMiddleOfSelectingPlot = false;

            OnPropertyChanged("IsPlotDeleteEnabled");
        }

        Color NextColor()
        {
            // With no plots, the palette is asked for the color following White.
            Color result = Colors.White;

            if (mGraphSection.Plots.Any()) result = mGraphSection.Plots.ElementAt(mGraphSection.Plots.Count() - 1).PlotColor;

            Color next = mGraphColorPalette.GetNextColor(result);

            return next;
        }

        bool IsNoGroupSelected
        {
            get
            {
                return SelectedGroupNode == null;
            }
        }

        void SelectFirstGroup()
        {
            if (SourceGroupsViewModel != null && SourceGroupsViewModel.ChildSections.Count > 0)
            {
                // Experiment nodes are only added when they have a group child, so the first
                // experiment always has an element at index 0.
                this.SelectedGroupNode = SourceGroupsViewModel.ChildSections[0].ChildSections.ElementAt(0);
            }
        }

        public void DeleteSelectedPlot()
        {
            // The index is taken before deletion so a neighbor can be selected afterwards.
            int deletedIndex = mGraphSection.Plots.ToList().IndexOf(mSelectedPlot);

            mGraphSection.DeletePlot(mSelectedPlot);

            // Example: plots A, B, C with C (index 2) deleted leaves two plots, so the index is
            // clamped to 1 and B is selected; deleting A selects B, now at index 0.
            deletedIndex = deletedIndex > mGraphSection.Plots.Count() - 1 ? mGraphSection.Plots.Count() - 1 : deletedIndex;
            SelectedPlot = mGraphSection.Plots.ElementAt(deletedIndex);
            OnPropertyChanged("IsPlotDeleteEnabled");
        }
        /// <summary>
        /// Builds a root node with one disabled node per experiment holding its group sections;
        /// experiments without groups are left out, and the first group found across all
        /// experiments becomes the selection.
        /// </summary>
        void PopulateSourceTreeModel()
        {
            SectionTreeNodeModel selectedGroupModel = null;

            IDocument document = ((ExperimentSection)mGraphSection.Parent).ParentDocument;

            mSourceGroupsViewModel = new SectionTreeNodeModel();
            foreach (ExperimentSection experimentSection in document.ExperimentList)
            {
                SectionTreeNodeModel expSecModel = new SectionTreeNodeModel(experimentSection);
                // Disabled experiment nodes are refused by SetSelectedGroupNode, so only groups
                // can be chosen as a source.
                expSecModel.IsEnabled = false;

                foreach (BaseSection groupSection in experimentSection.SectionList)
                {
                    if (groupSection is GroupSection)
                    {
                        SectionTreeNodeModel groupSecModel = new SectionTreeNodeModel(groupSection);
                        expSecModel.Add(groupSecModel);

                        if (selectedGroupModel == null)
                        {
                            selectedGroupModel = groupSecModel;
                        }
                    }
                }

                if (expSecModel.ChildSections.Count > 0)
                {
                    mSourceGroupsViewModel.Add(expSecModel);
                }

            }

            if (selectedGroupModel != null)
            {
                SelectedGroupNode = selectedGroupModel;
            }
        }

        const char specialCharacter = '\n';

        /// <summary>
        /// Rebuilds from scratch: the custom error label first, then one new entry per axis column
        /// whose contents in no row of the selected group contain a newline.
        /// </summary>
        void RefreshAxisErrorComboList()
        {
            mAxisErrorComboList.Clear();
            mAxisErrorComboList.Add(Resources.GraphAxisCustomErrorFormulaLabel);

            if (mAxisComboList.Count > 0)
            {
                foreach (object data in mAxisComboList)
                {
                    GraphAxisDataSource GCDatasource = null;
                    // Only GraphAxisDataSource entries are columns; the custom formula label
                    // string is skipped. These entries exist only while a group is selected, so
                    // SelectedSourceGroup is set inside this loop.
                    if (data != null && (GCDatasource = !(data is GraphAxisDataSource) ? null : (GraphAxisDataSource)data) != null)
                    {
                        bool foundSpecialCharacter = false;

                        // Row count comes from the group's table view model and each row's content
                        // is read from the column by index.
                        for (int index = 0; index < SelectedSourceGroup.GroupTableViewModel.DataRecords.Count(); ++index)
                        {
                            string columnData = GCDatasource.Column.GetContents(index);
                            if (columnData.Contains(specialCharacter))
                            {
                                foundSpecialCharacter = true;
                                break;
                            }
                        }

                        if (foundSpecialCharacter == false)
                        {
                            mAxisErrorComboList.Add(new GraphAxisDataSource { Column = GCDatasource.Column, GroupSection = SelectedSourceGroup });
                        }
                    }
                }
            }
        }

        void RefreshAxisComboList()
        {
            // Column entries are always inserted before the custom formula label, so removing from
            // the front until the label is first drops every old column. Example: [colA, colB,
            // label] becomes [label]; without a label the list is emptied.
            while ((mAxisComboList.Count >= 1) && (!mAxisComboList[0].Equals(Resources.GraphAxisCustomFormulaLabel)))
            {
                mAxisComboList.RemoveAt(0);
            }

            if (!mAxisComboList.Contains(Resources.GraphAxisCustomFormulaLabel))
            {
                mAxisComboList.Add(Resources.GraphAxisCustomFormulaLabel);
            }

            int count = 0;
            if (SelectedSourceGroup != null)
            {
                foreach (GroupColumn column in SelectedSourceGroup.Columns)
                {
                    if (column.FormulaDataModelObject.IsNumerical())
                    {
                        // Numerical columns go in front of the label in column order, e.g. X and Y
                        // give [X, Y, label].
                        mAxisComboList.Insert(count++, new GraphAxisDataSource { Column = column, GroupSection = SelectedSourceGroup });
                    }
                }
            }
        }

        public void FindAndSelectTheGroupOfThePlot()
        {
            if (SelectedPlot != null && SelectedPlot.GroupSectionOfThePlot != null)
            {
                // The node is looked up in the tree by the plot's stored group; a plot with no
                // group clears the selection.
                SelectedGroupNode = mSourceGroupsViewModel.FindNodeOfSection(SelectedPlot.GroupSectionOfThePlot);
                SelectedGroupNode.IsSelected = true;
            }
            else
            {
                SelectedGroupNode = null;
            }
        }

        public FormulaEditorViewModel EditCustomFormula(AxisType axisType)
        {
            // Axis types other than X and Y give null.
            switch (axisType)
            {
                case AxisType.X:
                    return SelectedPlot.XAxis.EditCustomFormula(mGraphSection.ReferrableModelGraphSection);
                case AxisType.Y:
                    return SelectedPlot.YAxis.EditCustomFormula(mGraphSection.ReferrableModelGraphSection);
                default:
                    return null;
            }
        }

        public void CommitCustomFormula(AxisType axisType, FormulaEditorViewModel formulaEditorViewModel)
        {
            // Axis types other than X and Y are ignored.
            switch (axisType)
            {
                case AxisType.X:
                    SelectedPlot.XAxis.CommitCustomFormula(formulaEditorViewModel);
                    break;
                case AxisType.Y:
                    SelectedPlot.YAxis.CommitCustomFormula(formulaEditorViewModel);
                    break;
            }
        }

        public bool IsSelectedPlotNameAlreadyExist(string nameToCheck)
        {
            foreach (GraphPlotVM aPlot in mGraphSection.Plots)
            {
                // The selected plot is skipped so its own name never counts as a duplicate; the
                // comparison is case-sensitive.
                if (aPlot != SelectedPlot && aPlot.Name.Equals(nameToCheck))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion


        #region IDataErrorInfo members

        public string this[string columnName] 
        {
            get 
            {
                string result = string.Empty;
                // Only GraphTitle is validated: a null title or one that is empty after trimming
                // gets the title error tooltip.
                if (columnName == "GraphTitle")
                {
                    if (GraphTitle != null)
                    {
                        result = string.IsNullOrEmpty(GraphTitle.Trim()) ? Resources.GraphTitleErrorToolTip : string.Empty;
                    }
                    else
                    {
                        result = Resources.GraphTitleErrorToolTip;
                    }
                }

                return result;
            }
        }

        public string Error 
        { 
            get 
            {
                string result = string.Empty;

                if (SelectedPlot != null && !string.IsNullOrEmpty (SelectedPlot.Error))
                {
                    // A non-empty result always starts with a newline ahead of the plot's error.
                    result = result + "\n" + SelectedPlot.Error;
                }

                return result;
            } 
        }
        #endregion

        public void SetSelectedGroupNode(NodeModel nodeModel)
        {
            SectionTreeNodeModel sectionModel = nodeModel as SectionTreeNodeModel;
            // Disabled nodes, such as experiment nodes, are ignored.
            if (sectionModel != null && sectionModel.IsEnabled)
            {
                SelectedGroupNode = sectionModel;
            }
        }

        public void ExpandSourceGroupsNode(NodeModel expandedItem)
        {
            // When the expanded node's leaves include the selected group, that group is marked
            // selected again.
            if (expandedItem.Leaves.Any(item => item == SelectedGroupNode))
            {
                SelectedGroupNode.IsSelected = true;
            }
        }

        public void CollapseSourceGroupsNode(NodeModel collapsedItem)
        {
            // When a collapsed node hides a selected leaf, the collapsed node itself is marked
            // selected.
            if (collapsedItem.Leaves.Any(item => item.IsSelected))
            {
                collapsedItem.IsSelected = true;
            }
        }

    }
}
