/*
 * Adds a result type T to a command, with a typed response and Execute and ExecuteAsync methods
 * that run it through a given communication object.
 */
namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
    /// <summary>
    /// T is covariant, so a command with a derived result type can stand in for one with a base
    /// type.
    /// </summary>
    public interface IFwTypedCommand<out T> : IFwCommand
    {
        IFwTypedResponse<T> Response { get; }
        IFwTypedResponse<T> Execute(IFwCommunication fwCommunication);
        IFwTypedResponse<T> ExecuteAsync(IFwCommunication fwCommunication);
    }
}
