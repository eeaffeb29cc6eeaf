/*
 * Records a change of curve fit on a graph section under "CurveFitChanged". Its parameters are the
 * experiment name, the graph title and the chosen fit, in that order.
 */
using System;
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class GraphSectionCurveFitChangedAuditMessage : AuditMessageBase
    {
        private readonly IGraphSection _experimentSectionAuditObject;
        private readonly string _selectedCurveFit;

        public GraphSectionCurveFitChangedAuditMessage(IAuditObjectIdentifier identifier, IGraphSection experimentSectionAuditObject, string selectedCurveFit)
            : base(identifier)
        {
            if (selectedCurveFit == null) throw new ArgumentNullException("selectedCurveFit");

            _experimentSectionAuditObject = experimentSectionAuditObject;
            _selectedCurveFit = selectedCurveFit;
        }

        public override string GetAuditMessageKey()
        {
            return "CurveFitChanged";
        }

        public override string[] GetAuditMessageParameters()
        {
            var parentSection = _experimentSectionAuditObject.ParentExperiment;
            // A graph with no parent experiment is reported as a NullReferenceException naming
            // that property, rather than failing on the Name access below.
            if (parentSection == null) throw new NullReferenceException("experimentSectionAuditObject.ParentExperiment");

            // The parent name and graph title are read at call time, so they reflect the graph's
            // state when the message is rendered.
            return new[] { parentSection.Name, _experimentSectionAuditObject.GraphTitle, _selectedCurveFit };
        }
    }
}
