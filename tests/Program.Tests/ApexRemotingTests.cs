/*
 * Exercises Apex.Remoting without hardware, with fake USB and serial ports, a fake receiver and a
 * fake attendee on the instrument side. The tests cover STX/ETX framing, reply stitching,
 * time-outs, firmware upload, simulated and logged sessions, device lists, skin and configuration
 * parsing, firmware packages and attendee bookkeeping. USB connections and the simulation answer
 * on other threads, so those tests poll with WaitFor and assert afterwards. The last two tests
 * start an Akka actor host from a temporary config file, wait for its init state, query the
 * routing actor and shut the service down in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using Apex.Extensibility.Device;
using Apex.Remoting;
using Apex.Remoting.Actors;
using Apex.Remoting.Messages;
using Apex.Remoting.Utilities;
using Castle.MicroKernel.Registration;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Errors;
using Gimli.Shared.Actors;
using Gimli.Shared.Actors.Actors;
using Gimli.Shared.Actors.Messages;
using Gimli.Shared.Actors.Messages.Instrument;
using Xunit;

namespace Program.Tests
{
    public class ApexRemotingTests
    {
        /// <summary>A USB port whose instrument answers each written frame with the fragments Answer gives.</summary>
        private class FakeUsbPort : IUSBPort
        {
            /// <summary>
            /// Fragments that Write queues and Read hands out one at a time. Every access locks
            /// this queue, because the connection reads on a thread other than the test's.
            /// </summary>
            private readonly Queue<string> mIncoming = new Queue<string>();
            /// <summary>
            /// Signalled exactly while fragments wait: Write sets it after queuing answers, and
            /// Read resets it when it takes the last one.
            /// </summary>
            private readonly ManualResetEvent mRx = new ManualResetEvent(false);
            public readonly List<string> Written = new List<string>();
            /// <summary>
            /// Maps each written frame to the fragments sent back. The default answers nothing,
            /// which is how the time-out test keeps the instrument silent.
            /// </summary>
            public Func<string, string[]> Answer = m => new string[0];

            public bool IsOpen => true;
            public void Reset() { }
            /// <summary>
            /// Resets only when nothing is queued, so a reset cannot hide a fragment that Write has
            /// already queued.
            /// </summary>
            public void ResetRxEvent() { lock (mIncoming) if (mIncoming.Count == 0) mRx.Reset(); }

            public int Write(string msg)
            {
                lock (mIncoming)
                {
                    Written.Add(msg);
                    // Answers are queued inside the same lock as the write, so a reader woken by
                    // mRx finds every fragment of that answer queued.
                    foreach (var a in Answer(msg))
                        mIncoming.Enqueue(a);
                    if (mIncoming.Count > 0)
                        mRx.Set();
                }
                return msg.Length;
            }

            public WaitHandle WaitOnReceive => mRx;

            public string Read()
            {
                lock (mIncoming)
                {
                    // An empty queue gives an empty string instead of blocking.
                    var s = mIncoming.Count > 0 ? mIncoming.Dequeue() : string.Empty;
                    if (mIncoming.Count == 0)
                        mRx.Reset();
                    return s;
                }
            }

            /// <summary>
            /// Ignores the byte count and returns one whole fragment, so fragments arrive exactly
            /// as Answer split them.
            /// </summary>
            public string Read(int nrOfBytesToRead) => Read();
            public string ReadUSBEEPROM() => string.Empty;
            public string ReadUSBEE() => string.Empty;
            public void WriteUSBEEPROM(ushort vid, ushort pid, string manuf, string manufId, string descr, string sn) { }
            public void SetBaudRate(int baudRate) { }
            public void SetDataCharacteristics(int dataBits, System.IO.Ports.StopBits stops, System.IO.Ports.Parity par) { }
            public void Close() { }
            public bool CheckModem() => true;
            public string SerialNumber => "SN1";
            public string Description => "Fake";
        }

        private class FakeUsbPortFactory : IUSBPortFactory
        {
            public readonly FakeUsbPort Port = new FakeUsbPort();
            /// <summary>
            /// The serial number is ignored and every connection gets the one Port, so a test can
            /// set its Answer and read Written.
            /// </summary>
            public IUSBPort OpenWithSN(string serialNo) => Port;
        }

        /// <summary>A serial port that answers every framed command with the given acknowledge frame.</summary>
        private class FakeSerialPort : ICommunicationPort
        {
            public readonly List<string> Written = new List<string>();
            /// <summary>
            /// The acknowledge frame that ReadTo returns; a test sets "\x02-" to refuse commands.
            /// </summary>
            public string Ack = "\x02+";
            public void Write(string message) => Written.Add(message);
            /// <summary>
            /// The dialog tests rely only on ReadTo; a plain Read would end the test with
            /// NotSupportedException.
            /// </summary>
            public string Read() => throw new NotSupportedException();
            public string ReadTo(char endChar, int msTimeOut) => Ack;
            public string ReadTo(string endMessage, int msTimeOut) => Ack;
            public void Open() { }
            public void Close() { }
        }

        private class FakeReceiver : ICommunicationReceiver
        {
            /// <summary>
            /// The response count the dialog last asked for, zero after StopReceiving; MessagesLeft
            /// reports it.
            /// </summary>
            public int Expected;
            public void StartReceiving(int nrOfResponses, int msTimeOut) => Expected = nrOfResponses;
            public void StartReceivingWithChunks(int nrOfResponses, int msTimeOut, string chunkEnd) => Expected = nrOfResponses;
            public void StopReceiving() => Expected = 0;
            public bool IsReceiving => false;
            public event EventHandler<MessageReceivedEventArgs> MessageReceived;
            public void Close() { }
            public int MessagesLeft => Expected;
            /// <summary>
            /// Raises MessageReceived as if a response or an error had come in from the port.
            /// </summary>
            public void Deliver(string message, bool isError) => MessageReceived?.Invoke(this, new MessageReceivedEventArgs(message, isError));
        }

        private class FakeAttendee : ICommAttendee
        {
            public FakeAttendee(string host, bool spy) { HostName = host; IsSpy = spy; }
            /// <summary>
            /// The repository's entries report the name given to Add as their AttendeeID, not this
            /// host name, as the Spies assertion shows.
            /// </summary>
            public string AttendeeID => HostName;
            public string HostName { get; }
            public bool IsSpy { get; }
            public void MemberJoined(string member, string machine) { }
            public void MemberExited(string member, string machine) { }
            public void MessageReceived(string member, ICommDevice dev, string msg, int n, string s1, string s2) { }
            public void MessageSent(string member, ICommDevice dev, string cmd) { }
            public void ControlGained(string member, string machine, ICommDevice dev) { }
            public void ControlLost(string member, string machine, ICommDevice dev) { }
            public void DeviceListChanged(ICommDevice dev, DeviceListChangeReason reason) { }
            public void FWUpdateProgress(string member, ICommDevice dev, string status, int pecentDone, RemotingException error) { }
        }

        private static InstrumentSkin Skin(string name, uint typeCode, InstrumentFamily family)
        {
            var ds = new DSInstrumentSkin();
            // A one-row DSInstrumentSkin with the given name, family and type code, 38400 baud and
            // the StxEtx protocol. The baud and protocol positions match the ones read back in
            // SkinFileGivesTheInstrumentSkinWithItsParameters.
            return new InstrumentSkin(ds.InstrumentSkin.AddInstrumentSkinRow(name, "Contoso", (int)family, 1, typeCode, "", "Asm", "Asm.Reader",
                38400, true, (int)CommunicationProtocol.StxEtx, "", 0, 1));
        }

        /// <summary>
        /// Polls the condition until it holds or the given seconds have passed.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            // Returns without failing when time runs out, so the asserts that follow decide, and a
            // missed condition shows as a wrong value rather than a hang.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(20);
        }

        [Fact]
        public void UsbConnectionFramesTheCommandAndStitchesTheFramedReply()
        {
            var factory = new FakeUsbPortFactory();
            // Only the exact framed query "\x02?\x03" gets a reply, split into two fragments so
            // that STX and ETX arrive in different reads.
            factory.Port.Answer = m => m == "\x02?\x03" ? new[] { "\x02+\rPara", "digm\x03" } : new string[0];
            var conn = new UsbConnection("SN1", factory);
            var received = new List<string>();
            conn.MessageReceived += m => { lock (received) received.Add(m); };
            conn.Open();
            try
            {
                // The 1 is the number of responses to wait for, as the serial dialog test shows
                // through StartReceiving.
                conn.Send("?", 1, 5);
                WaitFor(() => !conn.Active);

                Assert.Equal(new[] { "\x02?\x03" }, factory.Port.Written);
                // The two fragments reach MessageReceived once, joined, with STX and ETX removed.
                Assert.Equal(new[] { "+\rParadigm" }, received);
            }
            finally
            {
                conn.Close();
            }
        }

        [Fact]
        public void UsbConnectionReportsATimeOutWhenTheInstrumentStaysSilent()
        {
            var factory = new FakeUsbPortFactory();
            var conn = new UsbConnection("SN1", factory);
            var received = new List<string>();
            conn.MessageReceived += m => { lock (received) received.Add(m); };
            conn.Open();
            try
            {
                // With no answer queued and 0 as the last argument, the time-out arrives as an
                // ordinary message with an error text and not as an exception.
                conn.Send("READ", 1, 0);
                WaitFor(() => !conn.Active);

                Assert.Equal(new[] { "- Communication Error: Time out" }, received);
            }
            finally
            {
                conn.Close();
            }
        }

        [Fact]
        public void UsbPicUploadSendsTheEndCommandAndReportsCompletionAfterTheLastLine()
        {
            var factory = new FakeUsbPortFactory();
            // Every written frame is acknowledged with "\x02+\x03", so each line is accepted.
            factory.Port.Answer = m => new[] { "\x02+\x03" };
            var conn = new UsbConnection("SN1", factory);
            var progress = new List<int>();
            // An error is recorded as -1 so that the wait below also ends on failure, and the
            // asserted sequence then shows where it stopped.
            conn.UpdateInProgress += (status, percent, error) => { lock (progress) progress.Add(error == null ? percent : -1); };
            conn.Open();
            try
            {
                // A tenth of this file is two bytes, so every line, the last one too, finishes a
                // progress step.
                conn.UploadFile(FWTypes.PIC, new MemoryStream(Encoding.ASCII.GetBytes(":10000000FF\r\n:00000001FF\r\n")));
                WaitFor(() => { lock (progress) return progress.Contains(100) || progress.Contains(-1); });

                // The upload starts with PICUP2, sends each line framed without its CR LF, and
                // closes with "\rend" after the last line.
                Assert.Equal(new[] { "\x02PICUP2\x03", "\x02:10000000FF\x03", "\x02:00000001FF\x03", "\x02\rend\x03" }, factory.Port.Written);
                lock (progress)
                    Assert.Equal(new[] { 10, 20, 100 }, progress);
            }
            finally
            {
                conn.Close();
            }
        }

        [Fact]
        public void MessageStitcherJoinsFragmentsAndSplitsSeveralFrames()
        {
            var messages = new List<string>();
            // Holds a partial frame between calls, so the same builder must be passed for every
            // fragment of one stream.
            var resp = new StringBuilder();

            MessageStitcher.ProcessMessage("\u0002AB", resp, messages.Add);
            // This fragment completes ABCD and also carries a whole second frame, so one call can
            // report two messages.
            MessageStitcher.ProcessMessage("CD\u0003\u0002EF\u0003", resp, messages.Add);

            Assert.Equal(new[] { "ABCD", "EF" }, messages);
            Assert.Equal(0, resp.Length);
        }

        [Fact]
        public void MessageStitcherReportsDataLossForAnEtxWithoutStx()
        {
            var messages = new List<string>();

            // The ETX comes with no STX in the builder, so a single data-loss message is reported,
            // and the trailing "age" produces nothing.
            MessageStitcher.ProcessMessage("Mess\u0003age", new StringBuilder(), messages.Add);

            Assert.Equal(new[] { "- Communication error: Data loss!" }, messages);
        }

        [Fact]
        public void StxEtxDialogSendsFramedCommandsAndDeliversUnframedResponses()
        {
            var port = new FakeSerialPort();
            var receiver = new FakeReceiver();
            var dev = new CommDevice(new ConnectablePort("COM7"));
            // The receiver is passed in, so the test delivers responses itself instead of a port
            // thread doing it.
            var dlg = SerialStxEtxDialog.Generate(port, "att", dev, receiver);
            var received = new List<Tuple<string, int, string>>();
            dlg.MessageReceived += (d, msg, err, descr, src) => received.Add(Tuple.Create(msg, err, descr));

            // Sent framed as "\x02T\x03". The first delivery has STX and a trailing space stripped
            // (error 0, no description). The error delivery gives an empty message, -1 and the
            // error text as description.
            dlg.SendCommand("att", "T", 1, 5);
            receiver.Deliver("\x02RESULT 42 ", false);
            receiver.Deliver("Timeout", true);

            Assert.Equal(new[] { "\x02T\x03" }, port.Written);
            Assert.Equal(1, receiver.Expected);
            Assert.Equal(Tuple.Create("RESULT 42", 0, ""), received[0]);
            Assert.Equal(Tuple.Create("", -1, "Timeout"), received[1]);
            // The device is still Busy after the send, even with both deliveries made.
            Assert.Equal(DeviceStates.Busy, dev.State);
        }

        [Fact]
        public void StxEtxDialogRejectsACommandThatIsNotAcknowledged()
        {
            // With a "-" acknowledge, SendCommand throws and Expected remains 0.
            var port = new FakeSerialPort { Ack = "\x02-" };
            var receiver = new FakeReceiver();
            var dlg = SerialStxEtxDialog.Generate(port, "att", new CommDevice(new ConnectablePort("COM8")), receiver);

            Assert.ThrowsAny<Exception>(() => dlg.SendCommand("att", "T", 1, 5));
            Assert.Equal(0, receiver.Expected);
        }

        [Fact]
        public void SimulationDialogReplaysTheRecordedResponsesOfAMatchingCommand()
        {
            var ds = new System.Data.DataSet();
            ds.Tables.Add("Session");
            var messages = ds.Tables.Add("Messages");
            messages.Columns.Add("Index", typeof(int));
            messages.Columns.Add("Type", typeof(MessageType));
            messages.Columns.Add("Text", typeof(string));
            messages.Rows.Add(0, MessageType.Send, "GETTEMP");
            messages.Rows.Add(1, MessageType.Receive, "+ 25.0");
            // The Messages table (Index, Type, Text) is the recorded session: a sent command
            // followed by the reply it got.
            var dlg = new SimulationDialog("att", new CommDevice(new ConnectablePort("n/a", "n/a")));
            dlg.SetSessionMessages = ds;
            dlg.StartSession(1);
            var received = new List<string>();
            // Replies come in asynchronously, so the list is locked and polled.
            dlg.MessageReceived += (d, msg, err, descr, src) => { lock (received) received.Add(msg); };

            // A command absent from the recording throws instead of being answered.
            Assert.ThrowsAny<Exception>(() => dlg.SendCommand("att", "OTHER", 1, 5));
            messages.Rows.Add(0, MessageType.Send, "GETTEMP");
            dlg.SendCommand("att", "GETTEMP", 1, 5);
            WaitFor(() => { lock (received) return received.Count > 0; });

            Assert.Equal(new[] { "+ 25.0" }, received);
        }

        [Fact]
        public void DeviceListInstallsInstrumentsAndFindsThemByPortAndSerial()
        {
            var list = CommDevicesList.Generate();
            var port = new ConnectablePort("COM3");
            var skin = Skin("Paradigm", 25087, InstrumentFamily.Paradigm);

            // The device takes the skin name as its alias. The second install of the same skin has
            // no port and comes up Offline. The bare CommDevice added on the same port makes three
            // entries, while GetDeviceOnPort still returns the installed one.
            var dev = list.InstallInstrument(skin, port, "4711");
            var again = list.InstallInstrument(skin, ConnectablePort.NotAvailable, "4712");
            list.Add(new CommDevice(port));

            Assert.Equal(3, list.Count);
            Assert.Equal("Paradigm", dev.Alias);
            Assert.Same(dev, list.GetDeviceOnPort(port));
            Assert.Same(dev, list.GetDevice("Paradigm", "4711", false));
            Assert.Equal(DeviceStates.Offline, again.State);
            // HasDeviceOnPort compares system port names, so the test passes port.SystemName; a
            // name with no device gives false.
            Assert.True(list.HasDeviceOnPort(port.SystemName));
            Assert.False(list.HasDeviceOnPort("\\\\.\\COM4"));
        }

        [Fact]
        public void SkinFileGivesTheInstrumentSkinWithItsParameters()
        {
            var file = Path.GetTempFileName();
            try
            {
                var written = new DSInstrumentSkin();
                var row = written.InstrumentSkin.AddInstrumentSkinRow("SpectraMax Paradigm", "Contoso", (int)InstrumentFamily.Paradigm, 1, 25087, "",
                    "Asm", "Asm.Reader", 9600, false, (int)CommunicationProtocol.ASTM, "", 0, 1);
                // A Gain parameter of type System.Int32 with legal values "1|2|4", tied to the
                // skin row through InstrumentSkin_Id; after the XML round trip they come back as
                // the integers 1, 2 and 4.
                written.Parameter.Rows.Add("Gain", "GainText", "System.Int32", "2", "1|2|4", 0.0, 0.0, 0.0, row["InstrumentSkin_Id"]);
                written.WriteXml(file);
                var read = new DSInstrumentSkin();
                read.ReadXml(file);

                var skin = new InstrumentSkin((DSInstrumentSkin.InstrumentSkinRow)read.InstrumentSkin.Rows[0]);

                Assert.Equal("SpectraMax Paradigm", skin.Name);
                Assert.Equal("SpectraMax Paradigm", skin.DefaultName);
                Assert.Equal(25087u, skin.TypeCode);
                Assert.Equal(9600, skin.SerialBaudRate);
                Assert.Equal(CommunicationProtocol.ASTM, skin.Protocol);
                Assert.Equal(new object[] { 1, 2, 4 }, skin.Parameters.Single().LegalValues.Cast<object>());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void InstrumentConfigurationGivesTheSerialNumberByFamily()
        {
            // The configuration is split on carriage returns, and here the serial number is the
            // fifth field with its trailing space trimmed and leading zeros kept. The one-line
            // configuration gives "1", and an unknown one gives an empty string.
            Assert.Equal("00047", InstrumentCreator.GetSNFromConfig("+\rContoso Instruments SpectraMax Paradigm\rV1.2 b39\r25087\r00047 \rDevice Code: 25087"));
            Assert.Equal("1", InstrumentCreator.GetSNFromConfig("LLD Unit V1.0"));
            Assert.Equal("", InstrumentCreator.GetSNFromConfig("+\rUnknown\rV1"));
            // A type code field that is no number yields no skin; the creator is pointed at a new,
            // nonexistent temporary folder.
            Assert.Null(new InstrumentCreator(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).GetSkinWithConfig("+\rContoso Paradigm\rV1\rnot a number"));
        }

        [Fact]
        public void UsbDummyConfigReadsDeviceAndSerialNumberFromTheUsbSerial()
        {
            // The dummy configuration is carriage-return separated too, and for this USB serial
            // its fourth and fifth fields hold 161 and 47.
            var config = UsbDummyConfig.CreateDummyConfig("00A1002F");

            Assert.Equal("161", config.Split('\r')[3]);
            Assert.Equal("47", config.Split('\r')[4]);
        }

        [Fact]
        public void ListenerLogParserPlaysBackTheLoggedResponsesOfACommand()
        {
            var file = Path.GetTempFileName();
            // S lines are sent commands and R lines are responses; a line with neither prefix
            // continues the previous response and is joined to it with a carriage return.
            File.WriteAllLines(file, new[]
            {
                "[S01.02.2020 10:00:00] ?",
                "[R01.02.2020 10:00:01] +",
                "Paradigm",
                "[S01.02.2020 10:00:02] READ",
                "[R01.02.2020 10:00:03] + 1",
                "[S01.02.2020 10:00:04] READ",
                "[R01.02.2020 10:00:05] + 2",
            });
            try
            {
                var parser = new ListenerLogParser(file);

                Assert.Equal(new[] { "+\rParadigm" }, parser.GetResponseOn(new DeviceCommand("?", 1, 5), false).Responses);
                // With true, each call takes the next logged response of a repeated command, so
                // two READs give "+ 1" and then "+ 2". A READ asking for two responses gets the
                // shared Rejected instance.
                Assert.Equal("+ 1", parser.GetResponseOn(new DeviceCommand("READ", 1, 5), true).Responses.Single());
                Assert.Equal("+ 2", parser.GetResponseOn(new DeviceCommand("READ", 1, 5), true).Responses.Single());
                Assert.Same(DeviceCommand.Rejected, parser.GetResponseOn(new DeviceCommand("READ", 2, 5), false));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DetectionWithoutInstrumentsLeavesTheDeviceListEmpty()
        {
            var list = CommDevicesList.Generate();
            // Both factories return null, so no actor service or event receiver exists during the
            // poll.
            var detector = CommDeviceDetector.Generate(list, (Func<IActorService>)(() => null), (Func<string, IInstrumentEventReceiver>)(id => null));
            var changes = 0;
            detector.DeviceListChanged += (s, e) => changes++;

            // No network discovery here: it would send UDP probes off this machine.
            detector.ForcePollRoundtrip(DeviceListTypes.ExcludeNET);

            // The forced round finishes inside ForcePollRoundtrip: nothing was added, no change
            // event fired and polling has stopped.
            Assert.Equal(0, list.Count);
            Assert.Equal(0, changes);
            Assert.False(detector.IsPolling);
        }

        [Fact]
        public void FirmwarePackageUnpacksAndChecksTheTransferredFile()
        {
            var content = Encoding.ASCII.GetBytes(":10000000FF\r\n:00000001FF\r\n");
            var packed = new MemoryStream();
            // Disposing the GZipStream writes the end of the compressed data, and leaveOpen true
            // keeps packed usable for ToArray.
            using (var zip = new GZipStream(packed, CompressionMode.Compress, true))
                zip.Write(content, 0, content.Length);
            // The hash is taken over the uncompressed content, which is what the package compares
            // against after unpacking.
            var hash = ServerConfig.CalculateCertificate(new MemoryStream(content));

            var package = new FWUpdatePackage(FWTypes.PIC, new MemoryStream(packed.ToArray()), hash, content.Length);

            Assert.Equal(FWTypes.PIC, package.UpdateType);
            Assert.Equal(content, ((MemoryStream)package.UpdateStream).ToArray());
            // The unpacked stream comes back rewound to 0, ready to be read from its start.
            Assert.Equal(0, package.UpdateStream.Position);
            Assert.Throws<RemotingException>(() => new FWUpdatePackage(FWTypes.PIC, new MemoryStream(packed.ToArray()), new byte[16], content.Length));
        }

        [Fact]
        public void AttendeeRepositoryKeepsTheFirstRegistrationAndListsSpiesApart()
        {
            var repository = AttendeeRepository.Generate();
            var reader = new FakeAttendee("PC1", false);

            // A second Add under an existing name returns the first entry and keeps the first
            // attendee; spies are kept in their own list.
            var added = repository.Add("Reader", reader);
            var second = repository.Add("Reader", new FakeAttendee("PC2", true));
            repository.Add("Spy", new FakeAttendee("PC3", true));

            Assert.Same(added, second);
            Assert.Same(reader, repository["Reader"].RemotingAttendee);
            Assert.Equal(new[] { "Spy" }, repository.Spies.Select(a => a.AttendeeID));
            // Only an attendee was registered for Reader, no dialog.
            Assert.False(repository.ContainsDialog("Reader"));
            repository.Remove("Spy");
            Assert.Empty(repository.Spies);
            Assert.Equal(new[] { "Reader" }, repository.Attendees.Select(a => a.AttendeeID));
        }

        /// <summary>
        /// Writes the config of a host that runs the routing actor and returns its path.
        /// </summary>
        private static string WriteRoutingHostConfig()
        {
            // A unique name per call, so the two host tests never share a file.
            var configFile = Path.Combine(Path.GetTempPath(), "ApexRemotingTests-" + Guid.NewGuid() + ".config");
            // Both startups use the routing actor class, actor name and actor port 8093. Asks time
            // out after 5000 ms, and Akka logs warnings and worse only.
            File.WriteAllText(configFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""akka"" type=""Akka.Configuration.Hocon.AkkaConfigurationSection, Akka"" />
    <section name=""startups"" type=""Gimli.Shared.Actors.AppStarter.StartupConfigurationHandler, Gimli.Shared.Actors.Messages"" />
  </configSections>
  <appSettings>
    <add key=""moldevhost:ActorSystemName"" value=""ApexRemotingTests"" />
    <add key=""moldevhost:ActorAskTimeOutMilliseconds"" value=""5000"" />
  </appSettings>
  <startups>
    <startup name=""RemoteInstrumentService"" startWithActor=""true"" actorName=""ApexRemotingTests"" actorPort=""8093"" actorClass=""Apex.Remoting.Actors.RemoteInstrumentServiceRoutingActor, Apex.Remoting"" initAS=""true"" />
    <startup name=""CommServerMain"" startWithActor=""true"" actorName=""ApexRemotingTests"" actorPort=""8093"" actorClass=""Apex.Remoting.Actors.RemoteInstrumentServiceRoutingActor, Apex.Remoting"" initAS=""true"" />
  </startups>
  <akka>
    <hocon><![CDATA[
      akka.loglevel = WARNING
      akka.actor.deployment {
        /RemoteInstrumentServiceRoutingActor { create-local = ""Apex.Remoting.Actors.RemoteInstrumentServiceRoutingActor, Apex.Remoting"" }
      }
    ]]></hocon>
  </akka>
</configuration>");
            return configFile;
        }

        [Fact]
        public void ActorHostStartsTheRoutingActorWhichInitializesAndAnswersStatusQueries()
        {
            var configFile = WriteRoutingHostConfig();
            var state = new ActorsystemOverallState { ServiceId = ActorServiceKey.RemoteInstrumentService };
            // The container hands out the test's own state object, so the host's init progress
            // shows in state.InitState and InitLevel.
            var host = new GimliActorHost(c => c.Register(Component.For<IActorsystemOverallState>().Instance(state)), configFile);
            var configuration = RemoteActorConfiguration.Instance.ServiceConfigurations[ActorServiceKey.RemoteInstrumentService];
            host.Start(configuration, true);
            var service = host.Container.Resolve<IActorService>();
            try
            {
                // Covers initialization that may still run after Start returns; the router is
                // asked only once it has succeeded.
                WaitFor(() => state.InitState == InitFinishedState.FinishedWithSuccess);
                var router = service.Get<RemoteInstrumentServiceRoutingActor>();

                var initialized = router.Ask<GimliResponse>(new IsServiceInitializedMessage().CreateRequestMessage(), 10000).Result;
                // The init query succeeds, while an empty MessageTarget is refused with Failure
                // and "Invalid message target.".
                var status = router.Ask<GimliResponse>(new GetStatusWithTimeoutMessage { MessageTarget = "" }.CreateRequestMessage(), 10000).Result;

                Assert.Equal("RemoteInstrumentServiceRoutingActor", configuration.TopLevelRouter);
                Assert.Equal(InitLevel.L2_ProxysLive, state.InitLevel);
                Assert.Equal(ResultStatusEnum.Ok, initialized.ResponseStatus);
                Assert.Equal(ResultStatusEnum.Failure, status.ResponseStatus);
                Assert.Equal("Invalid message target.", status.Error.Message);
            }
            finally
            {
                // Runs even when an assertion fails, so the actor system is shut down before its
                // config file is deleted.
                service.ShutDown();
                File.Delete(configFile);
            }
        }

        [Fact]
        public void RetakeControlNoticeReachesTheReceiverOfEveryListener()
        {
            var configFile = WriteRoutingHostConfig();
            var state = new ActorsystemOverallState { ServiceId = ActorServiceKey.RemoteInstrumentService };
            var host = new GimliActorHost(c => c.Register(Component.For<IActorsystemOverallState>().Instance(state)), configFile);
            host.Start(RemoteActorConfiguration.Instance.ServiceConfigurations[ActorServiceKey.RemoteInstrumentService], true);
            var service = host.Container.Resolve<IActorService>();
            try
            {
                WaitFor(() => state.InitState == InitFinishedState.FinishedWithSuccess);
                var router = service.Get<RemoteInstrumentServiceRoutingActor>();
                // Many listeners at once, so a notice dropped by a client stopped too early shows
                // whatever the thread timing.
                var retaken = 0;
                // All receivers are told before any notice, and messages from one sender to one
                // actor keep their order, so each listener is registered before its notice
                // arrives.
                for (var i = 0; i < 100; i++)
                    router.Tell(new ReceiverMessage { EventlistenerId = "Listener" + i, Receiver = new InstrumentEventReceiver { RetakeControlEventHandler = () => Interlocked.Increment(ref retaken) } });

                for (var i = 0; i < 100; i++)
                    router.Tell(new NotifyRetakeControl { EventlistenerId = "Listener" + i }.CreateRequestMessage());

                // Waits five seconds at most, and the assert then shows how many of the 100
                // notices arrived.
                WaitFor(() => retaken == 100, 5);
                Assert.Equal(100, retaken);
            }
            finally
            {
                service.ShutDown();
                File.Delete(configFile);
            }
        }
    }
}
