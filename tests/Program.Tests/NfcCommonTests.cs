/*
 * Drives the NFC tag manipulator and connector through an ICommServer built in-process from a
 * RealProxy. The proxy records the devices it is asked to control and the commands it is sent. It
 * answers a command by calling MessageReceived on the attendee that joined, and the code under
 * test takes that call as the reply. The tests cover which device gets taken over, the command
 * text for reading, writing, erasing and locking, how reply text maps to a status, and the busy
 * and no-reply cases.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Apex.Remoting;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Common.TagConnecting;
using Xunit;

namespace Program.Tests
{
    public class NfcCommonTests
    {
        /// <summary>A comm server that records the calls and answers each command at once with Reply's text (null: no answer).</summary>
        private class FakeServer : RealProxy
        {
            /// <summary>
            /// Set by Join. SendCommand sends its replies here, so a reply before any Join would
            /// meet a null field.
            /// </summary>
            private ICommAttendee mAttendee;
            public ICommDevice[] Devices = new ICommDevice[0];
            public readonly List<ICommDevice> Gained = new List<ICommDevice>();
            public readonly List<string> Sent = new List<string>();
            public Func<string, string> Reply = cmd => null;

            public FakeServer() : base(typeof(ICommServer)) { }

            public ICommServer Server => (ICommServer)GetTransparentProxy();

            /// <summary>
            /// Dispatches on the method name; a property read arrives as "get_" plus the name. Any
            /// other method does nothing and returns null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                switch (call.MethodName)
                {
                    case "Join": mAttendee = (ICommAttendee)call.Args[1]; break;
                    case "get_Devices": result = Devices; break;
                    case "GainControl": Gained.Add((ICommDevice)call.Args[1]); break;
                    case "SendCommand":
                        var cmd = (string)call.Args[1];
                        Sent.Add(cmd);
                        var reply = Reply(cmd);
                        // The reply is delivered synchronously inside SendCommand, before the call
                        // returns to the code under test.
                        if (reply != null) mAttendee.MessageReceived("server", null, reply, 0, "", "");
                        break;
                }
                // Built on the call's own context; the result is null for the void methods and for
                // any name not handled.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private class FakeDevice : ICommDevice
        {
            private readonly string mText;
            public FakeDevice(string text, DeviceStates state) { mText = text; State = state; }
            public string Type => mText;
            public string Port => "COM1";
            public string SerialNr => "1";
            public string Guid => "";
            public DeviceStates State { get; }
            public bool CanListen => true;
            public string Alias { get; set; }
            public bool IsBusy => false;
            public string ToPreviewString() => mText;
            public bool RawAccess => false;
            public string ToShortDetailedString() => mText;
            /// <summary>
            /// Returns the device text; the module-name test compares the gained device through
            /// ToString.
            /// </summary>
            public override string ToString() => mText;
        }

        [Fact]
        public void ConnectorTakesControlOfTheMatchingOfflineModule()
        {
            // Of the three devices only the last is both offline and named like the module. The
            // online module and the offline "reader" are passed over.
            var nfc = new FakeDevice("Sangoma nfc 1", DeviceStates.Offline);
            var fake = new FakeServer { Devices = new ICommDevice[] { new FakeDevice("Sangoma nfc 2", DeviceStates.Online), new FakeDevice("reader", DeviceStates.Offline), nfc } };

            var manip = StrTagManipulatorFactory.GenerateStrTagManip(null, fake.Server, null);

            Assert.Equal(new ICommDevice[] { nfc }, fake.Gained);
            Assert.True(((StrTagManipulator)manip).IsConnected());

            // A module name must match the device text exactly.
            var named = new FakeServer { Devices = new ICommDevice[] { nfc, new FakeDevice("Sangoma nfc 3", DeviceStates.Offline) } };
            // "Sangoma nfc 1" is offline too, but only the device named in the call is taken.
            TagConnectorFactory.GenerateNfcConnector(named.Server, "Sangoma nfc 3");
            Assert.Equal("Sangoma nfc 3", named.Gained[0].ToString());
            Assert.Single(named.Gained);

            var none = new FakeServer();
            // With no devices the connector is still built but stays unconnected; a null server
            // throws ArgumentNullException instead.
            Assert.False(((TagConnector)TagConnectorFactory.GenerateNfcConnector(none.Server)).Connected);
            Assert.Throws<ArgumentNullException>(() => TagConnectorFactory.GenerateNfcConnector(null));
        }

        [Fact]
        public void ReadTagDataSendsTagInfoThenReadAndParsesTheUid()
        {
            // Commands starting with TI get a UID reply; every other command gets tag text. Both
            // replies are padded with trailing NULs, and the tag reply has no line break, yet the
            // tag comes back without padding.
            var fake = new FakeServer { Reply = cmd => cmd.StartsWith("TI") ? "UID: 04A1B2C3 ATQA: 0044\r\n\0\0" : "3#http://lab\0\0" };
            var stops = 0;
            // The callback counts how often the manipulator stops the terminal.
            var manip = StrTagManipulator.Generate(fake.Server, () => stops++);

            var tag = manip.ReadTagData(NfcAntenna.B, out var status, out var uid);

            Assert.Equal("3#http://lab", tag);
            Assert.Equal("04A1B2C3", uid);
            Assert.Equal(NfcResponseStatus.Ok, status);
            // Antenna B goes out as 2 in both commands, and RT follows only after TI has returned
            // a UID.
            Assert.Equal(new[] { "TI 2:", "RT 2:1," }, fake.Sent);
            // A read on antenna B stops the terminal once. IsActive is false again after the read.
            Assert.Equal(1, stops);
            Assert.False(manip.IsActive);
        }

        [Fact]
        public void ReadTagDataWithoutUidReadsNoData()
        {
            // Every command is answered with NT, so the TI step finds no tag.
            var fake = new FakeServer { Reply = cmd => "NT\r\n" };
            var stops = 0;
            var manip = StrTagManipulator.Generate(fake.Server, () => stops++);

            var tag = manip.ReadTagData(NfcAntenna.A, out var status, out var uid);

            Assert.Equal("", tag);
            Assert.Equal("", uid);
            Assert.Equal(NfcResponseStatus.Nt, status);
            // After NT no RT is sent, and both the tag and the UID come back empty. Antenna A goes
            // out as 1.
            Assert.Equal(new[] { "TI 1:" }, fake.Sent);
            // Antenna A is the terminal's own antenna, so the terminal is not stopped.
            Assert.Equal(0, stops);
        }

        [Fact]
        public void WriteEraseAndLockSendTheirCommandsAndMapTheReplies()
        {
            // WT is answered OK, ET is answered PE, and any other command, here LT, is answered
            // IP.
            var fake = new FakeServer { Reply = cmd => cmd.StartsWith("WT") ? "OK\r\n" : cmd.StartsWith("ET") ? "PE\r\n" : "IP\r\n" };
            var manip = StrTagManipulator.Generate(fake.Server, null);

            manip.WriteTagData(NfcAntenna.C, "abc", out var written);
            manip.EraseTagData(NfcAntenna.C, out var erased);
            manip.LockTagData(NfcAntenna.C, out var locked);

            // Antenna C goes out as 3. The write carries "1," before the text, while erase and
            // lock carry no data.
            Assert.Equal(new[] { "WT 3:1,abc", "ET 3:", "LT 3:" }, fake.Sent);
            Assert.Equal(NfcResponseStatus.Ok, written);
            Assert.Equal(NfcResponseStatus.Pe, erased);
            Assert.Equal(NfcResponseStatus.Ip, locked);
        }

        [Fact]
        public void WriteTagDataSendsBracesInTheTagTextUnchanged()
        {
            var fake = new FakeServer { Reply = cmd => "OK\r\n" };
            var manip = StrTagManipulator.Generate(fake.Server, null);

            manip.WriteTagData(NfcAntenna.C, "{x}{{y}}", out var status);

            // Single and doubled braces reach the command exactly as written.
            Assert.Equal(new[] { "WT 3:1,{x}{{y}}" }, fake.Sent);
            Assert.Equal(NfcResponseStatus.Ok, status);
        }

        [Fact]
        public void NoReplyOrABusyManipulatorGivesBu()
        {
            // Reply keeps its default of null, so the server never answers.
            var fake = new FakeServer();
            var manip = StrTagManipulator.Generate(fake.Server, null);

            manip.WriteTagData(NfcAntenna.B, "abc", out var status);
            // With no reply the status is Bu.
            Assert.Equal(NfcResponseStatus.Bu, status);

            // While IsActive is set, the read returns an empty string and Bu without sending
            // anything, so Sent still holds only the write.
            manip.IsActive = true;
            Assert.Equal("", manip.ReadTagData(NfcAntenna.A, out status, out _));
            Assert.Equal(NfcResponseStatus.Bu, status);
            Assert.Equal(new[] { "WT 2:1,abc" }, fake.Sent);
        }

        [Fact]
        public void OnlyExactStatusRepliesMapToAStatusCode()
        {
            var connector = TagConnectorFactory.GenerateNfcConnector(new FakeServer().Server);

            // "NT" followed by CR LF maps to Nt. The mapping succeeds, and the connector's Status
            // takes the value too.
            connector.Result = "NT\r\n";
            var data = connector.MapResponseToStatusCode();
            Assert.True(data.Success);
            Assert.Equal(NfcResponseStatus.Nt, data.StatusCode);
            Assert.Equal(NfcResponseStatus.Nt, connector.Status);

            // Bare "NT" without the line end fails to map, and the text comes back in Result.
            // connector.Status keeps Nt from the earlier mapping.
            connector.Result = "NT";
            data = connector.MapResponseToStatusCode();
            Assert.False(data.Success);
            Assert.Equal("NT", data.Result);
            Assert.Equal(NfcResponseStatus.Nt, connector.Status);
        }
    }
}
