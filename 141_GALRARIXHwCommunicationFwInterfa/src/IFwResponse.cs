/*
 * Holds a device's reply to a command: the whole string, a list of responses, the last one, a
 * count of responses still left, and an error state set through SetError.
 */
using System.Collections.Generic;

namespace GALRARIX.Hw.Communication.Fw.Interfaces
{
    public interface IFwResponse
    {
        IFwCommand Command { get; }
        int ResponsesLeft { get; set; }
        string ResponseString { get; }
        IList<string> ResponseList { get; }
        string LastResponse { get; }
        bool IsError { get; }
        string ErrorMessage { get; }

        void SetError(string errorMessage);
    }
}
