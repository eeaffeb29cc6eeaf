using SoftMaxPro.ReadersSpecL;
using SoftMaxPro.ReadersSpecL.Parsers;
using Xunit;

namespace Program.Tests
{
    public class SpecLReaderTests
    {
        [Fact]
        public void StatusResponseGivesDrawerTemperatureAndState()
        {
            SpecLStatusItems status;
            Assert.True(SpecLModelParser.ParseSpecLStatusResponse("STATUS\r\nPortrait\r\nTemp 37.0 36.5\r\nBusy Moving\r\nPS1800A\r\n", out status));
            Assert.Equal(DrawerOrientation.Portrait, status.DrawerStatus);
            Assert.True(status.IsTempStatusFound);
            Assert.True(status.TemperatureOn);
            Assert.Equal(37.0, status.TemperatureSetPoint);
            Assert.Equal(36.5, status.Temperature);
            Assert.Equal(SpecLReaderStatus.Moving, status.Status);
        }

        [Fact]
        public void StatusResponseWithTemperatureOffAndUnknownDrawerText()
        {
            SpecLStatusItems status;
            Assert.True(SpecLModelParser.ParseSpecLStatusResponse("STATUS\nsomething\nTemp Off\nIdle Ok\nPS1800A\n", out status));
            Assert.Equal(DrawerOrientation.Open, status.DrawerStatus);
            Assert.True(status.IsTempStatusFound);
            Assert.False(status.TemperatureOn);
            Assert.Equal(SpecLReaderStatus.Idle, status.Status);
        }

        [Fact]
        public void ShortStatusResponseIsRejected()
        {
            SpecLStatusItems status;
            Assert.False(SpecLModelParser.ParseSpecLStatusResponse("STATUS\r\nPortrait\r\n", out status));
            Assert.Null(status);
        }

        [Fact]
        public void StatusCommandIsBangStatus()
        {
            Assert.Equal("!STATUS", SpecLCommandBuilder.GetStatusCommand().CommandString);
        }
    }
}
