/*
 * Adds the value of type T to a response.
 */
namespace GALRARIX.Hw.Communication.Fw.Interfaces
{

    /// <summary>
    /// Covariant in T, like the typed command.
    /// </summary>
    public interface IFwTypedResponse<out T> : IFwResponse
    {
        T Response {get;}
    }

}
