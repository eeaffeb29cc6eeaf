/*
 * Holds one read as plain serializable properties: the X and Y bounds and step sizes, the raw and
 * reduced value ranges, the wells, and the measurement and reduction settings objects it carries.
 */
using System;
using System.Collections.Generic;
using Gimli.JsonObjects.Settings;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// One read of a plate: value ranges, positions, wells and the settings it was read with.
    /// </summary>
    [Serializable]
    public class Snapshot
    {
        public Guid Id { get; set; }

        public double IncrementX { get; set; }

        public double IncrementY { get; set; }

        public double MaxXPos { get; set; }

        public double MaxYPos { get; set; }

        public double MinXPos { get; set; }

        public double MinYPos { get; set; }

        public double MaxValue { get; set; }

        public double MinValue { get; set; }

        public double ReducedMaxValue { get; set; }

        public double ReducedMinValue { get; set; }

        public string SnapshotDataName { get; set; }

        /// <summary>
        /// Wells, Settings and ReductionSettings have no initializer, so they stay null until
        /// assigned.
        /// </summary>
        public List<Well> Wells { get; set; }

        public MeasurementSettings Settings { get; set; }

        public DataReductionSettings ReductionSettings { get; set; }
    }
}
