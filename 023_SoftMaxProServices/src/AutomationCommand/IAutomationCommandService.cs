/*
 * A registry of automation commands, with one selected by name, run, and its ICommandResult
 * returned.
 */
using SoftMaxPro.AuditTrail;

namespace SoftMaxPro.Services.AutomationCommand
{
    public interface IAutomationCommandService
    {
        void AddAutomationCommand(IAutomationCommand command);
        ICommandResult ExecuteAutomationCommand(string commandName);
    }
}
