using System;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Workflow
{
    /// <summary>
    /// What a workflow run gives back to its cell: one line per error, or the completion message.
    /// </summary>
    public class Result
    {
        private readonly string[] mLines;

        public Result(string[] lines)
        {
            mLines = lines;
        }

        public string[] GetLines()
        {
            return mLines;
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, mLines);
        }
    }
}
