using System;
using Infragistics.UltraChart.Shared.Events;
using System.Windows.Forms;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Resources;
using System.Windows;

namespace SoftMaxProApp
{
  /// <summary>
  /// Forwarded chart events. Implementers receive them from the hosting UltraChart, so mouse events
  /// use Windows Forms args rather than WPF ones.
  /// </summary>
  public interface IGraphEvents
    {
        /// <summary>
        /// Notify the graph that the chart size has changed.
        /// </summary>
        /// <param name="e">The event args.</param>
        void NotifyGraphSizeChanged(EventArgs e);

        /// <summary>
        /// The user has pressed the mouse button down.
        /// </summary>
        /// <param name="e">The event args/</param>
        void NotfyGraphMouseDown(MouseEventArgs e);

        /// <summary>
        /// The user has released the mnouse button.
        /// </summary>
        /// <param name="e">The event args.</param>
        void NotifyGraphMouseUp(MouseEventArgs e);

        /// <summary>
        /// The user has moved the mouse over the graph.
        /// </summary>
        /// <param name="e">The event args.</param>
        void NotifyGraphMouseMove(MouseEventArgs e);

        /// <summary>
        /// Notifies the graph to fill the scene.
        /// </summary>
        /// <param name="e">The event args.</param>
        void NotifyGraphFillSceneGraph(FillSceneGraphEventArgs e);

        /// <summary>
        /// Notifies the graph scaling changes the graph must occur.
        /// </summary>
        /// <param name="e">The event args.</param>
        void NotifyGraphScaling(ChartScrollScaleEventArgs e);

        /// <summary>
        /// Notifies the graph of a mouse double click event.
        /// </summary>
        /// <param name="e">The event args.</param>
        void NotifyGraphMouseDoubleClick(MouseEventArgs e);
    }
}
