/*
 * A named command that runs and reports success or an error string.
 */
namespace SoftMaxPro.Services.AutomationCommand
{
    public interface IAutomationCommand
    {
        string Name { get; }
        ICommandResult Execute();
    }
}
