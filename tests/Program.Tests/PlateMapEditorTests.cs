/*
 * Checks three editor helpers. The first is the name generator, which proposes the next free name
 * from a list of objects that carry a Name property. The second is the assignment panel's state
 * when no group is selected. The third is the static clipboard of copied blank and sample wells.
 * The clipboard is process-wide static state, so its test clears it before it ends.
 */
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.PlateMapModel;
using Xunit;

namespace Program.Tests
{
    public class PlateMapEditorTests
    {
        private class Named
        {
            public string Name { get; set; }
        }

        private static List<Named> Names(params string[] names)
        {
            return new List<Named>(System.Array.ConvertAll(names, name => new Named { Name = name }));
        }

        [Fact]
        public void NameGeneratorGivesTheSmallestFreeNumberPaddedToTwoDigits()
        {
            // The smallest unused number wins, not the largest plus one: with 01 and 03 taken the
            // result is 02, and only when 01 to 09 are all taken does it reach 10.
            Assert.Equal("Group01", NameGenerator.GetNextName(Names(), "Group"));
            Assert.Equal("Group02", NameGenerator.GetNextName(Names("Group01", "Group03"), "Group"));
            Assert.Equal("Group10", NameGenerator.GetNextName(Names("Group01", "Group02", "Group03", "Group04", "Group05", "Group06", "Group07", "Group08", "Group09"), "Group"));
        }

        [Fact]
        public void NameGeneratorIgnoresSingleDigitPaddedAndSpacedNames()
        {
            // Only the exact two-digit form counts as taken, so "Group1", "Group001" and "Group
            // 01" leave number 01 free.
            Assert.Equal("Group01", NameGenerator.GetNextName(Names("Group1", "Group001", "Group 01"), "Group"));
        }

        [Fact]
        public void NameGeneratorNeedsAStringNamePropertyAndComparesNamesExactly()
        {
            var error = Assert.Throws<NameGeneratorException>(() => NameGenerator.GetNextName(new[] { 1, 2 }, "Group"));
            Assert.Equal("The name property is missing.", error.Message);

            Assert.True(NameGenerator.IsNameExists("Std01", Names("Std01", "Std02")));
            // The lookup is case-sensitive: "std01" does not match "Std01".
            Assert.False(NameGenerator.IsNameExists("std01", Names("Std01", "Std02")));
        }

        [Fact]
        public void AssignmentPanelShownWithNoGroupIsNotValidForAssignment()
        {
            // With no group selected the panel stays shown, yet assignment is refused.
            var panel = new AssignmentPanelViewModel(null, null) { SelectedGroupViewModel = null };

            Assert.False(panel.IsPanelHidden);
            Assert.False(panel.IsAssignValid);
        }

        [Fact]
        public void ClipboardKeepsCopiesOfBlanksAndSamplesUntilCleared()
        {
            var blanks = new RowColumnCollection { new RowColumn(0, 0) };
            var sample = new Sample { Name = "S1" };
            var samples = new Dictionary<Sample, RowColumnCollection> { { sample, new RowColumnCollection { new RowColumn(1, 2) } } };

            // The clipboard stores copies: wells added to the original collections afterwards do
            // not reach it, and setting null leaves the earlier copy in place.
            SelectedWellsClipboard.SelectedPlateBlanks = blanks;
            SelectedWellsClipboard.PlateSamples = samples;
            blanks.Add(new RowColumn(0, 1));
            samples[sample].Add(new RowColumn(1, 3));
            SelectedWellsClipboard.SelectedPlateBlanks = null;

            Assert.Single(SelectedWellsClipboard.SelectedPlateBlanks);
            Assert.Single(SelectedWellsClipboard.PlateSamples[sample]);

            // Only ClearClipboardSelectedWells resets both entries to null.
            SelectedWellsClipboard.ClearClipboardSelectedWells();
            Assert.Null(SelectedWellsClipboard.SelectedPlateBlanks);
            Assert.Null(SelectedWellsClipboard.PlateSamples);
        }
    }
}
