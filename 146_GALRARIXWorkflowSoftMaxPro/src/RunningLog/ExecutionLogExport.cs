/*
 * Exports the workflow execution log only as XML: a WorkflowLog root with one Event element per
 * entry, carrying time, activity, warning and error attributes and the message as element text.
 * String export is switched off, and ExportAsString returns null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SoftMaxPro.DocumentExtensions;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    class ExecutionLogExport : IExportable
    {
        private readonly List<LogEvent> _logEvents;
        
        public string Name { get; } = "Workflow Execution Log";

        public ExecutionLogExport(List<LogEvent> logEvents)
        {
            _logEvents = logEvents;
        }

        public bool CanExportAsString => false;
        public bool CanExportAsXElement => true;

        public string ExportAsString()
        {
            return null;
        }

        public XElement ExportAsXElement()
        {
            // Unlike the persisted form, this omits the record number and puts the message
            // directly in the element; a null activity is written as an empty attribute.
            return new XElement("WorkflowLog", _logEvents.Select(e => new XElement("Event",
                new XAttribute("time", e.EventTime),
                new XAttribute("activity", e.ActivityName ?? string.Empty),
                new XAttribute("isWarning", e.IsWarning),
                new XAttribute("isError", e.IsError), e.Message)));
        }
    }
}
