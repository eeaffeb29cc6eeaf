/*
 * Drives CommandQueue with two recorders. RecordingCommands logs each command-set call as a string
 * with its arguments, and RecordingClient logs each completion as "queueID queueEmpty command"
 * along with each error it receives. AddCommand only queues and returns an id, and a poll runs one
 * waiting command. A command's completion is reported on a later poll, with queueEmpty true when
 * nothing waits behind it. Errors raised by the command set or through ApplicationError are sent
 * to the client by Poll, which then calls ClearError. Commands flagged executeImmediately skip the
 * queue.
 */
using System.Collections.Generic;
using SoftMaxPro.AutomationExtensions;
using SoftMaxPro.AutomationInterface;
using SoftMaxPro.AutomationServer;
using SoftMaxPro.Enums;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The in-application automation server (153): the command queue that takes the client's
    /// commands, hands each to the command set on the next poll and reports back to the client.
    /// The WCF host and AutomationService need the view controller's document controller, the WPF
    /// dispatcher and the WPF message window, so these tests go through the queue with a
    /// recording command set.
    /// </summary>
    public class AutomationServerTests
    {
        /// <summary>
        /// Each call appends its name and, for most members, its arguments, so tests can check
        /// order and which overload ran. The two-argument Logon logs "Logon2" to tell it apart from
        /// the three-argument one.
        /// </summary>
        private class RecordingCommands : IAutomationCommands, IAutomationCommands2
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// While this is non-null, IsError reports true and ErrorString returns it; ClearError
            /// logs itself and resets it to null.
            /// </summary>
            public string Error;

            private void Rec(string call) { Calls.Add(call); }

            public bool IsError() { return Error != null; }
            public void ClearError() { Calls.Add("ClearError"); Error = null; }
            public string ErrorString() { return Error; }

            public void SetSimulationMode(bool enable) { Rec("SetSimulationMode " + enable); }
            public void StartRead(bool isAppendRead) { Rec("StartRead " + isAppendRead); }
            public void SetReader(string port, string reader) { Rec("SetReader " + port + " " + reader); }
            public void GetReaderName() { Rec("GetReaderName"); }
            public void SelectSection(string sectionName) { Rec("SelectSection " + sectionName); }
            public void SelectSection(int sectionIndex) { Rec("SelectSection #" + sectionIndex); }
            public void AppendTitle(string appendTitle) { Rec("AppendTitle"); }
            public void CloseDocument() { Rec("CloseDocument"); }
            public void CloseAllDocuments() { Rec("CloseAllDocuments"); }
            public void CloseDrawer() { Rec("CloseDrawer"); }
            public void OpenDrawer() { Rec("OpenDrawer"); }
            public void OpenDrawer(int xPosition, int yPosition, bool locked) { Rec("OpenDrawer " + xPosition + "," + yPosition + " " + locked); }
            public void GetDrawerStatus() { Rec("GetDrawerStatus"); }
            public void CopyToClient() { Rec("CopyToClient"); }
            public void ExportAs(string fileName, SMPFileType type) { Rec("ExportAs " + fileName + " " + type); }
            public void ExportSectionAs(string fileName, SMPFileType type, bool appendToFile) { Rec("ExportSectionAs " + fileName + " " + type + " " + appendToFile); }
            public void ImportPlateType(string fileName) { Rec("ImportPlateType"); }
            public void ImportPlateTemplate(string fileName) { Rec("ImportPlateTemplate"); }
            public void SaveAs(string fileName) { Rec("SaveAs " + fileName); }
            public void GetAutoSaveState() { Rec("GetAutoSaveState"); }
            public void GetNumberPlateSections() { Rec("GetNumberPlateSections"); }
            public void SetTitle(string appendTitle) { Rec("SetTitle"); }
            public void ImportData(string importType, string[] importParameters) { Rec("ImportData"); }
            public void NewDocument() { Rec("NewDocument"); }
            public void NewExperiment() { Rec("NewExperiment"); }
            public void NewNotes(string text = null) { Rec("NewNotes"); }
            public void NewPlate() { Rec("NewPlate"); }
            public void OpenFile(string fileName) { Rec("OpenFile " + fileName); }
            public void Close() { Rec("Close"); }
            public void GetFormulaResult(string formulaName) { Rec("GetFormulaResult " + formulaName); }
            public void SetFormula(string formulaName, string formulaText) { Rec("SetFormula"); }
            public void SelectNextPlateSection() { Rec("SelectNextPlateSection"); }
            public void GetInstrumentStatus() { Rec("GetInstrumentStatus"); }
            public void SetTemperature(double temperature) { Rec("SetTemperature " + temperature); }
            public void GetTemperature() { Rec("GetTemperature"); }
            public void SetShake(bool shakeOn) { Rec("SetShake " + shakeOn); }
            public void StopRead() { Rec("StopRead"); }
            public void GetVersion() { Rec("GetVersion"); }
            public void SetProtocolFolder(string folderPath) { Rec("SetProtocolFolder"); }
            public void SuspendCalculation() { Rec("SuspendCalculation"); }
            public void ResumeCalculation() { Rec("ResumeCalculation"); }
            public void SetTrayLock(bool trayLockOn) { Rec("SetTrayLock"); }
            public void Logon(string userName, string password) { Rec("Logon2"); }
            public void Logon(string userName, string password, string projectName) { Rec("Logon " + userName + " " + projectName); }
            public void Logoff() { Rec("Logoff"); }
            public void AddStatement(string statementTitle, string statementContent) { Rec("AddStatement"); }
            public void EditStatement(int statementIndex, string statementTitle, string statementContent) { Rec("EditStatement"); }
            public void DeleteStatements() { Rec("DeleteStatements"); }
            public void SignStatement(int statementIndex, string note, string password) { Rec("SignStatement"); }
            public void RemoveStatementSignature(string note, string password) { Rec("RemoveStatementSignature"); }
            public void SelectDatabaseFromFile(string databaseFilePath) { Rec("SelectDatabaseFromFile"); }
            public void SelectDatabaseFromTcpIP(string portNumber, string ipAddress) { Rec("SelectDatabaseFromTcpIP"); }
            public void SetUserName(string userName) { Rec("SetUserName"); }
            public void CommandNotFound() { Rec("CommandNotFound"); }
            public void AppendTitleOfNextDataSection(string suffix) { Rec("AppendTitleOfNextDataSection"); }
            public void SetTitleOfNextDataSection(string title) { Rec("SetTitleOfNextDataSection"); }
            public void GetGroupNameAssignments() { Rec("GetGroupNameAssignments"); }
            public void OpenDrawer(string drawerType) { Rec("OpenDrawer " + drawerType); }
            public void CloseDrawer(string drawerType) { Rec("CloseDrawer " + drawerType); }
            public void GetDrawerStatus(string drawerType) { Rec("GetDrawerStatus " + drawerType); }
            public void InterruptRead() { Rec("InterruptRead"); }
            public void StartWorkflow() { Rec("StartWorkflow"); }
            public void PauseWorkflow() { Rec("PauseWorkflow"); }
            public void ResumeWorkflow() { Rec("ResumeWorkflow"); }
            public void CancelWorkflow() { Rec("CancelWorkflow"); }
            public void CommandDeprecated(string DeprecatedCommand) { Rec("CommandDeprecated"); }
            public void SelectDocument(bool open, bool protocol, bool data) { Rec("SelectDocument"); }
            /// <summary>
            /// Logs both folder and type, so the test sees which argument landed in which
            /// parameter.
            /// </summary>
            public void GetAllFolders(string folder = "", string type = "all") { Rec("GetAllFolders " + folder + " " + type); }
            public void GetDocuments(string folder, string type) { Rec("GetDocuments"); }
        }

        private class RecordingClient : IAutomationNotification
        {
            public readonly List<string> Completed = new List<string>();
            public readonly List<SMPErrorInfo> Errors = new List<SMPErrorInfo>();

            public void InstrumentStateChanged(InstrumentStatus status) { }
            /// <summary>
            /// Casts to SMPErrorInfo so the tests can read ErrorMessage and CommandID; any other
            /// ErrorInfo type would fail the cast.
            /// </summary>
            public void ApplicationError(ErrorInfo error) { Errors.Add((SMPErrorInfo)error); }
            public void ShuttingDownCallback() { }

            public void CommandComplete(int queueID, bool queueEmpty, int commandID, InstrumentData data)
            {
                // commandID is cast to the Command enum so entries read by name, for example "0
                // False SetTemperature".
                Completed.Add(queueID + " " + queueEmpty + " " + (Command)commandID);
            }
        }

        private readonly RecordingCommands _commands = new RecordingCommands();
        private readonly RecordingClient _client = new RecordingClient();
        private readonly CommandQueue _queue;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty queue and
        /// fresh recorders.
        /// </summary>
        public AutomationServerTests()
        {
            _queue = new CommandQueue(_commands, _client);
        }

        /// <summary>
        /// When the queue held nothing else, this runs the just-added command. Its completion
        /// report waits for a later poll, which the tests using this helper don't check.
        /// </summary>
        private void SendAndPoll(SMPAutomationCommand command)
        {
            _queue.AddCommand(command);
            _queue.Poll();
        }

        [Fact]
        public void QueuedCommandRunsOnTheNextPollAndIsReportedCompleteOnTheOneAfter()
        {
            // Ids are queue positions counted from 0: the first command gets 0 and the second gets
            // 1.
            Assert.Equal(0, _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.SetTemperature, double1 = 37 }));
            Assert.Equal(1, _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.OpenFile, string1 = "plate.sda" }));
            // Adding alone runs nothing.
            Assert.Empty(_commands.Calls);

            _queue.Poll();
            Assert.Equal(new[] { "SetTemperature 37" }, _commands.Calls);
            // After the first poll, SetTemperature has run but is not yet reported.
            Assert.Empty(_client.Completed);

            _queue.Poll();
            _queue.Poll();
            Assert.Equal(new[] { "SetTemperature 37", "OpenFile plate.sda" }, _commands.Calls);
            // SetTemperature reports queueEmpty False because OpenFile still waited behind it;
            // OpenFile, the last command, reports True.
            Assert.Equal(new[] { "0 False SetTemperature", "1 True OpenFile" }, _client.Completed);
            Assert.Equal(0, _queue.Size());
        }

        [Fact]
        public void ImmediateCommandBypassesTheQueueAndAnswersMinusOne()
        {
            _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.StopRead });

            // executeImmediately runs the command inside AddCommand, ahead of the StopRead queued
            // above, and returns -1 instead of a queue position.
            var id = _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.GetInstrumentStatus, executeImmediately = true });

            Assert.Equal(-1, id);
            Assert.Equal(new[] { "GetInstrumentStatus" }, _commands.Calls);
            // The completion uses -1 as its queue id, with queueEmpty False because StopRead is
            // still waiting. Size staying at 1 shows the immediate command never entered the
            // queue.
            Assert.Equal(new[] { "-1 False GetInstrumentStatus" }, _client.Completed);
            Assert.Equal(1, _queue.Size());
        }

        [Fact]
        public void AfterTheQueueIsClearedCompletionIdsStillMatchTheQueuePositions()
        {
            _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.NewPlate });
            _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.NewNotes });
            _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.NewExperiment });
            // This poll runs NewPlate only; NewNotes and NewExperiment are still waiting when the
            // queue is cleared.
            _queue.Poll();

            // An error clears the commands still waiting, as AutomationCommands.ClearError does.
            _queue.Clear();
            // NewPlate is now reported with queueEmpty True, since the clear left nothing behind
            // it.
            _queue.Poll();
            // Whatever number AddCommand hands back after the clear is the one the completion must
            // report.
            int id = _queue.AddCommand(new SMPAutomationCommand { Command = (int)Command.GetVersion });
            _queue.Poll();
            _queue.Poll();

            // The two cleared commands never reach the command set.
            Assert.Equal(new[] { "NewPlate", "GetVersion" }, _commands.Calls);
            Assert.Equal(new[] { "0 True NewPlate", id + " True GetVersion" }, _client.Completed);
        }

        [Theory]
        [InlineData(0, SMPFileType.Xml)]
        [InlineData(1, SMPFileType.PlateFormat)]
        [InlineData(2, SMPFileType.TimeFormat)]
        [InlineData(3, SMPFileType.TimeFormat)]
        public void ClientExportFormatsMapOntoTheExportFileTypes(int format, SMPFileType expected)
        {
            // int1 carries the client's format number: 0 maps to Xml, 1 to PlateFormat, and both 2
            // and 3 to TimeFormat. The mapping is the same for ExportAs and ExportSectionAs.
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.ExportAs, int1 = format, string1 = "out" });
            // bool1 becomes appendToFile, which the log shows as True.
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.ExportSectionAs, int1 = format, string1 = "out", bool1 = true });

            Assert.Equal(new[] { "ExportAs out " + expected, "ExportSectionAs out " + expected + " True" }, _commands.Calls);
        }

        [Fact]
        public void DrawerAndSectionCommandsPickTheOverloadFromTheirArguments()
        {
            // Two ints and a bool pick the positional overload, logged as "OpenDrawer 10,20 True".
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.OpenDrawer, int1 = 10, int2 = 20, bool1 = true });
            // With string1 set, the named-drawer overload wins even though int1 is also set.
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.OpenDrawer, int1 = 10, string1 = "Plate" });
            // With no arguments the command falls back to the parameterless overload; CloseDrawer
            // below follows the same split.
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.OpenDrawer });
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.CloseDrawer, string1 = "Cuvette" });
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.CloseDrawer });
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.SelectSection, string1 = "Plate1" });
            // SelectSectionIndex is a separate command number that reaches the int overload of
            // SelectSection, logged with "#".
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.SelectSectionIndex, int1 = 2 });
            // The command reaches the three-argument Logon, which logs user and project but not
            // the password.
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.Logon, string1 = "ann", string2 = "pw", string3 = "P1" });
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.GetAllFolders, string1 = "root", string2 = "data" });

            Assert.Equal(new[]
            {
                "OpenDrawer 10,20 True", "OpenDrawer Plate", "OpenDrawer", "CloseDrawer Cuvette", "CloseDrawer",
                "SelectSection Plate1", "SelectSection #2", "Logon ann P1", "GetAllFolders root data"
            }, _commands.Calls);
        }

        [Fact]
        public void UnknownCommandNumberIsAnsweredWithCommandNotFound()
        {
            // 999 matches no Command member here, so the queue calls CommandNotFound instead of
            // throwing.
            SendAndPoll(new SMPAutomationCommand { Command = 999 });

            Assert.Equal(new[] { "CommandNotFound" }, _commands.Calls);
        }

        [Fact]
        public void CommandAndApplicationErrorsReachTheClientOnceTrimmed()
        {
            SendAndPoll(new SMPAutomationCommand { Command = (int)Command.NewPlate });
            // The error is set after NewPlate has run, so the next poll is the first to see it.
            // The padding and trailing carriage return exercise the trimming.
            _commands.Error = "  No plate section selected \r";
            // This poll sends the trimmed error to the client and calls ClearError.
            _queue.Poll();

            // An application error takes the same route to the client on the next poll.
            _queue.ApplicationError("Reader lost");
            _queue.Poll();
            // The extra poll shows that each error goes out only once.
            _queue.Poll();

            Assert.Equal(2, _client.Errors.Count);
            Assert.Equal("No plate section selected", _client.Errors[0].ErrorMessage);
            Assert.Equal(0, _client.Errors[0].CommandID);
            Assert.Equal("Reader lost", _client.Errors[1].ErrorMessage);
            // Each reported error, from a command or from the application, is followed by one
            // ClearError on the command set.
            Assert.Equal(new[] { "NewPlate", "ClearError", "ClearError" }, _commands.Calls);
        }
    }
}
