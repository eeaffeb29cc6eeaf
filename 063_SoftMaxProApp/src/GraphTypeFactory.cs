/*
 * Keeps one graph object for each supported graph type, scatter plot and bar graph, and returns
 * the stored instance on request. Initialize passes the same chart to every stored graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinChart;

namespace SoftMaxProApp
{
    public class GraphTypeFactory : IGraphTypeFactory
    {
        public GraphTypeFactory()
        {
            // The dictionary field's initializer runs before this body, even though the field is
            // declared at the end of the class.
            mGraphTypes.Add(DocumentModelWrapper.GraphType.ScatterPlot, new ScatterPlot());
            mGraphTypes.Add(DocumentModelWrapper.GraphType.BarGraph, new BarGraph());
        }

        public ISmpGraph GetSmpGraph(DocumentModelWrapper.GraphType graphType)
        {
            var smpGraph = mGraphTypes.FirstOrDefault(x => x.Key == graphType).Value;
            if (smpGraph != null)
            {
                return smpGraph;
            }
            // An unregistered type yields a default pair with a null Value, which reaches this
            // throw.
            throw new ArgumentException("Invalid GraphType");
        }

        public void Initialize(UltraChart chart)
        {
            foreach (var graphType in mGraphTypes)
            {
                graphType.Value.Initialize(chart);
            }
        }

        private readonly Dictionary<DocumentModelWrapper.GraphType, ISmpGraph> mGraphTypes = new Dictionary<DocumentModelWrapper.GraphType, ISmpGraph>();
    }
}
