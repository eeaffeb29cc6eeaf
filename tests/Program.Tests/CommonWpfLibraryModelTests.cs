/*
 * Exercises the model layer that runs without WPF: a node tree that mirrors an observable source
 * collection, the field and record view models of the dynamic data grid, and the number-to-string
 * configuration with a converter bound to it. Two small nested subclasses fill in the abstract
 * members, so each test drives the base-class logic through them. Every test builds its own
 * objects and records the events they raise, so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using Xunit;

namespace Program.Tests
{
    public class CommonWpfLibraryModelTests
    {
        /// <summary>
        /// Concrete node whose children come from Source; SubscribeToItemsCollectionChanged hooks
        /// Source's CollectionChanged to the base handler, and the first test relies on that link
        /// to see Leaves and ParentNode follow adds and removes.
        /// </summary>
        private class Section : NodeModel
        {
            public readonly ObservableCollection<NodeModel> Source = new ObservableCollection<NodeModel>();
            public override string Name { get; set; }
            /// <summary>
            /// The fixed section name becomes the prefix of UniqueID, which the first test expects
            /// as "Plate_" followed by a GUID.
            /// </summary>
            public override string UniqueSectionName { get { return "Plate"; } }
            public override void SubscribeToItemsCollectionChanged() { Source.CollectionChanged += ItemsCollectionChanged; }
        }

        /// <summary>
        /// Converter whose output follows Configuration.DecimalPlaces and which counts
        /// OnConfigurationChanged calls in Changes, so a test can see that a change to the shared
        /// configuration reaches the converter.
        /// </summary>
        private class RoundConverter : NumberToStringConverterBase
        {
            public int Changes;
            public RoundConverter(NumberToStringConfiguration configuration) : base(configuration) { }
            public override string Name { get { return "Round"; } }
            public override string DisplayName { get { return "Round"; } }
            /// <summary>
            /// Fixed-point format with the configured number of decimals; with DecimalPlaces 1, the
            /// value 2.54 gives the same text as 2.5 formatted with F1.
            /// </summary>
            public override string Convert(double value) { return value.ToString("F" + Configuration.DecimalPlaces); }
            protected override void OnConfigurationChanged() { Changes++; }
        }

        [Fact]
        public void NodeTreeFollowsItsSourceCollection()
        {
            var parent = new Section();
            var child = new Section();
            var modified = 0;
            parent.LeavesModifiedEvent += (s, e) => modified++;

            // Adding the child to Source is expected to make it the single leaf and set its
            // ParentNode; removing it reverses both.
            parent.Source.Add(child);
            Assert.Same(child, Assert.Single(parent.Leaves));
            Assert.Same(parent, child.ParentNode);

            parent.Source.Remove(child);
            Assert.Empty(parent.Leaves);
            Assert.Null(child.ParentNode);
            // Two LeavesModifiedEvent calls: one for the add and one for the remove.
            Assert.Equal(2, modified);

            // A single click on the header bar with no key held is expected to select the detached
            // child and also mark it as part of a multiple selection.
            child.SelectSection(ClickedOn.HeaderBar, KeyboardKeyPressed.None, ClickCount.SingleClick);
            Assert.True(child.IsSelected);
            Assert.True(child.IsPartOfMultipleSelection);
            Assert.StartsWith("Plate_", child.UniqueID);
            Assert.True(Guid.TryParse(child.UniqueID.Substring("Plate_".Length), out _));
        }

        [Fact]
        public void FieldChangesNotifyByPropertyNameAndHeaderResetsWidth()
        {
            var field = new FieldVM(new Field { Name = "A", Width = 80 });
            var changed = new List<string>();
            field.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            field.HeaderLabel = "Temperature";
            field.ToolTipString = "T";

            // Setting HeaderLabel is expected to raise Width and then Name after its own
            // notification, in that order; the ToolTipString change raises only its own name.
            Assert.Equal(new[] { "HeaderLabel", "Width", "Name", "ToolTipString" }, changed);
            // Width was 80 on the Field; the header change resets it to NaN.
            Assert.True(double.IsNaN(field.Width));
            Assert.Equal("T", field.Name);
            // Equality is expected against a fresh view model built only from a Field named "T".
            Assert.Equal(new FieldVM(new Field { Name = "T" }), field);
        }

        [Fact]
        public void RecordIndexerMapsUserDefinedCharactersAndRejectsUnknownFields()
        {
            var record = new RecordVM();
            record.AddField("x^y,z");
            record["x^y,z"] = "v";

            // A name holding ^ and , is also reachable through the form in which ^ becomes '' and
            // , becomes @, and both keys reach the same value.
            Assert.Equal("v", record["x''y@z"]);
            // Setting an unknown name throws FieldNotFoundException instead of adding a field.
            Assert.Throws<FieldNotFoundException>(() => record["missing"] = "v");

            // After renaming, the value stays reachable under the new name; removing that name
            // leaves FieldNames empty.
            record.RenameField("x^y,z", "B");
            Assert.Equal("v", record["B"]);
            record.RemoveField("B");
            Assert.Empty(record.FieldNames);
        }

        [Fact]
        public void RecordIndexerSetsAFieldThroughItsBindingPathKey()
        {
            var record = new RecordVM();
            record.AddField("x^y,z");

            // An edited cell is written back through the key of its binding path.
            record["x''y@z"] = "w";

            // Reading back by the name as added shows that the write through the mapped key
            // reached the same field.
            Assert.Equal("w", record["x^y,z"]);
        }

        [Fact]
        public void ConfigurationClampsValuesAndRaisesOnlyOnEffectiveChanges()
        {
            var configuration = new NumberToStringConfiguration();
            var raised = 0;
            configuration.ConfigurationChanged += (s, e) => raised++;

            // Across the clamped SignificantFigures set and the DecimalPlaces set only one
            // ConfigurationChanged event is expected, so one of the two leaves the effective value
            // as it was.
            configuration.SignificantFigures = 25;
            Assert.Equal(20, configuration.SignificantFigures);
            configuration.DecimalPlaces = 3;
            Assert.Equal(1, raised);

            // Lowering MaximumSignificantFigures to 5 pulls SignificantFigures from 20 down to 5
            // and raises one more event.
            configuration.MaximumSignificantFigures = 5;
            Assert.Equal(5, configuration.SignificantFigures);
            Assert.Equal(2, raised);

            // DeepClone yields an equivalent configuration; MakeEquivalentTo copies the settings
            // onto an existing instance, turning a default one equivalent.
            var clone = configuration.DeepClone();
            Assert.True(clone.IsEquivalentTo(configuration));
            var other = new NumberToStringConfiguration();
            Assert.False(other.IsEquivalentTo(configuration));
            other.MakeEquivalentTo(configuration);
            Assert.True(other.IsEquivalentTo(configuration));
        }

        [Fact]
        public void ConverterFollowsItsConfigurationAndComparesByTypeAndName()
        {
            var configuration = new NumberToStringConfiguration();
            var converter = new RoundConverter(configuration);

            // The converter is told of the change through OnConfigurationChanged, counted once
            // here.
            configuration.DecimalPlaces = 1;
            Assert.Equal(1, converter.Changes);
            Assert.Equal((2.5).ToString("F1"), converter.Convert(2.54));

            // Converters compare equal by type and Name even when their configurations differ, are
            // not equal to a string holding that name, and a null configuration is rejected with
            // ArgumentNullException.
            Assert.True(converter == new RoundConverter(new NumberToStringConfiguration { DecimalPlaces = 5 }));
            Assert.False(converter.Equals((object)"Round"));
            Assert.Throws<ArgumentNullException>(() => new RoundConverter(null));
        }
    }
}
