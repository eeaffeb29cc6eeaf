/*
 * Checks the help suite built for a settings tab: one value parameter whose display name is the
 * tab key, whose value is the instruction text looked up for that key, and whose help topic is
 * passed through unchanged. Here the looked-up text equals the key itself, while an unknown key
 * yields a null value and still keeps its name and topic. Both the static helper and the instance
 * method are covered.
 */
using System.Linq;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLResourceHelper;
using Xunit;

namespace Program.Tests
{
    public class SpecLResourceHelperTests
    {
        [Fact]
        public void SettingsTabHelpSuiteCarriesInstructionTextAndTopic()
        {
            ParameterSuite suite = ResourceHelper.HelpParameterSuiteForSettingsTab("ShakeTab", "_Shake");

            Assert.Equal("HelpParameterSuiteID", suite.ID);
            var help = Assert.IsType<ValueParameter>(suite.Parameters.Single());
            Assert.Equal("HelpValueParameterID", help.ID);
            Assert.Equal("ShakeTab", help.DisplayName);
            Assert.Equal("ShakeTab", help.Value);
            Assert.Equal("_Shake", help.HelpTopicId);
            Assert.Equal("SensitivityTab", ResourceHelper.GetStringForSettingsTabInstruction("SensitivityTab"));
            Assert.Equal("MoreTab", ResourceHelper.GetHelpTopicId("MoreTab"));
        }

        [Fact]
        public void UnknownTabKeyGivesHelpParameterWithoutText()
        {
            ParameterSuite suite = new ResourceHelper().GetHelpParameterSuiteForSettingsTab("NoSuchTab", "_None");

            var help = Assert.IsType<ValueParameter>(suite.Parameters.Single());
            Assert.Equal("NoSuchTab", help.DisplayName);
            Assert.Null(help.Value);
            Assert.Equal("_None", help.HelpTopicId);
        }
    }
}
