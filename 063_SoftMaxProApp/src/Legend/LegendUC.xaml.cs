using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxProApp.Legend
{
    /// <summary>
    /// This class is to display HCS legend based on plots visible on chart.
    /// </summary>
    public partial class LegendUC : UserControl
    {
        private GraphPlotControlVM mGraphPlotControlVM;
        private LegendUCViewModel mLegendUCViewModel;

        public LegendUC()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor with LegendUCViewModel.
        /// </summary>
        /// <param name="legendUCViewModel"></param>
        public LegendUC(LegendUCViewModel legendUCViewModel)
        {
            InitializeComponent();
            this.DataContext = legendUCViewModel;
            mLegendUCViewModel = legendUCViewModel;
        }

        /// <summary>
        /// Enables binding the plot properties and updating the legend items.
        /// </summary>
        /// <param name="graphPlotControlVM"></param>
        public void InitializeLegend(GraphPlotControlVM graphPlotControlVM)
        {
            // Holds the plot control so later updates and Dispose can reach it; calling this twice
            // hooks DataUpdated twice, so the legend is rebuilt once per subscription.
            mGraphPlotControlVM = graphPlotControlVM;
            mGraphPlotControlVM.DataUpdated += OnDataUpdated;
            RenderLegend();
        }

        /// <summary>
        /// If plot properties changes or new trace added, update the legend items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataUpdated(object sender, EventArgs e)
        {
            // DataUpdated may be raised off the UI thread; the legend collection and Foreground
            // belong to the dispatcher thread, so the call is re-posted there.
            if (this.Dispatcher.CheckAccess())
            {
                if (mGraphPlotControlVM != null)
                {
                    RenderLegend();
                }
            }
            else
            {
                // BeginInvoke queues the same handler with the same arguments, so the second pass
                // runs the UI-thread branch.
                this.Dispatcher.BeginInvoke(new EventHandler(OnDataUpdated), sender, e);
            }
        }

        /// <summary>
        /// Goes through list of traces and adds it in legend items collection.
        /// </summary>
        private void RenderLegend()
        {
            // The list is cleared first so each render reflects exactly the current plots; with no
            // plot control the legend is left empty.
            mLegendUCViewModel.WellListItems.Clear();
            if (mGraphPlotControlVM != null)
            {
                Foreground = mGraphPlotControlVM.Legend.LegendColor;
                // Every plot is cast to GraphPlotVM; an item of another IGraphPlotVM type throws
                // an InvalidCastException here.
                foreach (GraphPlotVM plot in mGraphPlotControlVM.Plots)
                {
                    // Each symbol is drawn 7 by 7 pixels in the plot's own ARGB colour, converted
                    // from the WPF colour to a System.Drawing colour for the image factory.
                    mLegendUCViewModel.AddToWellListItems(GALRARIX.SoftMaxPro.CommonWpfLibrary.ImageFactory.GetImage(plot.Trace.SymbolName,
                                                        System.Drawing.Color.FromArgb(plot.PlotColor.A, plot.PlotColor.R, plot.PlotColor.G, plot.PlotColor.B),
                                                        7, 7, 1.0F),
                                                        plot.Trace.Name);
                }
            }
        }

        /// <summary>
        /// Clean up the resources.
        /// </summary>
        public void Dispose()
        {
            // Must run after InitializeLegend, because the unhook below dereferences the plot
            // control.
            lbSelector.ItemsSource = null;
            Foreground = null;
            mGraphPlotControlVM.DataUpdated -= OnDataUpdated;
        }
    }

    /// <summary>
    /// Converts objects of type <see cref="System.Drawing.Bitmap"/> to objects
    /// of type <see cref="System.Windows.Media.Imaging.BitmapSource"/>.
    /// </summary>
    public class ImageConverter : IValueConverter
    {
        /// <summary>
        /// Takes the value passed into the binding and converts it to the type needed at the
        /// presentation level.
        /// </summary>
        /// <param name="value">value produced by the binding source</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the binding supplies anything other than a Bitmap; a null value
            // yields null, which the binding treats as no image.
            Bitmap bitmap = (Bitmap)value;
            object returnValue = null;

            if(bitmap != null)
            {
                // The whole bitmap is copied, and the GDI handle made for the copy is deleted.
                returnValue = bitmap.ToBitmapSource();
            }

            return returnValue;
        }
        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="T:System.NotSupportedException"/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way, from bitmap to image, so there is nothing to convert back.
            throw new NotSupportedException();
        }
    }
}
