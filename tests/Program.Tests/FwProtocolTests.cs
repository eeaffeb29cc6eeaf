/*
 * Tests the firmware serial protocol: a connection opening a transport and running its receive
 * thread, typed commands framed and matched to replies, reply parsing, well-map packing and
 * sequence numbering. A fake firmware acts as both transport and connection. Each write queues
 * reply chunks that a replier function builds from the written frame, so a reply can echo the
 * command's sequence number. Frames are STX, a space-separated body and ETX. Replies are "+" or
 * "-", then sequence number, responses left and data. Connect must come before Execute, or the
 * command fails without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using GALRARIX.Hw.Communication.PellalinFwProtocol;
using Xunit;

namespace Program.Tests
{
    public class FwProtocolTests
    {
        private const char STX = ProtocolConstants.STX;
        private const char ETX = ProtocolConstants.ETX;

        /// <summary>
        /// Firmware on the other end of the wire: each write may queue reply chunks, and each Read
        /// hands back one chunk, so a frame can arrive split or several frames at once.
        /// </summary>
        private sealed class FakeFirmware : IFwTransport, IFwTransportConnection
        {
            /// <summary>
            /// Guarded by a lock because Write and Read are called from different threads.
            /// </summary>
            private readonly Queue<string> _chunks = new Queue<string>();
            /// <summary>
            /// Signalled while chunks are queued and reset once the queue is empty, so waiting on
            /// WaitOnReceive blocks until a write queues a reply.
            /// </summary>
            private readonly ManualResetEvent _received = new ManualResetEvent(false);
            public readonly List<string> Written = new List<string>();
            /// <summary>
            /// By default nothing is answered, which is what the timeout and not-receiving tests
            /// rely on.
            /// </summary>
            public Func<string, string[]> Replier = msg => new string[0];
            public Exception OpenError;
            public string OpenedId;
            public int OpenedBaud;
            public int Closes;
            public int Resets;
            public string[] AvailableIds = new string[0];

            public IFwTransport FwTransport => this;
            public WaitHandle WaitOnReceive => _received;

            public int Write(string msg)
            {
                lock (_chunks)
                {
                    Written.Add(msg);
                    foreach (var chunk in Replier(msg)) _chunks.Enqueue(chunk);
                    // Only set when something was queued, so a write with no reply does not wake
                    // the reader.
                    if (_chunks.Count > 0) _received.Set();
                }
                return msg.Length;
            }

            public string Read()
            {
                lock (_chunks)
                {
                    // An empty queue gives an empty string, not null.
                    var chunk = _chunks.Count > 0 ? _chunks.Dequeue() : "";
                    // Reset only after the last chunk is taken, so a reader that waits again
                    // blocks until the next write.
                    if (_chunks.Count == 0) _received.Reset();
                    return chunk;
                }
            }

            public void OpenWithDeviceId(string deviceId, int baudRate)
            {
                // The error is thrown before the id is recorded, so IsOpen stays false after a
                // failed open.
                if (OpenError != null) throw OpenError;
                OpenedId = deviceId;
                OpenedBaud = baudRate;
            }

            public void Close() { Closes++; }
            public void Reset() { Resets++; }
            public bool IsAvailable(string deviceId) => AvailableIds.Contains(deviceId);
            /// <summary>
            /// True once an id is recorded; Close only counts and does not clear it.
            /// </summary>
            public bool IsOpen() => OpenedId != null;
        }

        /// <summary>
        /// Second space-separated field of the written frame: for STX "GETTEMP 17 C" ETX it gives
        /// "17", because STX stays attached to the command name.
        /// </summary>
        private static string Seq(string frame) => frame.Split(' ')[1];

        private static string Frame(string body) => STX + body + ETX;

        private static FwConnection Connected(FakeFirmware firmware)
        {
            var connection = new FwConnection(firmware, LoggerFactory.Logger);
            // Every connected test opens the same device id; the first test checks that the
            // connection picks 115200 baud.
            connection.Connect("FT0001");
            return connection;
        }

        [Fact]
        public void TypedCommandIsFramedSentAndItsReplyParsed()
        {
            // A "+" reply with 0 responses left and data "37", which FwCommand<int> parses to 37.
            var firmware = new FakeFirmware { Replier = msg => new[] { Frame("+" + Seq(msg) + " 0 37") } };
            using (var connection = Connected(firmware))
            {
                var command = new FwCommand<int>("GETTEMP", "C");
                var response = command.Execute(connection.FwCommunication);

                Assert.Equal("FT0001", firmware.OpenedId);
                Assert.Equal(115200, firmware.OpenedBaud);
                // Single shows that connecting wrote nothing and the command wrote exactly one
                // frame.
                Assert.Equal(Frame("GETTEMP " + command.SequenceNumber + " C"), firmware.Written.Single());
                Assert.False(response.IsError);
                Assert.Equal(37, response.Response);
                connection.Disconnect();
            }
        }

        [Fact]
        public void MultiPartReplyIsReassembledAcrossSplitAndJoinedFrames()
        {
            var firmware = new FakeFirmware
            {
                Replier = msg => new[]
                {
                    Frame("+" + Seq(msg) + " 2 a") + STX + "+" + Seq(msg) + " 1 b",
                    " more" + ETX,
                    Frame("+" + Seq(msg) + " 0 cc")
                }
            };
            using (var connection = Connected(firmware))
            {
                // The parser is the string length, so Response comes from the last part:
                // "cc".Length = 2.
                var response = new FwCommand<int>("SCAN", "", 2000, true, s => s.Length).Execute(connection.FwCommunication);

                Assert.False(response.IsError);
                Assert.Equal(new[] { "a", "b more", "cc" }, response.ResponseList);
                Assert.Equal(2, response.Response);
                connection.Disconnect();
            }
        }

        [Fact]
        public void ErrorReplyEndsCommandWithFirmwareMessage()
        {
            // A "-" reply marks an error, and its data becomes the error message.
            var firmware = new FakeFirmware { Replier = msg => new[] { Frame("-" + Seq(msg) + " 0 Bad parameter") } };
            using (var connection = Connected(firmware))
            {
                var response = new FwCommand<string>("MOVE", "X 99").Execute(connection.FwCommunication);

                Assert.True(response.IsError);
                Assert.Equal("Bad parameter", response.ErrorMessage);
                // The error ends the command at once, with nothing left.
                Assert.Equal(0, response.ResponsesLeft);
                connection.Disconnect();
            }
        }

        [Fact]
        public void UnansweredCommandTimesOut()
        {
            var firmware = new FakeFirmware();
            using (var connection = Connected(firmware))
            {
                // With no reply queued, the command gives up with the timed-out message.
                var response = new FwCommand<string>("HOME", 100).Execute(connection.FwCommunication);

                Assert.True(response.IsError);
                Assert.Equal("Timed out waiting for reply.", response.ErrorMessage);
                connection.Disconnect();
            }
        }

        [Fact]
        public void CommandFailsAtOnceWhenNotReceiving()
        {
            var firmware = new FakeFirmware();
            // Never connected, so no receive thread is running.
            using (var connection = new FwConnection(firmware, LoggerFactory.Logger))
            {
                var response = new FwCommand<string>("HOME").Execute(connection.FwCommunication);

                Assert.True(response.IsError);
                Assert.Equal("Receive thread is not running.", response.ErrorMessage);
                // The command fails before anything reaches the wire.
                Assert.Empty(firmware.Written);
            }
        }

        [Fact]
        public void GarbledOrUnparseableReplyFailsTheActiveCommand()
        {
            // ETX arrives with no STX before it, which the receiver treats as garbled.
            var firmware = new FakeFirmware { Replier = msg => new[] { "ab" + ETX + "cd" } };
            using (var connection = Connected(firmware))
            {
                var garbled = new FwCommand<string>("HOME", 2000).Execute(connection.FwCommunication);
                Assert.True(garbled.IsError);
                Assert.Equal("Garbled response, communication error?", garbled.ErrorMessage);

                // A framed body with too few fields: the error quotes it, and ResponseString keeps
                // the raw text.
                firmware.Replier = msg => new[] { Frame("?x") };
                var unparseable = new FwCommand<string>("HOME", 2000).Execute(connection.FwCommunication);
                Assert.True(unparseable.IsError);
                Assert.Equal("Response too short: \"?x\"", unparseable.ErrorMessage);
                Assert.Equal("?x", unparseable.ResponseString);
                connection.Disconnect();
            }
        }

        [Fact]
        public void ParseResponseSplitsFieldsAndRejectsBadReplies()
        {
            int seq = 0, left = 0;
            string data = "", error = "";
            bool isError = false;

            // The leading space and trailing CR LF are trimmed; everything after the second space
            // stays whole as the data.
            Assert.True(FwCommandHelper.ParseResponse(" +12 3 a b\r\n", ref seq, ref left, ref data, ref isError, ref error));
            Assert.Equal(12, seq);
            Assert.Equal(3, left);
            Assert.Equal("a b", data);
            Assert.False(isError);

            // Fewer than three fields.
            Assert.False(FwCommandHelper.ParseResponse("+1", ref seq, ref left, ref data, ref isError, ref error));
            Assert.StartsWith("Response too short", error);
            // The first character must be "+" or "-".
            Assert.False(FwCommandHelper.ParseResponse("*12 0 x", ref seq, ref left, ref data, ref isError, ref error));
            Assert.StartsWith("Response does not start with", error);
            // 70000 is rejected as a sequence number through the exception path; sequence numbers
            // cycle through 65536 values (see the wrap test).
            Assert.False(FwCommandHelper.ParseResponse("+70000 0 x", ref seq, ref left, ref data, ref isError, ref error));
            Assert.StartsWith("Exception parsing response", error);
        }

        [Fact]
        public void WriteAndGetResponseCollectsUntilEtxOrGivesUpWithPartialText()
        {
            // No Connect here: WriteAndGetResponse reads replies itself, and joins chunks until an
            // ETX arrives.
            var firmware = new FakeFirmware { Replier = msg => new[] { STX + "+0 0", " 1.2" + ETX } };
            using (var connection = new FwConnection(firmware, LoggerFactory.Logger))
            {
                // The reply comes back with its STX and ETX intact.
                Assert.Equal(Frame("+0 0 1.2"), connection.FwCommunication.WriteAndGetResponse(Frame("VER")));
                Assert.Equal(Frame("VER"), firmware.Written.Single());

                firmware.Replier = msg => new[] { STX + "+0 0" };
                // No ETX ever comes, so after the timeout argument of 20 the partial text read so
                // far is returned.
                Assert.Equal(STX + "+0 0", connection.FwCommunication.WriteAndGetResponse(Frame("VER"), 20));
            }
        }

        [Fact]
        public void ConnectFailureClosesTransportAndWrapsTheCause()
        {
            var cause = new InvalidOperationException("no such device");
            var firmware = new FakeFirmware { OpenError = cause };
            using (var connection = new FwConnection(firmware, LoggerFactory.Logger))
            {
                // The open error is wrapped with the original as InnerException, and the transport
                // is closed once.
                var e = Assert.Throws<FwCommunicationException>(() => connection.Connect("FT0001"));
                Assert.Same(cause, e.InnerException);
                Assert.Equal(1, firmware.Closes);
                // An empty device id is rejected before any open.
                Assert.Throws<ArgumentException>(() => connection.Connect(""));
            }
        }

        [Fact]
        public void IsAvailableReportsFirstAvailableDevice()
        {
            var firmware = new FakeFirmware { AvailableIds = new[] { "B", "C" } };
            using (var connection = new FwConnection(firmware, LoggerFactory.Logger))
            {
                // Ids are tried in the order given: "A" is absent, and "C" comes before "B", so
                // "C" wins although both are available.
                Assert.True(connection.IsAvailable(new[] { "A", "C", "B" }, out var id));
                Assert.Equal("C", id);
                Assert.False(connection.IsAvailable(new[] { "A" }, out id));
                // With no match the out id is null.
                Assert.Null(id);
            }
        }

        [Fact]
        public void ResetResetsTransportAndKeepsReceiving()
        {
            var firmware = new FakeFirmware { Replier = msg => new[] { Frame("+" + Seq(msg) + " 0 ok") } };
            using (var connection = Connected(firmware))
            {
                // Reset is passed on to the transport once, and the receive thread keeps running,
                // as the answered PING below shows.
                connection.Reset();
                var response = new FwCommand<string>("PING").Execute(connection.FwCommunication);

                Assert.Equal(1, firmware.Resets);
                Assert.False(response.IsError);
                Assert.Equal("ok", response.Response);
                connection.Disconnect();
            }
        }

        [Fact]
        public void SequenceNumbersWrapAfter65535()
        {
            // CommandSequence is static, so this counts from wherever earlier calls left it; 65536
            // calls later the same value comes back.
            var first = CommandSequence.GetNext();
            for (var i = 0; i < 65535; i++) CommandSequence.GetNext();

            Assert.Equal(first, CommandSequence.GetNext());
        }

        [Fact]
        public void WellReadMapIsPackedPerSweepFromFirstToLastValidSweep()
        {
            // Sweeps of 4: [T,F,F,F], [F,F,F,F], [F,T,F,F].
            var map = new[] { true, false, false, false, false, false, false, false, false, true, false, false };

            // The first well of a sweep is the top bit (80000000) and the second the next bit
            // (40000000). An empty sweep in the middle writes "0", and sweeps are joined by dots.
            Assert.Equal("80000000.0.40000000", FwCommandHelper.ConvertWellReadMapToString(map, 4));
            // Skipping 4 wells gives an empty first sweep, [F,T,F,F] and an empty last sweep.
            // Empty sweeps at either end are dropped, leaving only "40000000".
            Assert.Equal("40000000", FwCommandHelper.ConvertWellReadMapToString(map.Skip(4).Concat(new bool[4]), 4));
        }

        [Fact]
        public void WellReadMapOfWideSweepsKeepsEachSweepInItsOwnWordsUpToAPartialLastSweep()
        {
            // Sweeps of 40 wells take two words each; the map ends 10 wells into the third sweep.
            var map = new bool[90];
            // Sweep 0 (wells 0 to 39): well 0 is the top bit of word one, and well 33 is the
            // second bit of word two.
            map[0] = true;
            map[33] = true;
            // Well 40 is the top bit of sweep 1's first word. Well 85 is index 5 of the ten-well
            // last sweep, giving 04000000.
            map[40] = true;
            map[85] = true;

            // Non-zero words take eight hex digits and zero words a single "0". So sweep 1 is
            // "80000000" + "0", and sweep 2 is "04000000" + "0", still two words although only
            // partly filled.
            Assert.Equal("8000000040000000.800000000.040000000", FwCommandHelper.ConvertWellReadMapToString(map, 40));
        }
    }
}
