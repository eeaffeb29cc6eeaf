/*
 * Describes a graph section's plot setup. For each plot it formats one block from a resource
 * template and concatenates the blocks into a single detail string, returned after the experiment
 * name and the graph title.
 */
using System;
using System.Globalization;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class GraphSectionChangedAuditMessage : AuditMessageBase
    {
        private const string FormulaAt = "@";
        private readonly IGraphSection _section;

        public GraphSectionChangedAuditMessage(IAuditObjectIdentifier identifier, IGraphSection section) : base(identifier)
        {
            if (section == null) throw new ArgumentNullException("section");
            _section = section;
        }

        public override string GetAuditMessageKey()
        {
            return "NewGraphSectionGraphOptions";
        }

        public override string[] GetAuditMessageParameters()
        {
            string plotsDetail = string.Empty;
            foreach (IGraphPlotVM plot in _section.Plots)
            {
                // An axis driven by a custom formula keeps an empty suffix; other axes get "@"
                // plus the plot's data source group name, so group "Plate1" gives "@Plate1".
                string xAxis = string.Empty;
                string yAxis = string.Empty;
                if (!plot.XAxis.IsCustomFormula)
                {
                    xAxis = FormulaAt + plot.DataSourceGroupName;
                }
                if (!plot.YAxis.IsCustomFormula)
                {
                    yAxis = FormulaAt + plot.DataSourceGroupName;
                }

                // The template receives the plot name, X source, X suffix, Y source and Y suffix
                // in that order; with no plots the detail stays an empty string.
                plotsDetail += string.Format(CultureInfo.InvariantCulture, ResourceHelper.GetString("GraptPlotAuditFormat"), plot.Name, plot.XAxisSource, xAxis, plot.YAxisSource, yAxis);
            }
            IExperimentSection parentExp = _section.ParentExperiment;
            return new[] { parentExp.Name, _section.GraphTitle, plotsDetail };
        }
    }
}
