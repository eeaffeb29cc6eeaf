/*
 * Tests the layer above the tag reader. A terminal manager polls for tags and raises one event per
 * tag kind. A filter position manager reads filter and slide tags and rewrites a slide tag that
 * disagrees with the filters read. The file also covers the slide integrity check, the
 * antenna-to-slide mappers, and the instrument connector and reader that answer position requests.
 * FakeReader supplies tag text per antenna and logs calls, and a RealProxy-based server records
 * devices and commands. FilterTag and SlideTag build tag text with the library's own encoders, so
 * what the code under test decodes is what the test chose.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Apex.Remoting;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Basic.StrTagConverting;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Common.TagConnecting;
using GALRARIX.Nfc.Operation.FilterPosMngmnt;
using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;
using GALRARIX.Nfc.Operation.NfcTerminal;
using Gimli.Instrument;
using Gimli.Operation.Reading;
using Xunit;

namespace Program.Tests
{
    public class NfcTagHandlingTests
    {
        /// <summary>A tag reader whose antennas hold what Tags gives; it records every call.</summary>
        private class FakeReader : IStrTagManipulator
        {
            /// <summary>
            /// Gives the tag text, status and UID for each antenna, and tests swap it to change
            /// what the reader holds. By default there is no tag: empty text, Nt and an empty UID.
            /// </summary>
            public Func<NfcAntenna, (string tag, NfcResponseStatus status, string uid)> Tags = a => ("", NfcResponseStatus.Nt, "");
            public readonly List<string> Calls = new List<string>();

            public bool IsActive { get; set; }
            public Action StopNfcTerminal { get; set; }

            public string ReadTagData(NfcAntenna antenna, out NfcResponseStatus statusCode, out string uid)
            {
                // The read is logged as the antenna's enum number under a lock, because in the
                // polling test reads come from the terminal's worker thread.
                lock (Calls) Calls.Add($"read {(int)antenna}");
                var t = Tags(antenna);
                statusCode = t.status;
                uid = t.uid;
                return t.tag;
            }

            public void EraseTagData(NfcAntenna antenna, out NfcResponseStatus statusCode)
            {
                Calls.Add($"erase {(int)antenna}");
                statusCode = NfcResponseStatus.Ok;
            }

            public void WriteTagData(NfcAntenna antenna, string tag, out NfcResponseStatus statusCode)
            {
                Calls.Add($"write {(int)antenna} {tag}");
                statusCode = NfcResponseStatus.Ok;
            }

            public void LockTagData(NfcAntenna antenna, out NfcResponseStatus statusCode)
            {
                statusCode = NfcResponseStatus.Ok;
            }
        }

        /// <summary>A comm server holding one instrument; it records the commands sent.</summary>
        private class FakeServer : RealProxy
        {
            public ICommDevice[] Devices = new ICommDevice[0];
            public readonly List<ICommDevice> Gained = new List<ICommDevice>();
            public readonly List<string> Sent = new List<string>();

            public FakeServer() : base(typeof(ICommServer)) { }

            public ICommServer Server => (ICommServer)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                switch (call.MethodName)
                {
                    case "get_Devices": result = Devices; break;
                    case "GainControl": Gained.Add((ICommDevice)call.Args[1]); break;
                    // Logged under a lock, since commands may be sent from the connector's own
                    // thread.
                    case "SendCommand": lock (Sent) Sent.Add((string)call.Args[1]); break;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private class FakeDevice : ICommDevice
        {
            public FakeDevice(string type, DeviceStates state) { Type = type; State = state; }
            public string Type { get; }
            public string Port => "COM1";
            public string SerialNr => "1";
            public string Guid => "";
            public DeviceStates State { get; }
            public bool CanListen => true;
            public string Alias { get; set; }
            public bool IsBusy => false;
            public string ToPreviewString() => Type;
            public bool RawAccess => false;
            public string ToShortDetailedString() => Type;
        }

        private static string FilterTag(int id)
        {
            // A valid filter named FITC, with the given id and 485 in the central wavelength of
            // its first band, encoded by FilterStrTagConverter.
            var filter = new FilterTagData { FilterId = id, Name = "FITC", Type = 1, IsValid = true };
            filter.Band[0].CentralWavelengthOrTransition = 485;
            return FilterStrTagConverter.Generate().ToEncodedString(filter);
        }

        private static string SlideTag(params int[] filterIds)
        {
            var slide = new SliderTagData { No = 1, Name = "EX1", IsValid = true };
            // The ids fill the slide's filter slots from index 0, and the slots after them keep
            // their defaults.
            for (int n = 0; n < filterIds.Length; n++)
                slide.Filter[n].FilterId = filterIds[n];
            return slide.ToEncodedString();
        }

        [Fact]
        public void TerminalReportsATagOnceUntilTheReaderReadsEmpty()
        {
            // Every antenna holds the same filter tag, id 0x123, with UID 04A1.
            var reader = new FakeReader { Tags = a => (FilterTag(0x123), NfcResponseStatus.Ok, "04A1") };
            var terminal = (NfcTerminalMngr)NfcTerminalMngr.Generate(reader, false);
            var filters = new List<FilterTagReadEventArgs>();
            var types = new List<TagType>();
            terminal.FilterTagRead += (s, e) => filters.Add(e);
            terminal.TagRead += (s, e) => types.Add(e.TagType);

            // The first read finds a new tag, raises FilterTagRead and TagRead once each, and
            // returns 3000. The second read sees the same tag, raises nothing and returns 1000.
            Assert.Equal(3000, terminal.ReadTagAndNotifyOnSucces());
            Assert.Equal(1000, terminal.ReadTagAndNotifyOnSucces());
            Assert.Single(filters);
            Assert.Equal(0x123, filters[0].FilterData.FilterId);
            Assert.Equal("04A1", filters[0].Uid);
            Assert.Equal(TagType.Filter, Assert.Single(types));
            // The terminal reads only antenna 0, which is logged first.
            Assert.Equal("read 0", reader.Calls[0]);

            reader.Tags = a => ("", NfcResponseStatus.Nt, "");
            // An empty read returns 1000 and clears the remembered tag. The same filter tag is
            // then reported again (3000), and filters grows to 2.
            Assert.Equal(1000, terminal.ReadTagAndNotifyOnSucces());
            reader.Tags = a => (FilterTag(0x123), NfcResponseStatus.Ok, "04A1");
            Assert.Equal(3000, terminal.ReadTagAndNotifyOnSucces());
            Assert.Equal(2, filters.Count);
        }

        [Fact]
        public void TerminalRaisesTheEventOfEachTagKind()
        {
            var reader = new FakeReader();
            var terminal = (NfcTerminalMngr)NfcTerminalMngr.Generate(reader, false);
            var seen = new List<string>();
            terminal.SlideTagRead += (s, e) => seen.Add($"slide {e.SlideData.Name}");
            terminal.LinkTagRead += (s, e) => seen.Add($"link {e.LinkData}");
            terminal.UnknownTagRead += (s, e) => seen.Add($"unknown {e.Uid}");

            // A slide tag, a link, undecodable text and a slide tag with status Pe are read in
            // turn. Only the first three raise an event, one each, in that order.
            reader.Tags = a => (SlideTag(5), NfcResponseStatus.Ok, "01");
            terminal.ReadTagAndNotifyOnSucces();
            reader.Tags = a => ("3#http://lab\0", NfcResponseStatus.Ok, "02");
            terminal.ReadTagAndNotifyOnSucces();
            reader.Tags = a => ("%%%", NfcResponseStatus.Ok, "03");
            terminal.ReadTagAndNotifyOnSucces();
            // A reply other than Ok is not decoded.
            reader.Tags = a => (SlideTag(5), NfcResponseStatus.Pe, "04");
            terminal.ReadTagAndNotifyOnSucces();

            Assert.Equal(new[] { "slide EX1", "link http://lab", "unknown 03" }, seen);
        }

        [Fact]
        public void StartedTerminalPollsUntilStopped()
        {
            var reader = new FakeReader { Tags = a => ("3#http://lab", NfcResponseStatus.Ok, "02") };
            var read = new ManualResetEventSlim();
            var terminal = NfcTerminalMngrFactory.GenerateNfcTerminalMngr(reader, false, 10, 10);
            terminal.LinkTagRead += (s, e) => read.Set();

            terminal.Start();
            // Waits up to five seconds for the first link event raised from the polling worker.
            Assert.True(read.Wait(5000));
            terminal.Stop();

            // The worker clears its running flag just after it lets Stop return.
            Assert.True(SpinWait.SpinUntil(() => !terminal.IsNfcPollingRunning, 5000));
        }

        [Fact]
        public void FilterTagIsReadFromTheSlideAntenna()
        {
            var reader = new FakeReader { Tags = a => (FilterTag(0x42), NfcResponseStatus.Ok, "04A1") };
            var mngr = FilterPosMngrFactory.GenerateFilterPosMngr(reader, null);

            // Position 2 is stored at index 1 of GetFilter, so positions count from 1. Slide Ex is
            // read on antenna 1.
            Assert.True(mngr.ReadFilterTag(SlideAntenna.Ex, 2));
            Assert.Equal(0x42, mngr.GetFilter()[1].FilterId);
            Assert.Equal(new[] { "read 1" }, reader.Calls);

            // A cleared tag reads as an empty filter, a failed read empties the position too.
            reader.Tags = a => ("", NfcResponseStatus.Pe, "04A1");
            // An empty Pe read on Em still returns true and leaves FilterId 0 at position 2.
            Assert.True(mngr.ReadFilterTag(SlideAntenna.Em, 2));
            Assert.Equal(0, mngr.GetFilter()[1].FilterId);
            reader.Tags = a => (FilterTag(0x42), NfcResponseStatus.Ok, "04A1");
            mngr.ReadFilterTag(SlideAntenna.Ex, 2);
            reader.Tags = a => ("", NfcResponseStatus.Nt, "");
            // An Nt read returns false, and it too clears the position that held 0x42.
            Assert.False(mngr.ReadFilterTag(SlideAntenna.Ex, 2));
            Assert.Equal(0, mngr.GetFilter()[1].FilterId);

            reader.Calls.Clear();
            // Touch is refused without any call to the reader.
            Assert.False(mngr.ReadFilterTag(SlideAntenna.Touch, 2));
            Assert.Empty(reader.Calls);
        }

        [Fact]
        public void ManagerGivenOnlyAMapperDecodesAFilterTag()
        {
            var reader = new FakeReader { Tags = a => (FilterTag(0x42), NfcResponseStatus.Ok, "04A1") };
            // The mapper is passed in directly, and decoding gives the same 0x42 at position 2 as
            // the factory-built manager.
            var mngr = FilterPosMngrExEm.Generate(reader, GimliAntennaSlideMapperFactory.GenerateGimliAntennaSlideMapper(), null);

            Assert.True(mngr.ReadFilterTag(SlideAntenna.Ex, 2));
            Assert.Equal(0x42, mngr.GetFilter()[1].FilterId);
        }

        [Fact]
        public void SlideTagNotListingTheReadFiltersIsRewritten()
        {
            var reader = new FakeReader { Tags = a => (FilterTag(0x123), NfcResponseStatus.Ok, "04A1") };
            var mngr = FilterPosMngrFactory.GenerateFilterPosMngr(reader, null);
            // Reading a filter on Em at position 1 turns the slide check on.
            mngr.ReadFilterTag(SlideAntenna.Em, 1);
            Assert.True(mngr.IsSlideCheckActive);

            reader.Tags = a => (SlideTag(0x123), NfcResponseStatus.Ok, "05");
            reader.Calls.Clear();
            // The slide tag, read on antenna 2, lists 0x123 in its first slot, which matches
            // position 1. Nothing is rewritten, and the check turns off.
            Assert.True(mngr.ReadSlideTag(SlideAntenna.Em));
            Assert.Equal(new[] { "read 2" }, reader.Calls);
            Assert.False(mngr.IsSlideCheckActive);

            reader.Tags = a => (SlideTag(0x999), NfcResponseStatus.Ok, "05");
            reader.Calls.Clear();
            // The slide tag now lists 0x999 instead. The manager reads, erases and then writes
            // antenna 2, and the written tag decodes to 0x123 in slot 0, keeping the name EX1.
            Assert.True(mngr.ReadSlideTag(SlideAntenna.Em));
            Assert.Equal("erase 2", reader.Calls[1]);
            // Strips the "write 2 " prefix that FakeReader adds, leaving the tag text.
            var written = reader.Calls[2].Substring("write 2 ".Length);
            var rewritten = SliderStrTagConverter.Generate().FromString(written, "");
            Assert.Equal(0x123, rewritten.Filter[0].FilterId);
            Assert.Equal("EX1", rewritten.Name);
        }

        [Fact]
        public void IntegrityCheckListsTheFiltersThatDiffer()
        {
            var checker = (SliderIntegrityChecker)SliderIntegrityCheckerFactory.GenerateSliderIntegrityChecker();
            var slide = new SliderTagData();
            var filters = new FilterTagData[6];
            // The slide and the filters first agree on ids 1 to 6. Index 2 is then set to 0 and
            // index 5 to 9, so InvalidFilters holds those zero-based indices, 2 and 5.
            for (int n = 0; n < 6; n++)
            {
                slide.Filter[n].FilterId = n + 1;
                filters[n] = new FilterTagData { FilterId = n + 1 };
            }
            filters[2].FilterId = 0;
            filters[5].FilterId = 9;

            checker.Set(SlideAntenna.Ex, slide, filters);

            Assert.False(checker.CheckIntegrity());
            Assert.Equal(new[] { 2, 5 }, checker.InvalidFilters);
        }

        [Fact]
        public void MappersWireTheSlidesStraightOrCrossed()
        {
            var straight = GimliAntennaSlideMapperFactory.GenerateGimliAntennaSlideMapper();
            var crossed = GimliAntennaSlideMapperEmEx.Generate();

            // Straight wiring: request B maps to Em, and Em to antenna C. Crossed wiring: request
            // B maps to Ex, Ex to antenna C, and antenna A to Touch.
            Assert.Equal(SlideAntenna.Em, straight.MapReqSlideToSlide(InstrumentRequestSlide.B));
            Assert.Equal(NfcAntenna.C, straight.MapSlideToAntenna(SlideAntenna.Em));
            Assert.Equal(SlideAntenna.Ex, crossed.MapReqSlideToSlide(InstrumentRequestSlide.B));
            Assert.Equal(NfcAntenna.C, crossed.MapSlideToAntenna(SlideAntenna.Ex));
            Assert.Equal(SlideAntenna.Touch, crossed.MapAntennaToSlide(NfcAntenna.A));
        }

        [Fact]
        public void InstrumentConnectorTakesTheInstrumentAndParsesItsRequests()
        {
            var jx = new FakeDevice("JX-200", DeviceStates.Offline);
            // Both devices are offline, but the connector takes control only of the second,
            // passing over the one named "nfc".
            var fake = new FakeServer { Devices = new ICommDevice[] { new FakeDevice("nfc", DeviceStates.Offline), jx } };
            var connector = (InstrumentConnector)InstrumentConnectorFactory.GenerateInstrumentConnector(fake.Server);
            Assert.True(connector.Connected);
            Assert.Equal(new ICommDevice[] { jx }, fake.Gained);

            // Only the command text goes to the server; the numbers 1 and 5 don't appear in it.
            connector.SendToInstrument("READ", 1, 5);
            Assert.Equal(new[] { "READ" }, fake.Sent);

            FilterTagEventArgs filter = null;
            SlideTagEventArgs slide = null;
            // The test waits on a countdown of two before it reads the captured args of both
            // events.
            var raised = new CountdownEvent(2);
            connector.FilterPos += (s, e) => { filter = e; raised.Signal(); };
            connector.SlidePos += (s, e) => { slide = e; raised.Signal(); };
            // Filter request "A" with "3" gives slide A and filter 3. Slide request "B" with empty
            // text gives slide B.
            connector.TestEvent(InstrumentConnector.PosEvent.Filter, "A", "3");
            connector.TestEvent(InstrumentConnector.PosEvent.Slide, "B", "");
            Assert.True(raised.Wait(5000));
            Assert.Equal(InstrumentRequestSlide.A, filter.Slide);
            Assert.Equal(3, filter.Filter);
            Assert.Equal(InstrumentRequestSlide.B, slide.Slide);

            // Filter 7 and slide C are refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => connector.TestEvent(InstrumentConnector.PosEvent.Filter, "A", "7"));
            Assert.Throws<ArgumentException>(() => connector.TestEvent(InstrumentConnector.PosEvent.Slide, "C", ""));
        }

        [Fact]
        public void InstrumentConnectorRaisesPosToASubscriber()
        {
            var connector = (InstrumentConnector)InstrumentConnectorFactory.GenerateInstrumentConnector(new FakeServer().Server);
            var raised = new ManualResetEventSlim();
            var position = 0;
            connector.Pos += (s, e) => { position = e.Position; raised.Set(); };

            // OnPos(7) raises Pos with Position 7; IsResultReady then turns true within five
            // seconds.
            connector.OnPos(7);

            Assert.True(raised.Wait(5000));
            Assert.Equal(7, position);
            Assert.True(SpinWait.SpinUntil(() => connector.IsResultReady, 5000));
        }

        [Fact]
        public void GimliReaderReadsTheRequestedFilterAndAcknowledges()
        {
            var reader = new FakeReader { Tags = a => (FilterTag(0x77), NfcResponseStatus.Ok, "04A1") };
            var fake = new FakeServer();
            var connector = (InstrumentConnector)InstrumentConnectorFactory.GenerateInstrumentConnector(fake.Server);
            // The terminal, filter manager and reader all share the one FakeReader, with the
            // straight mapper.
            var gimli = GimliReaderFactory.GenerateGimliReader(NfcTerminalMngr.Generate(reader, false),
                FilterPosMngrFactory.GenerateFilterPosMngr(reader, null), connector, reader,
                GimliAntennaSlideMapperFactory.GenerateGimliAntennaSlideMapper());
            GimliFilterTagReadEventArgs read = null;
            var raised = new ManualResetEventSlim();
            gimli.FilterPos += (s, e) => { read = e; raised.Set(); };

            // A filter request for slide B, position 4. With straight wiring B maps to Em and Em
            // to antenna C, logged as read 2. The event carries the filter tag text, whose ID
            // shows 119, the decimal form of 0x77, and "+" is sent back to the instrument.
            connector.TestEvent(InstrumentConnector.PosEvent.Filter, "B", "4");

            Assert.True(raised.Wait(5000));
            Assert.Equal(4, read.Filter);
            Assert.Equal(InstrumentRequestSlide.B, read.Slide);
            Assert.Contains("ID:119", read.StrTag);
            Assert.Equal(new[] { "read 2" }, reader.Calls);
            Assert.Equal(new[] { "+" }, fake.Sent);
        }
    }
}
