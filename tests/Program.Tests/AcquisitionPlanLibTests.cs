/*
 * Checks the acquisition-plan library against a small plan data set written to a temporary file.
 * It covers the parser's plan listing, the steps of a plan with their children and properties,
 * plan validation and step-pattern matching, and also the container, its gzip compression of a
 * data set and the toolbox categories. xUnit makes a new instance for each test, so each test
 * writes its own file in the constructor, parses it there and deletes it in Dispose. Every
 * expected value below is traced from PlanXml, so a change to that constant means rechecking them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using AcquisitionPlanLib;
using Xunit;

namespace Program.Tests
{
    public class AcquisitionPlanLibTests : IDisposable
    {
        // Two plans and one without a name; the steps of "Endpoint" are stored out of order.
        private const string PlanXml =
            "<AcquisitionPlanDataSet>" +
            "<PlanGeneral><ID>1</ID><PlanName>Kinetic</PlanName></PlanGeneral>" +
            "<PlanGeneral><ID>2</ID><PlanName>Endpoint</PlanName></PlanGeneral>" +
            "<PlanGeneral><ID>3</ID><PlanName></PlanName></PlanGeneral>" +
            "<Steps><ID>1</ID><PlanID>2</PlanID><StepName>Shake</StepName><StepPosition>1</StepPosition><Category>Plate</Category><IsOptional>true</IsOptional></Steps>" +
            "<Steps><ID>2</ID><PlanID>2</PlanID><StepName>Read</StepName><StepPosition>0</StepPosition><Category>Acquisition</Category><IsOptional>false</IsOptional></Steps>" +
            "<Steps><ID>3</ID><ParentID>2</ParentID><StepName>Abs</StepName><StepPosition>0</StepPosition><Category>MeasureTech</Category></Steps>" +
            "<Steps><ID>4</ID><ParentID>2</ParentID><StepName>Endpoint</StepName><StepPosition>1</StepPosition><Category>ReadType</Category></Steps>" +
            "<Steps><ID>5</ID><PlanID>1</PlanID><StepName>Read</StepName><StepPosition>0</StepPosition><Category>Acquisition</Category><IsOptional>false</IsOptional></Steps>" +
            "<Steps><ID>6</ID><ParentID>5</ParentID><StepName>Fl</StepName><StepPosition>0</StepPosition><Category>MeasureTech</Category></Steps>" +
            "<Steps><ID>7</ID><ParentID>5</ParentID><StepName>Kinetic</StepName><StepPosition>1</StepPosition><Category>ReadType</Category></Steps>" +
            "<Steps><ID>8</ID><PlanID>1</PlanID><StepName>Delay</StepName><StepPosition>1</StepPosition><Category>Plate</Category><IsOptional>false</IsOptional></Steps>" +
            "<StepProperty><StepID>2</StepID><PropertyName>Wavelength</PropertyName><PropertyType>System.Int32</PropertyType><PropertyValue>450</PropertyValue></StepProperty>" +
            "</AcquisitionPlanDataSet>";

        /// <summary>
        /// The GUID in the name gives each instance its own file, so instances running side by side
        /// never read or delete one another's data.
        /// </summary>
        private readonly string mFile = Path.Combine(Path.GetTempPath(), "AcquisitionPlanLibTests-" + Guid.NewGuid() + ".xml");
        private readonly IPlanParser mParser;

        public AcquisitionPlanLibTests()
        {
            File.WriteAllText(mFile, PlanXml);
            // The file must be written before this call, because the parser reads it here; every
            // test then works only through this parser.
            mParser = PlanParser.Generate(mFile);
        }

        public void Dispose()
        {
            File.Delete(mFile);
        }

        [Fact]
        public void PlanNamesAreSortedAndSkipEmptyNames()
        {
            // The names come back sorted, Endpoint before Kinetic, and plan 3 with its empty name
            // is left out, while GetAllPlans keeps the file order of IDs 1, 2 and 3 and keeps the
            // empty name.
            Assert.Equal(new[] { "Endpoint", "Kinetic" }, mParser.GetAllPlanNames());
            Assert.Equal(new[] { "Kinetic", "Endpoint", "" }, mParser.GetAllPlans().Select(p => p.PlanName));
            Assert.Equal("Kinetic", mParser.GetAllPlans("Kinetic").Single().PlanName);
        }

        [Fact]
        public void ItemsInPlanAreSortedByPositionWithChildrenAndProperties()
        {
            // Endpoint is plan ID 2, whose top-level steps are ID 1 Shake at position 1 and ID 2
            // Read at position 0, so ordering by position puts Read first even though Shake is
            // stored first.
            var items = mParser.GetAllItemsInPlan("Endpoint").ToList();

            Assert.Equal(new[] { "Read", "Shake" }, items.Select(i => i.StepName));
            Assert.Equal(new[] { 0, 1 }, items.Select(i => i.SequenceNumber));
            // The children are the steps with ParentID 2 (IDs 3 and 4), joined to Read by that ID
            // and not by PlanID, and ordered by their positions 0 and 1.
            Assert.Equal(new[] { "Abs", "Endpoint" }, items[0].ChildSteps.Select(c => c.StepName));
            Assert.Equal(new[] { "MeasureTech", "ReadType" }, items[0].ChildSteps.Select(c => c.Category));
            Assert.Equal(new[] { "Wavelength", "MeasureTech" }, items[0].Properties.Select(p => p.Name));
            // The value stays the text "450" even though its PropertyType names System.Int32.
            Assert.Equal("450", items[0].Properties[0].ObjectValue);
            // Only an optional step carries the IsOptional property.
            Assert.Equal(new[] { "IsOptional", "MeasureTech" }, items[1].Properties.Select(p => p.Name));
            // A plan name that is not in the file gives an empty result instead of throwing.
            Assert.Empty(mParser.GetAllItemsInPlan("Unknown"));
        }

        [Fact]
        public void PlanIsValidOnlyAsAStoredSequenceWithOptionalStepsLeftOut()
        {
            // Endpoint is Read then an optional Shake, so Read alone also passes, and Kinetic is
            // Read then a required Delay; Shake alone fails because Read is required, and Delay,
            // Read fails because the order must follow the stored positions.
            Assert.True(mParser.IsPlanValid(new List<string> { "Read", "Shake" }));
            Assert.True(mParser.IsPlanValid(new List<string> { "Read" }));
            Assert.True(mParser.IsPlanValid(new List<string> { "Read", "Delay" }));
            Assert.False(mParser.IsPlanValid(new List<string> { "Shake" }));
            Assert.False(mParser.IsPlanValid(new List<string> { "Delay", "Read" }));
            // An empty plan matches no stored plan.
            Assert.False(PlanValidator.Generate(mParser).Validate(new List<IAcquisitionPlanStep>()));
        }

        [Fact]
        public void MatchingElementsComeFromEveryPlanHoldingThePattern()
        {
            // Only Endpoint has Shake at index 1 after Read, so exactly one step comes back,
            // carrying its stored category Plate.
            var shake = mParser.GetMatchingElementsAt(new[] { "Read", "Shake" }, 1, null).Single();
            Assert.Equal("Shake", shake.StepName);
            Assert.Equal("Plate", shake.Category);

            // Both plans start with Read, but with different children, so both rows are offered.
            var reads = mParser.GetMatchingElementsAt(new[] { "Read" }, 0, null).ToList();
            // The rows follow the plan order of the file, Kinetic (ID 1) before Endpoint (ID 2),
            // and FindStepNameForCategory picks the child of each row with the given category,
            // giving Kinetic/Fl and Endpoint/Abs.
            Assert.Equal(new[] { "Kinetic", "Endpoint" },
                reads.Select(r => PlanValidator.FindStepNameForCategory("ReadType", r)));
            Assert.Equal(new[] { "Fl", "Abs" },
                reads.Select(r => PlanValidator.FindStepNameForCategory("MeasureTech", r)));
        }

        [Fact]
        public void ContainerKeepsItsPartsAndCompressesThePlanDataSet()
        {
            var steps = new List<IAcquisitionPlanStep>();
            var toolBox = new ToolBoxItems();
            toolBox.AddCategory("Read", "Read Category", "Reads");
            var container = AcquisitionPlanContainer.Generate(steps, toolBox);
            // Assert.Same shows that the container hands back the very list it was given, not a
            // copy.
            Assert.Same(steps, container.GetSteps());
            Assert.Equal("Read Category", container.GetAvailableActions().ToolBoxCategories.Single().DisplayName);
            Assert.Throws<ArgumentNullException>(() => AcquisitionPlanContainer.Generate(null, toolBox));

            var dataSet = new AcquisitionPlanDataSet();
            dataSet.ReadXml(mFile);
            // CompressData is private and static, so it is reached by reflection; if it is
            // renamed, the lookup gives null and the Invoke below throws a NullReferenceException.
            var compress = typeof(AcquisitionPlanContainer).GetMethod("CompressData", BindingFlags.Static | BindingFlags.NonPublic);
            var bytes = (byte[])compress.Invoke(null, new object[] { dataSet });

            var copy = new AcquisitionPlanDataSet();
            using (var zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            {
                // The typed DataSet has the schema already, so the written one is skipped.
                copy.ReadXml(zip, XmlReadMode.IgnoreSchema);
            }
            // The typed accessors reach the Steps rows through the PlanID relation in stored order
            // (Shake, ID 1, then Read, ID 2), which is not the position order that the parser
            // applies.
            var endpoint = copy.PlanGeneral.Rows.Cast<AcquisitionPlanDataSet.PlanGeneralRow>().Single(p => p.PlanName == "Endpoint");
            Assert.Equal(new[] { "Shake", "Read" }, endpoint.GetStepsRows().Select(s => s.StepName));
            // Read, the second row, owns the single StepProperty row, the one with StepID 2.
            Assert.Equal("Wavelength", endpoint.GetStepsRows()[1].GetStepPropertyRows().Single().PropertyName);
        }

        [Fact]
        public void ToolBoxRejectsDuplicateAndUnknownCategories()
        {
            var toolBox = new ToolBoxItems();
            toolBox.AddCategory("Read", "Read Category", "Reads");
            // Adding a key a second time throws, and so does asking for the items of a key that
            // was never added; a known key with no items gives an empty result.
            Assert.Throws<ArgumentException>(() => toolBox.AddCategory("Read", "Again", "Again"));
            Assert.Throws<ArgumentException>(() => toolBox.GetItems("Plate"));
            Assert.Empty(toolBox.GetItems("Read"));
        }
    }
}
