/*
 * Provides the modal dialog for adding or editing a graph section, backed by the view model passed
 * to the constructor. The dialog fills the source-group tree from that model and sends tree
 * selection, expand and collapse events, axis combo changes, add and delete plot commands and
 * palette picks to the model. Choosing a custom-formula axis opens a modal formula editor, and the
 * result is committed to the model only when that editor returns true. Once Closing fires, a flag
 * turns off the Ok, add-plot and delete-plot commands, and Dispose detaches the handlers attached
 * in the constructor and on Loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.DynamicHelp;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.FormulaEditor.ViewModel;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    public partial class GraphSectionEditDialog : CustomizableWindow
    {
        /// <summary>
        /// Serves as the DataContext and is the object every handler in this dialog reads or calls.
        /// </summary>
        private GraphSectionEditVM mGraphSectionEditVM;
        /// <summary>
        /// Set by the Closing handler and never reset, so the CanExecute handlers keep their
        /// commands disabled from then on.
        /// </summary>
        private bool mIsClosing;
        public GraphSectionEditDialog(GraphSectionEditVM graphSectionEditVM)
        {
            mGraphSectionEditVM = graphSectionEditVM;
            // DataContext is assigned before InitializeComponent, so bindings created from the
            // XAML resolve against the model straight away.
            DataContext = mGraphSectionEditVM;
            InitializeComponent();

            // This needs the named tree element, which only exists after InitializeComponent has
            // run.
            mSourceGroups.RootNodeModel = mGraphSectionEditVM.SourceGroupsViewModel;
            
            Closing += NewGraphDialog_Closing;
            Loaded += NewGraphDialog_Loaded;
        }

        private void NewGraphDialog_Loaded(object sender, RoutedEventArgs e)
        {
            mSourceGroups.Tree.Focus();
            // The tree handlers are attached on Loaded and removed again in UnsubscribeEvents.
            mSourceGroups.SelectedItemChanged += mSourceGroups_SelectedItemChanged;
            mSourceGroups.OnExpanded += mSourceGroups_OnExpanded;
            mSourceGroups.OnCollapsed += mSourceGroups_OnCollapsed;

            // The tree takes focus first, but focus then ends on the plot name box with its text
            // selected.
            mPlotName.Focus();
            mPlotName.SelectAll();
        }

        void NewGraphDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mIsClosing = true;
        }

        private void customFormulaButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold an AxisType; a non-Button sender or a null Tag throws
            // here.
            AxisType whichAxis = (AxisType)(sender as Button).Tag;
            EditCustomFormula(whichAxis);
        }

        private void xAxisCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The editor opens only after load, when the chosen X option is a custom formula, and
            // not while the model is itself switching group or plot, so changes the model makes to
            // the combo don't open it.
            if (IsLoaded && mGraphSectionEditVM.SelectedPlot.XAxis.IsCustomFormula && !mGraphSectionEditVM.IsInTheMiddleOfSelectingGroup && !mGraphSectionEditVM.IsInTheMiddleOfSelectingPlot)
            {
                EditCustomFormula(AxisType.X);
            }

            // Runs after any formula edit, under the same guard, so the model refreshes its group
            // selection once the axis choice is settled.
            if (!mGraphSectionEditVM.IsInTheMiddleOfSelectingGroup && !mGraphSectionEditVM.IsInTheMiddleOfSelectingPlot)
                mGraphSectionEditVM.SetGroupSelectionForXYCustomFormula();
        }

        private void yAxisCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirrors the X-axis handler for Y, using the same guards.
            if (IsLoaded && mGraphSectionEditVM.SelectedPlot.YAxis.IsCustomFormula && !mGraphSectionEditVM.IsInTheMiddleOfSelectingGroup && !mGraphSectionEditVM.IsInTheMiddleOfSelectingPlot)
            {
                EditCustomFormula(AxisType.Y);
            }

            if (!mGraphSectionEditVM.IsInTheMiddleOfSelectingGroup && !mGraphSectionEditVM.IsInTheMiddleOfSelectingPlot)
                mGraphSectionEditVM.SetGroupSelectionForXYCustomFormula();
        }

        /// <summary>
        /// Bound to the Ok button; GraphEditOk_CanExecute decides whether it is enabled.
        /// </summary>
        public static readonly RoutedCommand GraphEditOk = new RoutedCommand("GraphEditOk", typeof(GraphSectionEditDialog));

        private void GraphEditOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void mSourceGroups_SelectedItemChanged(object sender, RoutedTreeItemSelectedEventArgs<NodeModel> e)
        {
            mGraphSectionEditVM.SetSelectedGroupNode(e.NewItem);
        }
      
        private void mSourceGroups_OnExpanded(object sender, RoutedTreeItemOnExpandedEventAgrs<NodeModel> e)
        {            
            mGraphSectionEditVM.ExpandSourceGroupsNode(e.ExpandedItem);
        }

        private void mSourceGroups_OnCollapsed(object sender, RoutedTreeItemOnCollapsedEventAgrs<NodeModel> e)
        {
            mGraphSectionEditVM.CollapseSourceGroupsNode(e.CollapsedItem);   
        }

        private void EditCustomFormula(AxisType axisType)
        {
            // The model creates the editor view model, and that same instance is handed back on
            // commit so the edits made in the editor are the ones that get saved.
            FormulaEditorViewModel formulaEditor = mGraphSectionEditVM.EditCustomFormula(axisType);
            if (ShowFormulaEditor(formulaEditor))
            {
                mGraphSectionEditVM.CommitCustomFormula(axisType, formulaEditor);
            }
        }

        private static bool ShowFormulaEditor(FormulaEditorViewModel formulaEditorViewModel)
        {
            var formulaEditorDialog = new FormulaEditorDialog(formulaEditorViewModel)
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            formulaEditorDialog.ShowDialog();

            // Reading .Value needs the editor to set DialogResult before it closes; a null result
            // throws InvalidOperationException.
            bool dialogResult = formulaEditorDialog.DialogResult.Value;

            // The editor is disposed only after its result has been read.
            formulaEditorDialog.Dispose();

            return dialogResult;
        }


        #region GraphAddPlot command for the AddPlot button and the Ctrl+N short cut
        public static readonly RoutedCommand GraphAddPlot = new RoutedCommand("GraphAddPlot", typeof(GraphSectionEditDialog));

        private void GraphAddPlot_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Add Plot and Ctrl+N are enabled only while the dialog is not closing and the model
            // allows plot selection.
            e.CanExecute = !mIsClosing && mGraphSectionEditVM.IsPlotSelectionEnabled;
        }

        private void GraphAddPlot_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            mGraphSectionEditVM.AddNewPlot();
        }
        #endregion

        #region GraphDeletePlot command for the DeletePlot button and the Ctrl+D short cut
        public static readonly RoutedCommand GraphDeletePlot = new RoutedCommand("GraphDeletePlot", typeof(GraphSectionEditDialog));

        private void GraphDeletePlot_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete Plot and Ctrl+D follow the same rule, using the model's delete flag.
            e.CanExecute = !mIsClosing && mGraphSectionEditVM.IsPlotDeleteEnabled;
        }

        private void GraphDeletePlot_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            mGraphSectionEditVM.DeleteSelectedPlot();
        }
        #endregion

        private void ListBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #region Implementing Dynamic Help

        private void CustomizableWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Checks the keyboard state for F1, so any key event that arrives while F1 is held
            // opens help.
            if (IsF1KeyDown(e.KeyboardDevice))
            {
                NavigateToTopicIdInHelpFile(mGraphSectionEditVM);
            }
        }

        private static void NavigateToTopicIdInHelpFile(GraphSectionEditVM graphSectionEditVM)
        {
            string topicId;
            // A new section maps to the add-dialog help topic, and an existing one maps to the
            // edit-dialog topic.
            if (graphSectionEditVM.IsNew)
            {
                topicId = Properties.Resources.TopicIdGraphSectionAddDialog;
            }
            else
            {
                topicId = Properties.Resources.TopicIdGraphSectionEditDialog;
            }
            SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, topicId);
        }

        private static bool IsF1KeyDown(KeyboardDevice keyboardDevice)
        {
            return keyboardDevice.IsKeyDown(Key.F1);
        }

        /// <summary>
        /// The help command binding uses the same topic choice as the F1 key.
        /// </summary>
        private void CommandBinding_ShowSMPHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToTopicIdInHelpFile(mGraphSectionEditVM);
        }
        #endregion

        #region Color palette for New Graph Plot Color setting
        private void SetColor_Click(object sender, RoutedEventArgs e)
        {
            ColorSetPopup.IsOpen = true;
        }

        private void ColorPalette_ColorClick(object sender, RoutedEventArgs e)
        {
            // The sender must be the ColorPalette; the chosen color is copied into the model and
            // the popup is closed.
            ColorPalette palette = sender as ColorPalette;
            mGraphSectionEditVM.SelectedColor = palette.SelectedColor;
            ColorSetPopup.IsOpen = false;
        }
        #endregion

        private void GraphEditOk_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Ok is enabled only while the dialog is not closing and the model reports the edit is
            // valid to commit.
            e.CanExecute = !mIsClosing && mGraphSectionEditVM.IsValidToCommit;
        }

        #region Disposing window and subscribing/unsubscribing events
        /// <summary>
        /// Handlers are detached first, then the base window is disposed, then the tree control.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            base.Dispose();
            mSourceGroups.Dispose();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guards UnsubscribeEvents so that repeated Dispose calls detach the handlers only once.
        /// </summary>
        bool disposed;
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        private void UnsubscribeEvents()
        {
            //window handlers
            Closing -= NewGraphDialog_Closing;
            Loaded -= NewGraphDialog_Loaded;

            //SourceGroups handlers
            mSourceGroups.SelectedItemChanged -= mSourceGroups_SelectedItemChanged;
            mSourceGroups.OnExpanded -= mSourceGroups_OnExpanded;
            mSourceGroups.OnCollapsed -= mSourceGroups_OnCollapsed;
        }
        #endregion
    }
}
