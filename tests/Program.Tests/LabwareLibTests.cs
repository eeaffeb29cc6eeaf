/*
 * Exercises the labware library: deep copying a plate with its measurement techniques and current
 * lot, deriving the plate format from the well counts, keeping measurement techniques free of
 * duplicates, and managing a plate's lots and a standalone lot collection. Each test builds its
 * own objects, so no state is shared between tests and they can run in any order.
 */
using System;
using Apex.Extensibility.Interfaces;
using Apex.LabwareLib;
using Xunit;

namespace Program.Tests
{
    public class LabwareLibTests
    {
        /// <summary>
        /// Casts the current lot to the concrete LabwareLot so the tests can set members such as
        /// Name through it. A lot of any other type would make the cast throw InvalidCastException,
        /// while a null current lot passes through as null.
        /// </summary>
        private static LabwareLot LotOf(Labware labware)
        {
            return (LabwareLot)labware.CurrentLabwareLot;
        }

        [Fact]
        public void DeepCopy_CopiesPlateFieldsTechniquesAndCurrentLotIntoNewObjects()
        {
            object parent = new object();
            MeasTechCollection techs = new MeasTechCollection();
            techs.Add(MeasureTech.Absorbance);
            techs.Add(MeasureTech.AlphaScreen);
            // The 384 given here comes back as a 24 by 16 grid, which the Wells_X and Wells_Y
            // checks on the copy expect.
            Labware source = new Labware(384, techs, parent);
            source.Name = "Plate A";
            source.PlateHeight_Z = 1.42;
            source.WellShape = eWellShape.Square;
            source.OverrideReadWithoutPlate = true;
            LotOf(source).Name = "Lot 7";
            LotOf(source).Well4_X = 9.9;
            // The lot id is set to a non-zero value so that the zero read from the copy below
            // shows the id was not carried over.
            LotOf(source).ID_UserOptimized = 3;

            Labware copy = LabwareUtility.DeepCopy(source);

            // The parent is shared by reference, while the name, GUID, grid, height, well shape
            // and flag are carried over as values.
            Assert.Same(parent, copy.Parent);
            Assert.Equal("Plate A", copy.Name);
            Assert.Equal(source.GUID, copy.GUID);
            Assert.Equal(24, copy.Wells_X);
            Assert.Equal(16, copy.Wells_Y);
            Assert.Equal(1.42, copy.PlateHeight_Z);
            Assert.Equal(eWellShape.Square, copy.WellShape);
            Assert.True(copy.OverrideReadWithoutPlate);
            // Both techniques added to the collection must survive the copy, and a technique that
            // was never added must still be reported as unsupported.
            Assert.True(copy.isMeasureTechSupported(MeasureTech.AlphaScreen));
            Assert.False(copy.isMeasureTechSupported(MeasureTech.Luminescence));
            // The lot is a new object with the same geometry; its ids are not copied.
            Assert.NotSame(source.CurrentLabwareLot, copy.CurrentLabwareLot);
            Assert.Equal("Lot 7", LotOf(copy).Name);
            Assert.Equal(9.9, copy.CurrentLabwareLot.Well4_X);
            Assert.Equal(0, copy.CurrentLabwareLot.ID_UserOptimized);
            // Changing the copy leaves the source as it was.
            copy.removeMeasureTech(MeasureTech.Absorbance);
            Assert.True(source.isMeasureTechSupported(MeasureTech.Absorbance));
        }

        [Fact]
        public void GetPlateFormat_FollowsTheWellCount()
        {
            // A labware made with only a parent starts with a grid that maps to P96.
            Labware labware = new Labware(null);
            Assert.Equal(PlateFormats.P96, Labware.GetPlateFormat(labware));

            // 48 by 32 is 1536 wells, which selects P1536; the 5 by 5 grid below holds 25 wells,
            // matches no standard format and gives Custom.
            labware.Wells_X = 48;
            labware.Wells_Y = 32;
            Assert.Equal(PlateFormats.P1536, Labware.GetPlateFormat(labware));

            labware.Wells_X = 5;
            labware.Wells_Y = 5;
            Assert.Equal(PlateFormats.Custom, Labware.GetPlateFormat(labware));
        }

        [Fact]
        public void MeasureTechniques_AreKeptOnceAndRemovingAnUnsupportedOneThrows()
        {
            Labware labware = new Labware(null);
            // The second add of the same technique is ignored, so one remove clears it; the second
            // remove finds nothing and throws exactly the base Exception type, which is what
            // Assert.Throws checks.
            labware.addMeasureTech(MeasureTech.FluorescencePolarization);
            labware.addMeasureTech(MeasureTech.FluorescencePolarization);

            labware.removeMeasureTech(MeasureTech.FluorescencePolarization);

            Assert.False(labware.isMeasureTechSupported(MeasureTech.FluorescencePolarization));
            Assert.Throws<Exception>(() => labware.removeMeasureTech(MeasureTech.FluorescencePolarization));
        }

        [Fact]
        public void LabwareLots_AddRemoveAndCurrentLot()
        {
            Labware labware = new Labware(null);
            // A new labware already has one lot, and that lot is current.
            ILabwareLot first = labware.CurrentLabwareLot;
            // The new lot gets the plate's lot collection as its parent but is not in the
            // collection until it is added.
            LabwareLot second = new LabwareLot(labware.LabwareLots);
            second.Name = "Second";

            // Adding with false appends the lot at index 1 and leaves the first lot current.
            labware.addLabwareLot(second, false);
            Assert.Same(first, labware.CurrentLabwareLot);
            Assert.Equal(1, labware.LabwareLots.Find(second));

            // Adding with true makes the new lot current, so the remove that follows takes that
            // third lot out, leaves no current lot and keeps the other two.
            labware.addLabwareLot(new LabwareLot(labware.LabwareLots), true);
            labware.removeLabwareLot(labware.CurrentLabwareLot);

            Assert.Null(labware.CurrentLabwareLot);
            Assert.Equal(2, ((LabwareLotCollection)labware.LabwareLots).Count);
            Assert.Same(second, labware.LabwareLots.GetLabwareLot("Second"));
        }

        [Fact]
        public void LotCollection_LooksUpByReferenceAndNameAndRejectsBadIndexes()
        {
            LabwareLotCollection lots = new LabwareLotCollection(null);
            // Create adds one lot per call, giving two lots, while stranger names the collection
            // as its parent but is never added, so Find returns -1 for it.
            lots.Create();
            lots.Create();
            LabwareLot stranger = new LabwareLot(lots);

            Assert.Equal(-1, lots.Find(stranger));
            Assert.Null(lots.GetLabwareLot("no such lot"));
            // With two lots the valid indexes are 0 and 1, so Item(2) and Remove(-1) both throw.
            Assert.Throws<Exception>(() => lots.Item(2));
            Assert.Throws<Exception>(() => lots.Remove(-1));
            Assert.Equal(2, lots.GetItemNameList().Length);
        }

        [Fact]
        public void LotDelete_RemovesTheFirstLotOfItsNameFromItsParent()
        {
            LabwareLotCollection lots = new LabwareLotCollection(null);
            // Both lots carry the same name. Delete on b removes the first lot of that name from
            // the parent, which is a, so b is left as the only entry at index 0; the removal goes
            // by name rather than by reference.
            LabwareLot a = new LabwareLot(lots) { Name = "same" };
            LabwareLot b = new LabwareLot(lots) { Name = "same" };
            lots.Add(a);
            lots.Add(b);

            b.Delete();

            Assert.Single(lots);
            Assert.Same(b, lots.Item(0));
        }
    }
}
