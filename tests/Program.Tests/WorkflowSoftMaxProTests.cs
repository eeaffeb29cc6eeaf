/*
 * Tests the workflow execution log as it is saved to a string, restored into another list,
 * exported as XML and summarised for audit from activity markup, plus weak event forwarding.
 * SampleLog returns a new list of two events on each call, the second an error inside an activity,
 * so the tests share nothing. An ExecutionLogPersistance reads from or fills the list it was built
 * with, so SetData fills restoredEvents in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GALRARIX.Workflow.SoftMaxPro;
using GALRARIX.Workflow.SoftMaxPro.RunningLog;
using SoftMaxPro.Utilities;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The workflow execution log as it is saved in the document and exported, and the weak
    /// subscription the log window uses. (Activities and designer need WF4 and WPF.)
    /// </summary>
    public class WorkflowSoftMaxProTests
    {
        private static List<LogEvent> SampleLog()
        {
            return new List<LogEvent>
            {
                new LogEvent { RecordNumber = 1, EventTime = new DateTime(2021, 3, 4, 5, 6, 7), Message = "Workflow started" },
                new LogEvent { RecordNumber = 2, EventTime = new DateTime(2021, 3, 4, 5, 6, 9), ActivityName = "Read Plate", IsError = true, Message = "Read failed" }
            };
        }

        [Fact]
        public void ExecutionLog_SavedLogIsRestoredWithOutcome()
        {
            var saved = new ExecutionLogPersistance(SampleLog()) { IsCanceled = true };
            var restoredEvents = new List<LogEvent>();
            var restored = new ExecutionLogPersistance(restoredEvents);

            // The canceled flag travels in the same string as the events.
            restored.SetData(saved.GetData());

            Assert.True(restored.IsCanceled);
            Assert.False(restored.IsCompletedSuccessfully);
            Assert.Equal(new long[] { 1, 2 }, restoredEvents.Select(e => e.RecordNumber));
            // An event with no activity name comes back as an empty string, not null.
            Assert.Equal("", restoredEvents[0].ActivityName);
            Assert.Equal("Read Plate", restoredEvents[1].ActivityName);
            Assert.True(restoredEvents[1].IsError);
            Assert.Equal("Read failed", restoredEvents[1].Message);
            Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 9), restoredEvents[1].EventTime);
        }

        [Fact]
        public void ExecutionLog_MalformedDataIsIgnored()
        {
            var events = new List<LogEvent>();
            var persistence = new ExecutionLogPersistance(events);

            // Truncated XML has to be swallowed, leaving the list empty and the flags unset.
            persistence.SetData("<EventLogs><Event");

            Assert.Empty(events);
            Assert.False(persistence.IsCanceled);
        }

        [Fact]
        public void ExecutionLog_ExportListsEveryEvent()
        {
            var export = new ExecutionLogExport(SampleLog()).ExportAsXElement();

            Assert.Equal("WorkflowLog", export.Name.LocalName);
            var exported = export.Elements("Event").ToList();
            Assert.Equal(2, exported.Count);
            // The activity name and the error flag are attributes, and the message is the element
            // text.
            Assert.Equal("Read Plate", (string)exported[1].Attribute("activity"));
            Assert.True((bool)exported[1].Attribute("isError"));
            Assert.Equal("Read failed", exported[1].Value);
        }

        [Fact]
        public void AuditSummary_WorkflowWithoutActivitiesIsEmpty()
        {
            // An empty Activities element converts to an empty string.
            Assert.Equal("", WorkflowGxPAudit.ConvertWorkflowActivitiesToString("<RootActivity><RootActivity.Activities /></RootActivity>"));
        }

        [Fact]
        public void AuditExport_KeepsActivitiesWhoseDisplayNameHasSpaces()
        {
            var export = WorkflowGxPAudit.ConvertWorkflowActivitiesToXElement(
                "<RootActivity><RootActivity.Activities><ReadPlateActivity DisplayName=\"Read Plate\" SectionNameToRead=\"Plate1\" /></RootActivity.Activities></RootActivity>");

            var activity = Assert.Single(export.Elements());
            // XML element names cannot hold spaces, so the display name is stored encoded and must
            // decode back to "Read Plate".
            Assert.Equal("Read Plate", XmlConvert.DecodeName(activity.Name.LocalName));
            Assert.Equal("Plate1", (string)activity.Attribute("SectionNameToRead"));
        }

        private class Subscriber
        {
            public int Calls;

            public void OnNameChanged(object sender, EventArgs e)
            {
                Calls++;
            }
        }

        [Fact]
        public void MakeWeak_ForwardsToTheLiveSubscriber()
        {
            var subscriber = new Subscriber();
            // The test keeps subscriber referenced, so both calls must reach it; nothing here
            // checks what happens after the subscriber is collected.
            EventHandler weak = new EventHandler(subscriber.OnNameChanged).MakeWeak();

            weak(this, EventArgs.Empty);
            weak(this, EventArgs.Empty);

            Assert.Equal(2, subscriber.Calls);
        }
    }
}
