/*
 * The outcome of a command: a success flag and an error description.
 */
namespace SoftMaxPro.Services
{
    public interface ICommandResult
    {
        bool IsSuccessful { get;}
        string ErrorString { get; }
    }
}
