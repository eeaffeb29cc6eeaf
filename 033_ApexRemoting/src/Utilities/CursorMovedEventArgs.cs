/*
 * Event data holding a cursor index and a command. ListenerLogParser sends the matched index, or
 * -1 with the sent command when nothing matched.
 */
using System;

namespace Apex.Remoting.Utilities
{
    public class CursorMovedEventArgs : EventArgs
    {
        public CursorMovedEventArgs(int cursorPosition, DeviceCommand cmd)
        {
            CursorPosition = cursorPosition;
            Command = cmd;
        }

        public int CursorPosition { get; protected set; }

        public DeviceCommand Command { get; protected set; }
    }
}
