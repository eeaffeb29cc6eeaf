/*
 * Tests the multi-stack decision options, the reader's eject programming and the runtime
 * configuration file. Each test gets its own temporary config path, deleted in Dispose, so file
 * tests do not see each other's saves. Decision tests check that choosing one option clears the
 * others and sets the alarm by rule. Configuration tests write defaults, save, reload and reject a
 * bad loop row.
 */
using System;
using System.IO;
using System.Linq;
using Apex.Extensibility.Interfaces;
using MultiStack;
using Xunit;

namespace Program.Tests
{
    public class MultiStackTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance; xUnit builds one instance per test, so the paths do not
        /// collide.
        /// </summary>
        private readonly string mFile = Path.Combine(Path.GetTempPath(), "MultiStackTests-" + Guid.NewGuid() + ".config");

        public void Dispose()
        {
            // File.Delete does not throw when the file was never created.
            File.Delete(mFile);
        }

        #region decisions

        [Fact]
        public void ContinueSkipOrPause_KeepsOneChoiceAndSetsTheAlarmByRule()
        {
            ContinueSkipOrPause decision = new ContinueSkipOrPause();

            decision.Pause.Active = true;
            // Pause forces the alarm on.
            Assert.True(decision.Alarm.Active);

            decision.UseTimestamp.Active = true;
            // Options are exclusive: selecting UseTimestamp clears Pause, and with it the alarm.
            Assert.False(decision.Pause.Active);
            Assert.False(decision.Alarm.Active);

            // Skip allows the alarm on or off and keeps its current value.
            decision.Skip.Active = true;
            Assert.False(decision.UseTimestamp.Active);
            decision.Alarm.Active = true;
            Assert.True(decision.Alarm.Active);
        }

        [Fact]
        public void Option_RefusesAValueItsRuleDoesNotAllow()
        {
            LoopOrStop decision = new LoopOrStop();

            decision.Stop.Active = true;

            Assert.True(decision.Alarm.Active);
            // While Stop is chosen the alarm is fixed on, and turning it off throws.
            Assert.Throws<ArgumentException>(() => decision.Alarm.Active = false);

            decision.Loop.Active = true;
            Assert.False(decision.Stop.Active);
            // Choosing Loop clears Stop and turns the alarm off.
            Assert.False(decision.Alarm.Active);
        }

        #endregion

        #region reader

        [Fact]
        public void EjectPlate_ProgramsAnIXReaderInEightfoldSteps()
        {
            // an IX reader that answers every command with +800
            var instrument = new Fake<IInstrument>().Answer("get_AliasName", "SpectraMax i3x").Answer("SendSimpleCmd", "+800");
            MultimodeReader reader = new MultimodeReader(instrument.Object);
            int xpos = 100, ypos = 200;

            reader.EjectPlate(ref xpos, ref ypos, false);

            // Positions go out times eight: 100 and 200 become 800 and 1600; after ejecting, the
            // reader asks for both axes.
            Assert.Equal(new[] { "PROGEJ 800 1600", "E P", "TPOS ? X", "TPOS ? Y" },
                instrument.Calls.Where(call => call.Key == "SendSimpleCmd").Select(call => (string)call.Value[0]));
            Assert.Equal(100, xpos);
            // Each +800 answer is divided by eight back to 100, so ypos ends at 100 instead of its
            // starting 200.
            Assert.Equal(100, ypos);
        }

        #endregion

        #region runtime configuration

        [Fact]
        public void RuntimeConfig_WritesAndLoadsTheDefaultFile()
        {
            // With no file at the path, the constructor writes the defaults there and loads them.
            RuntimeConfig config = new RuntimeConfig(mFile);

            Assert.True(File.Exists(mFile));
            Assert.True(config.UseJobLists);
            Assert.Equal(WorkflowType.BarcodeDriven, config.WorkflowType);
            Assert.True(config.OnNoBarcode.Skip.Active);
            Assert.True(config.OnNoBarcode.Alarm.Active);
            Assert.True(config.OnNoJob.Skip.Active);
            Assert.True(config.OnStackFinished.Stop.Active);
            // No repeats by default, matching Stop on stack finished.
            Assert.Equal(0, config.NrOfStackRepeats);
            Assert.Equal(128, config.Reader.TransferPosX);
            Assert.Equal(6196, config.Reader.TransferPosY);
            Assert.False(config.Reader.HasBeenTeached);
            Assert.Equal(2858, config.Reader.StartTeachingPosXInARow);
            Assert.True(config.Reader.CartridgeDrawerAutoLock);
            Assert.Equal(IntegrationLayout.SideBySide, config.Stacker.IntegrationLayout);
        }

        [Fact]
        public void RuntimeConfig_SavedSettingsLoadAgain()
        {
            RuntimeConfig config = new RuntimeConfig(mFile);
            config.UseJobLists = false;
            config.SimpleModeProtocol = "Protocol 1";
            config.OnNoBarcode.UseTimestamp.Active = true;
            config.OnNoJob.Pause.Active = true;
            config.OnStackFinished.Loop.Active = true;
            config.OnStackFinished.Loop.Loops = 3;
            config.OnStackFinished.Loop.Interval = 60;
            config.Reader.TransferPosX = 500;
            config.Reader.HasBeenTeached = true;
            config.Stacker.IntegrationLayout = IntegrationLayout.InARow;

            config.SaveConfiguration();
            RuntimeConfig loaded = new RuntimeConfig(mFile);

            Assert.False(loaded.UseJobLists);
            Assert.Equal("Protocol 1", loaded.SimpleModeProtocol);
            Assert.True(loaded.OnNoBarcode.UseTimestamp.Active);
            Assert.True(loaded.OnNoJob.Pause.Active);
            // The loop count of 3 is what NrOfStackRepeats reports after reload.
            Assert.Equal(3, loaded.NrOfStackRepeats);
            Assert.Equal(60, loaded.OnStackFinished.Loop.Interval);
            Assert.Equal(500, loaded.Reader.TransferPosX);
            Assert.True(loaded.Reader.HasBeenTeached);
            Assert.Equal(IntegrationLayout.InARow, loaded.Stacker.IntegrationLayout);
        }

        [Fact]
        public void RuntimeConfig_LoopWithoutAnIntervalFailsToLoad()
        {
            RuntimeConfig config = new RuntimeConfig(mFile);
            // Edits the dataset row directly to make a Loop action whose parameter has a count but
            // no interval, then writes it over the file.
            DSMultistackConfig.RunConfigRow row = config.DataSet.RunConfig.FindByDecisionOn("StackFinished");
            row.StandardAction = (int)OnErrorActions.Loop;
            row.Parameter = "3";
            config.DataSet.WriteXml(mFile);

            Exception error = Assert.Throws<Exception>(() => new RuntimeConfig(mFile));
            // The load error surfaces as a plain Exception with a fixed message prefix.
            Assert.StartsWith("Loading the configuration failed", error.Message);
        }

        #endregion
    }
}
