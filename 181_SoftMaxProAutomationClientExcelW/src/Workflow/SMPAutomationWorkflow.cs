using System;
using System.Collections.Generic;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Workflow
{
    /// <summary>
    /// A workflow written on a worksheet, one statement per row: the first filled cell of a row
    /// names the statement and the cells after it are its arguments. A row whose name stands one
    /// column further right than a Loop or WaitUntil above it belongs to that container.
    /// </summary>
    public class SMPAutomationWorkflow
    {
        private readonly Script mScript = new Script();

        public SMPAutomationWorkflow(object[,] rawWorkflow)
        {
            // Open containers with the column of their name; the script itself stands left of
            // column 0.
            var open = new Stack<KeyValuePair<int, StatementContainer>>();
            open.Push(new KeyValuePair<int, StatementContainer>(-1, mScript));
            for (int row = 0; row < rawWorkflow.GetLength(0); row++)
            {
                int nameColumn = 0;
                while (nameColumn < rawWorkflow.GetLength(1) && IsBlank(rawWorkflow[row, nameColumn]))
                {
                    nameColumn++;
                }
                if (nameColumn == rawWorkflow.GetLength(1))
                {
                    continue;
                }

                // Blank cells after the last argument are not arguments.
                int lastColumn = rawWorkflow.GetLength(1) - 1;
                while (IsBlank(rawWorkflow[row, lastColumn]))
                {
                    lastColumn--;
                }
                var args = new object[lastColumn - nameColumn];
                for (int column = nameColumn + 1; column <= lastColumn; column++)
                {
                    args[column - nameColumn - 1] = rawWorkflow[row, column];
                }

                while (open.Peek().Key >= nameColumn)
                {
                    open.Pop();
                }
                Statement statement = CreateStatement(Convert.ToString(rawWorkflow[row, nameColumn]).Trim(), args);
                open.Peek().Value.AddChild(statement);
                var container = statement as StatementContainer;
                if (container != null)
                {
                    open.Push(new KeyValuePair<int, StatementContainer>(nameColumn, container));
                }
            }
        }

        public Script GetScript()
        {
            return mScript;
        }

        /// <summary>
        /// Validates the whole workflow first and runs it only when no row has an error.
        /// </summary>
        public object SMPExecuteWorkflow()
        {
            var validation = new ValidationVisitor();
            mScript.Accept(validation);
            if (validation.HasError())
            {
                return new Result(validation.GetErrors());
            }

            var execution = new ExecutionVisitor();
            mScript.Accept(execution);
            string[] errors = execution.GetErrors();
            return new Result(errors.Length > 0 ? errors : new[] { Resources.ExcelWorkflowCompleted });
        }

        /// <summary>
        /// Statement names are matched without regard to case; any other name is an automation
        /// command.
        /// </summary>
        private static Statement CreateStatement(string name, object[] args)
        {
            switch (name.ToUpper())
            {
                case "LOOP":
                    return new Loop(args);
                case "WAITUNTIL":
                    return new WaitUntil(args);
                case "PAUSE":
                    return new Pause(args);
                case "PLATESIZE":
                    return new PlateSize(args);
                case "WORKSHEET":
                    return new Statements.Worksheet(args);
                case "ROWFORMAT":
                    return new RowFormat(args);
                case "CELLFORMAT":
                    return new CellFormat(args);
                case "FORMATWORKSHEET":
                    return new FormatWorksheet(args);
                case "PROCESSCOMMANDRESULT":
                    return new ProcessCommandResult(args);
                default:
                    return new AutomationCommand(name, args);
            }
        }

        private static bool IsBlank(object cell)
        {
            return string.IsNullOrWhiteSpace(Convert.ToString(cell));
        }
    }
}
