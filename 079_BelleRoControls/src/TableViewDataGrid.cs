#region
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using BelleRo.Globals;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
#endregion

namespace BelleRo.Controls
{
  /// <summary> 
  ///   An extension of WPF datagrid that configures:
  ///   
  ///   - attach a result table and a summary table to the datagrid
  ///   - link to AnalysisResults context to move the Analysis Result plane to currently selected data
  ///   - scrollable headers need to be added in XAML
  ///   
  ///   This is a bit convoluted, but this appears to be the best available way to control a WPF datagrid.
  /// </summary>
  public partial class TableViewDataGrid : UserControl
  {
    public static readonly DependencyProperty ResultDataProperty = DependencyProperty.Register(
      "ResultData", typeof(DataTable), typeof(TableViewDataGrid),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, _UpdateResultsData));

    public static readonly DependencyProperty SummaryDataProperty =  
      DependencyProperty.Register(
      "SummaryData", typeof(DataTable), typeof(TableViewDataGrid),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, _UpdateSummaryData));


    private readonly HashSet<int> _deselectedList = new HashSet<int>();
    private readonly List<int> _selectedList = new List<int>();

    public TableViewDataGrid()
    {
      InitializeComponent();
      DataContextChanged += _HandleDataChanged;

      _resultsGrid.SelectionChanged += _HandleSelectionChanged;

      GlobalEvents.Subscribe<DataTableSelectionChanged, DataTableSelectionChangedParameters>(
        _HandleDataTableSelectionChanged);
    }

    private void _HandleSummaryScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      // Only horizontal movement is mirrored, so each grid keeps its own vertical position;
      // skipping zero changes also stops the two grids from echoing offsets back and forth
      // forever.
      if (!e.HorizontalChange.Equals(0.0))
      {
        _SetHorizontalScrollPosition(e.HorizontalOffset, _resultsGrid);
      }
    }

    private void _HandleResultsScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      if (!e.HorizontalChange.Equals(0.0))
      {
        _SetHorizontalScrollPosition(e.HorizontalOffset, _summaryGrid);
      }
    }

    /// <summary>
    /// DataGrid exposes no public scroll host, so the non-public InternalScrollHost property is
    /// read by reflection; when it yields null (for example before the template is applied) the
    /// call does nothing.
    /// </summary>
    private void _SetHorizontalScrollPosition(double newPosition, DataGrid dataGrid)
    {
      Type gridType = typeof(DataGrid);
      ScrollViewer hostScrollViewer = gridType.InvokeMember(
        "InternalScrollHost",
        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty,
        null,
        dataGrid,
        null,
        CultureInfo.InvariantCulture) as ScrollViewer;

      if (hostScrollViewer != null)
      {
        hostScrollViewer.ScrollToHorizontalOffset(newPosition);
      }
    }

    private static void _UpdateResultsData(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var theTable = d as TableViewDataGrid;
      if (theTable == null || theTable._resultsGrid == null)
      {
        return;
      }

      // INEFFICIENCY -- it would be better to set up the "columns changed" event and rebind as
      // the number of columns change, but there's no way to do this using AutoGenerateColumns.

      _RemoveWidthChangeListeners(
        theTable._resultsGrid.Columns, theTable._ResultColumnWidthPropertyChanged);

      // DefaultView is bound so the grid items are DataRowView objects, which the selection code
      // below casts to and compares by their Row.
      theTable._resultsGrid.ItemsSource = (theTable.ResultData == null) ? null : theTable.ResultData.DefaultView;
      theTable._UpdateVisibility(theTable.ResultData, theTable._resultsGrid);

      _AddWidthChangeListeners(
        theTable._resultsGrid.Columns,
        theTable._ResultColumnWidthPropertyChanged);

      if (theTable.ResultData == null)
      {
        return;
      }

      // The IsSelected column is read as bool for every row, so a missing column (index -1) or a
      // null cell will throw here.
      int selectedIndex = theTable.ResultData.Columns.IndexOf(DataTableColumnName.IsSelected);
      var toSelect =
        theTable.ResultData.Rows
          .OfType<DataRow>()
          .Where(r => (bool) r[selectedIndex])
          .ToList();

      // Selection is rebuilt from the table's IsSelected flags; rows with no matching DataRowView
      // in the grid are skipped.
      theTable._resultsGrid.SelectedItems.Clear();
      foreach (var item in
        toSelect.Select(r =>
          theTable._resultsGrid.Items.OfType<DataRowView>().FirstOrDefault(v => v.Row == r))
          .Where(r => r != null))
      {
        theTable._resultsGrid.SelectedItems.Add(item);
      }
    }

    private static void _UpdateSummaryData(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var theTable = d as TableViewDataGrid;
      if (theTable == null || theTable._summaryGrid == null)
      {
        return;
      }

      // INEFFICIENCY -- it would be better to set up the "columns changed" event and rebind as
      // the number of columns change, but there's no way to do this using AutoGenerateColumns.

      _RemoveWidthChangeListeners(
        theTable._summaryGrid.Columns, theTable._SummaryColumnWidthPropertyChanged);

      theTable._summaryGrid.ItemsSource =
        (theTable.SummaryData == null) ? null : theTable.SummaryData.DefaultView;
      theTable._UpdateVisibility(theTable.SummaryData, theTable._summaryGrid);

      _AddWidthChangeListeners(
        theTable._summaryGrid.Columns,
        theTable._SummaryColumnWidthPropertyChanged);
    }

    private static void _RemoveWidthChangeListeners(
      IEnumerable<DataGridColumn> columns, EventHandler handler)
    {
      PropertyDescriptor property = DependencyPropertyDescriptor.FromProperty(
        DataGridColumn.ActualWidthProperty, typeof(DataGridColumn));
      foreach (DataGridColumn column in columns)
      {
        property.RemoveValueChanged(column, handler);
      }
    }

    private static void _AddWidthChangeListeners(
      IEnumerable<DataGridColumn> columns, EventHandler handler)
    {
      PropertyDescriptor property = DependencyPropertyDescriptor.FromProperty(
        DataGridColumn.ActualWidthProperty, typeof(DataGridColumn));
      foreach (DataGridColumn column in columns)
      {
        property.AddValueChanged(column, handler);
      }
    }

    private void _UpdateVisibility(DataTable table, DataGrid grid)
    {
      {
        // Columns are hidden only when the table carries an IsSelected column and the grid has
        // generated columns, since the table index is used directly as the grid column index.
        if (table != null &&
            table.Columns.Contains(DataTableColumnName.IsSelected) &&
            grid.Columns.Any())
        {
          // Hide the columns that are not meant to be visible
          var invisibleColumnIndices = from c in table.Columns.Cast<DataColumn>()
                                       where !DataTableUtilities.IsColumnIsVisible(c)
                                       select table.Columns.IndexOf(c);

          foreach (int i in invisibleColumnIndices)
          {
            grid.Columns[i].Visibility = Visibility.Collapsed;
          }
        }
      }
    }

    public DataTable ResultData
    {
      get { return (DataTable) GetValue(ResultDataProperty); }
      set { SetValue(ResultDataProperty, value); }
    }

    private void _ResultColumnWidthPropertyChanged(object sender, EventArgs e)
    {
      var column = sender as DataGridTextColumn;
      if (column != null)
      {
        if (_summaryGrid != null)
        {
          // DisplayIndex pairs columns by visible position, so reordered columns copy widths by
          // position rather than by name; out-of-range indices are ignored when the grids differ
          // in column count.
          int index = column.DisplayIndex;
          if (index >= 0 && index < _summaryGrid.Columns.Count)
          {
            _summaryGrid.Columns[index].Width = column.Width;
          }
        }
      }
    }

    private void _SummaryColumnWidthPropertyChanged(object sender, EventArgs e)
    {
      var column = sender as DataGridTextColumn;
      if (column != null)
      {
        if (_resultsGrid != null)
        {
          int index = column.DisplayIndex;
          if (index >= 0 && index < _resultsGrid.Columns.Count)
          {
            _resultsGrid.Columns[index].Width = column.Width;
          }
        }
      }
    }

    public DataTable SummaryData
    {
      get { return (DataTable) GetValue(SummaryDataProperty); }
      set { SetValue(SummaryDataProperty, value); }
    }

    private void _HandleDataTableSelectionChanged(DataTableSelectionChangedParameters p)
    {
      // Events this control published itself, events for other tables and display-only refreshes
      // are ignored to avoid reapplying a selection that already holds.
      if (!p.OnlyRefreshGridDisplay && p.Data == ResultData && p.Sender != this)
      {
        // The handler is detached while the selection is changed here, or each Clear and Add would
        // republish the change and loop; finally reattaches it even on early return.
        _resultsGrid.SelectionChanged -= _HandleSelectionChanged;
        try
        {
          if (p.ClearAllSelections)
          {
            _resultsGrid.SelectedItems.Clear();
          }
          else
          {
            if (_resultsGrid.Items.Count > 0)
            {
              // Despite the name, this keeps the selected rows not in the deselected list. Column
              // 0 is taken as a one-based row number, so subtracting 1 gives the zero-based index
              // used in the lists; row number 5 matches index 4.
              var dataRowsToDeselect =
                _resultsGrid.SelectedItems.OfType<DataRowView>()
                  .Where(i => !p.DeselectedList.Contains((int)i.Row[0] - 1))
                  .ToArray(); // Evaluate query now before collection is changed.

              _resultsGrid.SelectedItems.Clear();
              foreach (var item in dataRowsToDeselect)
              {
                _resultsGrid.SelectedItems.Add(item);
              }
            }
          }

          if (p.SelectedList.Any())
          {
            if (ResultData == null)
            {
              return;
            }

            var dataRowsToSelect =
              _resultsGrid.Items.OfType<DataRowView>()
                .Where(i => p.SelectedList.Contains((int)i.Row[0] - 1))
                .ToArray(); // Evaluate query now before collection is changed.

            if (!dataRowsToSelect.Any())
            {
              return;
            }

            foreach (var item in dataRowsToSelect)
            {
              _resultsGrid.SelectedItems.Add(item);
            }

            // Only the first newly selected row is scrolled into view.
            _resultsGrid.ScrollIntoView(dataRowsToSelect.First());
          }
        }
        finally
        {
          _resultsGrid.SelectionChanged += _HandleSelectionChanged;
        }
      }
    }

    private void _HandleSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The lists are fields reused per event and cleared first; they are passed to the published
      // parameters, so later events overwrite their contents.
      _deselectedList.Clear();
      _selectedList.Clear();

      if (ResultData == null)
      {
        return;
      }

      // The "SelectionChanged" event provides that changed rows may be in either the RemovedItems
      // or the AddedItems property. We need to post a separate event for each as a result.
      foreach (DataRow row in e.RemovedItems.OfType<DataRowView>().Select(i => i.Row))
      {
        int index = ResultData.Rows.IndexOf(row);
        // Only rows whose IsSelected flag really changes are reported, so reselecting an already
        // flagged row publishes nothing for it.
        if (index >= 0 && (bool) row[DataTableColumnName.IsSelected])
        {
          _deselectedList.Add(index);
          row[DataTableColumnName.IsSelected] = false;
        }
      }

      foreach (DataRow row in e.AddedItems.OfType<DataRowView>().Select(i => i.Row))
      {
        int index = ResultData.Rows.IndexOf(row);
        if (index >= 0 && !(bool) row[DataTableColumnName.IsSelected])
        {
          _selectedList.Add(ResultData.Rows.IndexOf(row));
          row[DataTableColumnName.IsSelected] = true;

          // This DataRow could not both be added and removed to this TableViewDataGrid simutaneously, so it is safe to
          // just remove a row from the DeselectedList if we have also selected it in the SelectedList.
          if (_deselectedList.Contains(index))
          {
            _deselectedList.Remove(index);
          }
        }
      }

      var tableSelectionChangedParams = DataTableSelectionChangedParameters.CreateTableSelectionParameters(
        this, ResultData, _deselectedList, _selectedList);
      GlobalEvents.PublishUI<DataTableSelectionChanged, DataTableSelectionChangedParameters>(
        tableSelectionChangedParams);
    }

    private static void _HandleDataChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var theTable = sender as TableViewDataGrid;
      if (theTable == null)
      {
        return;
      }

      // A DataContext change rebinds both grids from the current property values; the empty event
      // args are never read by the update methods.
      _UpdateResultsData(theTable, new DependencyPropertyChangedEventArgs());
      _UpdateSummaryData(theTable, new DependencyPropertyChangedEventArgs());
    }

    private void _HandleMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // Only a left double-click opens a plane; the event stays unhandled otherwise so the grid
      // keeps its default behaviour.
      if (e.ChangedButton != MouseButton.Left)
      {
        return;
      }

      // Jump the current analysis plane to the currently-selected data
      object selectedItem = _resultsGrid.SelectedItem;
      if (selectedItem != null)
      {
        DataRow selectedRow = ((DataRowView) selectedItem).Row;
        if (selectedRow != null && ResultData != null)
        {
          // Construct an Location from the row's data
          int zStep = Convert.ToInt32(selectedRow[DbConstants.ZStep.Name], CultureInfo.InvariantCulture);
          int stagePositionStep = Convert.ToInt32(
              selectedRow[DbConstants.StagePositionStep.Name], CultureInfo.InvariantCulture);
          int tStep = Convert.ToInt32(selectedRow[DbConstants.TimeStep.Name], CultureInfo.InvariantCulture);
          int channelIndex = Convert.ToInt32(
            selectedRow[DbConstants.ChannelStep.Name], CultureInfo.InvariantCulture);
          PlaneLocation location = new PlaneLocation(zStep, tStep, channelIndex, stagePositionStep);

          var display = DataContext as IMeasuredObjectDisplay;
          if (display != null)
          {
            display.DisplayPlane(location);

            if (selectedRow.Table.Columns.Contains(DbConstants.SegmentationObjectId.Name))
            {
              int objectId = Convert.ToInt32(
                selectedRow[DbConstants.SegmentationObjectId.Name], CultureInfo.InvariantCulture);
              display.DisplaySegmentation(location, objectId);
            }
          }
        }

        // Marking the event handled stops the grid from processing the double-click further, even
        // when no display is bound.
        e.Handled = true;
      }
    }

    private void _HandleAutoGeneratingColumn(
      object sender, DataGridAutoGeneratingColumnEventArgs e)
    {
      // Check for custom bindings... 
      var boundColumn = e.Column as DataGridBoundColumn;
      if (boundColumn == null)
      {
        return;
      }

      Binding newBinding = null;

      // This is a little weird. Because of the inelegant UI layout
      // (data table including both measurements and metadata) we actually need to look at
      // pulldown up result metadata. To be backward-comparible we look only for measurements 
      // (identified by the '.' character in the column name) in a metadata dictionary.
      if (e.PropertyName.Contains('.'))
      {
        newBinding = new Binding("[" + e.PropertyName + "]");
      }

      // All the format specifiers concatenated together blow out the view real estate...
      // Change the output representation of floating point numbers.
      if (e.PropertyType == typeof(double))
      {
        if (newBinding == null)
        {
          newBinding = new Binding(e.PropertyName);
        }

        // Doubles are shown with at most two decimals to keep columns narrow; 3.14159 shows as
        // 3.14 and 2.0 as 2.
        newBinding.StringFormat = "{0:0.##}";
      }

      if (newBinding != null)
      {
        boundColumn.Binding = newBinding;
      }
    }
  }
}
