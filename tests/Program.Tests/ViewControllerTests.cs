/*
 * Tests the automation command registry, the remote-control TCP server's message framing, the
 * legacy XML export's parameter lookup, the grouping of plots by curve fit and the export of
 * spectrum data per time point. The three tests that touch the plate clone or the GxP plug-in run
 * inside ProgramDomain.Run, whose delegate receives the last argument and whose result comes back
 * as an array or a string. In those tests, PlateCloneViewModel is created with
 * GetUninitializedObject, so no constructor runs and only the members the test sets are filled in.
 * Fake supplies answers for named members of the reader settings and the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.Utilities;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Services;
using SoftMaxPro.Services.AutomationCommand;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.Services;
using SoftMaxPro.ViewController.ViewModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The view controller (040): its automation command service, its remote-control TCP server
    /// and the value lookup of the legacy XML export.
    /// </summary>
    public class ViewControllerTests
    {
        private class Result : ICommandResult
        {
            public bool IsSuccessful { get; set; }
            public string ErrorString { get; set; }
        }

        /// <summary>
        /// Test command: Runs counts the Execute calls, and Answer is returned as is, so a command
        /// without one returns null.
        /// </summary>
        private class Command : IAutomationCommand
        {
            public string Name { get; set; }
            public ICommandResult Answer { get; set; }
            public int Runs { get; private set; }

            public ICommandResult Execute()
            {
                Runs++;
                return Answer;
            }
        }

        [Fact]
        public void AutomationCommandRunsByNameAndUnknownNamesGiveNull()
        {
            var service = new AutomationCommandService();
            var open = new Command { Name = "OpenDrawer", Answer = new Result { IsSuccessful = true } };
            service.AddAutomationCommand(open);
            service.AddAutomationCommand(new Command { Name = "CloseDrawer" });

            // The service is expected to return the command's own result object and to run the
            // command exactly once. An unregistered name gives null rather than an exception.
            Assert.Same(open.Answer, service.ExecuteAutomationCommand("OpenDrawer"));
            Assert.Equal(1, open.Runs);
            Assert.Null(service.ExecuteAutomationCommand("Shake"));
        }

        [Fact]
        public void AutomationCommandNamesAreUnique()
        {
            var service = new AutomationCommandService();
            service.AddAutomationCommand(new Command { Name = "Read" });

            // A second command whose name is already registered is rejected.
            Assert.Throws<InvalidOperationException>(() => service.AddAutomationCommand(new Command { Name = "Read" }));
        }

        [Fact]
        public void RemoteServerSplitsMessagesOnEndOfTextAndAnswersTheClient()
        {
            var port = AutomationServerClientTests.FreePort();

            var received = new List<string>();
            var twoMessages = new ManualResetEventSlim();
            // The lock means the handler can be called from server threads. It records each
            // message, releases the wait once two have arrived and answers each message with Q;
            // events other than received messages are ignored.
            EventHandler<TCPServerEventArgs> handler = (sender, e) =>
            {
                if (e.GetKind() != EventKind.MessageReceived)
                    return;
                lock (received)
                {
                    received.Add(e.GetMessage());
                    if (received.Count == 2)
                        twoMessages.Set();
                }
                e.GetConnection().SendMessage("Q");
            };

            using (var server = TCPServer.StartNewTCPServer(port, handler))
            {
                var client = new TcpClient();
                // The server may not be listening yet, so the connection is retried up to 50
                // times, 100 ms apart.
                for (int attempt = 0; !client.Connected && attempt < 50; attempt++)
                {
                    try { client.Connect(IPAddress.Loopback, port); }
                    catch (SocketException) { Thread.Sleep(100); }
                }

                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    // A read timeout keeps a missing reply from hanging the test.
                    stream.ReadTimeout = 5000;
                    // Both messages go out in one write, each ending in the end-of-text character
                    // 0x03. The server must split them and drop the terminator.
                    byte[] request = Encoding.ASCII.GetBytes("ND\u0003IT37.5\u0003");
                    stream.Write(request, 0, request.Length);

                    Assert.True(twoMessages.Wait(5000));
                    Assert.Equal(new[] { "ND", "IT37.5" }, received);

                    var reply = new StringBuilder();
                    var buffer = new byte[64];
                    // Reads until both replies have arrived, each a Q with its 0x03 terminator
                    // appended by the server. A read of 0 bytes means the connection closed early.
                    while (reply.ToString() != "Q\u0003Q\u0003")
                    {
                        int read = stream.Read(buffer, 0, buffer.Length);
                        Assert.NotEqual(0, read);
                        reply.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    }
                    Assert.Equal(port, server.GetPort());
                }
            }
        }

        [Fact]
        public void LegacyExportTakesTheFirstParameterWhoseNameContainsTheTextWithoutMm()
        {
            var suite = new ParameterSuite("Settings");
            var optics = new ParameterSuite("Optics");
            suite.Parameters.Add(optics);
            // Each ValueParameter is expected to add itself to the optics suite when it is
            // constructed. The second one's name also contains Read Height.
            new ValueParameter(optics, "height", "Read Height", "1.13mm");
            new ValueParameter(optics, "height2", "Read Height 2", "2.00mm");

            // The nested suite is searched, the first matching parameter wins and its mm unit is
            // removed. A name with no match returns the default 0.
            Assert.Equal("1.13", ExportXmlLegacyFormat.GetValueFromParameter("Read Height", suite, "0"));
            Assert.Equal("0", ExportXmlLegacyFormat.GetValueFromParameter("Gain", suite, "0"));
        }

        [Fact]
        public void PlotsGroupByCurveFitOnlyWithTheSameFitModelAndFitId()
        {
            var linear = new GraphPlotGroupByKey(DocumentModelWrapper.FitModel.Linear, "all,Linear");

            // Fit ids match without regard to case. A different fit model, or a different formula
            // id, makes the keys unequal.
            Assert.True(linear.Equals(new GraphPlotGroupByKey(DocumentModelWrapper.FitModel.Linear, "ALL,LINEAR")));
            Assert.False(linear.Equals(new GraphPlotGroupByKey(DocumentModelWrapper.FitModel.FourP, "all,4PL")));
            Assert.False(new GraphPlotGroupByKey(DocumentModelWrapper.FitModel.FormulaFunction, "MyFit")
                .Equals(new GraphPlotGroupByKey(DocumentModelWrapper.FitModel.FormulaFunction, "OtherFit")));
        }

        [Fact]
        public void SpectrumTimeExportWritesTheValuesOfEachTimePoint()
        {
            // The plate has one row of two columns at one wavelength, with two time points each
            // holding two values.
            var info = new SerializableDocumentPlateDataInfo { NumberOfRows = 1, NumberOfColumns = 2, NumberOfWavelengths = 1, AvailableTimePoints = 2 };
            foreach (var values in new[] { new[] { 1.5, 2.5 }, new[] { 3.5, 4.5 } })
            {
                var timePoint = new SerializableDocumentTimePointDataInfo();
                timePoint.WavelengthsData.Add(new SerializableDocumentWavelengthDataInfo { MeasurementValues = values });
                info.TimePointData.Add(timePoint);
            }

            string export = new SerializableDocumentPlateData(info).ExportSpectrumDataAsTimeFormat(new[] { "400" }, null, ExportOption.Raw);

            // The expected values are built with ToString so the text uses the current culture's
            // decimal separator.
            Assert.Contains(1.5.ToString() + "\t" + 2.5.ToString(), export);
            Assert.Contains(3.5.ToString() + "\t" + 4.5.ToString(), export);
        }

        // The plate clone is built in a domain of its own: its plate control view model holds a WPF
        // type, which fails for the whole process under Mono once another test has laid it out.
        [Fact]
        public void KineticTimePointRecordsKeepTheirTimeIndex()
        {
            var timeIndexes = ProgramDomain.Run<int[]>(AppDomain.CurrentDomain.BaseDirectory, null, null, unused =>
            {
                var clone = (PlateCloneViewModel)FormatterServices.GetUninitializedObject(typeof(PlateCloneViewModel));
                // The only settings member answered is the read type, which is set to Kinetic.
                clone.CurrentReaderSettings = new Fake<ReaderSettingsBase>().Answer("get_ReadType", ReadType.Kinetic).Object;
                return Enumerable.Range(0, 3).Select(timePoint =>
                {
                    var info = new SerializableDocumentTimePointDataInfo();
                    // Copies time points 0, 1 and 2 in turn. The TimeIndex recorded for each is
                    // expected to equal the time point passed in.
                    new SerializableDocumentTimePointData(info).CopyToSerializableProperties(clone, timePoint, 0, 12, 8, false);
                    return info.TimeIndex;
                }).ToArray();
            }, null);

            Assert.Equal(new[] { 0, 1, 2 }, timeIndexes);
        }

        [Fact]
        public void OpeningADocumentRestoresItsAuditTrail()
        {
            var notes = ProgramDomain.Run<string>(AppDomain.CurrentDomain.BaseDirectory, null, null, programFolder =>
            {
                // The GxP plug-in is loaded from the program folder passed in, before the audit
                // data is restored.
                PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, programFolder);
                var data = new SerializableDocumentData();
                data.GxPData.AuditData.LegacyAuditData = "Old note";
                data.GxPData.AuditData.SerializableAudit.Add(new SerializableAudit { Note = "Plate read" });
                var document = new Fake<IDocument>().Answer("GetAuditId", "doc-1");

                // SetAuditData is private and static, so it is called through reflection. The
                // document's audit data is keyed by the id the fake returns, doc-1, and the legacy
                // note is expected before the serialized entries.
                typeof(SerializableDocument).GetMethod("SetAuditData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { data, document.Object });
                return string.Join("|", document.Object.AuditData["doc-1"].Select(audit => audit.Note));
            }, PluginManagerTests.ProgramFolder);

            Assert.Equal("Old note|Plate read", notes);
        }

        [Fact]
        public void ThreeDGraphValuesStandAtTheRowAndColumnOfTheirWell()
        {
            var graph = ProgramDomain.Run<float[][]>(AppDomain.CurrentDomain.BaseDirectory, null, null, unused =>
            {
                var clone = (PlateCloneViewModel)FormatterServices.GetUninitializedObject(typeof(PlateCloneViewModel));
                // Sets up a plate of 2 rows and 3 columns whose reduced data is written straight
                // into the private field that the graph collections read.
                clone.CurrentReaderSettings = new Fake<ReaderSettingsBase>().Answer("get_PlateNumberOfRows", 2).Answer("get_PlateNumberOfColumns", 3).Object;
                typeof(PlateOrCuvetteSetSection).GetField("mRefreshedReducedData", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(clone, new[] { new[] { "11", "12", "13" }, new[] { "21", "22", "23" } });
                return new[] { clone.GetRowsCollection(), clone.GetColumnsCollection(), clone.GetValuesCollection() };
            }, null);

            // Rows, columns and values come back as parallel arrays, and each value must equal row
            // * 10 + column. This holds when, for example, 23 stands at row 2, column 3.
            Assert.Equal(graph[0].Select((row, i) => row * 10 + graph[1][i]), graph[2]);
        }
    }
}
