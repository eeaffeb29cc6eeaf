/*
 * Tests the parameter library without a UI: value parameters with limits and change events, the
 * modifiable flag and forced sets, enum and time-period parameters, selectable collections, path
 * checks, and dependencies between parameters. The serialization tests share _MakeSuite, which
 * builds a fresh suite for each side of a round trip so that saved and loaded values come from
 * separate objects. Of its five parameters only "zoom" is not marked persistent, and that is how
 * the tests tell saved values from defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using Xunit;

namespace Program.Tests
{
    public class ParametersTests
    {
        /// <summary>
        /// Three values, so FixedEnumParameter index 1 is Medium and index 2 is High.
        /// </summary>
        private enum Objective { Low, Medium, High }

        /// <summary>
        /// Passed as the facets of the exposure parameter, so that it can be changed and shown
        /// while its limits are checked.
        /// </summary>
        private const Facets Editable = Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable;

        [Fact]
        public void ValueParameter_ClampsTheDefaultToItsLimitsAndReportsChanges()
        {
            var suite = new ParameterSuite("acquisition");
            // The default 5000 is above the 1..1000 limit and is read back as 1000; only the
            // default is clamped, because the later SetValue(2000) is kept as given.
            var exposure = ValueParameter<int>.Create(suite, "exposure", "Exposure", "ms", Editable, 5000, new FixedLimitInt(1, 1000), null);
            var changes = new List<string>();
            // Records each change as "old>new" so the test can count how many events were raised.
            exposure.ValuePropertyChanged += (sender, e) => changes.Add(e.OldValue + ">" + e.NewValue);

            Assert.Equal(1000, exposure.GetValue());
            Assert.Same(exposure, suite["exposure"]);

            exposure.SetValue(20);
            // Setting the value it already holds raises no event, so the list ends with a single
            // "1000>20".
            exposure.SetValue(20);
            Assert.Equal(new[] { "1000>20" }, changes);
            Assert.True(exposure.IsValueWithinLimits());

            // Out-of-limit values are stored but reported: GetParameterValue returns 2000 and
            // IsValueWithinLimits turns false.
            exposure.SetValue(2000);
            Assert.Equal(2000, suite.GetParameterValue<int>("exposure"));
            Assert.False(exposure.IsValueWithinLimits());
            // A limit whose minimum is above its maximum is refused when it is built.
            Assert.Throws<ArgumentException>(() => new FixedLimitInt(5, 1));
        }

        [Fact]
        public void ValueParameter_RefusesASetWhileNotModifiableButAForcedSetGoesThrough()
        {
            // A null suite gives a parameter that belongs to no suite, which is enough for these
            // checks.
            var gain = ValueParameter<double>.Create(null, "gain", "Gain", string.Empty, 1.5);
            // The reason given here is carried into the message of the exception raised by a
            // refused SetValue.
            gain.SetIsModifiable(false, "camera busy");

            var ex = Assert.Throws<TransactionFailedException>(() => gain.SetValue(2.0));
            Assert.Contains("camera busy", ex.Message);
            Assert.Equal(1.5, gain.GetValue());

            // ForceSetValue skips the modifiable check that made SetValue throw just above.
            gain.ForceSetValue(2.5);
            Assert.Equal(2.5, gain.GetValue());

            gain.SetIsModifiable(true);
            // The int 3 is accepted and converted to 3.0, while the string "3" is refused with
            // ArgumentException rather than parsed.
            gain.SetValueAsObject(3);
            Assert.Equal(3.0, gain.GetValue());
            Assert.Throws<ArgumentException>(() => gain.SetValueAsObject("3"));
        }

        [Fact]
        public void FixedEnumParameter_MapsTheIndexToTheEnumValue()
        {
            // The last argument is an index into the enum, so 1 selects Objective.Medium.
            var objective = FixedEnumParameter<Objective>.Create(null, "objective", "Objective", string.Empty, 1);

            Assert.Equal(Objective.Medium, objective.EnumValue);
            Assert.Equal(3, objective.Count);
            // Indexing by position gives the value's name, and indexing by name gives its position
            // back.
            Assert.Equal("High", objective[2]);
            Assert.Equal(2, objective["High"]);

            objective.SetValue(2);
            Assert.Equal(Objective.High, objective.GetValueAsEnum());
        }

        [Fact]
        public void TimePeriodParameter_KeepsMillisecondsAndShowsThemInTheChosenUnit()
        {
            // The value is held in milliseconds: 90000 ms shown in minutes is 90000 / 60000 = 1.5,
            // and 2 minutes written back is 120000 ms.
            var interval = TimePeriodParameter.Create(null, "interval", "Interval", string.Empty, 90000);

            interval.UnitTitle = "Minutes";
            Assert.Equal(TimePeriodUnit.Minutes, interval.Unit);
            Assert.Equal(1.5, interval.ValueInUnits);

            interval.ValueInUnits = 2;
            Assert.Equal(120000, interval.GetValue());
            Assert.Equal(4, interval.UnitTitles.Count);
            // Only the listed unit titles are accepted; any other title throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => interval.UnitTitle = "fortnights");
        }

        [Fact]
        public void ParameterSerialization_SavesASuiteAsXmlAndLoadsItIntoAnother()
        {
            // Every parameter is moved off its default, so a loaded default cannot pass for a
            // saved value.
            var saved = _MakeSuite();
            ((ValueParameter<int>)saved["binning"]).SetValue(4);
            ((ValueParameter<string>)saved["name"]).SetValue("plate 7");
            ((FixedEnumParameter<Objective>)saved["objective"]).SetValue(0);
            ((NoUiCompressedStringParameter)saved["notes"]).SetValue("a long note a long note a long note");
            ((ValueParameter<int>)saved["zoom"]).SetValue(8);

            // The whole suite is written as one XML tree, which is read back into a second,
            // untouched suite.
            var xml = ParameterSerialization.ExportParameterToStream(saved);
            var loaded = _MakeSuite();
            ParameterSerialization.ImportParameterFromStream(loaded, xml);

            Assert.Equal(4, loaded.GetParameterValue<int>("binning"));
            Assert.Equal("plate 7", loaded.GetParameterValue<string>("name"));
            Assert.Equal(0, loaded.GetParameterValue<int>("objective"));
            Assert.Equal("a long note a long note a long note", loaded.GetParameterValue<string>("notes"));
            // The notes are saved compressed, so their plain text never appears in the XML.
            Assert.DoesNotContain("a long note", xml.ToString());
            // "zoom" is not persistent, so it is not saved and the loaded suite keeps its default
            // of 1.
            Assert.Equal(1, loaded.GetParameterValue<int>("zoom"));
        }

        [Fact]
        public void ParameterSerialization_SavesAStringParameterSetToNull()
        {
            var saved = _MakeSuite();
            ((ValueParameter<string>)saved["name"]).SetValue(null);

            var xml = ParameterSerialization.ExportParameterToStream(saved);
            var loaded = _MakeSuite();
            ParameterSerialization.ImportParameterFromStream(loaded, xml);

            // A null string is saved and comes back as an empty string, not as null.
            Assert.Equal(string.Empty, loaded.GetParameterValue<string>("name"));
        }

        [Fact]
        public void ParameterSerialization_RefusesXmlSavedFromAnotherParameterType()
        {
            // A lone int parameter is exported under the name "binning", so its XML does not match
            // the suite that is asked to read it.
            var xml = ParameterSerialization.ExportParameterToStream(ValueParameter<int>.Create(null, "binning", string.Empty, string.Empty, 2));
            var suite = _MakeSuite();

            // Reading it fails and leaves the suite's "binning" at its default of 1.
            Assert.Throws<ParameterReadFailureException>(() => ParameterSerialization.ImportParameterFromStream(suite, xml));
            Assert.Equal(1, suite.GetParameterValue<int>("binning"));
        }

        [Fact]
        public void ParameterSuite_ReadWithANewIdTakesThatIdOverTheSavedOne()
        {
            var saved = _MakeSuite();
            ((ValueParameter<int>)saved["binning"]).SetValue(4);
            // The single child of TypeParameter is the suite's own element, which FromXml reads
            // directly.
            var element = ParameterSerialization.ExportParameterToStream(saved).Element("TypeParameter").Elements().Single();

            var loaded = _MakeSuite();
            // The id passed here replaces the saved "settings" id, while the saved values are
            // still loaded.
            loaded.FromXml(element, "copy");

            Assert.Equal("copy", loaded.ID);
            Assert.Equal(4, loaded.GetParameterValue<int>("binning"));
        }

        [Fact]
        public void ModifiableDependency_MakesADependentReadOnlyWhileItsSourceIs()
        {
            var imageLoaded = ValueParameter<bool>.Create(null, "imageLoaded", string.Empty, string.Empty, false);
            var analyzed = new List<object>();
            var analyze = CommandParameter.Create(null, "analyze", "Analyze", string.Empty, analyzed.Add);
            // The command's modifiable state follows imageLoaded, not its value.
            analyze.AddModifiableDependencyOn(imageLoaded);

            imageLoaded.SetIsModifiable(false, "no image");
            Assert.False(analyze.CanExecute(null));
            // While the source is read-only, Execute throws and the action never runs, so
            // "analyzed" stays empty.
            Assert.Throws<ParameterExecutionException>(() => analyze.Execute("plate"));

            imageLoaded.SetIsModifiable(true);
            Assert.True(analyze.CanExecute(null));
            analyze.Execute("plate");
            // Only the second Execute reached the action, and it received the "plate" argument.
            Assert.Equal(new object[] { "plate" }, analyzed);
        }

        [Fact]
        public void AddDependencyOn_CallsTheDependentWhenTheSourceValueChanges()
        {
            var source = ValueParameter<int>.Create(null, "zSteps", string.Empty, string.Empty, 1);
            var dependent = ValueParameter<int>.Create(null, "planes", string.Empty, string.Empty, 3);
            // The callback is given the facet that changed and acts only on Value changes: a
            // source of 4 gives 4 * 3 = 12.
            dependent.AddDependencyOn(source, facet => { if (facet == Facets.Value) dependent.SetValue(source.GetValue() * 3); });

            source.SetValue(4);
            Assert.Equal(12, dependent.GetValue());

            // Once the dependency is removed, setting the source to 5 leaves the dependent at 12.
            dependent.RemoveDependencyOn(source);
            source.SetValue(5);
            Assert.Equal(12, dependent.GetValue());
        }

        [Fact]
        public void SelectableCollection_SelectsTheFirstItemWhenAResizeCutsOffTheSelection()
        {
            var channels = SelectableCollectionParameter<ValueParameter<int>>.Create(null, "channels", "Channels", string.Empty);
            channels.Resize(3);
            channels.SelectParameter(2);

            // Shrinking to one item drops the selected index 2, so the selection falls back to
            // index 0.
            channels.Resize(1);

            Assert.Same(channels[0], channels.SelectedParameter);
            Assert.Equal(0, channels.SelectedIndex);
        }

        [Fact]
        public void PathParameter_ListsTheFoldersThatCannotBeWritten()
        {
            var suite = new ParameterSuite("paths");
            var writable = PathParameter.CreatePathParameter(suite, "save", "Save", string.Empty, Path.GetTempPath(), PathType.Directory);
            // A random folder name under the temp path makes this directory sure not to exist.
            var missing = PathParameter.CreatePathParameter(suite, "export", "Export", string.Empty,
                Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "none"), PathType.Directory);
            // Only parameters with this check enabled are considered by the two lookups below.
            writable.SetWritableCheck();
            missing.SetWritableCheck();

            Assert.Equal(new[] { missing }, PathParameter.GetPathsWhichAreNotWritable(suite));
            Assert.Equal(new[] { missing }, PathParameter.GetPathsAndFilesWhichDoNotExist(suite));
        }

        /// <summary>
        /// Builds the suite used on both sides of the serialization tests; the objective default
        /// index 2 is High.
        /// </summary>
        private static ParameterSuite _MakeSuite()
        {
            var suite = new ParameterSuite("settings", "Settings");
            ValueParameter<int>.Create(suite, "binning", "Binning", string.Empty, 1).SetIsPersistent(true);
            ValueParameter<string>.Create(suite, "name", "Name", string.Empty, "plate").SetIsPersistent(true);
            FixedEnumParameter<Objective>.Create(suite, "objective", "Objective", string.Empty, 2).SetIsPersistent(true);
            NoUiCompressedStringParameter.Create(suite, "notes", string.Empty).SetIsPersistent(true);
            ValueParameter<int>.Create(suite, "zoom", "Zoom", string.Empty, 1);
            return suite;
        }
    }
}
