using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Worksheet;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.WriteOutput;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Workflow
{
    /// <summary>
    /// Runs a validated workflow: each command calls the worksheet function of the same name
    /// ("OpenDrawer" calls SMPOpenDrawer), and the format rows write the last command's result
    /// through the workbook's "Write..." macros.
    /// </summary>
    public class ExecutionVisitor : IVisitor
    {
        /// <summary>
        /// The writers add "Data", "Labels" or "CellFormat" to it.
        /// </summary>
        public static readonly string WRITE_MACRO = "Write";

        private readonly List<string> mErrors = new List<string>();
        private IPlateTemplate mTemplate = PlateTemplateFactory.GetTemplate(PlateTemplateFactory.DEFAULT_PLATE_SIZE);
        private ExecutedCommand mLastCommand;

        public void ReportError(string errorMessage)
        {
            mErrors.Add(errorMessage);
        }

        public string[] GetErrors()
        {
            return mErrors.ToArray();
        }

        public void Visit(Script script)
        {
            SheetTracker.GetInstance().Reset();
        }

        public void Revisit(Script script)
        {
        }

        public void Visit(Loop loop)
        {
        }

        /// <summary>
        /// The children have run once when this is called; a Loop of 3 runs them twice more.
        /// </summary>
        public void Revisit(Loop loop)
        {
            int count = (int)loop.GetStatementArguments()[0];
            for (int pass = 1; pass < count; pass++)
            {
                loop.VisitChildren(this);
            }
        }

        public void Visit(WaitUntil waitUntil)
        {
        }

        /// <summary>
        /// Runs the children again until the result of the last command meets the condition.
        /// </summary>
        public void Revisit(WaitUntil waitUntil)
        {
            while (!waitUntil.ConditionSatisfied(Convert.ToString(mLastCommand == null ? null : mLastCommand.GetResult())))
            {
                waitUntil.VisitChildren(this);
            }
        }

        public void Visit(AutomationCommand automationCommand)
        {
            object[] args = automationCommand.GetStatementArguments();
            MethodInfo function = FindFunction(automationCommand.GetName(), args);
            ParameterInfo[] parameters = function.GetParameters();
            var values = new object[parameters.Length];
            for (int index = 0; index < values.Length; index++)
            {
                values[index] = index < args.Length
                    ? Convert.ChangeType(args[index], parameters[index].ParameterType)
                    : parameters[index].DefaultValue;
            }
            mLastCommand = new ExecutedCommand(automationCommand, function.Invoke(null, values));
        }

        public void Visit(ExecutedCommand executedCommand)
        {
        }

        public void Visit(FormatWorksheet formatWorksheet)
        {
            object[] args = formatWorksheet.GetStatementArguments();
            WriteFormatFactory.GetWriter("FormatWorksheet", args[0].ToString(), FormatName(args))
                              .Write(WRITE_MACRO, args, mTemplate);
        }

        public void Visit(CellFormat cellFormat)
        {
        }

        public void Visit(Pause pause)
        {
            Thread.Sleep((int)pause.GetStatementArguments()[0]);
        }

        public void Visit(PlateSize plateSize)
        {
            mTemplate = PlateTemplateFactory.GetTemplate(Convert.ToInt32(plateSize.GetStatementArguments()[0]));
        }

        /// <summary>
        /// The writer gets the last command ahead of the row's own arguments.
        /// </summary>
        public void Visit(ProcessCommandResult processCommandResult)
        {
            object[] args = processCommandResult.GetStatementArguments();
            object[] inputArgs = new object[] { mLastCommand }.Concat(args).ToArray();
            WriteFormatFactory.GetWriter("ProcessCommandResult", args[0].ToString(), FormatName(args))
                              .Write(WRITE_MACRO, inputArgs, mTemplate);
        }

        public void Visit(RowFormat formatWorksheet)
        {
        }

        public void Visit(Worksheet worksheet)
        {
            worksheet.Execute();
        }

        /// <summary>
        /// A format row naming no format uses the default row format.
        /// </summary>
        private static string FormatName(object[] args)
        {
            return args.Length > 1 ? args[1].ToString() : RowFormatStore.DEFAULT_ROW_FORMAT_NAME;
        }

        /// <summary>
        /// Of the functions with the command's name, the one taking as many arguments as given and
        /// of their types is preferred, then one taking as many (converted), then one whose further
        /// arguments are optional.
        /// </summary>
        private static MethodInfo FindFunction(string commandName, object[] args)
        {
            MethodInfo[] functions = typeof(SMPSynchronousAutomationClient)
                .GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(method => method.Name.Equals("SMP" + commandName, StringComparison.OrdinalIgnoreCase))
                .ToArray();
            MethodInfo function =
                functions.FirstOrDefault(method => method.GetParameters().Length == args.Length &&
                                                   method.GetParameters().Select((parameter, index) => parameter.ParameterType.IsInstanceOfType(args[index])).All(matches => matches)) ??
                functions.FirstOrDefault(method => method.GetParameters().Length == args.Length) ??
                functions.FirstOrDefault(method => method.GetParameters().Length > args.Length &&
                                                   method.GetParameters().Skip(args.Length).All(parameter => parameter.IsOptional));
            if (function == null)
            {
                throw new InvalidOperationException(string.Format("The command '{0}' with {1} arguments is not known.", commandName, args.Length));
            }
            return function;
        }
    }
}
