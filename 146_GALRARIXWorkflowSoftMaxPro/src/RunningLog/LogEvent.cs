/*
 * One entry of the workflow execution log; ToString renders it as, for example, "[3] Warning=False
 * IsError=True", then the time, activity name, a dash and the message.
 */
using System;

namespace GALRARIX.Workflow.SoftMaxPro.RunningLog
{
    public class LogEvent
    {
        public string ActivityName { get; set; }
        public DateTime EventTime { get; set; }
        public long RecordNumber { get; set; }
        public string Message { get; set; }
        public bool IsWarning { get; set; }
        public bool IsError { get; set; }

        public override string ToString()
        {
            return $"[{RecordNumber}] Warning={IsWarning} IsError={IsError} {EventTime} {ActivityName} - {Message}";
        }
    }
}
