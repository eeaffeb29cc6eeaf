/*
 * Response that gives the reader state both as a DataChangedMessage and as a string.
 */
using System;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ReaderStateResponseMessage : GimliResponse
    {
        public DataChangedMessage ReadState { get; set; }
        public string ReaderState { get; set; }
    }
}
