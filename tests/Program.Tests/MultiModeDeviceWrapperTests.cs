/*
 * Feeds hand-filled plate data through the multi-mode read data handler and checks which DataReady
 * events come out. Process subscribes before calling Process and returns the collected list, so it
 * relies on the events being raised during that call. Tests cover measured values, saturated
 * wells, several cycles, wells never measured, and reads that raise nothing.
 */
using System.Collections.Generic;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using GALRARIX.MultiModeDeviceWrapper.DataHandling;
using SoftMaxPro.NaNUtility;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    public class MultiModeDeviceWrapperTests
    {
        /// <summary>
        /// Returns events in the order they were raised; an empty list means the handler raised
        /// nothing.
        /// </summary>
        private static List<DataReadyEventArgs> Process(ReadType readType, RunMethodEventArgs args, RawDataContainer raw)
        {
            var events = new List<DataReadyEventArgs>();
            var handler = MultiModeReadDataHandler.Generate(readType);
            handler.DataReady += (s, e) => events.Add(e);
            handler.Process(args, raw);
            return events;
        }

        /// <summary>
        /// A single-cycle container; WellArray is indexed row, then column.
        /// </summary>
        private static RawDataContainer Plate(int rows, int columns)
        {
            return new RawDataContainer(1, rows, columns, 1, 1, false, MeasureTypes.Monochromatic, MeasureTech.Absorbance);
        }

        [Fact]
        public void EndpointColumn_RaisesAcquiredDataWithValuesAndSaturatedNaN()
        {
            var raw = Plate(2, 1);
            raw.CycleDataArray[0].WellArray[0, 0].put(0, 0, 1.25);
            raw.CycleDataArray[0].WellArray[0, 0].putStatus(0, 0, WellStatus.OK);
            raw.CycleDataArray[0].WellArray[1, 0].put(0, 0, double.NaN);
            // The second well holds NaN with Overflow status, which the handler turns into a
            // tagged NaN.
            raw.CycleDataArray[0].WellArray[1, 0].putStatus(0, 0, WellStatus.Overflow);

            var events = Process(ReadType.Endpoint, new RunMethodEventArgs(0, false, 1, 1, 1, 2, 1, 1, 1, 1, false), raw);

            var data = Assert.Single(events).AcquiredData as AcquiredData;
            Assert.NotNull(data);
            Assert.Equal(1.25, data.GetValue(0, 0, 0).Value);
            // The saturated well's NaN carries reason code 126, read back through the NaN utility.
            Assert.Equal(126, ReasonForNaNConversionUtility.WhatNAN(data.GetValue(0, 1, 0).Value));
            // Both wells count as having data, the overflowed one included.
            Assert.Equal(2, data.GetWellsWithData().Length);
            Assert.Equal(ChecksumResult.NotAvailable, data.GetChecksumResult());
        }

        [Fact]
        public void SeveralCyclesInOneCall_EachCycleKeepsItsOwnIndex()
        {
            var raw = new RawDataContainer(2, 1, 1, 1, 1, false, MeasureTypes.Monochromatic, MeasureTech.Absorbance);
            for (int cycle = 0; cycle < 2; cycle++)
            {
                raw.CycleDataArray[cycle].WellArray[0, 0].put(0, 0, 0.5 + cycle);
                raw.CycleDataArray[cycle].WellArray[0, 0].putStatus(0, 0, WellStatus.OK);
            }

            var events = Process(ReadType.Endpoint, new RunMethodEventArgs(0, false, 1, 2, 1, 1, 1, 1, 1, 1, false), raw);

            Assert.Equal(2, events.Count);
            var first = (AcquiredData)events[0].AcquiredData;
            var second = (AcquiredData)events[1].AcquiredData;
            // Each cycle is its own event with its own data set index, 0 then 1, and the second
            // carries 0.5 + 1.
            Assert.Equal(new[] { 0, 1 }, new[] { first.GetDataSetIndex(), second.GetDataSetIndex() });
            Assert.Equal(1.5, second.GetValue(0, 0, 0).Value);
        }

        [Fact]
        public void ColumnWithoutMeasuredWells_RaisesOnlyStatusUpdate()
        {
            var raw = Plate(1, 1);
            // Only a NotMeasured status and no value, so no acquired data is raised.
            raw.CycleDataArray[0].WellArray[0, 0].putStatus(0, 0, WellStatus.NotMeasured);

            var events = Process(ReadType.Endpoint, new RunMethodEventArgs(0, false, 1, 1, 1, 1, 1, 1, 1, 1, false), raw);

            var status = Assert.IsAssignableFrom<SoftMaxPro.ReaderInterface.ReadDataTypes.IStatusUpdateData>(Assert.Single(events).AcquiredData);
            // The status text numbers the only well, index 0, as well 1.
            Assert.Equal("Reading well 1 of 1..........", status.Status);
        }

        [Fact]
        public void NoWellRangeOrOtherReadType_RaisesNothing()
        {
            var raw = Plate(1, 1);
            // The two-argument args carry no well range, so nothing is raised.
            Assert.Empty(Process(ReadType.Endpoint, new RunMethodEventArgs(0, false), raw));
            // With Kinetic, the same args and data raise nothing.
            Assert.Empty(Process(ReadType.Kinetic, new RunMethodEventArgs(0, false, 1, 1, 1, 1, 1, 1, 1, 1, false), raw));
        }
    }
}
