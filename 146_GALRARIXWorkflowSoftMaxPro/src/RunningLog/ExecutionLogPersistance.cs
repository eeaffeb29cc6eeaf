/*
 * Saves the workflow execution log into the document as XML and reads it back, together with flags
 * for whether the run was canceled or completed successfully. GetData writes an EventLogs root
 * with one Event element per log entry. SetData parses that text and appends the events to the
 * list passed to the constructor, so any other holder of that list sees the restored entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SoftMaxPro.DocumentExtensions;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    internal class ExecutionLogPersistance : IPersistable
    {
        private readonly List<LogEvent> _logEvents;

        public string Id { get; } = "WorkflowLog";
        public ExecutionLogPersistance(List<LogEvent> workflowLog)
        {
            _logEvents = workflowLog;

            // there is always 1 valid instance of this class regardless of state... if there is a log available IE_ execution wasn't cleared.

            HasInstanceData = true; // We always have a log
        }

        public bool IsDirty { get; internal set; } = false;

        bool IPersistable.HasInstanceData() { return HasInstanceData; }
        /// <summary>
        /// Set true in the constructor, so this object reports instance data even when the log is
        /// empty.
        /// </summary>
        public bool HasInstanceData { get; set; }

        public bool IsCanceled { get; set; }

        public bool IsCompletedSuccessfully { get; set; }

        public string GetData()
        {
            // Each Event holds num, activity, time, isWarning and isError attributes plus a Value
            // child with the message. A null activity or message is written as empty text, and the
            // DateTime is written in XML date format so the cast in SetData can read it back.
            return new XElement("EventLogs",
                new XAttribute("wasCanceled", IsCanceled),
                new XAttribute("wasCompletedSuccessfully", IsCompletedSuccessfully),
                _logEvents.Select(e =>
                    new XElement("Event",
                        new XAttribute("num", e.RecordNumber),
                        new XAttribute("activity", e.ActivityName ?? string.Empty),
                        new XAttribute("time", e.EventTime),
                        new XAttribute("isWarning", e.IsWarning),
                        new XAttribute("isError", e.IsError),
                        new XElement("Value", e.Message ?? string.Empty)))).ToString();
        }

        public void SetData(string data)
        {
            try
            {
                var logs = XDocument.Parse(data);

                // Message comes from the element's Value, which is the text of its Value child
                // because attributes are not text. A missing num, time, isWarning or isError
                // attribute throws ArgumentNullException, and a malformed one throws
                // FormatException. Because Select is lazy, these errors surface inside AddRange.
                var events = logs.Descendants("Event").Select(eventElement => new LogEvent
                {
                    RecordNumber = (long) eventElement.Attribute("num"),
                    ActivityName = eventElement.Attribute("activity")?.Value,
                    EventTime = (DateTime) eventElement.Attribute("time"),
                    IsWarning = (bool) eventElement.Attribute("isWarning"),
                    IsError = (bool) eventElement.Attribute("isError"),
                    Message = eventElement.Value
                });
                _logEvents.AddRange(events);
                
                // A missing EventLogs root or flag attribute gives false. An exception while
                // reading the events skips both lines and leaves the flags unchanged.
                IsCanceled = (bool?) logs.Element("EventLogs")?.Attribute("wasCanceled") ?? false;
                IsCompletedSuccessfully = (bool?) logs.Element("EventLogs")?.Attribute("wasCompletedSuccessfully") ?? false;
            }
            catch (XmlException e)
            {
                // Malformed XML and bad or missing attribute values are only traced, so loading
                // never fails the caller.
                Trace.WriteLine(e);
            }
            catch (FormatException e)
            {
                Trace.WriteLine(e);
            }
            catch (ArgumentNullException e)
            {
                Trace.WriteLine(e);
            }
        }
    }
}
