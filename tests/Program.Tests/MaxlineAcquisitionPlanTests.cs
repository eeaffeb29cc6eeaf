/*
 * Tests two pieces of acquisition-plan text. One is the PathCheck step summary, read from the
 * settings of an editor view model built from fakes; the other is PlanUtilities.AppendParameters,
 * which flattens a parameter tree into lines.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GALRARIX.Utilities;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using Xunit;
using PlanUtilities = SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Utilities;

namespace Program.Tests
{
    // The plan's step summaries (part 002) run here; its elements, step settings and activities
    // hold WPF or System.Activities types and do not load under Mono.
    public class MaxlineAcquisitionPlanTests
    {
        /// <summary>
        /// Getters are answered by their compiled names (get_Settings, get_PathCheckSettings), so
        /// the editor hands back the very PathCheckSettings instance the test goes on to change.
        /// </summary>
        private static IMaxlineSettingsEditorViewModel CreateEditor(PathCheckSettings pathCheckSettings)
        {
            var settings = new Fake<IMaxlineSettings>().Answer("get_PathCheckSettings", pathCheckSettings);
            return new Fake<IMaxlineSettingsEditorViewModel>().Answer("get_Settings", settings.Object).Object;
        }

        /// <summary>
        /// With path check off, the water-or-cuvette flag does not matter; when it is on, true
        /// selects Water Constant and false selects Cuvette Ref.
        /// </summary>
        [Theory]
        [InlineData(false, true, "PathCheck: Off")]
        [InlineData(true, true, "PathCheck: Water Constant")]
        [InlineData(true, false, "PathCheck: Cuvette Ref")]
        public void PathCheckStepSummary_FollowsTheEditedPathCheckSettings(bool isSelected, bool isWaterConstant, string expected)
        {
            var pathCheckSettings = new PathCheckSettings();
            var summary = new PathCheckStepSummary(CreateEditor(pathCheckSettings));

            // The summary is rebuilt on each call, so a change after construction shows.
            pathCheckSettings.IsPathCheckSelected = isSelected;
            pathCheckSettings.IsWaterConstOrCuvetteRef = isWaterConstant;

            Assert.Equal("PathCheck", summary.Header);
            Assert.Equal(expected, summary.ShortSummary());
        }

        [Fact]
        public void AppendParameters_FlattensNestedSuitesOneValuePerLine()
        {
            var inner = new ParameterSuite("Inner");
            // A ValueParameter joins the suite passed to its constructor, so the new object need
            // not be kept; the third argument is the printed label, which is why C appears as
            // Reads.
            new ValueParameter(inner, "B", "B", 2, "");
            var root = new ParameterSuite("Root");
            new ValueParameter(root, "A", "A", 1, "");
            root.AddParameter(inner);
            new ValueParameter(root, "C", "Reads", 10, "");

            // Values come out depth-first, so the inner suite's B appears where that suite was
            // added; lines are joined with \n, with no trailing newline.
            Assert.Equal("A 1\nB 2\nReads 10", PlanUtilities.AppendParameters(root));
            Assert.Equal("Reads 10", PlanUtilities.AppendParameters(new ValueParameter(null, "C", "Reads", 10, "")));
            Assert.Equal(string.Empty, PlanUtilities.AppendParameters(null));
        }
    }
}
