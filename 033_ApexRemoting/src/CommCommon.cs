using System;
using DalsaDex.Common;



namespace Apex.Remoting
{
	#region MessageType enum
	/// <summary>
	/// Used to indicate the type of message...
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// Direction of a message, as seen from the PC software side.
		/// </summary>
		Send,
		Receive
	};
	#endregion
}

namespace Apex.Remoting.Utilities
{
	/// <summary>
	/// Raised with only the sender. Handlers must query the source for the new cursor position.
	/// </summary>
	public delegate void CursorMovedEventHandler(object sender);

	/// <summary>
	/// Enum used to indicate the character color or alignment
	/// </summary>
	public enum LogLineTypes
	{
		/// <summary>
		///  sending a command
		/// </summary>
		SendLine,
		/// <summary>
		/// receiving a command
		/// </summary>
		ReceiveLine,
		/// <summary>
		/// not-acknowledged command
		/// </summary>
		IntermediateLine
	}

}
