/*
 * Keeps automation commands in a name-keyed dictionary so they can be run by name; names must be
 * unique, and an unknown name yields null rather than an error.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.Services;
using SoftMaxPro.Services.AutomationCommand;

namespace SoftMaxPro.ViewController.Services
{
    internal class AutomationCommandService : IAutomationCommandService
    {
        private readonly Dictionary<string, IAutomationCommand> _commands = new Dictionary<string, IAutomationCommand>();

        public void AddAutomationCommand(IAutomationCommand command)
        {
            // Lookups use the default string comparer, so names are matched case-sensitively.
            if (_commands.ContainsKey(command.Name))
            {
                throw new InvalidOperationException(string.Format("Did not expect the command '{0}' to already be in the command list.", command.Name));
            }
            _commands.Add(command.Name, command);
        }

        public ICommandResult ExecuteAutomationCommand(string commandName)
        {
            IAutomationCommand command;
            if (_commands.TryGetValue(commandName, out command))
            {
               return command.Execute();
            }
            return null;
        }
    }
}
