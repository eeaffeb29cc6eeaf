/*
 * Holds the per-command settings that ComPortSeries1 reads before sending, and the response type
 * it fills in afterwards with the received bytes and whether every character was echoed.
 */
using System;
using System.Text;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Logger;

namespace SoftMaxPro.Readers
{
#region Series1ReaderCommand Class

public class Series1ReaderCommand : SerialCommandBase, ICloneable
{
public Series1ReaderCommand()
{
Initialize();
}

public Series1ReaderCommand(Series1ReaderCommand originalCommand) : base(originalCommand)
{
// Get info that's specific to this derived command
FailOnNoEcho = originalCommand.FailOnNoEcho;

CharEchoTimeout = originalCommand.CharEchoTimeout;
ShortEchoTimeout = originalCommand.ShortEchoTimeout;
ExpectedDataLength = originalCommand.ExpectedDataLength;
MaximumRetries = originalCommand.MaximumRetries;
}

/// <summary>
/// Wait in milliseconds for the echo of each command character except the last.
/// </summary>
public int ShortEchoTimeout { get; set; }

public bool FailOnNoEcho { get; set; }

/// <summary>
/// Wait for the last character's echo; ExpectedDataLength is the byte count at which reading stops,
/// and zero skips reading unless ReadUntilEndOfData is set.
/// </summary>
public int CharEchoTimeout { get; set; }
public int ExpectedDataLength { get; set; }
/// <summary>
/// Total send attempts, so zero means the command is never written.
/// </summary>
public int MaximumRetries { get; set; }

#region ICloneable Members

public object Clone()
{
return new Series1ReaderCommand(this);
}

#endregion ICloneable Members

private void Initialize()
{
CommandTimeout = 5000;
EndOfDataTimeout = 3000;
ExpectedDataLength = 0;
CharEchoTimeout = 3000;
ShortEchoTimeout = 250;
FailOnNoEcho = true;
MaximumRetries = 3;
}
}

#endregion Series1ReaderCommand Class
#region Series1SerialCommandResponse Class

public class Series1SerialCommandResponse : SerialCommandResponse
{
public byte[] ResponseBytes { get; set; }
public bool IsCommandEchoSuccessful { get; set; }
// Parse up to the lesser value of length received or commandLength
public string GetEchoedChars(int commandLength)
{
if ((ResponseBytes != null) && (ResponseBytes.Length != 0))
{
// Example: 3 bytes received for a 5-character command yields a 3-character string.
var copyLength = ResponseBytes.Length > commandLength
? commandLength
: ResponseBytes.Length;

var echoedBytes = new byte[copyLength];
Array.Copy(ResponseBytes, echoedBytes, copyLength);
return Encoding.ASCII.GetString(echoedBytes);
}

return string.Empty;
}
}

#endregion Series1SerialCommandResponse Class
}
