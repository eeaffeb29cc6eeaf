/*
 * Code-behind for a user control that shows a multi-well dataset. It stretches data grid rows to
 * fill the grid height, passes channel toggle clicks to the view model, and runs a chart settings
 * dialog that puts the old settings back when it is cancelled. On Loaded it subscribes to three
 * global events (table selection changes, bitmap requests and window layout requests) and applies
 * the stored window layout. On Unloaded it releases those subscriptions using the stored tokens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Pellalin.NX.ViewModels;
using BelleRo.Controls;
using BelleRo.Controls.Charts;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace Pellalin.NX.Controls
{
   [SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="Dataset" )]
   [SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Multi" )]
   public partial class MultiWellDatasetDisplay : UserControl
   {

      /// <summary>
      /// Layout string applied to the parent window on Loaded; it defaults to an empty string.
      /// </summary>
      public static readonly DependencyProperty WindowLayoutProperty =
          DependencyProperty.Register( "WindowLayout", typeof( string ),
               typeof( MultiWellDatasetDisplay ), new FrameworkPropertyMetadata( string.Empty ) );

      public string WindowLayout
      {
         get { return (string) GetValue( WindowLayoutProperty ); }
         set { SetValue( WindowLayoutProperty, value ); }
      }

      /// <summary>
      /// Subscription tokens are assigned in _HandleLoaded and handed back in _HandleUnloaded.
      /// </summary>
      Microsoft.Practices.Composite.Events.SubscriptionToken _selectionChangedToken;
      Microsoft.Practices.Composite.Events.SubscriptionToken _getBitmapToken;
      Microsoft.Practices.Composite.Events.SubscriptionToken _getWindowLayoutToken;

      public MultiWellDatasetDisplay()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Only height changes alter the per-row height, so width-only resizes are ignored.
      /// </summary>
      void _HandleDataGridSizeChanged( object sender, SizeChangedEventArgs e )
      {
         var grid = sender as DataGrid;
         if (grid != null && e.HeightChanged)
            _UpdateRowHeight(grid);
      }

      /// <summary>
      /// A new data context can change the row count, so row height is recomputed; a cleared (null)
      /// context is skipped.
      /// </summary>
      void _HandleDataGridDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
      {
         var grid = sender as DataGrid;
         if (grid != null && e.NewValue != null) {
            _UpdateRowHeight(grid);
         }
      }

      /// <summary>
      /// The channel name is the button's Content text, and IsChecked may be null for a three-state
      /// button. The view model call is queued through AppContext.BeginInvoke, with the values
      /// captured at click time.
      /// </summary>
      void ToggleButton_OnClick( object sender, RoutedEventArgs e )
      {
         var button = sender as ToggleButton;
         if (button != null) {
            var vm = DataContext as MultiWellDatasetDisplayViewModel;
            if (vm != null && button.Content != null) {
               AppContext.BeginInvoke(new Action<MultiWellDatasetDisplayViewModel, string, bool?>(
                  ( v, c, b ) => { v.SetChannelIsDisplayed(c, b); }), vm, button.Content.ToString(), button.IsChecked);
            }
         }
      }

      /// <summary>
      /// Rows share the grid height left after the column header and the top and bottom borders.
      /// For example, a context of 4 items with ActualHeight 230, ColumnHeaderHeight 30 and no
      /// border gives (230-30)/4 = 50. A non-enumerable or empty context counts as 1 row, so the
      /// division never uses zero.
      /// </summary>
      void _UpdateRowHeight( DataGrid grid )
      {
         var it = grid.DataContext as IEnumerable<object>;
         int rows = Math.Max(it != null ? it.Count() : 0, 1);
         double height = grid.ActualHeight - grid.ColumnHeaderHeight - grid.BorderThickness.Top - grid.BorderThickness.Bottom;
         grid.RowHeight = (height / rows);
      }

      /// <summary>
      /// Returns silently if the view model, its configuration or its chart settings are missing.
      /// </summary>
      void _HandleConfigureChartSettings( object sender, RoutedEventArgs e )
      {
         var vm = DataContext as MultiWellDatasetDisplayViewModel;
         if (vm == null) {
            return;
         }

         var configuration = vm.Configuration;
         if (configuration == null) {
            return;
         }

         var suite = configuration.ChartSettings;
         if (suite == null) {
            return;
         }

         DataTable resultData = null;
         // Result data comes only from the first well display and stays null if there is none or
         // it has no measurements.
         WellImageDisplayViewModel wellImageDisplayViewModel = vm.WellImageDisplays.FirstOrDefault();
         if (wellImageDisplayViewModel != null && wellImageDisplayViewModel.Measurements != null) {
            resultData = wellImageDisplayViewModel.Measurements.ResultData;
         }

         var dialogvm = new MultiWellDisplayChartSettingsDialogViewModel(resultData, suite);

         // The suite is serialized before the dialog opens. Any result other than true (Cancel, or
         // closing the window, which gives false or null) loads that snapshot back into the same
         // suite object.
         try {
            // always display the dialog; if cancel is clicked, then restore
            // the values afterward.
            string state = ViewModels.Helpers.SuiteToXml(suite);

            var dialog = new MultiWellDisplayChartSettingsDialog()
            {
               DataContext = dialogvm
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult != true)
               ViewModels.Helpers.SuiteFromXml(suite, state);
         }
         finally {
            // always clean up the vm.
            dialogvm.Close();
         }
      }

      void _HandleUnloaded( object sender, RoutedEventArgs e )
      {
         GlobalEvents.Unsubscribe<DataTableSelectionChanged>(_selectionChangedToken);
         GlobalEvents.Unsubscribe<UiGetDataContextBitmap>(_getBitmapToken);
         GlobalEvents.Unsubscribe<UiGetWindowLayout>(_getWindowLayoutToken);
      }

      /// <summary>
      /// Subscriptions are made before the layout is applied, and each token is kept for
      /// _HandleUnloaded.
      /// </summary>
      void _HandleLoaded( object sender, RoutedEventArgs e )
      {
         _selectionChangedToken = GlobalEvents.Subscribe<DataTableSelectionChanged, DataTableSelectionChangedParameters>(_HandleDataTableSelectionChanged);
         _getBitmapToken = GlobalEvents.Subscribe<UiGetDataContextBitmap, UiGetDataContextBitmapParameters>(_HandleGetDataContextBitmap);
         _getWindowLayoutToken = GlobalEvents.Subscribe<UiGetWindowLayout, UiGetWindowLayoutParameters>(_HandleUpdateWindow);
         _SetWindowPositionAndSize();
      }

      void _SetWindowPositionAndSize()
      {
         var window = WindowUtilities.FindWindowParent(this);
         WindowUtilities.SetWindowLayoutFromString(window, WindowLayout, 550, 400);
      }

      /// <summary>
      /// Answers a layout request by writing the parent window's current layout string into the
      /// parameters. This is the reverse of _SetWindowPositionAndSize.
      /// </summary>
      void _HandleUpdateWindow( UiGetWindowLayoutParameters layout )
      {
         var window = WindowUtilities.FindWindowParent(this);
         layout.WindowLayout = WindowUtilities.GetWindowLayoutString(window);
      }

      /// <summary>
      /// Selection events come from any display. The handler acts only when the sender's parent
      /// has, as its data context, one of this view model's well displays. The redraw is queued at
      /// low priority.
      /// </summary>
      void _HandleDataTableSelectionChanged( DataTableSelectionChangedParameters p )
      {
         var display = p.Sender as FrameworkElement;
         if (display == null) {
            return;
         }
         var displayContainer = display.Parent as FrameworkElement;
         if (displayContainer == null) {
            return;
         }

         var displaySettings = displayContainer.DataContext as WellImageDisplayViewModel;
         var dataGridViewModel = DataContext as MultiWellDatasetDisplayViewModel;
         if (dataGridViewModel != null &&
             displaySettings != null &&
             dataGridViewModel.WellImageDisplays.Contains(displaySettings)) {

            // need to upate the graphical display of table selections; there's no direct
            // binding to the selected data table entries per se (that would just be the current
            // value of the various columns of the data table itself presumably).  Instead this invalidates
            // the display so it renders the new selected data table rows.
            AppContext.InvokeAtLowPriority(
               new Action<FrameworkElement>( e => {
                  e.InvalidateVisual(); 
               } ), display);
         }
      }

      /// <summary>
      /// The request is ignored when it targets another data context or when a bitmap has already
      /// been supplied, so the first matching control's image is kept.
      /// </summary>
      void _HandleGetDataContextBitmap( UiGetDataContextBitmapParameters parameters )
      {
         if (parameters.TargetDataContext == null ||
             parameters.TargetDataContext != DataContext ||
             _DataGrid == null ||
             parameters.Bitmap != null) {
            // not our datacontext, or there's a problem, or we're already
            // been assigned a bitmap
            return;
         }

         // The grid is rendered at its current actual size, truncated to whole pixels, at 96 DPI.
         // The bitmap is frozen so that it can be shared outside the UI thread.
         var width = (int) _DataGrid.ActualWidth;
         var height = (int) _DataGrid.ActualHeight;
         var target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);
         target.Clear();
         target.Render(_DataGrid);
         target.Freeze();
         parameters.Bitmap = target;
      }

   }

}
