using System;
using System.Threading;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Logger;

namespace SoftMaxPro.Readers
{
/// <summary>
/// Sends each command one character at a time and waits for the reader to echo every character
/// before sending the next one.
/// </summary>
public class ComPortSeries1 : ComPortBase
{
private int mBytesReceived;

private char mCommandCharSent;

private bool mIsCommandCharEchoed;

private bool mErrorPatternReceived;

private bool mLastCommandEchoed;

private bool mLastSendOK = true;

/// <summary>
/// Received bytes are stored here, and this same array is used as the lock; ClearResponseDataBuffer
/// swaps it for a new one, which changes the lock object.
/// </summary>
private byte[] mBytesBuffer = new byte[1024]; // Byte arrays are initialized to 0

private ManualResetEvent mCommandEchoEvent = new ManualResetEvent(false);

private int EchoTimeout = 1000;

private int ShortEchoTimeout = 250;

private int mMaximumRetries = 3;

public ComPortSeries1(string portName) : base(portName)
{
// Series1 hardware and simulator needs this
SerialPort.RtsEnable = true;
}

protected override object BufferDataLockObject
{
get { return mBytesBuffer; }
}

/// <summary>
/// The timeouts and retry count are taken from each command before sending it. Buffers are flushed
/// only between attempts, so the last failed attempt keeps its bytes for the response.
/// </summary>
protected override bool SendCommandToPort(string commandString)
{
// Reset the buffer counter, keep the buffer the same
lock (BufferDataLockObject)
{
mBytesReceived = 0;
}

var commandInfo = CommandToSend as Series1ReaderCommand;
if (commandInfo != null)
{
mLastCommandEchoed = false;

EchoTimeout = commandInfo.CharEchoTimeout;
ShortEchoTimeout = commandInfo.ShortEchoTimeout;
mMaximumRetries = commandInfo.MaximumRetries;
for (var retries = 0; retries < mMaximumRetries; ++retries)
{
mLastSendOK = SendCommandCharByChar(commandString);
if (mLastSendOK)
{
break;
}

if (retries < mMaximumRetries - 1)
{
// Clear the buffers for the retry attempt
FlushSerialPortBuffer();
ClearResponseDataBuffer();
}
}

// Indicate if reading is required (Expected data length is > 0) OR  we just need to read until end of data
return (commandInfo.ExpectedDataLength != 0) || commandInfo.ReadUntilEndOfData;
}

// No reading follows when the command is not a Series1ReaderCommand.
return false; // no command to send
}

/// <summary>
/// The echo byte is read first and kept as the first byte of the buffer, so the response bytes
/// start with the echoed command characters.
/// </summary>
protected override void ReadDataIntoBuffer()
{
lock (BufferDataLockObject)
{
// Read command character echo if needed
if (mCommandCharSent != '\0')
{
var responseChar = SerialPort.ReadByte();
mIsCommandCharEchoed = (responseChar == mCommandCharSent);
mCommandCharSent = '\0';
mBytesBuffer[mBytesReceived++] = (byte)responseChar;
mCommandEchoEvent.Set();
}

// Read any remaining data
var numBytesAvailable = SerialPortBytesToRead;
// The read is not limited to the buffer size; the 1024-byte buffer must hold the whole response.
var numBytesRead = SerialPort.Read(mBytesBuffer, mBytesReceived, numBytesAvailable);
mBytesReceived += numBytesRead;
int errorCode;
if (CheckForErrorPattern(mBytesBuffer, mBytesReceived, numBytesRead, out errorCode))
{
SmpLogger.Trace(TraceEventId.ComPortErrors, "[ComPortS1.ReadDataIntoBuffer] Received error string pattern");
mErrorPatternReceived = true;
}
}
}

/// <summary>
/// The error pattern is Bell, a digit, CR and LF. The digit minus '0' gives the code, so bytes
/// 7,'3',13,10 give 3. Only reads that start within the first ten bytes are scanned.
/// </summary>
public static bool CheckForErrorPattern(byte[] buffer, int totalReceived, int bytesReadCount, out int errorCode)
{
var startIndexRead = totalReceived - bytesReadCount;
if (startIndexRead < 10)
{
// Error pattern may have been split between two reads
var scanAdjust = 2;
var endIndex = totalReceived - scanAdjust;
for (var i = Math.Max(0, startIndexRead - 3); i < endIndex; ++i)
{
// FYI, decimal 7 is ASCII Bell
if (buffer[i] == 7)
{
// At least three bytes must follow the Bell so that i+3 stays inside the received data.
if (i >= (totalReceived - 3))
{
// There is no room in the buffer for the error, even with an unbounded reader command to receive data into this buffer
break;
}

if ((buffer[i + 2] == 13) && (buffer[i + 3] == 10))
{
// Found an error pattern
errorCode = buffer[i + 1] - 0x30;
return true;
}
}
}
}

errorCode = 0;
return false; // could not find an error
}

/// <summary>
/// A reply with ExpectedDataLength 0 ends at once after the echo.
/// </summary>
protected override bool TerminatingConditionsMet()
{
lock (BufferDataLockObject)
{
var theCommand = CommandToSend as Series1ReaderCommand;
if (theCommand != null)
{
if (mErrorPatternReceived)
{
// Don't wait for any more output since error string input will terminate communication with the device.
return true;
}

// Check for ending criteria
return mBytesReceived >= theCommand.ExpectedDataLength;
}

return true; // Terminating conditions are met if no command is sent to device.
}
}

protected override SerialCommandResponse CreateDataReceivedResponse()
{
var response = new Series1SerialCommandResponse
{
CommandResult = CommunicationResult.Ok,
ResponseString = string.Empty,
ResponseBytes = GetResponseBytes(),
IsCommandEchoSuccessful = mLastCommandEchoed
};

return response;
}

protected override SerialCommandResponse CreateTimeoutCommandResponse()
{
var response = new Series1SerialCommandResponse
{
CommandResult = CommunicationResult.Timeout,
ResponseString = string.Empty,
ResponseBytes = GetResponseBytes(),
IsCommandEchoSuccessful = mLastCommandEchoed
};

return response;
}

protected override SerialCommandResponse CreateLastSendResponse()
{
var response =
new Series1SerialCommandResponse
{
CommandResult = mLastSendOK ? CommunicationResult.Ok : CommunicationResult.NotOk,
ResponseString = string.Empty,
ResponseBytes = GetResponseBytes(),
IsCommandEchoSuccessful = mLastCommandEchoed
};

// A failed send that got no bytes at all is reported as a timeout instead of a missing echo.
if (!mLastSendOK && (mBytesReceived == 0))
{
response.CommandResult = CommunicationResult.Timeout;
}

return response;
}

protected override void ClearResponseDataBuffer()
{
lock (BufferDataLockObject)
{
mLastCommandEchoed = false;
mBytesReceived = 0;
mBytesBuffer = new byte[1024]; // Clean the buffer (byte arrays are initialized to 0)
}
}

private bool SendCommandCharByChar(string commandString)
{
mLastCommandEchoed = true;
var charsSent = 0;
foreach (var commandChar in commandString)
{
// Only the last character gets the longer echo timeout. For "AB", A waits ShortEchoTimeout and B
// waits EchoTimeout.
var currentCommandEchoTimeout = (++charsSent >= commandString.Length) ? EchoTimeout : ShortEchoTimeout;
mIsCommandCharEchoed = false;
mErrorPatternReceived = false;
// The state is reset before the write so that ReadDataIntoBuffer can match the echo against the
// character just sent.
mCommandEchoEvent.Reset();
mCommandCharSent = commandChar;
SerialPort.Write(new[] { commandChar }, 0, 1);
// A wrong echo, a missing echo or an error pattern all count as failure. Without FailOnNoEcho the
// loop goes on but the command is still marked as not echoed.
bool echoMissing = !(mCommandEchoEvent.WaitOne(currentCommandEchoTimeout) && mIsCommandCharEchoed) || mErrorPatternReceived;
if (echoMissing)
{
mLastCommandEchoed = false;
var commandInfo = (CommandToSend as Series1ReaderCommand);
if ((commandInfo != null) && commandInfo.FailOnNoEcho)
{
return false;
}
}
}

return true;
}

private byte[] GetResponseBytes()
{
var initializedBytes = new byte[mBytesReceived];
Array.Copy(mBytesBuffer, initializedBytes, mBytesReceived);

return initializedBytes;
}
}
}
