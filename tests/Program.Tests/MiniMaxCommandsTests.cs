/*
 * Tests the command factory by sending commands through an FwConnection to an in-memory fake
 * module and comparing the exact frames written. The fake records every write and queues a reply
 * built by a swappable Replier function. The connection reads those replies back through Read and
 * the WaitOnReceive handle. Send wraps the usual flow: connect, execute one command, disconnect,
 * then require exactly one write. Other tests check parameter strings, timeouts and error results
 * on the command objects, and the firmware download tests drive a multi-write exchange by choosing
 * the reply per message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using GALRARIX.Hw.Communication.PellalinFwProtocol;
using Hw.Communication.MiniMax;
using Xunit;

namespace Program.Tests
{
    public class MiniMaxCommandsTests
    {
        private const char STX = ProtocolConstants.STX;
        private const char ETX = ProtocolConstants.ETX;

        /// <summary>
        /// The MiniMax module on the other end of the wire: every write may queue one reply.
        /// </summary>
        private sealed class FakeMiniMax : IFwTransport, IFwTransportConnection
        {
            /// <summary>
            /// Replies waiting to be read; also the lock object shared by Write and Read, so a
            /// queued reply and the event state change together.
            /// </summary>
            private readonly Queue<string> _replies = new Queue<string>();
            /// <summary>
            /// Set while at least one reply is queued; exposed as WaitOnReceive so the connection
            /// can block until a reply is available.
            /// </summary>
            private readonly ManualResetEvent _received = new ManualResetEvent(false);
            /// <summary>
            /// Every message written, in order, including ones that got no reply; tests count and
            /// compare these.
            /// </summary>
            public readonly List<string> Written = new List<string>();
            /// <summary>
            /// Maps each written message to its reply frame; returning null queues nothing. Tests
            /// may replace it mid-test to change how later writes are answered.
            /// </summary>
            public Func<string, string> Replier = msg => null;

            public IFwTransport FwTransport => this;
            public WaitHandle WaitOnReceive => _received;

            /// <summary>
            /// Records the message and asks Replier for an answer inside the lock, queuing it and
            /// signalling the event only when the answer is not null. Returns the full length, as
            /// if every character went out.
            /// </summary>
            public int Write(string msg)
            {
                lock (_replies)
                {
                    Written.Add(msg);
                    var reply = Replier(msg);
                    if (reply != null)
                    {
                        _replies.Enqueue(reply);
                        _received.Set();
                    }
                }
                return msg.Length;
            }

            /// <summary>
            /// Returns the oldest queued reply, or an empty string when none is queued, and clears
            /// the event once the queue is empty so a later wait blocks until the next Write queues
            /// a reply.
            /// </summary>
            public string Read()
            {
                lock (_replies)
                {
                    var reply = _replies.Count > 0 ? _replies.Dequeue() : "";
                    if (_replies.Count == 0) _received.Reset();
                    return reply;
                }
            }

            public void OpenWithDeviceId(string deviceId, int baudRate) { }
            public void Close() { }
            public void Reset() { }
            public bool IsAvailable(string deviceId) => true;
            public bool IsOpen() => true;
        }

        /// <summary>
        /// Wraps a body in the protocol's start and end characters, the form both commands and
        /// replies take here.
        /// </summary>
        private static string Frame(string body) => STX + body + ETX;

        /// <summary>
        /// Takes the second space-separated token of a written frame, which is the sequence number:
        /// for STX + "INFO 7 " + ETX it gives "7".
        /// </summary>
        private static string Seq(string frame) => frame.Split(' ')[1];

        /// <summary>
        /// Sends the command to a fake module that answers "+seq 0 data" and returns what went out.
        /// </summary>
        private static string Send<T>(IFwTypedCommand<T> command, string data, out IFwTypedResponse<T> response)
        {
            // Each reply echoes the command's sequence number: for sequence 12 and data "ok" the
            // reply is Frame("+12 0 ok").
            var module = new FakeMiniMax { Replier = msg => Frame("+" + Seq(msg) + " 0 " + data) };
            using (var connection = new FwConnection(module, LoggerFactory.Logger))
            {
                connection.Connect("SMM1");
                response = command.Execute(connection.FwCommunication);
                connection.Disconnect();
            }
            // Single fails the test unless exactly one message was written, so a command that
            // sends extra frames is caught here.
            return module.Written.Single();
        }

        private static string Send<T>(IFwTypedCommand<T> command)
        {
            IFwTypedResponse<T> response;
            return Send(command, "ok", out response);
        }

        [Fact]
        public void InfoReplyIsParsedIntoHardwareInfo()
        {
            var command = MiniMaxCommandFactory.CreateInfoCommand();
            IFwTypedResponse<MiniMaxHwInfo> response;
            // The reply body is carriage-return separated key: value lines; the wavelengths line
            // mixes values with null and NULL, and the last line has no colon, which parsing must
            // tolerate.
            var sent = Send(command, "firmware: 2.1.0\rsn: 40123\rproduct: MiniMax\rnvram: 7\rwavelengths: 460 null 625 NULL\rno colon here", out response);

            Assert.Equal(Frame("INFO " + command.SequenceNumber + " "), sent);
            Assert.False(response.IsError);
            var info = response.Response;
            Assert.Equal("2.1.0", info.FirmwareVersion);
            Assert.Equal(40123, info.SerialNumber);
            Assert.Equal("MiniMax", info.Product);
            Assert.Equal("7", info.NvramVersion);
            // Both null spellings are dropped, leaving only the two numeric wavelengths in order.
            Assert.Equal(new[] { "460", "625" }, info.Wavelengths);

            // A serial number that is not an integer comes back as 0, and a reply without a
            // wavelengths line gives an empty list rather than null.
            Send(MiniMaxCommandFactory.CreateInfoCommand(), "sn: SMM-1\rfirmware: 3.0", out response);
            Assert.Equal(0, response.Response.SerialNumber);
            Assert.Equal("3.0", response.Response.FirmwareVersion);
            Assert.Empty(response.Response.Wavelengths);
        }

        [Fact]
        public void ImageCommandsSendZInTenthsOfMicronsAndTemperatureWithOneDecimal()
        {
            var image = MiniMaxCommandFactory.CreateImageCommand(3, 25, 37.25, "Ex460", "Em2", 800, 500);
            // Z of 25 goes out as 250 and 37.25 is written with one decimal as 37.3; the frame
            // puts 500 before 800, the reverse of the argument order.
            Assert.Equal(Frame("IMAGE " + image.SequenceNumber + " 3 250 Ex460 500 800 37.3 Em2"), Send(image));
            Assert.Equal(500, image.TimeoutMs);

            var acquire = MiniMaxCommandFactory.CreateAcquireImageCommand(-4, 0, 1200, "Ex625", "Em1", 4095, 500, AutoFocusMode.Adaptive);
            // Z of -4 and 1200 become -40 and 12000, both in tenths; the remaining values follow a
            // fixed frame order that differs from the argument order.
            Assert.Equal(Frame("ACQIMG " + acquire.SequenceNumber + " -40 12000 Ex625 500 3 4095 NONE Em1"), Send(acquire));
            // The acquire command waits 40500 ms, unlike the 500 ms of the plain image command.
            Assert.Equal(40500, acquire.TimeoutMs);
            // A NaN second argument yields the same parameters as 0 did above; that value does not
            // appear in the parameters at all.
            Assert.Equal("-40 12000 Ex625 500 3 4095 NONE Em1", MiniMaxCommandFactory.CreateAcquireImageCommand(-4, double.NaN, 1200, "Ex625", "Em1", 4095, 500, AutoFocusMode.Adaptive).Parameters);
        }

        [Fact]
        public void ProtocolCommandPacksWellMapPerSweepAndKeepsWaitingWhileRepliesCome()
        {
            // Two sweeps of 12 wells: well 0 of the first sweep and well 1 of the second are read;
            // the third sweep is empty and left out.
            var map = new bool[36];
            map[0] = true;
            map[13] = true;
            // Sweep length 12 over 36 wells gives three sweeps; the value 500 goes out as 5000.
            var command = MiniMaxCommandFactory.CreateProtocolCommand(2, 500, AutoFocusMode.Bottom, 3, 4, 12, map, 60000);

            // Each sweep becomes one 32-bit hex word with well 0 in the top bit, joined by dots:
            // well 0 gives 80000000 and well 13, well 1 of the second sweep, gives 40000000. The
            // empty third sweep adds nothing, and Bottom is written as 1.
            Assert.Equal(Frame("PROTOCOL " + command.SequenceNumber + " 2 5000 1 3 4 12 80000000.40000000"), Send(command));
            Assert.Equal(60000, command.TimeoutMs);
            // The 60000 ms timeout restarts on each reply, so a long run that keeps answering
            // keeps being waited for.
            Assert.True(command.ResetTimeoutOnResponse);
        }

        [Fact]
        public void WellMapOfWideSweepsKeepsEachSweepInItsOwnWordsUpToAPartialLastSweep()
        {
            // Sweeps of 40 wells take two words each: well 33 of the first sweep sits in its second
            // word, and well 0 of the second sweep starts the third word. The map ends 10 wells
            // into the third sweep, whose well 5 is read.
            var map = new bool[90];
            map[0] = true;
            map[33] = true;
            map[40] = true;
            map[85] = true;

            // Sweep one is 80000000 then 40000000 (well 33 is bit 1 of its second word), written
            // back to back; sweep two is 80000000 then an all-zero word written as 0; the partial
            // sweep is 04000000 for its well 5, then 0 again.
            Assert.Equal("8000000040000000.800000000.040000000", MiniMaxCommandUtils.ConvertWellReadMapToString(map, 40));
        }

        [Fact]
        public void SwitchAndMotionCommandsSendTheirWords()
        {
            Assert.Equal("LMB 1", MiniMaxCommandFactory.CreateSimulateLMBCommand(true).Parameters);
            Assert.Equal("CAM 0", MiniMaxCommandFactory.CreateSimulateCameraCommand(false).Parameters);
            Assert.Equal("AF 1", MiniMaxCommandFactory.CreateSimulateLAFCommand(true).Parameters);
            Assert.Equal("open", MiniMaxCommandFactory.CreateLockCommand(true).Parameters);
            Assert.Equal("close", MiniMaxCommandFactory.CreateLockCommand(false).Parameters);
            Assert.Equal("0", MiniMaxCommandFactory.CreateFocusCommand(false).Parameters);

            var move = MiniMaxCommandFactory.CreateMoveAbsZCommand(-1500);
            // Unlike the image commands, the Z move sends its value unscaled.
            Assert.Equal(Frame("MOVA " + move.SequenceNumber + " -1500"), Send(move));
            Assert.Equal("MOVR", MiniMaxCommandFactory.CreateMoveRelZCommand(20).CommandName);
            Assert.Equal(10000, MiniMaxCommandFactory.CreateInitCommand().TimeoutMs);
        }

        [Fact]
        public void PowerAboveTheDacRangeIsRejected()
        {
            Assert.Equal("4095", MiniMaxCommandFactory.CreatePowerCommand(4095).Parameters);
            // 4095 is the largest 12-bit value; one more throws when the command is created,
            // before anything is sent.
            Assert.Throws<ArgumentException>(() => MiniMaxCommandFactory.CreatePowerCommand(4096));
        }

        [Fact]
        public void NvramWriteFallsBackToImageMode()
        {
            // With no argument or an empty string the mode defaults to image.
            Assert.Equal("image", MiniMaxCommandFactory.CreateNVRAMWriteCommand().Parameters);
            Assert.Equal("image", MiniMaxCommandFactory.CreateNVRAMWriteCommand("").Parameters);
            var cal = MiniMaxCommandFactory.CreateNVRAMWriteCommand("cal");
            Assert.Equal("cal", cal.Parameters);
            Assert.Equal(10000, cal.TimeoutMs);
        }

        [Fact]
        public void TypedRepliesOfVariablesZAndTemperatureAreConverted()
        {
            IFwTypedResponse<int> intResponse;
            var getVar = MiniMaxCommandFactory.CreateGetVarCommand<int>("gain");
            // The reply data "42" is converted to the command's type argument, here int.
            Assert.Equal(Frame("VAR " + getVar.SequenceNumber + " gain"), Send(getVar, "42", out intResponse));
            Assert.Equal(42, intResponse.Response);

            Assert.Equal("gain 7", MiniMaxCommandFactory.CreateSetVarCommand("gain", 7).Parameters);

            Send(MiniMaxCommandFactory.CreateGetZPositionCommand(), "-250", out intResponse);
            Assert.Equal(-250, intResponse.Response);

            IFwTypedResponse<float> temperature;
            var temp = MiniMaxCommandFactory.CreateGetTemperatureCommand(null);
            // A null argument leaves the parameters empty, so the frame ends with the space after
            // the sequence number; the reply "25" is parsed as a float.
            Assert.Equal(Frame("TEMP " + temp.SequenceNumber + " "), Send(temp, "25", out temperature));
            Assert.Equal(25f, temperature.Response);
        }

        [Fact]
        public void FirmwareDownloadSendsEveryLineAfterTheChecksumResetAndResumesReceiving()
        {
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { ":10000000AA", ":00000001FF" });
            try
            {
                // The PGM command gets a sequence-style reply; every other write, including raw
                // file lines, gets a bare + as acceptance.
                var module = new FakeMiniMax { Replier = msg => msg.StartsWith(STX + "PGM ") ? Frame("+0 0 pgm") : Frame("+") };
                using (var connection = new FwConnection(module, LoggerFactory.Logger))
                {
                    connection.Connect("SMM1");
                    var download = MiniMaxCommandFactory.CreateFWDownloadCommand(file);
                    var response = download.Execute(connection.FwCommunication);

                    Assert.False(response.IsError);
                    Assert.Equal("PGM", download.CommandName);
                    // Four writes: the PGM command, a fixed checksum-reset record, then the two
                    // file lines.
                    Assert.Equal(4, module.Written.Count);
                    Assert.StartsWith(STX + "PGM ", module.Written[0]);
                    Assert.EndsWith(" open" + ETX, module.Written[0]);
                    // File lines are sent unframed, each with a carriage return appended, in file
                    // order after the reset record.
                    Assert.Equal(new[] { ":020000040000FA\r", ":10000000AA\r", ":00000001FF\r" }, module.Written.Skip(1));

                    // Receiving is running again, so normal commands are answered.
                    module.Replier = msg => Frame("+" + Seq(msg) + " 0 ok");
                    // Switching the reply rule after the download shows framed replies are read
                    // again; the status command's data ok becomes its response.
                    Assert.Equal("ok", MiniMaxCommandFactory.CreateStatusCommand().Execute(connection.FwCommunication).Response);
                    connection.Disconnect();
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FirmwareDownloadStopsOnRejectedChecksumOrLine()
        {
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { ":10000000AA", ":00000001FF" });
            try
            {
                // The checksum reset is refused three times.
                var module = new FakeMiniMax { Replier = msg => msg.StartsWith(STX + "PGM ") ? Frame("+0 0 pgm") : Frame("-") };
                // The PGM command plus three refused reset attempts make four writes, and the
                // error text quotes the PGM reply, not the refusal.
                using (var connection = new FwConnection(module, LoggerFactory.Logger))
                {
                    var response = MiniMaxCommandFactory.CreateFWDownloadCommand(file).Execute(connection.FwCommunication);

                    Assert.True(response.IsError);
                    Assert.Equal("Unexpected response loading firmware: " + Frame("+0 0 pgm"), response.ErrorMessage);
                    Assert.Equal(4, module.Written.Count);
                }

                // The first line is refused once and then accepted; the second is refused three
                // times, and the first refusal is reported.
                var refusals = 0;
                // The && short-circuits, so refusals only advances on first-line writes once
                // matched: that line gets -bad at 0, then + at 1. The second line then gets -2, -3
                // and -4 as refusals climbs.
                module = new FakeMiniMax
                {
                    Replier = msg =>
                        msg == ":10000000AA\r" && refusals++ == 0 ? Frame("-bad") :
                        msg == ":00000001FF\r" ? Frame("-" + (refusals++)) : Frame("+")
                };
                using (var connection = new FwConnection(module, LoggerFactory.Logger))
                {
                    var response = MiniMaxCommandFactory.CreateFWDownloadCommand(file).Execute(connection.FwCommunication);

                    Assert.True(response.IsError);
                    // The message carries the first refusal of the failing line, -2, not the later
                    // ones.
                    Assert.Equal("Unable to download firmware file " + file + ": " + Frame("-2"), response.ErrorMessage);
                    Assert.Equal(2, module.Written.Count(w => w == ":10000000AA\r"));
                    // First line: one refusal and one accepted retry; second line: three tries
                    // before giving up.
                    Assert.Equal(3, module.Written.Count(w => w == ":00000001FF\r"));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ConnectionFactoriesShareOneConnection()
        {
            var first = new MiniMaxFwConnectionFactory(LoggerFactory.Logger).GetInstance();

            Assert.IsType<FwConnection>(first);
            // Two separate factories hand back the same object, so the connection is shared rather
            // than made per factory.
            Assert.Same(first, new MiniMaxFwConnectionFactory(LoggerFactory.Logger).GetInstance());
            Assert.Throws<ArgumentNullException>(() => new MiniMaxFwConnectionFactory(null));
        }
    }
}
