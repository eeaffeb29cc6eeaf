/*
 * Root container of a workflow, built with no arguments. Accept stamps the start time, visits the
 * script, visits each child in order, then revisits. An exception thrown anywhere in that walk is
 * caught and its message reported to the visitor, so the remaining children and Revisit are
 * skipped.
 */
using System;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
    public class Script : StatementContainer
    {
        public Script() : base(new object[NUMBER_OF_ARGUMENTS])
        {
        }

        public override void Accept(IVisitor visitor)
        {
            try
            {
                SetStartTime();
                visitor.Visit(this);
                VisitChildren(visitor);
                visitor.Revisit(this);
            }

            catch (Exception e)
            {
                visitor.ReportError(e.Message);
            }
        }

        public override object[] GetStatementArguments()
        {
            return GetArgValues();
        }

        public override string GetName()
        {
            return "Script";
        }

        private const int NUMBER_OF_ARGUMENTS = 0;
    }
}
